using System.Net.Mime;

namespace update.Lib
{
  /// <summary>
  ///   Reads and writes MIME header values.
  /// </summary>
  public static class MimeTools
  {
    /// <summary>
    ///   Parses the value of a Content-Disposition header.
    /// </summary>
    public static ContentDisposition DecodeContentDisposition(string value)
    {
      return new ContentDisposition(value);
    }

    /// <summary>
    ///   Writes the value of a Content-Disposition header of the disposition type and the file name.
    /// </summary>
    public static string EncodeContentDisposition(string dispositionType, string fileName)
    {
      return new ContentDisposition { DispositionType = dispositionType, FileName = fileName }.ToString();
    }
  }
}
