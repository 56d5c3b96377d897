/*
 * Contracts for commands that take no arguments, with or without a result, and for providers that
 * create them by type; the generic provider fixes the result type.
 */
namespace update.Lib.Contracts
{
    public interface ICommand
    {
        void Execute();
    }

    public interface ICommandProvider
    {
        T CreateCommand<T>() where T : ICommand;
    }

    public interface ICommandProvider<in TResult>
    {
        TCommand CreateCommand<TCommand>() where TCommand : ICommand<TResult>;
    }

    public interface ICommand<out T>
    {
        T Execute();
    }
}
