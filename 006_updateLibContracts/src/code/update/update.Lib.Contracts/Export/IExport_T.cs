/*
 * Adds a typed Data payload to an export alongside its untyped Parameters.
 */
namespace update.Lib.Contracts.Export {
    public interface IExport<T> : IExport {
        T Data { get; set; }
    }
}
