using System;
using System.Globalization;

namespace update.Lib.Parse
{
    public static class ParserTools
    {
        /// <summary>
        /// Converts a string of hexadecimal digits, two a byte, into the bytes.
        /// </summary>
        /// <exception cref="FormatException">The string holds other characters or an odd number of digits.</exception>
        public static byte[] FromHexString(string hex)
        {
            if (hex.Length % 2 != 0)
                throw new FormatException("A hexadecimal string must hold two digits a byte.");

            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = byte.Parse(hex.Substring(2 * i, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
            }
            return bytes;
        }
    }
}
