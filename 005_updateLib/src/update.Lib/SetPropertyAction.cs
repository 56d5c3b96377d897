namespace update.Lib
{
    /// <summary>
    /// Sets a property or field of <paramref name="instance"/> (of a class).
    /// </summary>
    public delegate void SetPropertyAction(object instance, object value);
}
