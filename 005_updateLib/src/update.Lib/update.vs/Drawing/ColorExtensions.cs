/*
 * Extension methods that do per-channel arithmetic on System.Drawing.Color values, either between
 * two colors or between a color and a scalar. Every channel result goes through one of the two
 * Clip helpers or stays within 0–255 by itself, so sums and products saturate instead of wrapping.
 * The color-with-color operations also act on alpha, while the scalar operations leave alpha as it
 * is.
 */
using System;
using System.Drawing;

namespace update.Lib.Drawing
{
    static class ColorExtensions
    {
        public static Color Add(this Color c1, Color c2)
        {
            var r = Clip(c1.R + c2.R);
            var g = Clip(c1.G + c2.G);
            var b = Clip(c1.B + c2.B);
            int a = c1.A;
            // Only a color with zero RGB and nonzero alpha counts as an alpha change, so adding
            // A=50 with RGB 0 to A=100 gives A=150, while any color with RGB content leaves c1's
            // alpha unchanged.
            if ((c2.R == 0) && (c2.G == 0) && (c2.B == 0) && (c2.A != 0))
            {
                a = c1.A + c2.A;
            }
            a = Clip(a);
            return Color.FromArgb(a, r, g, b);
        }

        public static Color Sub(this Color c1, Color c2)
        {
            var r = Clip(c1.R - c2.R);
            var g = Clip(c1.G - c2.G);
            var b = Clip(c1.B - c2.B);
            int a = c1.A;
            // Same pure-alpha rule as Add: subtracting A=50 with zero RGB from A=100 leaves A=50.
            if ((c2.R == 0) && (c2.G == 0) && (c2.B == 0) && (c2.A != 0))
            {
                a = c1.A - c2.A;
            }
            a = Clip(a);
            return Color.FromArgb(a, r, g, b);
        }

        public static Color Mul(this Color c1, Color c2)
        {
            // Channels act as fractions of 255: 200 * 128 / 255 = 100.39, which rounds to 100, and
            // multiplying by 255 leaves a channel unchanged.
            var r = Clip(((double)c1.R * c2.R) / 0xff);
            var g = Clip(((double)c1.G * c2.G) / 0xff);
            var b = Clip(((double)c1.B * c2.B) / 0xff);
            var a = Clip(((double)c1.A * c2.A) / 0xff);
            return Color.FromArgb(a, r, g, b);
        }

        public static Color Div(this Color c1, Color c2)
        {
            // This inverts Mul: 100 / 200 scaled by 255 gives 127.5, and Math.Round rounds half to
            // even, so the result is 128. A zero channel in c2 keeps c1's value.
            var r = Clip(c2.R == 0 ? c1.R : (0xff * (double)c1.R) / c2.R);
            var g = Clip(c2.G == 0 ? c1.G : (0xff * (double)c1.G) / c2.G);
            var b = Clip(c2.B == 0 ? c1.B : (0xff * (double)c1.B) / c2.B);
            var a = Clip(c2.A == 0 ? c1.A : (0xff * (double)c1.A) / c2.A);
            return Color.FromArgb(a, r, g, b);
        }

        public static Color Mod(this Color c1, Color c2)
        {
            // This is an integer remainder, so results are already below 256 and need no clipping.
            var r = c2.R == 0 ? c1.R : c1.R % c2.R;
            var g = c2.G == 0 ? c1.G : c1.G % c2.G;
            var b = c2.B == 0 ? c1.B : c1.B % c2.B;
            var a = c2.A == 0 ? c1.A : c1.A % c2.A;
            return Color.FromArgb(a, r, g, b);
        }

        public static Color Add(this Color c1, double v)
        {
            var r = Clip(c1.R + v);
            var g = Clip(c1.G + v);
            var b = Clip(c1.B + v);
            return Color.FromArgb(c1.A, r, g, b);
        }

        public static Color Sub(this Color c1, double v)
        {
            var r = Clip(c1.R - v);
            var g = Clip(c1.G - v);
            var b = Clip(c1.B - v);
            return Color.FromArgb(c1.A, r, g, b);
        }

        public static Color Mul(this Color c1, double v)
        {
            var r = Clip(c1.R * v);
            var g = Clip(c1.G * v);
            var b = Clip(c1.B * v);
            return Color.FromArgb(c1.A, r, g, b);
        }

        public static Color Div(this Color c1, double v)
        {
            if (v == 0) return c1;

            double r, g, b;
            r = c1.R / v;
            g = c1.G / v;
            b = c1.B / v;
            // The quotient is truncated before clipping, unlike the rounding Clip(double), so 255
            // / 2 = 127.5 gives 127.
            return Color.FromArgb(c1.A, Clip(Math.Truncate(r)), Clip(Math.Truncate(g)), Clip(Math.Truncate(b)));
        }

        public static Color Mod(this Color c1, double v)
        {
            // A zero divisor returns c1, because a remainder by 0.0 would give NaN.
            if (v == 0) return c1;

            double r, g, b;
            r = c1.R % v;
            g = c1.G % v;
            b = c1.B % v;
            return Color.FromArgb(c1.A, (int)r, (int)g, (int)b);
        }

        private static int Clip(int value)
        {
            if (value < 0) return 0;
            return value > 0xff ? 0xff : value;
        }

        private static int Clip(double value)
        {
            if (value < 0) return 0;
            // Math.Round rounds half to even here, so 2.5 gives 2 and 3.5 gives 4.
            return value > 0xff ? 0xff : (int)Math.Round(value);
        }
    }
}
