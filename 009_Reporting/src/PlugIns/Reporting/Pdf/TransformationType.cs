/*
 * Offers two transformation kinds; Xslt, being zero, is the default value.
 */
namespace update.PlugIns.Reporting.Pdf
{
    public enum TransformationType
    {
        Xslt,
        Xfdf,
    }
}
