namespace update.Lib.Extensions
{
	/// <summary>
	/// Sets the value of a property or field of the instance (see <see cref="TypeExtensions"/>.CreateSetter).
	/// </summary>
	public delegate void SetPropertyAction(object instance, object value);
}
