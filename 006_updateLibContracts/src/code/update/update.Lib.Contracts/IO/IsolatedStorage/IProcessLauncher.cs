namespace update.Lib.Contracts.IO.IsolatedStorage
{
    public interface IProcessLauncher
    {
        /// <summary>
        /// Runs the program with the arguments and waits for it to exit. Its result is the value that it writes, serialized,
        /// to its standard error in the line that starts with <paramref name="resultPrefix"/>; an exception that it returns is thrown.
        /// </summary>
        /// <returns>The result; or null when the program wrote none.</returns>
        object ExecuteRemoteProcess(string processPath, string arguments, string resultPrefix);
    }
}
