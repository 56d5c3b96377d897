namespace update.Lib.Contracts.Annotations
{
    using System;

    /// <summary>
    /// Indicates the condition parameter of the assertion method. The method itself should be
    /// marked by [AssertionMethod] attribute. The mandatory argument of the attribute is
    /// the assertion type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
    public sealed class AssertionConditionAttribute : Attribute
    {
        /// <summary>
        /// Set once by the constructor and exposed read-only through ConditionType, so the
        /// condition type cannot change after the attribute is built.
        /// </summary>
        readonly AssertionConditionType _myConditionType;

        /// <summary>
        /// Initializes new instance of AssertionConditionAttribute
        /// </summary>
        /// <param name="conditionType">Specifies condition type</param>
        public AssertionConditionAttribute(AssertionConditionType conditionType)
        {
            _myConditionType = conditionType;
        }

        /// <summary>
        /// This is the only public view of the condition type, and it has no setter.
        /// </summary>
        public AssertionConditionType ConditionType { get { return _myConditionType; } }
    }

    /// <summary>
    /// Indicates that computed method always terminates program execution.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class TerminatesProgramAttribute : Attribute
    { }

    /// <summary>
    /// Indicates that the marked method is assertion method, i.e. it halts control flow if
    /// one of the conditions is satisfied. To set the condition, mark one of the parameters with
    /// [AssertionCondition] attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class AssertionMethodAttribute : Attribute
    { }

    /// <summary>
    /// Indicates that the marked parameter is a message template where placeholders are to be replaced by the following arguments
    /// in the order in which they appear
    /// </summary>
    /// <example><code>
    /// [StringFormatMethod("message")]
    /// void ShowError(string message, params object[] args) { /* do something */ }
    /// 
    /// void Foo() {
    ///   ShowError("Failed: {0}"); // Warning: Non-existing argument in format string
    ///   ShowError("Failed: {0}", 1, 2); // Warning: Too many arguments in format string
    /// }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class StringFormatMethodAttribute : Attribute
    {
        /// <summary>
        /// The name is stored as given. It is not checked against the marked method's parameters,
        /// so a misspelt name is not caught here.
        /// </summary>
        public StringFormatMethodAttribute(string formatParameterName)
        {
            FormatParameterName = formatParameterName;
        }

        /// <summary>
        /// The private setter means only the constructor assigns it, so the value stays fixed after
        /// construction.
        /// </summary>
        public string FormatParameterName { get; private set; }
    }
}
