using System;
using update.Lib.Contracts.Annotations;
using update.Lib.Contracts;

namespace update.Lib.Xml
{
  /// <summary> An XSL context extension object that provides access to a localizer.
  /// </summary>
  [Export(Name = "ReportExtensions/Localizer", Scope = "$transient")]
  public sealed class XslLocalizerExtensionObject
  {
    /// <summary> Handed over in the constructor, never <c>null</c>.
    /// </summary>
    private readonly ILocalizer _localizer;

    /// <summary> Initializes a new instance of the <see cref="XslLocalizerExtensionObject"/>.
    /// </summary>
    /// <param name="localizer">A valid <see cref="ILocalizer"/> served from a IoC container.</param>
    /// <exception cref="ArgumentNullException">is thrown when <paramref name="localizer"/> is <c>null</c>.</exception>
    public XslLocalizerExtensionObject([NotNull]ILocalizer localizer)
    {
      // Checked here so the Localizer property and both Translate overloads can rely on a non-null
      // localizer.
      if (localizer == null) throw new ArgumentNullException("localizer");

      _localizer = localizer;
    }

    /// <summary>
    /// The underlying localizer.
    /// </summary>
    public ILocalizer Localizer
    {
      get { return _localizer; }
    }

    /// <summary>
    /// Translates the specified <paramref name="textId"/>.
    /// </summary>
    /// <param name="textId">The text identifier, not <c>null</c>.</param>
    /// <param name="defaultTranslation">The default translation returned  when <paramref name="textId"/> cannot be translated.</param>
    /// <returns>
    /// The translated text, never <c>null</c>.
    /// </returns>
    public string Translate(string textId, string defaultTranslation)
    {
      // The class is sealed, so this is always the instance handed to the constructor.
      return Localizer.Translate(textId, defaultTranslation);
    }

    /// <summary>
    /// Translates the specified <paramref name="textId"/>.
    /// </summary>
    /// <param name="textId">The text identifier, not <c>null</c>.</param>
    /// <returns>
    /// The translated text, never <c>null</c>.
    /// </returns>
    public string Translate(string textId)
    {
      // Passes null as the default, which leaves the fallback for an unknown textId to the
      // localizer.
      return Localizer.Translate(textId, null);
    }
  }
}
