/*
 * Delegate that computes an int hash code for an element and is contravariant in T.
 */
namespace update.Lib.Contracts
{
    public delegate int HashCoder<in T>(T element);
}
