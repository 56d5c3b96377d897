/*
 * Checks whether the interceptor SDK assembly can be loaded by its full strong name, logging
 * whether monitoring is enabled or disabled. A null result and a load exception both log the same
 * warning and return false.
 */
namespace update.Lib.External
{
	using System;
	using System.Globalization;

	using update.Lib.Logging;

	public static class ActionalSdkUtil
	{
		/// <summary>
		/// Validates Actional SDK.
		/// </summary>
		/// <param name="logger">An ILog instance.</param>
		/// <param name="loggingFacility">A LogFacility instance.</param>
		/// <returns>True if SDK exists.</returns>
		public static bool ValidateActionalSDK(ILog logger, LogFacility loggingFacility)
		{
			try
			{
				var assembly =
					System.Reflection.Assembly.Load(
						"Actional.Interceptor.SDK, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=583edba3c0670a49");
				if (assembly == null)
				{
					logger.Warning(loggingFacility, string.Format(CultureInfo.InvariantCulture, "Actional SDK is not registered. Actional monitoring is DISABLED"));
					return false;
				}

				logger.Info(loggingFacility, string.Format(CultureInfo.InvariantCulture, "Actional monitoring is ENABLED"));
				return true;
			}
			catch (Exception)
			{
				logger.Warning(loggingFacility, string.Format(CultureInfo.InvariantCulture, "Actional SDK is not registered. Actional monitoring is DISABLED"));
				return false;
			}
		}
	}
}
