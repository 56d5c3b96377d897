namespace update.Lib.Xml
{
    using System.Xml;

    /// <summary>
    /// Represents a deferred <see cref="XmlNode"/> for use in a configuration system.
    /// </summary>
    public class XmlConfigurationSectionHandler : System.Configuration.IConfigurationSectionHandler
    {
#region Implementation of IConfigurationSectionHandler

        /// <summary>
        /// Simply returns the <see cref="XmlNode"/> provided.
        /// </summary>
        /// <remarks>
        /// The <see cref="XmlNode"/> replaces the need for a custom <see cref="System.Configuration.IConfigurationSectionHandler"/>
        /// to create an XML node using an <see cref="XmlDocument"/>.  For a simple <see cref="XmlNode"/> that doesn't need variable
        /// interpretation at retrieval time, this is a huge performance win.
        /// </remarks>
        /// <param name="parent">Should be <c>null</c>, cannot be used in this context.</param>
        /// <param name="configContext">The configuration context (not used).</param>
        /// <param name="section">The <see cref="XmlNode"/> from which to create the object.</param>
        /// <returns>An object that represents the configuration section.</returns>
        public object Create(object parent, object configContext, XmlNode section)
        {
            // The section node is returned as is, so callers cast the GetSection result to
            // XmlNode. Parent and context are ignored, so no merging with a parent-level section
            // takes place.
            return section;
        }

#endregion
    }
}
