/*
 * Context of named values whose Set returns an IOperationContext, so calls can be chained.
 */
namespace update.Lib.Contracts
{
    using update.Lib.Contracts.Collections;

    public interface IOperationContext : INamedValues<object>
    {
        IOperationContext Set(string name, object value);
    }
}
