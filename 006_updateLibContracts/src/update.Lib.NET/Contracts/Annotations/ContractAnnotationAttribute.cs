namespace update.Lib.Contracts.Annotations
{
    using System;

    /// <summary>
    /// Describes how the output of a method depends on its input, e.g. <c>"=> halt"</c> for a method
    /// that never returns normally.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
    public sealed class ContractAnnotationAttribute : Attribute
    {
        public ContractAnnotationAttribute(string contract)
        {
            Contract = contract;
        }

        public string Contract { get; private set; }
    }
}
