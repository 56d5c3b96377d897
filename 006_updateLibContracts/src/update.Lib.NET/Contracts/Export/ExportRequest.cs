/*
 * A string-keyed dictionary of export options with case-insensitive keys, where Type and
 * ContentType are typed views over the entries "Type" and "ContentType". Both constructors set
 * these to "List" and "application/xml". In the copying constructor the defaults are set after the
 * copy, so they overwrite any Type or ContentType values in the given dictionary.
 */
namespace update.Lib.Contracts.Export
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix",
        Justification = "Postfix 'Request' is much more appropriate than 'Dictionary'.")]
    [SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable",
        Justification = "No, this class is not serializable.")]
    public class ExportRequest : Dictionary<string, object>
    {
        public ExportRequest()
            : base(StringComparer.OrdinalIgnoreCase)
        {
            Type = "List";
            ContentType = "application/xml";
        }

        public ExportRequest(IDictionary<string, object> dictionary)
            : base(dictionary, StringComparer.OrdinalIgnoreCase)
        {
            Type = "List";
            ContentType = "application/xml";
        }

        [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
        public string Type
        {
            get
            {
                // TryGetValue leaves null when the key is absent, and a non-string value also
                // yields null through the as cast; because lookup ignores case, a key written as
                // "type" is found too.
                object value;
                TryGetValue("Type", out value);
                return value as string;
            }
            set
            {
                this["Type"] = value;
            }
        }

        public string ContentType
        {
            get
            {
                object value;
                TryGetValue("ContentType", out value);
                return value as string;
            }
            set
            {
                this["ContentType"] = value;
            }
        }
    }
}
