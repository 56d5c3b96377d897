/*
 * Reads the setting at path through the services, falling back to default(T) via the
 * three-argument GetValueAs overload.
 */
using update.Lib.Contracts.Annotations;
using update.Lib.Contracts.Services;
using update.Lib.Settings;

namespace update.Lib.Extensions
{
	public static class SettingsManagerExtensions
	{
		public static T GetValueAs<T>([NotNull] this ISettingsManager settingsManager, IServiceLocator services, string path)
		{
			return settingsManager.GetValueAs<T>(services, path, default(T));
		}
	}
}
