/*
 * Collects key and object pairs through a single Add method.
 */
namespace update.Lib.Contracts.Services
{
    public interface IOutOfBandResponseDataService
    {
        void Add(string key, object value);
    }
}
