using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class ImportTestOptions : ImportOptions
	{
		/// <remarks />
		public int MaxRows;
	}
	/// <remarks />
	public class ImportTestResult
	{
		/// <remarks />
		public System.Collections.Generic.IList<ImportTestResultRow> Rows;

		/// <remarks />
		public bool EOF;
	}
	/// <remarks />
	public class ImportTestResultCell
	{
		/// <remarks />
		public string InfoAreaId;

		/// <remarks />
		public int FieldId;

		/// <remarks />
		public string RawValue;

		/// <remarks />
		public string Value;

		/// <remarks />
		public ErrorCode Error;

		/// <remarks />
		public string ErrorMessage;

		/// <summary>Returns a <see cref="System.String" /> that represents this instance.</summary>
		/// <returns>A <see cref="System.String" /> that represents this instance.</returns>
		public override string ToString()
		{
			// Falls back to the raw text when no converted value exists; if both are null, the
			// result is null.
			return this.Value ?? this.RawValue;
		}
	}
	/// <remarks />
	public class ImportTestResultRow
	{
		/// <remarks />
		public int No;

		/// <remarks />
		public System.Collections.Generic.IList<ImportTestResultCell> Cells;

		/// <remarks />
		public ErrorCode Error;

		/// <remarks />
		public string ErrorMessage;

		/// <summary>Returns a <see cref="System.String" /> that represents this instance.</summary>
		/// <returns>A <see cref="System.String" /> that represents this instance.</returns>
		public override string ToString()
		{
			// Cells take precedence over No: a row with cells prints as "3. a, b", even when No is
			// 0.
			if (this.Cells != null)
				return No.ToString() + ". " + string.Join(", ", this.Cells.Select(c => c.ToString()));

			// Without cells, only a positive No prints, as "3."; otherwise the row prints as
			// empty.
			if (No > 0)
				return No.ToString() + ".";

			return string.Empty;
		}
	}
	/// <remarks/>
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public class StatSeqNoTypeConverter : TypeConverter
	{
		#region Methods (4)
		/// <summary>
		/// Returns whether this converter can convert an object of the given type to the 
		/// type of this converter, using the specified context.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Accepts string and long; any other source type defers to the base converter.
			if (sourceType == typeof(string))
				return true;

			if (sourceType == typeof(long))
				return true;

			return base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Returns whether this converter can convert the object to the specified type, 
		/// using the specified context.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType)
		{
			if (destinationType == typeof(string))
				return true;

			if (destinationType == typeof(long))
				return true;

			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Converts the given object to the type of this converter, using the specified 
		/// context and culture information.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			// Null converts to StatSeqNo.Invalid instead of failing.
			if (value == null)
				return StatSeqNo.Invalid;

			// Parsing rules and failure behaviour belong to StatSeqNo.Parse.
			if (value is string)
				return StatSeqNo.Parse((string)value);

			// Only a boxed long matches here; a boxed int is not a long and falls through to the
			// base converter.
			if (value is long)
				return new StatSeqNo((long)value);

			return base.ConvertFrom(context, culture, value);
		}

		/// <summary>
		/// Converts the given value object to the specified type, using the specified context 
		/// and culture information.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType)
		{
			// Values that are not StatSeqNo, and StatSeqNo targets other than string or long, go
			// to the base converter.
			if (value is StatSeqNo)
			{
				StatSeqNo key = (StatSeqNo)value;
				if (typeof(string) == destinationType)
					return key.ToString();

				if (typeof(long) == destinationType)
					return key.ToInt64();
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
		#endregion Methods
	}
	/// <remarks />
	public class LocalizedText
	{
		/// <remarks />
		public long Key { get; set; }

		/// <remarks />
		public int LanguageNo { get; set; }

		/// <remarks />
		public string DisplayText { get; set; }

		/// <remarks />
		public string Text { get; set; }
	}
}
