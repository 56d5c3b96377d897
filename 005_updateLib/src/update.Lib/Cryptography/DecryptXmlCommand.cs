using System.Linq;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace update.Lib.Cryptography
{
    /// <summary>
    /// Decrypts the encrypted elements (XML Encryption) of <see cref="Document"/> in place. Their session keys are
    /// encrypted with the RSA key of the key container that <see cref="XmlCommandBase.KeyName"/> names, or else
    /// that the encrypted key's KeyName names. A document without encrypted elements stays as it is.
    /// </summary>
    public class DecryptXmlCommand : XmlCommandBase
    {
        public XmlDocument Document { get; set; }

        public override void Execute()
        {
            if (Document.GetElementsByTagName("EncryptedData", EncryptedXml.XmlEncNamespaceUrl).Count == 0)
                return;

            var keyNames = KeyName != null
                               ? new[] { KeyName }
                               : Document.GetElementsByTagName("KeyName", SignedXml.XmlDsigNamespaceUrl).Cast<XmlNode>().Select(n => n.InnerText).Distinct().ToArray();
            var encryptedXml = new EncryptedXml(Document);
            foreach (string keyName in keyNames)
            {
                KeyName = keyName;
                encryptedXml.AddKeyNameMapping(keyName, Algorithm ?? CreateAlgorithm());
            }
            encryptedXml.DecryptDocument();
        }
    }
}
