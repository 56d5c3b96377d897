namespace update.Lib
{
    /// <summary>
    /// Reads a property or field of <paramref name="instance"/>.
    /// </summary>
    public delegate object GetPropertyAction(object instance);
}
