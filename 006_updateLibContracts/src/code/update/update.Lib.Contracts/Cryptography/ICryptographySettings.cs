/*
 * Cloneable set of validation and decryption keys, an initialization vector and an expiry period,
 * all settable.
 */
using System;

namespace update.Lib.Contracts.Cryptography
{
    public interface ICryptographySettings : ICloneable
    {
        byte[] ValidationKey { get; set; }

        byte[] DecryptionKey192Bits { get; set; }

        byte[] InitializationVector { get; set; }

        TimeSpan Expiration { get; set; }
    }
}
