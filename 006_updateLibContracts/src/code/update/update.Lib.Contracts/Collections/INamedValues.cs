/*
 * A name-keyed value store whose Set returns the store, so calls can chain.
 */
namespace update.Lib.Contracts.Collections
{
    public interface INamedValues<in TValue>
    {
        bool Contains(string name);

        INamedValues<TValue> Set(string name, TValue value);

        TAs Get<TAs>(string name);
    }
}
