using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace Enterprise.Tests
{
    /// <summary>
    /// Encrypts an element in place as XML Encryption does (an AES-256 session key, encrypted with an RSA key
    /// that the document names), for the tests of the code that decrypts it.
    /// </summary>
    internal static class XmlEncryption
    {
        /// <summary>
        /// The element is replaced by EncryptedData. keyName is all the decrypting side has to pick
        /// its RSA key.
        /// </summary>
        public static void EncryptElement(XmlElement element, RSA rsa, string keyName)
        {
            // .NET Framework's CryptoConfig knows the XML Encryption algorithm names, Mono's does not
            CryptoConfig.AddAlgorithm(typeof(RijndaelManaged), EncryptedXml.XmlEncAES256Url);
            // The constructor creates a random session key, so each call yields different
            // ciphertext.
            using (var sessionKey = new RijndaelManaged { KeySize = 256 })
            {
                var encryptedKey = new EncryptedKey
                {
                    CipherData = new CipherData(EncryptedXml.EncryptKey(sessionKey.Key, rsa, false)),
                    EncryptionMethod = new EncryptionMethod(EncryptedXml.XmlEncRSA15Url)
                };
                encryptedKey.KeyInfo.AddClause(new KeyInfoName(keyName));
                var encryptedData = new EncryptedData
                {
                    Type = EncryptedXml.XmlEncElementUrl,
                    EncryptionMethod = new EncryptionMethod(EncryptedXml.XmlEncAES256Url),
                    CipherData = new CipherData(new EncryptedXml().EncryptData(element, sessionKey, false))
                };
                encryptedData.KeyInfo.AddClause(new KeyInfoEncryptedKey(encryptedKey));
                EncryptedXml.ReplaceElement(element, encryptedData, false);
            }
        }
    }
}
