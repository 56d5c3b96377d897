/*
 * Writes any IEnumerable as a JSON array, serializing each item with an item type taken from the
 * declared type when one can be settled.
 */
namespace update.Lib.Web.Json.Serialization
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	internal class EnumerableJsonSerializer : IJsonTypeSerializer
	{
		public void WriteJson(IJsonSerializationContext context, IJsonWriter writer, object value)
		{
			Type itemType = null;
			Type declaredType = context.DeclaredType;
			if (declaredType != null)
			{
				if (declaredType.IsArray)
					itemType = declaredType.GetElementType();
				else
				{
					Type genericType;
					// Example: a declared IEnumerable<string> gives string directly, and a
					// List<string> gives string through its interfaces below.
					if (TryGetGeneric(declaredType, out genericType))
						itemType = genericType;
					else
					{
						// Among implemented IEnumerable<T> interfaces, a more derived T replaces a
						// less derived one. Unrelated ones, such as int and string, clear the item
						// type, and each item is then written by its runtime type.
						foreach (Type interfaceType in declaredType.GetInterfaces())
						{
							if (TryGetGeneric(interfaceType, out genericType))
							{
								if (itemType == null)
									itemType = genericType;
								else if (itemType.IsAssignableFrom(genericType))
									itemType = genericType;
								else if (genericType.IsAssignableFrom(itemType))
									continue;
								else
								{
									itemType = null;
									break;
								}
							}
						}
					}
				}
			}
			IEnumerable array = (IEnumerable)value;
			writer.WriteArrayStart();
			foreach (object item in array)
				context.Serialize(item, itemType);
			writer.WriteArrayEnd();
		}

		private static bool TryGetGeneric(Type type, out Type genericType)
		{
			bool result;
			if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(IEnumerable<>)))
			{
				result = true;
				genericType = type.GetGenericArguments()[0];
			}
			else
			{
				result = false;
				genericType = null;
			}
			return result;
		}
	}
}
