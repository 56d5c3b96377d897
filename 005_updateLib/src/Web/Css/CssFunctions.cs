/*
 * Evaluates CSS functions at compile time through a case-insensitive table that maps function
 * names to handlers. Get returns the handler for a name, and the caller invokes it with the
 * compiler and the call node. Each handler reads its arguments in order through an
 * ArgumentIterator, which checks each argument's identifier type and throws CssException when an
 * argument is missing or has the wrong type. Optional trailing factors are detected by peeking one
 * argument ahead. Color results are turned back into CSS text with CssConverter.ToString, and
 * number results keep the input's unit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using update.Lib.Drawing;
using update.Lib.Web.Css.Model;

namespace update.Lib.Web.Css
{
    internal static class CssFunctions
    {
        /// <summary>
        /// A handler receives the compiler for context, which only Url reads, and returns the
        /// identifier that replaces the call.
        /// </summary>
        public delegate Identifier CssFunction(CssCompiler compiler, FunctionIdentifier function);

        /// <summary>
        /// Names are compared with OrdinalIgnoreCase, so "Darken(...)" and "darken(...)" resolve to
        /// the same handler.
        /// </summary>
        private static readonly IDictionary<string, CssFunction> _functions = new Dictionary<string, CssFunction>(StringComparer.OrdinalIgnoreCase)
        {
            { "url", Url },
            { "darken", Darken },
            { "lighten", Lighten },
            { "mix", Mix },
            { "fade", Fade },
            { "fadein", FadeIn },
            { "fadeout", FadeOut },
            { "rgb", RGB },
            { "rgba", RGBA },
            { "floor", Floor },
            { "ceil", Ceil },
            { "round", Round }
        };

        #region Functions

        /// <summary>
        /// The three channel numbers are rounded but not clamped, and Color.FromArgb throws
        /// ArgumentException outside 0–255. The fourth argument is a clamped factor: "50%" gives
        /// 0.5, and 255 * 0.5 = 127.5 rounds to even, giving alpha 128.
        /// </summary>
        private static Identifier RGBA(CssCompiler compiler, FunctionIdentifier function)
        {
            var arguments = Arguments(function);
            var r = arguments.GetNumber();
            var g = arguments.GetNumber();
            var b = arguments.GetNumber();
            var o = arguments.GetFactor();
            var color = Color.FromArgb((int)Math.Round(255.0 * o), (int)Math.Round(r), (int)Math.Round(g), (int)Math.Round(b));
            return new ColorIdentifier { Value = CssConverter.ToString(color) };
        }

        private static Identifier RGB(CssCompiler compiler, FunctionIdentifier function)
        {
            var arguments = Arguments(function);
            var r = arguments.GetNumber();
            var g = arguments.GetNumber();
            var b = arguments.GetNumber();
            // Alpha is fixed at fully opaque.
            var color = Color.FromArgb(255, (int)Math.Round(r), (int)Math.Round(g), (int)Math.Round(b));
            return new ColorIdentifier { Value = CssConverter.ToString(color) };
        }

        public static Identifier Darken(CssCompiler compiler, FunctionIdentifier function)
        {
            var arguments = Arguments(function);
            // Works in HSL so that only luminosity changes, then converts back to Color. The
            // default step is 0.1, and "20%" gives 0.2.
            var color = (HSLColor)arguments.GetColor();
            var diff = arguments.GetFactor(0.1);
            color.Luminosity -= diff;
            return new ColorIdentifier { Value = CssConverter.ToString((Color)color) };
        }

        public static Identifier Lighten(CssCompiler compiler, FunctionIdentifier function)
        {
            var arguments = Arguments(function);
            var color = (HSLColor)arguments.GetColor();
            var diff = arguments.GetFactor(0.1);
            color.Luminosity += diff;
            return new ColorIdentifier { Value = CssConverter.ToString((Color)color) };
        }

        /// <summary>
        /// Interpolates each channel linearly toward color2: ratio 0 gives color1, 1 gives color2,
        /// and the default 0.5 gives a midpoint, so R 0 and 255 give 127.5, which rounds to 128.
        /// </summary>
        public static Identifier Mix(CssCompiler compiler, FunctionIdentifier function)
        {
            var arguments = Arguments(function);
            var color1 = arguments.GetColor();
            var color2 = arguments.GetColor();
            var ratio = arguments.GetFactor(0.5);

            var color = Color.FromArgb(
                (int)Math.Round(color1.A + (color2.A - color1.A) * ratio),
                (int)Math.Round(color1.R + (color2.R - color1.R) * ratio),
                (int)Math.Round(color1.G + (color2.G - color1.G) * ratio),
                (int)Math.Round(color1.B + (color2.B - color1.B) * ratio));

            return new ColorIdentifier { Value = CssConverter.ToString(color) };
        }

        public static Identifier Fade(CssCompiler compiler, FunctionIdentifier function)
        {
            var arguments = Arguments(function);
            var color = arguments.GetColor();
            var alpha = arguments.GetFactor();
            // Replaces alpha outright rather than shifting it: fade(c, 30%) gives round(0.3 * 255)
            // = round(76.5) = 76 by even rounding.
            color = Color.FromArgb((int)Math.Round(alpha * 255), color.R, color.G, color.B);
            return new ColorIdentifier { Value = CssConverter.ToString(color) };
        }

        public static Identifier FadeIn(CssCompiler compiler, FunctionIdentifier function)
        {
            var arguments = Arguments(function);
            var color = arguments.GetColor();
            // The factor becomes an alpha delta: the default 0.1 adds 25.5, so alpha 200 becomes
            // 225.5, which rounds to 226, and Clamp255 caps the result at 255.
            var delta = 255.0 * arguments.GetFactor(0.1);
            color = Color.FromArgb(Clamp255(color.A + delta), color.R, color.G, color.B);
            return new ColorIdentifier { Value = CssConverter.ToString(color) };
        }

        public static Identifier FadeOut(CssCompiler compiler, FunctionIdentifier function)
        {
            var arguments = Arguments(function);
            var color = arguments.GetColor();
            // Same as FadeIn with the delta subtracted, so alpha 10 minus 25.5 gives -15.5, which
            // Clamp255 raises to 0.
            var delta = 255.0 * arguments.GetFactor(0.1);
            color = Color.FromArgb(Clamp255(color.A - delta), color.R, color.G, color.B);
            return new ColorIdentifier { Value = CssConverter.ToString(color) };
        }

        public static Identifier Url(CssCompiler compiler, FunctionIdentifier url)
        {
            // Without a resolver, or with no arguments, the same node is returned untouched.
            if (compiler.UrlResolver == null)
                return url;

            if (url.Arguments.Count < 1)
                return url;

            // Rewrites UriIdentifier arguments in place on the existing node and leaves arguments
            // of other types as they are.
            foreach (var argument in url.Arguments)
            {
                if (argument is UriIdentifier uri)
                    uri.Value = compiler.UrlResolver(uri.Value);
            }

            return url;
        }

        public static Identifier Floor(CssCompiler compiler, FunctionIdentifier function)
        {
            var arguments = Arguments(function);
            var number = arguments.Get<NumberIdentifier>();
            var culture = CultureInfo.InvariantCulture;
            // Parses with the invariant culture, so "2.7" with unit "px" yields "2" and keeps
            // "px". A non-numeric value makes double.Parse throw FormatException.
            var floored = Math.Floor(double.Parse(number.Value, culture)).ToString(culture);
            return new NumberIdentifier { Unit = number.Unit, Value = floored };
        }

        public static Identifier Ceil(CssCompiler compiler, FunctionIdentifier function)
        {
            var arguments = Arguments(function);
            var number = arguments.Get<NumberIdentifier>();
            var culture = CultureInfo.InvariantCulture;
            var ceiled = Math.Ceiling(double.Parse(number.Value, culture)).ToString(culture);
            return new NumberIdentifier { Unit = number.Unit, Value = ceiled };
        }

        public static Identifier Round(CssCompiler compiler, FunctionIdentifier function)
        {
            var arguments = Arguments(function);
            var number = arguments.Get<NumberIdentifier>();
            var culture = CultureInfo.InvariantCulture;
            // Math.Round defaults to banker's rounding: 2.5 becomes 2 and 3.5 becomes 4.
            var rounded = Math.Round(double.Parse(number.Value, culture)).ToString(culture);
            return new NumberIdentifier { Unit = number.Unit, Value = rounded };
        }

        #endregion

        /// <summary>
        /// Returns null for unknown names, so callers must check before invoking the handler.
        /// </summary>
        public static CssFunction Get(string value)
        {
            return _functions.TryGetValue(value, out var function) ? function : null;
        }

        private static ArgumentIterator Arguments(FunctionIdentifier function)
        {
            return new ArgumentIterator(function);
        }

        /// <summary>
        /// Rounds first, then clamps: -3.2 becomes 0 and 300.4 becomes 255.
        /// </summary>
        private static int Clamp255(double value)
        {
            var rounded = (int)Math.Round(value);
            return rounded < 0 ? 0 : rounded > 255 ? 255 : rounded;
        }

        /// <summary>
        /// Walks a call's arguments with a one-item lookahead. _peeked holds an argument that Eof
        /// fetched but no getter has consumed yet, and _eof stays true once the enumerator is
        /// exhausted.
        /// </summary>
        private class ArgumentIterator
        {
            private readonly FunctionIdentifier _function;
            private readonly IEnumerator<Identifier> _arguments;
            private Identifier _peeked;
            private bool _eof;

            public ArgumentIterator(FunctionIdentifier function)
            {
                _function = function;
                _arguments = function.Arguments.GetEnumerator();
            }

            public Color GetColor()
            {
                var colorIdentifier = Get<ColorIdentifier>();
                return CssConverter.ToColor(colorIdentifier.Value);
            }

            /// <summary>
            /// The default is used only when no arguments remain; a present argument of the wrong
            /// type still throws.
            /// </summary>
            public double GetFactor(double defaultValue)
            {
                return Eof ? defaultValue : GetFactor();
            }

            public double GetFactor()
            {
                var number = Get<NumberIdentifier>();
                var factor = CssConverter.ToDouble(number.Value);
                // A "%" unit is divided by 100, then the value is clamped to 0–1, so "150%" gives
                // 1.5, which becomes 1, and a unitless "0.3" stays 0.3.
                if (number.Unit != null && number.Unit == "%")
                    factor /= 100;
                return Math.Min(1, Math.Max(0, factor));
            }

            public double GetNumber()
            {
                var number = Get<NumberIdentifier>();
                var factor = CssConverter.ToDouble(number.Value);
                return factor;
            }

            /// <summary>
            /// Checking Eof advances the enumerator once and stashes the item in _peeked, so the
            /// next Get returns that item instead of skipping it.
            /// </summary>
            private bool Eof
            {
                get
                {
                    if (_eof)
                        return _eof;
                    if (_peeked != null)
                        return false;
                    _eof = !_arguments.MoveNext();
                    if (_eof)
                        return true;
                    _peeked = _arguments.Current;
                    return false;
                }
            }

            public T Get<T>() where T : Identifier
            {
                Identifier identifier;
                // A peeked argument is consumed first so that Eof followed by Get yields that
                // argument exactly once.
                if (_peeked != null)
                {
                    identifier = _peeked;
                    _peeked = null;
                }
                else
                {
                    if (!_arguments.MoveNext())
                        throw new CssException($"Missing arguments in call to function '{_function}'");
                    identifier = _arguments.Current;
                }

                if (!(identifier is T result))
                    throw new CssException($"Invalid arguments type in call to function '{_function}'! Expected {typeof(T).Name}, had {identifier.ToCss()}.");

                return result;
            }
        }
    }
}
