/*
 * Options for a conditional-rights check. Flags start as CheckRightsFlags.CheckAllRights rather
 * than the enum's zero value.
 */
using System;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	public class CheckConditionalRightsOptions
	{
		public CheckRightsFlags Flags { get; set; }

		public CheckConditionalRightsOptions()
		{
			Flags = CheckRightsFlags.CheckAllRights;
		}
	}
}
