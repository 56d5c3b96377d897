/*
 * Who owns a service: ByContainer = 0, Externally, None, Global = 3.
 */
namespace update.Lib.Contracts.Services
{
    public enum ServiceOwnership
    {
        ByContainer,
        Externally,
        None,
        Global
    }
}
