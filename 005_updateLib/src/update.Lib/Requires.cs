using System;

namespace update.Lib
{
    /// <summary>
    /// Checks the arguments that a caller passes.
    /// </summary>
    public static class Requires
    {
        public static void NotNull(object value, string parameterName)
        {
            if (value == null)
                throw new ArgumentNullException(parameterName);
        }
    }
}
