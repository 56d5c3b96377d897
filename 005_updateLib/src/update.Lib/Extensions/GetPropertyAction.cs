namespace update.Lib.Extensions
{
	/// <summary>
	/// Gets the value of a property or field of the instance (see <see cref="TypeExtensions"/>.CreateGetter).
	/// </summary>
	public delegate object GetPropertyAction(object instance);
}
