/*
 * Generic form of IInitable whose Init takes any T; because it is contravariant, an
 * IInitable<object> also serves as an IInitable<string>.
 */
using System.Diagnostics.CodeAnalysis;

namespace update.Lib.Contracts.Services
{
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Initable",
        Justification = "It should be init-able, but this cannot be expressed as a valid type name!")]
    public interface IInitable<in T>
    {
        void Init(T services);
    }
}
