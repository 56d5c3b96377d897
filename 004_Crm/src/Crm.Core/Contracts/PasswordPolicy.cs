/*
 * Password policy settings: maximum cycle length, minimum length and history length, plus boolean
 * flags for blacklist, username and character rules.
 */
namespace update.Crm.Core.Contracts;
public class PasswordPolicy
{
	public bool Expired;
	public int MaximumPasswordCycleLength;
	public int MinimumPasswordLength;
	public int PasswordHistoryLength;
	public bool PasswordMayNotBeInBlacklist;
	public bool PasswordMayNotContainUsername;
	public bool PasswordRequiresAlpha;
	public bool PasswordRequiresDigits;
	public bool PasswordRequiresUpperLowerCase;
}
