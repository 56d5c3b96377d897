/*
 * Supplies an IPrincipal that is annotated as never null.
 */
using System.Security.Principal;
using update.Lib.Contracts.Annotations;

namespace update.Lib.Contracts.Services
{
    public interface IPrincipalProvider
    {
        [NotNull]
        IPrincipal Principal { get; }
    }
}
