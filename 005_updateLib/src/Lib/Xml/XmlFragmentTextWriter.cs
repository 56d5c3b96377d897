namespace update.Lib.Xml
{
    using System.IO;
    using System.Xml;

    /// <summary>
    /// Represents an <see cref="XmlTextWriter"/> that creates XML document fragments.
    /// </summary>
    public class XmlFragmentTextWriter : XmlTextWriter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="XmlFragmentTextWriter"/> class.
        /// </summary>
        /// <param name="textWriter">The text writer.</param>
        public XmlFragmentTextWriter(TextWriter textWriter)
            : base(textWriter)
        {
        }

        /// <summary>
        /// Ignores a call to write the XML declaration.
        /// </summary>
        public override void WriteStartDocument()
        {
            // Do nothing, this is why we're here!
        }

        /// <summary>
        /// Ignores a call to write the XML declaration.
        /// </summary>
        /// <param name="standalone">A value indicating whether the document is standalone.</param>
        public override void WriteStartDocument(bool standalone)
        {
            // Do nothing, this is why we're here!
        }

        /// <summary>
        /// Ignores a call to write the document end.
        /// </summary>
        /// <remarks>
        /// <note type="caution">
        /// Internally, XmlTextWriter does nothing with this anyway so this override is kind of pointless, but the concept is
        /// not to write anything, so I wrote it.
        /// </note>
        /// </remarks>
        public override void WriteEndDocument()
        {
            // Do nothing, this is why we're here!
        }
    }
}
