/*
 * Credential contracts: a user name and password, optionally extended with a language identifier.
 */
namespace update.Lib.Contracts
{
    public interface ICredentials
    {
        string UserName { get; }
        string Password { get; }
    }

    public interface ICredentialsWithLanguage : ICredentials
    {
        LanguageUid Language { get; }
    }
}
