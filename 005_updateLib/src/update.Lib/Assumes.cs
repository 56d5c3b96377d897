using System;

namespace update.Lib
{
    /// <summary>
    /// Checks the assumptions that the code makes about its own state; a failed assumption is a bug.
    /// </summary>
    public static class Assumes
    {
        public static void IsTrue(bool condition)
        {
            if (!condition)
                throw new InvalidOperationException("An internal assumption has failed: the condition is false.");
        }

        public static void IsFalse(bool condition)
        {
            if (condition)
                throw new InvalidOperationException("An internal assumption has failed: the condition is true.");
        }

        public static void NotNull(object value)
        {
            if (value == null)
                throw new InvalidOperationException("An internal assumption has failed: the value is null.");
        }
    }
}
