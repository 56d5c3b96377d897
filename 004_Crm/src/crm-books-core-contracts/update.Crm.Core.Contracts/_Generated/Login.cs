/*
 * Login-related data. ActiveUser describes a logged-in user: rep, module, login and rep names,
 * login count, lock bypass, and Windows computer and user names. AddNewCatalogEntryRequest adds
 * nothing to ModifyCatalogEntryRequestBase. LoginRequest carries the application type,
 * credentials, language choice, default calendar, version, two paths and a native handle for a
 * language resource DLL.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class ActiveUser
	{
		/// <remarks />
		public int RepId { get; set; }
		/// <remarks />
		public string ModuleName { get; set; }
		/// <remarks />
		public string LoginName { get; set; }
		/// <remarks />
		public string RepName { get; set; }
		/// <remarks />
		public bool IgnoreSystemLock { get; set; }
		/// <remarks />
		public int NumberOfLogins { get; set; }
		/// <remarks />
		public string WindowsComputerName { get; set; }
		/// <remarks />
		public string WindowsUserName { get; set; }
	}
	/// <remarks />
	public class AddNewCatalogEntryRequest : ModifyCatalogEntryRequestBase
	{
	}
	/// <remarks />
	public class LoginRequest
	{
		/// <remarks />
		public ApplicationType ApplicationType;

		/// <remarks />
		public string Username;

		/// <remarks />
		public string Password;

		/// <remarks />
		public Language Language;

		/// <remarks />
		public int LanguageNo;

		/// <remarks />
		public int DefaultCalendarId;

		/// <remarks />
		public int Version;

		/// <remarks />
		public string Path;

		/// <remarks />
		public string ExePath;

		/// <summary>
		/// The handle is a public IntPtr field. This attribute silences the CA2111 code-analysis
		/// rule about visible pointers for that field.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2111:PointersShouldNotBeVisible")]
		public IntPtr LanguageResourceDllHandle;
	}
}
