using System;

namespace update.Lib.Web.Json.Serialization
{
    /// <summary>
    /// Returns the function that creates instances for <paramref name="type"/> (registered in
    /// <see cref="JsonSerialization.InstanceCreatorFactories"/> by type or generic type definition).
    /// </summary>
    public delegate Func<object> JsonInstanceCreatorFactory(Type type);
}
