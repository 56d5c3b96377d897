using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace update.Crm.Core.Contracts;
/// <summary>
/// A dictionary keeping track of last field values.
/// </summary>
[Serializable]
public class LastFieldsDictionary : Dictionary<long, LastFieldsValuesDictionary>
{
	/// <summary>
	/// Entries map a long key to a LastFieldsValuesDictionary. The protected constructor below is
	/// needed because Dictionary implements ISerializable; without it this type cannot be
	/// deserialized.
	/// </summary>
	public LastFieldsDictionary()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:System.Collections.Generic.Dictionary`2"/> class with serialized data.
	/// </summary>
	/// <param name="info">A <see cref="T:System.Runtime.Serialization.SerializationInfo"/> object containing the information required to serialize the <see cref="T:System.Collections.Generic.Dictionary`2"/> instance.</param><param name="context">A <see cref="T:System.Runtime.Serialization.StreamingContext"/> structure containing the source and destination of the serialized stream associated with the <see cref="T:System.Collections.Generic.Dictionary`2"/> instance.</param>
	protected LastFieldsDictionary(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
