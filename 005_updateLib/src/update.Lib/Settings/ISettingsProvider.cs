namespace update.Lib.Settings
{
    using System;
    using update.Lib.Contracts.Services;

    /// <summary>
    /// Gives the values of the settings by their path.
    /// </summary>
    public interface ISettingsProvider
    {
        /// <summary>
        /// Gets the value at <paramref name="path"/> as an instance of <paramref name="type"/>.
        /// </summary>
        object GetValueAs(IServiceLocator services, string path, Type type);
    }
}
