namespace TranslationTool
{
    /// <summary>
    /// Tells the MainWindow that a control of a wizard page changed, so that it checks the page's CanContinue
    /// </summary>
    public delegate void DelegControlChangedCallback(DependantPage page);
}
