/*
 * Declares a marker attribute with no data, usable once on a class, struct or interface.
 */
namespace update.Lib.Contracts.Annotations
{
    using System;

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
    public sealed class CannotApplyEqualityOperatorAttribute : Attribute
    { }
}
