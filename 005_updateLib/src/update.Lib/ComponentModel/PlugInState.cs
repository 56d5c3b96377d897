namespace update.Lib.ComponentModel
{
    /// <summary>
    /// The states of a plug-in, in the order that it passes them.
    /// </summary>
    public enum PlugInState
    {
        Created,
        Initialized,
        Loaded,
        Disposed
    }
}
