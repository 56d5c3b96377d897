/*
 * Declares a delegate that compares two values of one type and is contravariant in T.
 */
namespace update.Lib.Contracts
{
    public delegate bool EqualsPredicate<in T>(T first, T second);
}
