/*
 * Declares a generic delegate that takes a value and returns a value of the same type.
 */
namespace update.Lib.Contracts
{
    public delegate T CloneMethod<T>(T value);
}
