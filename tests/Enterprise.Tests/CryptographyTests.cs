/*
 * Round-trips data through update.Lib.Cryptography. A long string goes through Rijndael.Encrypt
 * and Decrypt, and an XML users file has its service entry encrypted under a named RSA key
 * container and is then read back as credentials.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using update.Lib.Contracts;
using update.Lib.Cryptography;
using Rijndael = update.Lib.Cryptography.Rijndael;
using Xunit;

namespace Enterprise.Tests
{
    public class CryptographyTests
    {
        private const string Salt = "s@1tValue";
        private const string InitVector = "@1B2c3D4e5F6g7H8";

        [Fact]
        public void RijndaelDecryptsWhatItEncrypted()
        {
            // The text repeats non-ASCII letters 200 times, so it spans many cipher blocks and
            // multi-byte characters.
            string plain = string.Concat(System.Linq.Enumerable.Repeat("Grüße, Ærø & 東京 — ", 200));

            // Decrypt must be given exactly the same pass phrase, salt and other arguments that
            // Encrypt used.
            string cipher = Rijndael.Encrypt(plain, "pass phrase", Salt, "SHA1", 2, InitVector, 256);

            Assert.NotEqual(plain, cipher);
            Assert.Equal(plain, Rijndael.Decrypt(cipher, "pass phrase", Salt, "SHA1", 2, InitVector, 256));
        }

        [Fact]
        public void CredentialsAreReadFromAUsersFileEncryptedForTheNamedKeyContainer()
        {
            // A unique container name keeps this key apart from other runs. Setting
            // PersistKeyInCsp to false in the finally block drops the key from the store when the
            // provider is disposed.
            string container = "enterprise-tests-" + Guid.NewGuid().ToString("N");
            string path = Path.Combine(Path.GetTempPath(), container + ".xml");
            var doc = new XmlDocument();
            doc.LoadXml("<Users><User type='service'><Name>crm</Name><Password>s3cret</Password></User><User type='admin'><Name>root</Name></User></Users>");
            var element = (XmlElement)doc.SelectSingleNode("//User[@type='service']");
            using (var rsa = new RSACryptoServiceProvider(new CspParameters { KeyContainerName = container }))
            {
                try
                {
                    // Only the service User element is encrypted. The admin element stays plain
                    // and has no Password.
                    XmlEncryption.EncryptElement(element, rsa, "users");
                    doc.Save(path);
                    Assert.DoesNotContain("s3cret", File.ReadAllText(path));

                    ICredentials credentials = UTCAuthenticationTicket.GetCredentials(path, container, "service");

                    Assert.Equal("crm", credentials.UserName);
                    Assert.Equal("s3cret", credentials.Password);
                    Assert.Null(UTCAuthenticationTicket.GetCredentials(path, container, "admin"));
                    // Lookup returns null for the admin type, and also when no container name is
                    // given.
                    Assert.Null(UTCAuthenticationTicket.GetCredentials(path, null, "service"));
                }
                finally
                {
                    rsa.PersistKeyInCsp = false;
                    File.Delete(path);
                }
            }
        }
    }
}
