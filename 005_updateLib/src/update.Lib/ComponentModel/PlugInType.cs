namespace update.Lib.ComponentModel
{
    using System;
    using System.Reflection;
    using System.Xml.XPath;
    using update.Lib.Contracts.Hosting;

    /// <summary>
    /// A plug-in named in a plug-ins section: its assembly (whose exports are registered), its type and instance
    /// (if it names one) and its settings, the navigator on its element.
    /// </summary>
    public class PlugInType : IEquatable<PlugInType>
    {
        public Assembly Assembly { get; set; }

        public bool IsRequired { get; set; }

        public Type Type { get; set; }

        public string TypeString { get; set; }

        public XPathNavigator XmlSettings { get; set; }

        public IPlugIn Instance { get; set; }

        /// <summary>
        /// Two entries are the same plug-in when they name the same assembly and type (or the same instance).
        /// </summary>
        public bool Equals(PlugInType other)
        {
            return other != null && Assembly == other.Assembly && Type == other.Type && Instance == other.Instance;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PlugInType);
        }

        public override int GetHashCode()
        {
            return (Assembly?.GetHashCode() ?? 0) ^ (Type?.GetHashCode() ?? 0);
        }

        public override string ToString()
        {
            return TypeString ?? Assembly?.GetName().Name ?? Instance?.GetType().FullName ?? string.Empty;
        }
    }
}
