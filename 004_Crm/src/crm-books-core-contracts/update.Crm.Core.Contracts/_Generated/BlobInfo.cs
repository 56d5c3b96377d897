/*
 * Carries a single length value as a 64-bit number.
 */
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	public class BlobInfo
	{
		/// <remarks />
		public long Length { get; set; }
	}
}
