namespace TranslationTool
{
    /// <summary>
    /// Lets a wizard page enable or disable the MainWindow's Back button while it works
    /// </summary>
    public delegate void GrayButtonDeleg(bool isActive);
}
