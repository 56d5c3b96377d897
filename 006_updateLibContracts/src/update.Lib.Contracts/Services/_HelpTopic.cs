/*
 * Help topic data: name, language, title and content type, with an optional URL or inline
 * contents.
 */
namespace update.Lib.Contracts.Services
{
    using System.Runtime.Serialization;

    public class HelpTopic
    {
        public string Name { get; set; }
        public LanguageUid Language { get; set; }
        public string Title { get; set; }

        /// <summary>
        /// EmitDefaultValue = false asks a data-contract serializer to leave Url out when it is
        /// null, and the same holds for Contents.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string Url { get; set; }

        public string ContentType { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Contents { get; set; }
    }
}
