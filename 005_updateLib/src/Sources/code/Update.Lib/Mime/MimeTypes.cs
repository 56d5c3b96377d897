using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using Microsoft.Win32;
using update.Lib.Contracts.Annotations;
using update.Lib.Settings;
#if !PocketPC && !WindowsCE
using update.Lib.ComponentModel;
using update.Lib.Contracts.Services;
using update.Lib.Extensions;
using update.Lib.Logging;
#endif
using update.Lib.Xml;

namespace update.Lib
{
  /// <summary>
  ///   Maps MIME types to file extensions and offers content type helpers.
  /// </summary>
  /// <remarks>
  ///   http://www.w3.org/Protocols/rfc2616/rfc2616-sec3.html#sec3.7 and http://msdn.microsoft.com/en-us/library/ms776930.aspx#CommonContentTypes_Table
  ///   <br />
  ///   {@link http://www.iana.org/assignments/media-types/index.html iana_types_list}
  /// </remarks>
  public static class MimeTypes
  {
    #region Constants, data.

    private static readonly Dictionary<string, string> _extensionToMimeType;
    private static readonly Dictionary<string, string> _mimeTypeToExtension;

    private static readonly char[] _mimeTypeDelimiters;

    private const RegexOptions Options =
      RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant;

    private static readonly Regex _rexApplicationXml = new Regex(
      "^application/(?:[a-z]+\\+)xml(\\s|;|$)",
      RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

    private static readonly Regex _rexPlainXml = new Regex(
      @"(application|text)\/xml(\s|;|$)",
      RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

    private static readonly Regex _rexJson = new Regex(
      @"(application|text)\/json(\s|;|$)",
      RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

    private static readonly Regex _rexHtml = new System.Text.RegularExpressions.Regex(
      @"^text\/html(\s|;|$)",
      RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

    private static readonly Regex _rexUrlEncoded = new Regex(
      @"^application\/x-www-form-urlencoded(\s|;|$)",
      RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

    private static readonly Regex _rexMultiPartFormData = new System.Text.RegularExpressions.Regex(
      @"^multipart\/form-data(\s|;|$)",
      RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

    private static readonly Regex _rexMultiPartMixed = new System.Text.RegularExpressions.Regex(
      @"^multipart\/mixed(\s|;|$)",
      RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

    #region Known mime types

    // Mime Types

    /// <summary>
    /// The json mime type.
    /// </summary>
    public const string Json = "application/json";

    /// <summary>
    /// The xml mime type.
    /// </summary>
    public const string Xml = "application/xml";

    /// <summary>
    /// The html mime type.
    /// </summary>
    public const string Html = "text/html";

    /// <summary>
    /// The text mime type.
    /// </summary>
    public const string Text = "text/plain";

    /// <summary>
    /// The css mime type.
    /// </summary>
    public const string Css = "text/css";

    /// <summary>
    /// The Java Script mime type.
    /// </summary>
    public const string JavaScript = "application/x-javascript";

    // HTTP Accepts/ Content types

    /// <summary>
    /// <c>*/*</c>
    /// </summary>
    public const string AcceptEverything = "*/*";

    #endregion

    #endregion

    /// <summary>
    /// Initializes the <see cref="MimeTypes"/> class.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
    static MimeTypes()
    {
      _extensionToMimeType = new Dictionary<string, string>();
      _mimeTypeToExtension = new Dictionary<string, string>();

      _mimeTypeDelimiters = new[]
      {
        '/', ' ', '\t'
      };

      BuildMimeTypes(true, true);
    }

    #region Public interface

    /// <summary>
    /// Gets the mime type.
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    /// <returns>The mime type, or <c>null</c> if unknown.</returns>
    [CanBeNull]
    public static string GetMimeType([CanBeNull]string fileName)
    {
      var extension = Path.GetExtension(fileName);

      if (string.IsNullOrEmpty(extension))
      {
        return null;
      }

      string result;

      _extensionToMimeType.TryGetValue(extension.ToLower(CultureInfo.CurrentCulture), out result);

      return result;
    }

    /// <summary>
    /// Gets the extension.
    /// </summary>
    /// <param name="mimeType">Type of the MIME.</param>
    /// <returns>The extension, or <c>null</c> if unknown.</returns>
    [CanBeNull]
    public static string GetExtension([CanBeNull]string mimeType)
    {
      if (null == mimeType)
      {
        return null;
      }

      string result;

      if (mimeType.StartsWith(".", StringComparison.CurrentCulture))
      {
        var index = mimeType.IndexOfAny(_mimeTypeDelimiters);

        return 0 < index ? mimeType.Substring(0, index) : mimeType;
      }

      _mimeTypeToExtension.TryGetValue(mimeType.ToLower(CultureInfo.CurrentCulture), out result);

      return result;
    }

    /// <summary>
    /// Adds the specified MIME type.
    /// </summary>
    /// <param name="mimeType">Type of the MIME.</param>
    /// <param name="extension">The extension.</param>
    public static void Add(string mimeType, string extension)
    {
      if (null == mimeType || null == extension)
      {
        return;
      }

      _extensionToMimeType[extension.ToLower(CultureInfo.CurrentCulture)] = mimeType;
      _mimeTypeToExtension[mimeType.ToLower(CultureInfo.CurrentCulture)] = extension;
    }

    /// <summary>
    ///   Adds the mime type/file type mapping to the registry.
    /// </summary>
    /// <param name="mimeType">Type of the MIME.</param>
    /// <param name="extension">The extension.</param>
    [ExcludeFromCodeCoverage]
    public static void AddToRegistry(string mimeType, string extension)
    {
      var text = "MIME\\Database\\Content Type\\" + mimeType;
      bool exists;

      using (var key2 = Registry.ClassesRoot.OpenSubKey(text))
      {
        exists = key2 != null;

        if (exists && key2.GetValue("Extension") == null)
        {
          using (var key3 = Registry.ClassesRoot.OpenSubKey(text, true))
          {
            if (key3 != null)
            {
              key3.SetValue("Extension", extension);
            }
          }
        }
      }

      if (!exists)
      {
        using (var key2 = Registry.ClassesRoot.CreateSubKey(text, RegistryKeyPermissionCheck.ReadWriteSubTree))
        {
          if (key2 != null)
          {
            key2.SetValue("Extension", extension);
          }
        }
      }

      text = extension;

      {
        using (var key2 = Registry.ClassesRoot.OpenSubKey(text))
        {
          if (key2 != null)
          {
            if (key2.GetValue("Content Type") == null)
            {
              using (var key3 = Registry.ClassesRoot.OpenSubKey(text, true))
              {
                if (key3 != null)
                {
                  key3.SetValue("Content Type", mimeType);
                }
              }
            }
            return;
          }
        }

        using (var key2 = Registry.ClassesRoot.CreateSubKey(text, RegistryKeyPermissionCheck.ReadWriteSubTree))
        {
          if (key2 != null)
          {
            key2.SetValue("Content Type", mimeType);
          }
        }
      }
    }

    /// <summary>
    /// Builds the mime types.
    /// </summary>
    /// <param name="readFromRegistry">if set to <c>true</c> [read from registry].</param>
    /// <param name="readFromSettings">if set to <c>true</c> [read from settings].</param>
    public static void BuildMimeTypes(bool readFromRegistry = true, bool readFromSettings = true)
    {
      lock (typeof(MimeTypes))
      {
        _extensionToMimeType.Clear();
        _mimeTypeToExtension.Clear();

        if (readFromRegistry)
        {
          try
          {
            using (var mimeTypes = Registry.ClassesRoot.OpenSubKey("MIME\\Database\\Content Type"))
            {
              if (mimeTypes != null)
              {
                var subKeys = mimeTypes.GetSubKeyNames();

                foreach (var subKey in subKeys)
                {
                  RegistryKey key;
                  using (key = mimeTypes.OpenSubKey(subKey))
                  {
                    if (key == null)
                    {
                      continue;
                    }

                    var extension = key.GetValue("Extension", null) as string;

                    if (null != extension)
                    {
                      Add(subKey, extension);
                    }

                    key.Close();
                  }
                }
              }
            }
          }
          catch (Exception ex)
          {
            Log.Current.Warning(LogFacilities.Default, "Failed to read mime types from registry. Continuing...", ex);
          }
        }

        if (readFromSettings)
        {
          try
          {
            XmlNode rootNode = null;

#if !PocketPC && !WindowsCE
            if (Application.IsInitialized)
            {
              var settingsProvider = Application.Current.TryGet<IXmlSettingsProvider>();

              if (settingsProvider != null)
              {
                rootNode = settingsProvider.GetSection(null);
              }
            }
            else
#endif
            {
              var settings = XmlFileSettingsManager.TryGetSettings();

              if (settings != null)
              {
                rootNode = settings.XmlRootNode;
              }
            }

            if (rootNode != null)
            {
              var mimeTypes = rootNode.SelectNodes("//MimeTypes/MimeType");

              if (null != mimeTypes)
              {
                foreach (XmlNode node in mimeTypes)
                {
                  var contentType = node.GetAttributeValue("contentType", null);
                  var extension = node.GetAttributeValue("extension", null);

                  if (null != contentType && null != extension)
                  {
                    Add(contentType, extension);
                  }
                }
              }
            }
          }
          catch (Exception ex)
          {
            Log.Current.Warning(LogFacilities.Default, "Failed to read MIME types from XML settings. Continuing...", ex);
          }
        }
      }
    }

    #endregion

    #region HTTP helpers

    /// <summary>
    /// Determines whether the specified content type is xml.
    /// </summary>
    /// <param name="contentType">Type of the content.</param>
    /// <returns>
    /// 	<c>true</c> if the specified content type is xml; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsXml(string contentType)
    {
      return !string.IsNullOrEmpty(contentType) && (_rexPlainXml.IsMatch(contentType) || _rexApplicationXml.IsMatch(contentType));
    }

    /// <summary>
    /// Determines whether the specified content type is xml.
    /// </summary>
    /// <param name="contentType">Type of the content.</param>
    /// <returns>
    /// 	<c>true</c> if the specified content type is xml; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsPlainXml(string contentType)
    {
      return !string.IsNullOrEmpty(contentType) && _rexPlainXml.IsMatch(contentType);
    }

    /// <summary>
    /// Determines whether the specified content type is json.
    /// </summary>
    /// <param name="contentType">Type of the content.</param>
    /// <returns>
    /// 	<c>true</c> if the specified content type is json; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsJson(string contentType)
    {
      return !string.IsNullOrEmpty(contentType) && _rexJson.IsMatch(contentType);
    }

    /// <summary>
    /// Determines whether the specified content type is html.
    /// </summary>
    /// <param name="contentType">Type of the content.</param>
    /// <returns>
    /// 	<c>true</c> if the specified content type is html; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsHtml(string contentType)
    {
      return !string.IsNullOrEmpty(contentType) && _rexHtml.IsMatch(contentType);
    }

    /// <summary>
    /// Determines whether the specified content type is a form content.
    /// </summary>
    /// <param name="contentType">Type of the content.</param>
    /// <returns>
    /// 	<c>true</c> if the specified content type is a form content; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsUrlEncoded(string contentType)
    {
      return !string.IsNullOrEmpty(contentType) && _rexUrlEncoded.IsMatch(contentType);
    }

    /// <summary>
    /// Determines whether the specified content type is a form file upload.
    /// </summary>
    /// <param name="contentType">Type of the content.</param>
    /// <returns>
    /// 	<c>true</c> if the specified content type is a form file upload; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsMultipartFormData(string contentType)
    {
      return !string.IsNullOrEmpty(contentType) && _rexMultiPartFormData.IsMatch(contentType);
    }

    /// <summary>
    /// Determines whether the specified content type is a compound file.
    /// </summary>
    /// <param name="contentType">Type of the content.</param>
    /// <returns>
    /// 	<c>true</c> if the specified content type is a compound file; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsMultipartMixed(string contentType)
    {
      return !string.IsNullOrEmpty(contentType) && _rexMultiPartMixed.IsMatch(contentType);
    }

    /// <summary>
    /// Determines whether the specified accept permits xml.
    /// </summary>
    /// <param name="accept">The accept types.</param>
    /// <returns>
    /// 	<c>true</c> if the specified accept permits xml; otherwise, <c>false</c>.
    /// </returns>
    public static bool AcceptsXml(string accept)
    {
      return IsXml(accept);
    }

    /// <summary>
    /// Determines whether the specified accept permits json.
    /// </summary>
    /// <param name="accept">The accept types.</param>
    /// <returns>
    /// 	<c>true</c> if the specified accept permits json; otherwise, <c>false</c>.
    /// </returns>
    public static bool AcceptsJson(string accept)
    {
      return IsJson(accept);
    }

    /// <summary>
    /// Determines whether the specified accept permits html.
    /// </summary>
    /// <param name="accept">The accept types.</param>
    /// <returns>
    /// 	<c>true</c> if the specified accept permits html; otherwise, <c>false</c>.
    /// </returns>
    public static bool AcceptsHtml(string accept)
    {
      return IsHtml(accept);
    }

    /// <summary>
    /// Determines whether the specified accept permits everything.
    /// </summary>
    /// <param name="accept">The accept types.</param>
    /// <returns>
    /// 	<c>true</c> if the specified accept permits everything; otherwise, <c>false</c>.
    /// </returns>
    public static bool AcceptsEverything(string accept)
    {
      return accept != null && !(accept.IndexOf(AcceptEverything, StringComparison.OrdinalIgnoreCase) < 0);
    }

    /// <summary>
    /// Determines whether the specified accept permits the specified content type.
    /// </summary>
    /// <param name="accept">The accept types.</param>
    /// <param name="contentType">Type of the content.</param>
    /// <returns>
    /// 	<c>true</c> if the specified accept permits content type; otherwise, <c>false</c>.
    /// </returns>
    public static bool Accepts(string accept, string contentType)
    {
      if (string.IsNullOrEmpty(accept))
      {
        return string.IsNullOrEmpty(contentType);
      }

      if (IsXml(contentType))
      {
        return AcceptsXml(accept);
      }

      if (IsJson(contentType))
      {
        return AcceptsJson(accept);
      }

      return string.IsNullOrEmpty(contentType) || accept.IndexOf(contentType, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    /// <summary>
    /// Finds the accepted content type in the accept string.
    /// </summary>
    /// <param name="accept">The accept types.</param>
    /// <returns>The first accepted content type, or <c>null</c> if it is <c>*/*</c>.</returns>
    [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase")]
    public static string AcceptToContentType(string accept)
    {
      if (string.IsNullOrEmpty(accept))
      {
        return accept;
      }

      var commaIndex = accept.IndexOf(',');
      var permittedContentType = commaIndex < 0 ? accept : accept.Substring(0, commaIndex);
      var semicolonIndex = permittedContentType.IndexOf(";", StringComparison.Ordinal);
      if (semicolonIndex >= 0)
      {
        permittedContentType = permittedContentType.Substring(0, semicolonIndex);
      }

      permittedContentType = permittedContentType.Trim().ToLowerInvariant();

      if (string.CompareOrdinal(permittedContentType, AcceptEverything) == 0)
      {
        return null;
      }

      return permittedContentType;
    }

    /// <summary>
    /// Determines whether the content types are equivalent.
    /// </summary>
    /// <param name="contentType">Type of the content.</param>
    /// <param name="otherContentType">Type of the other content.</param>
    /// <returns><c>true</c> if the content types are equivalent; otherwise, <c>false</c>.</returns>
    public static bool AreEquivalent(string contentType, string otherContentType)
    {
      if (string.IsNullOrEmpty(contentType) != string.IsNullOrEmpty(otherContentType))
      {
        return false;
      }

      return Accepts(contentType, otherContentType);
    }

    #endregion
  }
}
