namespace update.Lib.Extensions
{
	/// <summary>
	/// Sets the value of a property or field of the instance, which is passed by reference so that a value type
	/// (boxed, for the non-generic form) is changed in place (see <see cref="TypeExtensions"/>.CreateByRefSetter).
	/// </summary>
	public delegate void ByRefSetPropertyAction<T>(ref T instance, object value);

	public delegate void ByRefSetPropertyAction(ref object instance, object value);
}
