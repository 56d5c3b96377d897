/*
 * Namespace URI constants; being const, they are copied into calling assemblies at compile time,
 * so changing one needs those assemblies rebuilt.
 */
namespace update.Lib.Contracts {
    public static class XmlNamespaces {
        public const string DataContracts = "http://schema.vendor.example/services";
        public const string OperationContracts = "http://schema.vendor.example/services/operations";
        public const string XmlServices = "http://schema.vendor.example/u8/xmlservices";
        /// <summary>
        /// Standard XML Schema instance namespace, as used for xsi:type.
        /// </summary>
        public const string Xsi = "http://www.w3.org/2001/XMLSchema-instance";
        public const string Reporting = "http://schema.vendor.example/reporting";
        public const string UpdateXmlEncryption = "http://schema.vendor.example/xmlenc#";
        /// <summary>
        /// Standard W3C XML Encryption namespace, distinct from UpdateXmlEncryption above.
        /// </summary>
        public const string XmlEncryption = "http://www.w3.org/2001/04/xmlenc#";
        public const string XmlDigitalSignature = "http://www.w3.org/2000/09/xmldsig#";
    }
}
