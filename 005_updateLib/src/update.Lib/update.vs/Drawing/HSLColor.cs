/*
 * Represents a color as hue, saturation, luminosity and alpha, each stored as a double in 0–1, and
 * converts implicitly to and from System.Drawing.Color. The public setters and the double-based
 * constructors clamp values through CheckRange, while conversion from Color writes the fields
 * directly from Color's own HSL accessors. Conversion back to Color uses the two-temporary
 * HSL-to-RGB scheme of GetTemp2 and GetColorComponent, with the hue shifted by a third for red and
 * blue. The SetRGB and SetARGB methods reuse that conversion and copy its result into the current
 * instance.
 */
using System;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;

namespace update.Lib.Drawing
{
    public class HSLColor
    {
        public double Hue
        {
            get { return _h; }
            set { _h = CheckRange(value); }
        }
        public double Saturation
        {
            get { return _s; }
            set { _s = CheckRange(value); }
        }
        public double Luminosity
        {
            get { return _l; }
            set { _l = CheckRange(value); }
        }
        public double Alpha
        {
            get { return _a; }
            set { _a = CheckRange(value); }
        }
        /// <summary>
        /// Out-of-range input is clamped rather than rejected, so 1.5 becomes 1 and -0.2 becomes 0,
        /// and hue does not wrap around.
        /// </summary>
        private static double CheckRange(double value)
        {
            if (value < 0.0)
                value = 0.0;
            else if (value > 1.0)
                value = 1.0;

            return value;
        }
        public override String ToString()
        {
            return String.Format("H: {0:#0.##} S: {1:#0.##} L: {2:#0.##}", Hue, Saturation, Luminosity);
        }
        public String ToRGBString()
        {
            Color color = (Color)this;
            return String.Format("R: {0:#0.##} G: {1:#0.##} B: {2:#0.##}", color.R, color.G, color.B);
        }
        #region Casts to/from System.Drawing.Color
        public static implicit operator Color(HSLColor color)
        {
            double r = 0, g = 0, b = 0;
            // Zero luminosity leaves r, g and b at 0, giving black for any hue or saturation. Zero
            // saturation gives a grey whose channels all equal the luminosity.
            if (color._l != 0)
            {
                if (color._s == 0)
                    r = g = b = color._l;
                else
                {
                    // Example: hue 0, saturation 1 and luminosity 0.5 give temp2 = 1 and temp1 =
                    // 0. Red's shifted hue of 1/3 lands in the flat band and gives 1, green's 0
                    // gives 0, and blue's -1/3 wraps to 2/3 and gives temp1, so the result is pure
                    // red.
                    double temp2 = GetTemp2(color);
                    double temp1 = 2.0 * color._l - temp2;
                    r = GetColorComponent(temp1, temp2, color.Hue + 1.0 / 3.0);
                    g = GetColorComponent(temp1, temp2, color.Hue);
                    b = GetColorComponent(temp1, temp2, color.Hue - 1.0 / 3.0);
                }
            }
            return Color.FromArgb((int)Math.Round(255 * color._a), (int)Math.Round(255 * r), (int)Math.Round(255 * g), (int)Math.Round(255 * b));
        }
        private static double GetColorComponent(double temp1, double temp2, double temp3)
        {
            // The ±1/3 hue offsets can leave 0–1, and a single wrap step is enough because the hue
            // itself lies in 0–1.
            temp3 = MoveIntoRange(temp3);
            if (temp3 < 1.0 / 6.0)
                return temp1 + (temp2 - temp1) * 6.0 * temp3;
            else if (temp3 < 0.5)
                return temp2;
            else if (temp3 < 2.0 / 3.0)
                return temp1 + ((temp2 - temp1) * ((2.0 / 3.0) - temp3) * 6.0);
            else
                return temp1;
        }

        private static double MoveIntoRange(double temp3)
        {
            if (temp3 < 0.0)
                temp3 += 1.0;
            else if (temp3 > 1.0)
                temp3 -= 1.0;
            return temp3;
        }

        private static double GetTemp2(HSLColor hslColor)
        {
            double temp2;
            if (hslColor._l < 0.5)
                temp2 = hslColor._l * (1.0 + hslColor._s);
            else
                temp2 = hslColor._l + hslColor._s - (hslColor._l * hslColor._s);
            return temp2;
        }

        public static implicit operator HSLColor(Color color)
        {
            // The fields are set directly, bypassing CheckRange. GetHue returns degrees, while
            // GetBrightness and GetSaturation already return values in 0–1.
            HSLColor hslColor = new HSLColor();
            hslColor._h = color.GetHue() / 360.0; // we store hue as 0-1 as opposed to 0-360 
            hslColor._l = color.GetBrightness();
            hslColor._s = color.GetSaturation();
            hslColor._a = color.A / 255.0;
            return hslColor;
        }

        public void SetRGB(int red, int green, int blue)
        {
            // The three-argument Color.FromArgb makes an opaque color, so this also sets alpha to
            // 1.
            Set((HSLColor)Color.FromArgb(red, green, blue));
        }

        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "ARGB", Justification = "To match casing of existing method SetRGB().")]
        public void SetARGB(int alpha, int red, int green, int blue)
        {
            Set((HSLColor)Color.FromArgb(alpha, red, green, blue));
        }

        private void Set(HSLColor hslColor)
        {
            _h = hslColor._h;
            _s = hslColor._s;
            _l = hslColor._l;
            _a = hslColor._a;
        }
        #endregion

        // Private data members below are on scale 0-1 
        private double _h = 1.0;
        /// <summary>
        /// With these defaults the parameterless constructor gives white (luminosity 1) with alpha
        /// 0, which is fully transparent.
        /// </summary>
        private double _s = 1.0;
        private double _l = 1.0;
        private double _a = 0.0;

        #region Constructors
        public HSLColor() { }
        public HSLColor(Color color)
        {
            SetARGB(color.A, color.R, color.G, color.B);
        }
        public HSLColor(int red, int green, int blue)
        {
            SetRGB(red, green, blue);
        }
        public HSLColor(double hue, double saturation, double luminosity)
        {
            // The three-argument form has no alpha parameter, so the color is made fully opaque.
            Alpha = 1.0;
            Hue = hue;
            Saturation = saturation;
            Luminosity = luminosity;
        }
        public HSLColor(double alpha, double hue, double saturation, double luminosity)
        {
            Alpha = alpha;
            Hue = hue;
            Saturation = saturation;
            Luminosity = luminosity;
        }
        #endregion
    }
}
