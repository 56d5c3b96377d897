using update.Lib.Cryptography;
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
            string plain = string.Concat(System.Linq.Enumerable.Repeat("Grüße, Ærø & 東京 — ", 200));

            string cipher = Rijndael.Encrypt(plain, "pass phrase", Salt, "SHA1", 2, InitVector, 256);

            Assert.NotEqual(plain, cipher);
            Assert.Equal(plain, Rijndael.Decrypt(cipher, "pass phrase", Salt, "SHA1", 2, InitVector, 256));
        }
    }
}
