namespace update.Lib.Web.Json
{
    using System;

    /// <summary>
    /// Thrown when JSON cannot be read or does not fit the type read.
    /// </summary>
    public class JsonException : Exception
    {
        public JsonException(string message)
            : base(message)
        {
        }
    }
}
