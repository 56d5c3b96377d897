using System;
using System.ComponentModel;
using System.Globalization;

namespace update.Lib.Extensions;

/// <summary>
/// Provides extension methods for type Object.
/// </summary>
public static class ObjectExtensions
{
  /// <summary>
  /// Null, DBNull and unparsable values all give 0. Other types go through ToString, so a long 5
  /// gives 5 but 3.5 gives 0.
  /// </summary>
  public static int ToInt(this object obj)
  {
    if (obj != null && !Equals(obj, DBNull.Value))
    {
      if (obj is int)
      {
        return (int)obj;
      }

      if (int.TryParse(obj.ToString(), out int result))
      {
        return result;
      }
    }

    return 0;
  }

  /// <summary>
  /// Null and DBNull become an empty string rather than null.
  /// </summary>
  public static string ToStr(this object obj)
  {
    if (obj == null || Equals(obj, DBNull.Value))
    {
      return string.Empty;
    }

    if (obj is string value)
    {
      return value;
    }

    return obj.ToString();
  }

  public static T To<T>(this object obj)
  {
    return To(obj, default(T));
  }

  public static T To<T>(this object obj, T defaultValue)
  {
    if (obj == null || Equals(obj, DBNull.Value))
    {
      return defaultValue;
    }

    // Any instance already assignable to T is returned unconverted.
    if (obj is T data)
    {
      return data;
    }

    var type = typeof(T);

    if (type == typeof(string))
    {
      return (T)(object)obj.ToString();
    }

    // Nullable targets convert as their underlying type: int? from "5" is converted as int.
    var underlyingType = Nullable.GetUnderlyingType(type);

    return underlyingType != null ? To(obj, defaultValue, underlyingType) : To(obj, defaultValue, type);
  }

  public static object To(this object obj, Type type, object defaultValue)
  {
    if (obj == null || Equals(obj, DBNull.Value))
    {
      return defaultValue;
    }

    // Only an exact type match returns early; instances of derived types still go through
    // conversion.
    if (obj.GetType() == type)
    {
      return obj;
    }

    if (type == typeof(string))
    {
      return obj.ToString();
    }

    var underlyingType = Nullable.GetUnderlyingType(type);

    return underlyingType != null ? To(obj, defaultValue, underlyingType) : To(obj, defaultValue, type);
  }

  public static object To(this object obj, Type type)
  {
    if (obj == null || Equals(obj, DBNull.Value))
    {
      if (type.IsValueType)
        return Activator.CreateInstance(type);
      return null;
    }

    if (obj.GetType() == type)
    {
      return obj;
    }

    if (type == typeof(string))
    {
      return obj.ToString();
    }

    var underlyingType = Nullable.GetUnderlyingType(type);

    // The fallback is null for Nullable targets and a default instance for other types.
    return underlyingType != null ? To(obj, (object)null, underlyingType) : To(obj, Activator.CreateInstance(type), type);
  }

  private static T To<T>(object obj, T defaultValue, Type type)
  {
    if (type.IsEnum)
    {
      if (obj is decimal)
        return (T)Enum.Parse(type, obj.ToString());

      if (obj is string)
        return (T)Enum.Parse(type, (string)obj);

      if (obj is long)
        return (T)Enum.Parse(type, obj.ToString());

      // A number that matches no declared member returns defaultValue.
      if (Enum.IsDefined(type, Enum.ToObject(type, obj)))
        return (T)Enum.Parse(type, obj.ToString());

      return defaultValue;
    }

    // Guid, float and decimal are converted here before falling back to System.Convert.ChangeType.

    try
    {
      if (type == typeof(Guid))
      {
        return (T)(object)new Guid(obj.ToString());
      }

      if (type == typeof(float))
      {
        return (T)(object)obj.ToSingle();
      }

      if (type == typeof(decimal))
      {
        return (T)(object)obj.ToDecimal();
      }

      return (T)Convert.ChangeType(obj, type);
    }
    catch
    {
      // Any conversion failure returns defaultValue.
      return defaultValue;
    }
  }

  public static decimal ToDecimal(this object obj)
  {
    if (obj != null)
    {
      if (obj is decimal)
      {
        return (decimal)obj;
      }

      // The invariant decimal separator is swapped for the current culture's, so "1.5" becomes
      // "1,5" under a culture using a comma.
      if (decimal.TryParse(obj.ToString().Replace(CultureInfo.InvariantCulture.NumberFormat.CurrencyDecimalSeparator, CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator), out decimal result))
      {
        return result;
      }
    }

    return decimal.Zero;
  }

  public static float ToSingle(this object obj)
  {
    if (obj != null)
    {
      if (obj is float)
      {
        return (float)obj;
      }

      // Same separator swap as ToDecimal before parsing.
      if (float.TryParse(obj.ToString().Replace(CultureInfo.InvariantCulture.NumberFormat.CurrencyDecimalSeparator, CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator), out float result))
      {
        return result;
      }
    }

    return 0.0f;
  }

  /// <summary>
  /// Converts the object to another type, and uses the Current culture when doing the conversion.
  /// </summary>
  /// <param name="value">The value to convert using the <see cref="TypeConverter"/> for the type specified.</param>
  /// <param name="targetType">The <see cref="Type"/> to convert the value parameter to.</param>
  /// <returns>
  /// An <see cref="Object"/> that represents the converted value.
  /// </returns>
  public static object ConvertTo(this object value, Type targetType)
  {
    return value.ConvertTo(targetType, CultureInfo.CurrentCulture);
  }

  /// <summary>
  /// Converts the object to another type, and uses the Current culture when doing the conversion.
  /// </summary>
  /// <typeparam name="T">Type to convert to</typeparam>
  /// <param name="value">The value to convert using the <see cref="TypeConverter"/> for the type specified.</param>
  /// <returns>
  /// An <see cref="Object"/> that represents the converted value.
  /// </returns>
  public static T ConvertTo<T>(this object value)
  {
    return (T)value.ConvertTo(typeof(T), CultureInfo.CurrentCulture);
  }

  /// <summary>
  /// Converts the object to another type, and uses the specified culture when doing the conversion.
  /// </summary>
  /// <typeparam name="T">Type to convert to</typeparam>
  /// <param name="value">The value to convert using the <see cref="TypeConverter"/> for the type specified.</param>
  /// <param name="formatProvider">The format provider.</param>
  /// <returns>
  /// An <see cref="Object"/> that represents the converted value.
  /// </returns>
  public static T ConvertTo<T>(this object value, IFormatProvider formatProvider)
  {
    return (T)value.ConvertTo(typeof(T), formatProvider);
  }

  /// <summary>
  /// Converts the object to another type, and uses the specified culture when doing the conversion.
  /// </summary>
  /// <param name="value">The value to convert using the <see cref="TypeConverter"/> for the type specified.</param>
  /// <param name="targetType">The <see cref="Type"/> to convert the value parameter to.</param>
  /// <param name="formatProvider">The format provider.</param>
  /// <returns>
  /// An <see cref="Object"/> that represents the converted value.
  /// </returns>
  public static object ConvertTo(this object value, Type targetType, IFormatProvider formatProvider)
  {
    // Null input returns null, even for value-type targets.
    if (value == null)
    {
      return null;
    }

    if (value.GetType() == targetType)
    {
      return value;
    }

    try
    {
      // Only InvalidCastException falls through to the type converters; FormatException and
      // OverflowException propagate.
      if (value is IConvertible)
      {
        return Convert.ChangeType(value, targetType, formatProvider);
      }
    }
    catch (InvalidCastException)
    {
      // That's ok, let's try with the converters
    }

    var valueType = value.GetType();

    var tcTarget = TypeDescriptor.GetConverter(targetType);

    // The target's converter is tried first, then the value's own converter.
    if (tcTarget.CanConvertFrom(valueType))
    {
      return tcTarget.ConvertFrom(value);
    }

    var tcVal = TypeDescriptor.GetConverter(valueType);
    if (tcVal.CanConvertTo(targetType))
    {
      return tcVal.ConvertTo(value, targetType);
    }

    throw new InvalidCastException(string.Format(CultureInfo.InvariantCulture, "Cannot convert '{0}' to '{1}'.", valueType.FullName, targetType.FullName));
  }

  public static string ToString(this object value, IFormatProvider formatProvider)
  {
    if (value == null)
    {
      return null;
    }

    // IFormattable values use their default format with the given provider.
    return value is IFormattable formattable ? formattable.ToString(null, formatProvider) : value.ToString();
  }
}
