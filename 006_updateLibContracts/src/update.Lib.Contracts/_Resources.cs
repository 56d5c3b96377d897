/*
 * Loads the XML schema embedded in this assembly once, on first use, and adds it to a caller's
 * schema set so the caller can refer to its types by qualified name.
 */
namespace update.Lib.Contracts.Serialization
{
    using System.IO;
    using System.Reflection;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using update.Lib.Contracts.Exceptions;

    public static class XmlSchemata
    {
        private static XmlSchema _libSchema;
        public static XmlSchema LibSchema
        {
            get
            {
                // The outer test skips the lock once the schema is loaded. The inner test stops a
                // second load by a thread that was waiting on the lock.
                if (_libSchema == null)
                {
                    lock (typeof (XmlSchemata))
                    {
                        if (_libSchema != null)
                        {
                            return _libSchema;
                        }
                        _libSchema = LoadSchema();
                    }
                }
                return _libSchema;
            }
        }

        public static XmlQualifiedName ProvideLibSchemaFor(XmlSchemaSet xs, string qualifiedName)
        {
            // Replaces the set's resolver with an XmlUrlResolver before adding the schema. The
            // returned name pairs the given local name with the services namespace.
            xs.XmlResolver = new XmlUrlResolver();
            xs.Add(LibSchema);
            return new XmlQualifiedName(qualifiedName, "http://schema.update.com/services");
        }

        private static XmlSchema LoadSchema()
        {
            using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("update.Lib.Contracts.Serialization.Lib.xsd"))
            {
                // A missing embedded resource gives a null stream, which is reported as a
                // BusinessLogicException rather than failing inside the reader.
                if (s == null)
                {
                    throw new BusinessLogicException(ErrorUids.Settings.Unspecified, "Missing resource stream containing xml schemata of update.Lib types.");
                }
                XmlTextReader r = new XmlTextReader(s);
                XmlSerializer ser = new XmlSerializer(typeof(XmlSchema));
                return (XmlSchema)ser.Deserialize(r);
            }
        }
    }
}
