namespace update.Lib.Contracts.Annotations
{
    using System;

    /// <summary>
    /// Indicates that the value of marked element could be <c>null</c> sometimes,
    /// so checking for <c>null</c> is required before its usage
    /// </summary>
    /// <example><code>
    /// [ContractAnnotation("=> null")] void TestForNull([CanBeNull] object s)
    /// {
    ///   // Warning: Possible 'System.NullReferenceException'
    ///   s.ToString();
    /// }
    /// 
    /// [ContractAnnotation("s:null => true")]
    /// bool TestForNotNull([CanBeNull] object s) { return s != null; }
    /// 
    /// void UsesTestForNotNull(object s)
    /// {
    ///   if (TestForNotNull(s))
    ///   {
    ///     s.ToString(); // No warning
    ///   }
    /// }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Delegate | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = true)]
    public sealed class CanBeNullAttribute : Attribute
    { }

    /// <summary>
    /// Indicates that the value of marked element could never be <c>null</c>
    /// </summary>
    /// <example><code>
    /// [NotNull] object Foo() {
    ///   return null; // Warning: Possible 'null' assignment
    /// }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Delegate | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = true)]
    public sealed class NotNullAttribute : Attribute
    { }
}
