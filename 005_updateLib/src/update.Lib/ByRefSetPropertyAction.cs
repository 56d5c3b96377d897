namespace update.Lib
{
    /// <summary>
    /// Sets a property or field of the object that <paramref name="instance"/> refers to; a boxed struct is
    /// replaced by the one set.
    /// </summary>
    public delegate void ByRefSetPropertyAction(ref object instance, object value);

    /// <summary>
    /// Sets a property or field of <paramref name="instance"/>, a class or a struct.
    /// </summary>
    public delegate void ByRefSetPropertyAction<T>(ref T instance, object value);
}
