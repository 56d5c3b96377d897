namespace TranslationTool.Enums
{
    /// <summary>
    /// The outcome of an export, import or conversion
    /// </summary>
    public enum ExecutionResult
    {
        Success,
        Failure,
        Cancel
    }
}
