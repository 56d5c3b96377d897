using System;
using System.Drawing;
using System.Text;
using System.Globalization;
using System.Text.RegularExpressions;

namespace update.Lib.Web.Css
{
  /// <summary>
  /// A class providing methods for converting between CSS values and .NET types.
  /// See <a href="http://www.w3.org/TR/CSS2/syndata.html">Syntax and basic data types</a>.
  /// </summary>
  public static class CssConverter
  {
    /// <summary>
    /// Matches only lower-case rgba with integer channels and no spaces. It matches anywhere in the
    /// string, since the pattern is not anchored.
    /// </summary>
    private static readonly Regex _rexRgba = new Regex(@"rgba\(([0-9]+),([0-9]+),([0-9]+),([0-9\.]+)\)", RegexOptions.Compiled | RegexOptions.Singleline);
    
    /// <summary>
    /// Converts a <see cref="Double"/> to a {number} CSS value.
    /// </summary>
    /// <param name="value">
    /// The value to convert.
    /// </param>
    /// <returns>
    /// A {number} string value.
    /// </returns>
    public static string ToString(double value)
    {
      //Use of NumberFormatInfo.InvariantInfo is intentional to ensure that number are converted using a period as decimal separator.
      //After http://dotless.codeplex.com/discussions/283858
      return value.ToString(NumberFormatInfo.InvariantInfo);
    }
    
    /// <summary>
    /// Converts the specified string representation of a number to a {number} value.
    /// </summary>
    /// <param name="value">
    /// A string containing a {number} to convert.
    /// </param>
    /// <returns>
    /// A double-precision floating-point number using {number} representation.
    /// </returns>
    public static double ToDouble(string value)
    {
      // Invariant format, so "1.5" parses the same in every culture; non-numeric input throws.
      return double.Parse(value, NumberFormatInfo.InvariantInfo);
    }
    
    /// <summary>
    /// Converts a <see cref="String"/> to a {color} CSS value.
    /// </summary>
    /// <param name="value">
    /// A color name, hex string (eg. &quot;#123456&quot;, &quot;#123&quot;) or rgba string (eg. &quot;rgba(255,255,255,0.5)&quot;).
    /// </param>
    /// <returns>
    /// A {color} <see cref="Color"/>.
    /// </returns>
    public static Color ToColor(string value)
    {
      // Null or empty maps to black rather than failing.
      if (string.IsNullOrEmpty(value))
        return Color.Black;
      var match = _rexRgba.Match(value);
      if(match.Success)
      {
        var r = int.Parse(match.Groups[1].Value);
        var g = int.Parse(match.Groups[2].Value);
        var b = int.Parse(match.Groups[3].Value);
        // Alpha is a fraction scaled to a byte and floored, so 0.5 gives 127. Channels over 255,
        // or alpha over 1, are clipped. A channel too long for int throws OverflowException.
        var a = (int)Math.Floor(255 * double.Parse(match.Groups[4].Value, NumberStyles.AllowDecimalPoint, NumberFormatInfo.InvariantInfo));
        return Color.FromArgb(ClipToByte(a), ClipToByte(r), ClipToByte(g), ClipToByte(b));
      }
      return ColorTranslator.FromHtml(value);
    }

    /// <summary>
    /// Converts a <see cref="Color"/> to a {color} CSS value.
    /// </summary>
    /// <param name="color">The color.</param>
    /// <returns>A {color} <see cref="String"/>.</returns>
    public static string ToString(Color color)
    {
      // Any transparency forces the rgba form, because hex cannot carry alpha.
      if (color.A != 255)
      {
        return FormatRgba(color.R, color.G, color.B, color.A);
      }
      // Shorthand applies only when both hex digits of every channel match, so 0x33, 0x66, 0x99
      // gives "#369".
      if ((((color.R & 15) == (color.R >> 4)) && ((color.G & 15) == (color.G >> 4))) && ((color.B & 15) == (color.B >> 4)))
      {
        return "#" + Convert.ToString(color.R & 15, 16) + Convert.ToString(color.G & 15, 16) + Convert.ToString(color.B & 15, 16);
      }
      return ColorTranslator.ToHtml(color).ToLower(CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Formats the rgba variant of the specified color.
    /// </summary>
    /// <param name="red">The red.</param>
    /// <param name="green">The green.</param>
    /// <param name="blue">The blue.</param>
    /// <param name="alpha">The alpha.</param>
    /// <returns></returns>
    public static string FormatRgba(int red, int green, int blue, int alpha)
    {
      // The alpha byte becomes a fraction rounded to two places, so 128 gives 0.5.
      var a = alpha/255.0;
      return string.Format(CultureInfo.InvariantCulture, "rgba({0},{1},{2},{3})", ClipToByte(red), ClipToByte(green), ClipToByte(blue), Math.Round(a, 2).ToString(NumberFormatInfo.InvariantInfo)); 
    }

    /// <summary>
    /// Formats the rgba variant of the specified color.
    /// </summary>
    /// <param name="red">The red.</param>
    /// <param name="green">The green.</param>
    /// <param name="blue">The blue.</param>
    /// <param name="alpha">The alpha.</param>
    /// <returns></returns>
    public static string FormatRgba(int red, int green, int blue, double alpha)
    {
      return string.Format(CultureInfo.InvariantCulture, "rgba({0},{1},{2},{3})", ClipToByte(red), ClipToByte(green), ClipToByte(blue), Math.Round(alpha, 2).ToString(NumberFormatInfo.InvariantInfo));
    }

    /// <summary>
    /// Formats the specified color as a web hex color.
    /// </summary>
    /// <param name="red">The red.</param>
    /// <param name="green">The green.</param>
    /// <param name="blue">The blue.</param>
    /// <returns></returns>
    public static string FormatHexColor(int red, int green, int blue)
    {
      // Channels are clipped first, so (300, -5, 16) gives "#ff0010".
      return string.Format(CultureInfo.InvariantCulture, "#{0:x2}{1:x2}{2:x2}", ClipToByte(red), ClipToByte(green), ClipToByte(blue));
    }

    /// <summary>
    /// Escapes the specified value.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns></returns>
    /// <remarks> From: http://developer.mozilla.org/en/docs/Dynamic_Inspector%27s_JavaScript_Object_Format </remarks>
    public static string ToString(string value)
    {
      // Backslash and quotes are escaped with a backslash, and control or non-ASCII characters as
      // hex escapes. Input needing no escape is returned as the same instance. startIndex counts
      // the plain characters waiting to be copied, not a position.
      if (string.IsNullOrEmpty(value))
        return value;

      int valueLength = value.Length;
      var startIndex = 0;
      StringBuilder target = null;
      var wasEscaped = false;
      for (var i = 0; i < valueLength; i++)
      {
        char currentChar = value[i];
        //Character escapes
        switch (currentChar)
        {
          case '\\':
            if (target == null)
            {
              // Seeded with everything before the first escaped character.
              target = new StringBuilder(value, 0, i, valueLength * 2);
            }
            else if (startIndex > 0)
            {
              // Flushes the pending run of plain characters that ends just before i.
              target.Append(value, i - startIndex, startIndex);
            }
            startIndex = 0;
            // Backslash and quote escapes are not hex, so a following hex digit needs no
            // separator.
            wasEscaped = false;
            target.Append( @"\\");
            continue;
          case '\n':
            if (target == null)
            {
              target = new StringBuilder(value, 0, i, valueLength * 2);
            }
            else if (startIndex > 0)
            {
              target.Append(value, i - startIndex, startIndex);
            }
            startIndex = 0;
            wasEscaped = true;
            target.Append(@"\a");
            continue;
          case '\t':
            if (target == null)
            {
              target = new StringBuilder(value, 0, i, valueLength * 2);
            }
            else if (startIndex > 0)
            {
              target.Append(value, i - startIndex, startIndex);
            }
            startIndex = 0;
            wasEscaped = true;
            target.Append(@"\9");
            continue;
          case '\r':
            if (target == null)
            {
              target = new StringBuilder(value, 0, i, valueLength * 2);
            }
            else if (startIndex > 0)
            {
              target.Append(value, i - startIndex, startIndex);
            }
            startIndex = 0;
            wasEscaped = true;
            target.Append(@"\d");
            continue;
          case '\"':
            if (target == null)
            {
              target = new StringBuilder(value, 0, i, valueLength * 2);
            }
            else if (startIndex > 0)
            {
              target.Append(value, i - startIndex, startIndex);
            }
            startIndex = 0;
            wasEscaped = false;
            target.Append("\\\"");
            continue;
          case '\'':
            if (target == null)
            {
              target = new StringBuilder(value, 0, i, valueLength * 2);
            }
            else if (startIndex > 0)
            {
              target.Append(value, i - startIndex, startIndex);
            }
            startIndex = 0;
            wasEscaped = false;
            target.Append(@"\'");
            continue;
        }
        
        //Normal character, not handled by any case above
        if (currentChar < 32 || currentChar > 126)
        {
          if (target == null)
          {
            target = new StringBuilder(value, 0, i, valueLength*2);
          }
          else if (startIndex > 0)
          {
            target.Append(value, i - startIndex, startIndex);
          }
          // U+00E9 gives "\e9".
          target.AppendFormat(CultureInfo.InvariantCulture, @"\{0:x}", (int)currentChar);
          startIndex = 0;
          wasEscaped = true;
        }
        else
        {
          //Normal safe character
          if (wasEscaped && ((currentChar >= '0' && currentChar <= '9') || (currentChar >= 'A' && currentChar <= 'F') || (currentChar >= 'a' && currentChar <= 'f')))
          {
            // A space ends the hex escape so the next hex digit is not read as part of it: "a\nb"
            // gives "a\a b".
            target.Append(' ');
          }
          wasEscaped = false;
          startIndex++;
        }
      }
      if (target != null && startIndex > 0)
      {
        target.Append(value, value.Length - startIndex, startIndex);
      }
      return target?.ToString() ?? value;
    }

    /// <summary>
    /// Unquotes the specified value.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns></returns>
    public static string Unquote(string value)
    {
      if (string.IsNullOrEmpty(value))
        return value;

      char @char = value[0];
      // Trim removes every leading and trailing copy of the first character, so "''x''" gives "x",
      // and a mismatched closing quote stays.
      if (@char == '\'' || @char == '\"')
        return value.Trim(@char);

      return value;
    }

    private static int ClipToByte(int value)
    {
      return value < 0 ? 0 : (value > 255 ? 255 : value);
    }
  }
}
