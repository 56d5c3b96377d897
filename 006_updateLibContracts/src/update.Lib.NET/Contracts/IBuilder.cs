/*
 * Contracts for objects that build a model and for providers that create such builders by type.
 */
namespace update.Lib.Contracts
{
    public interface IBuilderProvider
    {
        TBuilder CreateBuilder<TBuilder, TModel>() where TBuilder : class, IBuilder<TModel>;
    }

    public interface IBuilder<T>
    {
        T Build();
    }
}
