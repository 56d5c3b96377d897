using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	[Serializable]
	public class LastFieldsValuesDictionary : Dictionary<int, string>
	{
		/// <remarks />
		public LastFieldsValuesDictionary()
		{
		}

		/// <remarks />
		protected LastFieldsValuesDictionary(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
