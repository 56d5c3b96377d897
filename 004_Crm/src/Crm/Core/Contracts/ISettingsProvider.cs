/*
 * Reads and writes settings addressed by application, section and key; reads take a fallback
 * value, and Exists checks an application.
 */
namespace update.Crm.Core.Contracts
{
    public interface ISettingsProvider
    {
        string GetString(string application, string section, string key, string defaultValue);

        void SetString(string application, string section, string key, string value);

        int GetInt(string application, string section, string key, int defaultValue);

        bool Exists(string application);
    }
}
