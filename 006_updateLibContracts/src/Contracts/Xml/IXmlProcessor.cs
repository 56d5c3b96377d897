using System.IO;
using System.Xml;

namespace update.Lib.Contracts.Xml
{
    /// <summary>
    /// Summary description for update.Lib.Contracts.Xml.IXmlProcessor.
    /// </summary>
    public interface IXmlProcessor
    {
        /// <summary>
        /// Processes the specified reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="writer">The writer.</param>
		void Process(XmlReader reader, XmlWriter writer);

        /// <summary>
        /// Processes the specified stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="writer">The writer.</param>
		void Process(Stream stream, XmlWriter writer);
    }
}
