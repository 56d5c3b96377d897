/*
 * Builds slash-separated section paths under the "update.lib" root, reads them through
 * IXmlSettingsProvider, and gives typed wrappers over ISettingsProvider.GetValueAs. Each section
 * helper appends "/" and the section name to a root constant, so GetLocalizationSection(settings,
 * "Cultures") asks for "update.lib/Localization/Cultures".
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml;

using update.Lib.Contracts.Services;
using update.Lib.Settings;

namespace update.Lib.Extensions;

public static class SettingsServiceExtensions
{
  /// <summary>
  /// Each sub-section constant repeats LibRootSection as its prefix.
  /// </summary>
  public const string LibRootSection = "update.lib";
  public const string LocalizationSection = "update.lib/Localization";
  public const string XslTransformationSection = "update.lib/XslTransformation";
  public const string ExceptionSettingsSection = "update.lib/ExceptionSettings";
  public const string WebSecuritySettingsSection = "update.lib/WebSecuritySettings";

  [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
  internal static XmlNode GetLibSection(this IXmlSettingsProvider settings)
  {
    return settings.GetSection(SettingsServiceExtensions.LibRootSection);
  }

  internal static XmlNode GetLibSection(this IXmlSettingsProvider settings, string section)
  {
    return settings.GetSection(SettingsServiceExtensions.LibRootSection + "/" + section);
  }

  internal static XmlNode GetLocalizationSection(this IXmlSettingsProvider settings, string section)
  {
    return settings.GetSection(SettingsServiceExtensions.LocalizationSection + "/" + section);
  }

  internal static XmlNode GetXslTransformationSection(this IXmlSettingsProvider settings, string section)
  {
    return settings.GetSection(SettingsServiceExtensions.XslTransformationSection + "/" + section);
  }

  internal static XmlNode GetExceptionSettingsSection(this IXmlSettingsProvider settings, string section)
  {
    return settings.GetSection(SettingsServiceExtensions.ExceptionSettingsSection + "/" + section);
  }

  internal static XmlNode GetWebSecuritySettingsSection(this IXmlSettingsProvider settings, string section)
  {
    return settings.GetSection(SettingsServiceExtensions.WebSecuritySettingsSection + "/" + section);
  }

  /// <summary>
  /// String form of the cast below; a null result stays null.
  /// </summary>
  public static string GetValueAsString(this ISettingsProvider settings, IServiceLocator services, string path)
  {
    return (string)settings.GetValueAs(services, path, typeof(string));
  }

  /// <summary>
  /// Casts the object returned by the non-generic GetValueAs, asked for typeof(T), to T; a result
  /// of another type throws InvalidCastException.
  /// </summary>
  public static T GetValueAs<T>(this ISettingsProvider settings, IServiceLocator services, string path)
  {
    return (T)settings.GetValueAs(services, path, typeof(T));
  }
}
