namespace update.Lib.Contracts
{
    /// <summary>
    /// A user name and its password.
    /// </summary>
    public class Credentials : ICredentials
    {
        public string UserName { get; set; }

        public string Password { get; set; }
    }
}
