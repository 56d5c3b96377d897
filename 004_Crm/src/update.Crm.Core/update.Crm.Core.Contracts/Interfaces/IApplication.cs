using System;
using update.Lib.Contracts.Annotations;


namespace update.Crm.Core.Contracts
{
    /// <summary>
    /// Provides methods for managing the application context.
    /// </summary>
    public interface IApplication
    {
        #region Properties

        /// <summary>
        /// Mapping station (Mandant) number.
        /// <para />
        /// The property is exposed exclusively for a debugging use. Service logic should not consider it.
        /// </summary>
        int StationNumber { get; set; }

        /// <summary>
        /// Duration of a session's absence of activity before it is marked as timed-out. 
        /// </summary>
        TimeSpan SessionTimeout { get; set; }

        /// <summary>
        /// Gets a value indicating whether the current installation is a demo version.
        /// </summary>
        bool IsDemoVersion { get; }

        /// <summary>
        /// Gets a value indicating whether the current installation is an enterprise version.
        /// </summary>
        bool IsEnterpriseVersion { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the logging of all executed SQL statements is enabled.
        /// </summary>
        bool IsStatementLogEnabled { get; set; }

        /// <summary>
        /// Gets or sets the provider of application settings, that are not read from the database.
        /// </summary>
        ISettingsProvider SettingsProvider { get; set; }

        /// <summary>
        /// Gets or sets the provider for application logging.
        /// </summary>
        ILoggingProvider LoggingProvider { get; set; }

        /// <summary>
        /// Gets the list of calendar definitions.
        /// </summary>
        ICalendar[] Calendars { get; }

        /// <summary>
        /// Gets the <see cref="IDiagnostics"/> provider.
        /// </summary>
        IDiagnostics Diagnostics { get; }

        /// <summary>
        /// Gets the <see cref="IDatabase"/> object.
        /// </summary>
        IDatabase Database { get; }

        /// <summary>
        /// Gets the <see cref="IJobs"/> provider.
        /// </summary>
        IJobs Jobs { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Performs the authentication (login) using the given login information.
        /// The successful login attempt establishes the session state of the current application context.
        /// </summary>
        /// <param name="loginRequest">Login information.</param>
        void Login(LoginRequest loginRequest);

        /// <summary>
        /// Ends the session in the current application context.
        /// </summary>
        void Logout();

        /// <summary>
        /// Creates a new session in the current application context.
        /// </summary>
        /// <returns>The new session.</returns>
        ISession CreateSession();

        /// <summary>
        /// Gets the error message associated with the given error code.
        /// </summary>
        /// <param name="errorCode">Error code to translate.</param>
        /// <returns>String encapsulating the error message.</returns>
        string GetErrorMessage(int errorCode);

        /// <summary>
        /// Loads the text with the given text id.
        /// </summary>
        string LoadString(int textId);

        /// <summary>
        /// Gets list of locale settings, which are used to format/parse a value of a specific field (variables included),
        /// according to locale of a session user (see also <see cref="LocaleType"/>).
        /// </summary>
        /// <returns>The locale settings.</returns>
        LocaleSettings GetLocaleSettings();

        /// <summary>
        /// Sets list of locale settings, which are used to format/parse a value of a specific field (variables included),
        /// according to locale of a session user (see also <see cref="LocaleType"/>).
        /// Locale settings are set for the current session only.
        /// </summary>
        /// <param name="localeSettings">Locale settings to set.</param>
        void SetLocaleSettings(LocaleSettings localeSettings);

        /// <summary>
        /// Gets the password policy parameters.
        /// </summary>
        /// <param name="userName">User (login) name.</param>
        /// <returns><see cref="PasswordPolicy"/>, containing the password policy parameters.</returns>
        [NotNull]
        PasswordPolicy GetPasswordPolicy(string userName);

        /// <summary>
        /// Provides currently active CRM application version information in string format.
        /// </summary>
        /// <param name="type">The type of version identifier to be returned.</param>
        /// <returns>String containing the version identifier.</returns>
        string GetVersionString(VersionStringType type);
        
        /// <summary>
        /// Gets the field help as formatted XML document as long as the help has been entered in the database.
        /// </summary>
        /// <param name="infoAreaId">Info area id.</param>
        /// <param name="fieldId">Field id.</param>
        /// <param name="languageNo">Language number.</param>
        /// <returns><see cref="FieldHelp"/> document, containing the field help, if any, or <c>null</c>.</returns>
        FieldHelp GetFieldHelp(string infoAreaId, int fieldId, int languageNo);

        /// <summary>
        /// Compresses given data using Gzip algorithm.
        /// </summary>
        /// <param name="binaryData">Data to compress.</param>
        /// <param name="zipWithHeader">Indicates if zipped data will have header or not.</param>
        /// <returns>Compressed Gzip data, with or without header.</returns>
        byte[] Compress(byte[] binaryData, bool zipWithHeader);

        /// <summary>
        /// Decompressed given data using Gzip algorithm.
        /// </summary>
        /// <param name="binaryData">Data to decompress.</param>
        /// <param name="zipWithHeader">Indicates if data to decompress has header or not.</param>
        /// <returns>Decompressed Gzip data, with or without header.</returns>
        byte[] Decompress(byte[] binaryData, bool zipWithHeader);

        /// <summary>
        /// Encrypts a given string.
        /// </summary>
        /// <param name="decryptedString">Decrypted string.</param>
        /// <returns>Encrypted string.</returns>
        string EncryptString(string decryptedString);

        /// <summary>
        /// Decrypts a given encrypted string.
        /// </summary>
        /// <param name="encryptedString">Encrypted string.</param>
        /// <returns>Decrypted string.</returns>
        string DecryptString(string encryptedString);

        #endregion
    }
}
