namespace update.Lib.Settings
{
    using update.Lib.Contracts.Services;

    /// <summary>
    /// Gives the values of the settings by their path.
    /// </summary>
    public interface ISettingsManager
    {
        /// <summary>
        /// Gets the value at <paramref name="path"/> as <typeparamref name="T"/>; or <paramref name="defaultValue"/> if there is none.
        /// </summary>
        T GetValueAs<T>(IServiceLocator services, string path, T defaultValue);
    }
}
