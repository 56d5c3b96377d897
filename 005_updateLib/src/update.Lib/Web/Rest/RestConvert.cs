using update.Lib.Web.Json.Serialization;
using update.Lib.Xml;

namespace update.Lib.Web.Rest
{
    /// <summary>
    /// Writes the body of a REST request in its media type.
    /// </summary>
    public static class RestConvert
    {
        public static string ToJson(object data)
        {
            return new JsonSerializer().Serialize(data);
        }

        public static string ToXml(object data)
        {
            return XmlTools.ToXmlString(data);
        }

        /// <summary>
        /// Writes a form body (application/x-www-form-urlencoded), as <see cref="UriTools.FormatParameters"/> writes a query.
        /// </summary>
        public static string ToUrlEncoded(object data)
        {
            return UriTools.FormatParameters(data);
        }
    }
}
