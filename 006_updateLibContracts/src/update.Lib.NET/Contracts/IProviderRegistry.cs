/*
 * Contract for a registry of providers keyed by value, with lookup, registration and removal.
 */
namespace update.Lib.Contracts
{
    public interface IProviderRegistry<TKey, TProvider>
    {
        bool TryGetProvider(TKey key, out TProvider provider);
        void Register(TKey key, TProvider provider);
        void Unregister(TKey key);
    }
}
