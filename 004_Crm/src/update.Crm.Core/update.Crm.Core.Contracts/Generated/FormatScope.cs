/*
 * Visibility of a format; Private is 0, so it is the default.
 */
namespace update.Crm.Core.Contracts
{    
    public enum FormatScope
    {
        Private = 0,
        Public  = 1,
    }
}
