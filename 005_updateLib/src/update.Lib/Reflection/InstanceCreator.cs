namespace update.Lib.Reflection
{
    /// <summary>
    /// Creates an instance with the constructor arguments given.
    /// </summary>
    public delegate object InstanceCreator(object[] args);
}
