/*
 * Declares a marker attribute with no data that may be placed once on a parameter.
 */
namespace update.Lib.Contracts.Annotations
{
    using System;

    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
    public sealed class InvokerParameterNameAttribute : Attribute
    { }
}
