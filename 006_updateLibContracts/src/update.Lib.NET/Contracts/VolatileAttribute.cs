namespace update.Lib.Contracts
{
    using System;

    /// <summary>
    /// Marks a member whose value is computed and is not to be serialized.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public sealed class VolatileAttribute : Attribute
    {
    }
}
