// Stand-in for Ralsano.Security (not served): decrypts the XML Encryption elements of a document with the RSA key of a
// named key container, through the framework's System.Security.Cryptography.Xml.
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace Ralsano.Security.Cryptography
{
    public static class EncryptedXmlTools
    {
        /// <summary>
        /// Decrypts the encrypted elements of the document in place. Their session keys are encrypted with the RSA key of
        /// the key container <paramref name="keyContainer"/> (which must exist), whatever key name the document gives it.
        /// </summary>
        public static void Decrypt(XmlDocument document, string keyContainer)
        {
            var parameters = new CspParameters { KeyContainerName = keyContainer, Flags = CspProviderFlags.UseExistingKey };
            using (var rsa = new RSACryptoServiceProvider(parameters))
            {
                var encryptedXml = new EncryptedXml(document);
                var keyNames = document.GetElementsByTagName("KeyName", SignedXml.XmlDsigNamespaceUrl).Cast<XmlNode>().Select(n => n.InnerText).Distinct();
                foreach (string keyName in keyNames)
                    encryptedXml.AddKeyNameMapping(keyName, rsa);

                encryptedXml.DecryptDocument();
            }
        }
    }
}
