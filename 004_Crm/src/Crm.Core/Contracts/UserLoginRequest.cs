using System;
using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts;
/// <summary>
/// Data to be sent by the client to the server when performing Phase2Initialize
/// </summary>
public class UserLoginRequest
{
	/// <summary>
	/// If True, the login which timed out last will be terminated. [Deprecated]
	/// </summary>
	public bool? AcquireExlusiveAccess;

	/// <summary>
	/// The requested module id
	/// </summary>
	public ApplicationType ApplicationType;

	/// <summary>
	/// Identifies special users which should only be used in exceptional cases by concurrent logins.
	/// </summary>
	public bool IsSpecialUserLogin;

	/// <summary>
	/// The user locale
	/// </summary>
	public Language Language { get; set; }

	/// <summary>
	/// (Mobile)CRM assigned language canonical index.
	/// </summary>
	public int LanguageNo { get; set; }

	/// <summary>
	/// If set, a password change is requested using server side login.
	/// </summary>
	public string Password { get; set; }

	/// <summary>
	/// The user's login name.
	/// </summary>
	public string Username { get; set; }

	/// <summary>
	/// Handle of the resource library.
	/// </summary>
	[SuppressMessage("Microsoft.Security", "CA2111:PointersShouldNotBeVisible")]
	public IntPtr LanguageResourceDllHandle { get; set; }
	/// <summary>
	/// User agent to log as.
	/// </summary>
	public string UserAgent { get; set; }

	/// <summary>
	/// The requested module string.
	/// </summary>
	public string UserType { get; set; }
}
