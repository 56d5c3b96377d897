/*
 * Checks HSLColor's implicit conversions to and from Color. An RGB color with alpha survives a
 * round trip, and pure red, dark green and blue come from hues of 0, 1/3 and 2/3.
 */
using System.Drawing;
using update.Lib.Drawing;
using Xunit;

namespace Enterprise.Tests
{
    public class DrawingTests
    {
        [Fact]
        public void HslColorConvertsToAndFromRgb()
        {
            Color rgb = Color.FromArgb(128, 100, 150, 200);

            HSLColor hsl = rgb;
            Color back = hsl;

            Assert.Equal(rgb.ToArgb(), back.ToArgb());
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), ((Color)new HSLColor(0.0, 1.0, 0.5)).ToArgb());
            Assert.Equal(Color.FromArgb(0, 128, 0).ToArgb(), ((Color)new HSLColor(1.0 / 3.0, 1.0, 0.25)).ToArgb());
            // A saturation of 2.0, above 1, still yields pure blue.
            Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), ((Color)new HSLColor(2.0 / 3.0, 2.0, 0.5)).ToArgb());
        }
    }
}
