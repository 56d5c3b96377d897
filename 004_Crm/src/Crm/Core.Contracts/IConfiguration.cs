/*
 * Reads typed configuration values by ConfigurationEntryKey for string, double and bool. Each type
 * comes in three shapes: a plain getter returning the value, a Try getter that reports success and
 * hands the value out, and an entry getter returning ConfigurationEntry<T>. Every shape also has
 * an overload taking GetConfigurationOptions. GetStringValues returns several key and value pairs
 * for one key, and RefreshCache is the only member that changes state.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts
{
    public interface IConfiguration
    {
        string GetStringValue(ConfigurationEntryKey key);
        double GetDoubleValue(ConfigurationEntryKey key);
        bool GetBoolValue(ConfigurationEntryKey key);
        string GetStringValue(ConfigurationEntryKey key, GetConfigurationOptions options);
        double GetDoubleValue(ConfigurationEntryKey key, GetConfigurationOptions options);
        bool GetBoolValue(ConfigurationEntryKey key, GetConfigurationOptions options);
        /// <summary>
        /// The Try forms follow the Try pattern: read value only when the call returns true.
        /// </summary>
        bool TryGetStringValue(ConfigurationEntryKey key, out string value);
        bool TryGetDoubleValue(ConfigurationEntryKey key, out double value);
        bool TryGetBoolValue(ConfigurationEntryKey key, out bool value);
        /// <summary>
        /// CA1021 is suppressed for index 1, the out value. In these overloads the out parameter
        /// sits before the options argument rather than last.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
        bool TryGetStringValue(ConfigurationEntryKey key, out string value, GetConfigurationOptions options);
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
        bool TryGetDoubleValue(ConfigurationEntryKey key, out double value, GetConfigurationOptions options);
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
        bool TryGetBoolValue(ConfigurationEntryKey key, out bool value, GetConfigurationOptions options);

        /// <summary>
        /// Returns an array of pairs, each carrying its own key, so one requested key can yield
        /// entries under several keys.
        /// </summary>
        KeyValuePair<ConfigurationEntryKey, string>[] GetStringValues(ConfigurationEntryKey key);
        KeyValuePair<ConfigurationEntryKey, string>[] GetStringValues(ConfigurationEntryKey key, GetConfigurationOptions options);

        /// <summary>
        /// Entry getters wrap the value in ConfigurationEntry&lt;T&gt; instead of returning it
        /// bare.
        /// </summary>
        ConfigurationEntry<string> GetStringEntry(ConfigurationEntryKey key);
        ConfigurationEntry<double> GetDoubleEntry(ConfigurationEntryKey key);
        ConfigurationEntry<bool> GetBoolEntry(ConfigurationEntryKey key);
        ConfigurationEntry<string> GetStringEntry(ConfigurationEntryKey key, GetConfigurationOptions options);
        ConfigurationEntry<double> GetDoubleEntry(ConfigurationEntryKey key, GetConfigurationOptions options);
        ConfigurationEntry<bool> GetBoolEntry(ConfigurationEntryKey key, GetConfigurationOptions options);

        void RefreshCache();
    }
}
