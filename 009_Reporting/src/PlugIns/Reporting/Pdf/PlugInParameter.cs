/*
 * Lists named setting keys for encryption, certificates, fonts, signature appearance and
 * transformation choice; without explicit numbers, each value follows declaration order from zero.
 */
namespace update.PlugIns.Reporting.Pdf
{
    public enum PlugInParameter
    {
        EncryptionPassword,
        CertificateRaw,
        CertificatePassword,
        FontFile,
        TransformationType,
        XsltSettings,
        EncryptionPermissions,
        EncryptionStrength,
        PdfSignatureAppearance,
        FontEncoding,
        FontEmbedded,
        XfdfTransformationFile,
        EnableAsianFont,
    }
}
