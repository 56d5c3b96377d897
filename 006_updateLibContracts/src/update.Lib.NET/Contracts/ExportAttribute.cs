namespace update.Lib.Contracts
{
    using System;

    /// <summary>
    /// Exports a class (or, on an assembly, a contract type) as a service that a service factory registers:
    /// under <see cref="Name"/>, or else under <see cref="Contract"/>, or else under the class itself,
    /// in the service scope named by <see cref="Scope"/> (a scope name or a type).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = true, Inherited = false)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute()
        {
        }

        public ExportAttribute(Type contract)
        {
            Contract = contract;
        }

        public Type Contract { get; set; }

        public string Name { get; set; }

        public object Scope { get; set; }
    }
}
