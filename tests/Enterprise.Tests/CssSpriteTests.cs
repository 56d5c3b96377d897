/*
 * Tests CssSpriteGenerator end to end in a temporary folder. PNG files are drawn with
 * System.Drawing and packed into one sprite sheet, and the CSS written next to the sheet is parsed
 * back with CssParser. Class names, sizes and background positions are then checked against pixel
 * colours in the sheet. xUnit creates a new instance for every fact, so each fact gets a fresh
 * folder, created in the constructor and deleted in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using update.Lib.Web.Css;
using update.Lib.Web.Css.Model;
using update.Lib.Web.Css.Sprites;
using Xunit;

namespace Enterprise.Tests
{
    public class CssSpriteTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "sprite-tests-" + Guid.NewGuid().ToString("N"));

        public CssSpriteTests()
        {
            Directory.CreateDirectory(Path.Combine(_folder, "images"));
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Fills the whole bitmap with one colour, so any pixel inside an image's rectangle in the
        /// sheet identifies that image.
        /// </summary>
        private string SaveImage(string name, int width, int height, Color color)
        {
            string fileName = Path.Combine(_folder, "images", name);
            using (var bitmap = new Bitmap(width, height))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                    graphics.Clear(color);
                bitmap.Save(fileName, ImageFormat.Png);
            }
            return fileName;
        }

        private CssSpriteGenerator Generate()
        {
            // The file list is sorted, so the generator sees the same order on every run.
            var generator = new CssSpriteGenerator
            {
                ImageFiles = Directory.GetFiles(Path.Combine(_folder, "images")).OrderBy(f => f).Select(f => new ImageFile { FileName = f }).ToList(),
                OutputImageFileName = Path.Combine(_folder, "sprites.png"),
                OutputCssFileName = Path.Combine(_folder, "sprites.css"),
                ImageUrlPrefix = "../img/"
            };
            generator.Generate();
            return generator;
        }

        /// <summary>
        /// Reads the generated CSS back with update.Lib's own parser: per class its declarations as text.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> ReadCss(string fileName)
        {
            StyleSheet styleSheet = new CssParser().ReadStyleSheet(fileName);
            // The rules are keyed by the class of their first selector, and ToDictionary throws if
            // two rules share a class.
            return styleSheet.Rules.ToDictionary(r => r.Selectors[0].Class,
                r => r.Declarations.ToDictionary(d => d.Identifier.ToCss(), d => d.Values.ToCss()));
        }

        [Fact]
        public void FolderOfImagesIsPackedIntoOneSheetWithItsCss()
        {
            SaveImage("Red_Icon.png", 16, 16, Color.Red);
            SaveImage("blue bar.png", 40, 8, Color.Blue);
            SaveImage("u8-img-green.png", 10, 30, Color.Lime);
            // A file that is not an image must be skipped without failing generation. The expected
            // class list has no entry for it.
            File.WriteAllText(Path.Combine(_folder, "images", "broken.png"), "not an image");

            Generate();

            var css = ReadCss(Path.Combine(_folder, "sprites.css"));
            // Class names come from file names: lower case, with spaces and underscores turned
            // into hyphens and a "u8-img-" prefix that is not doubled. For example "Red_Icon.png"
            // becomes u8-img-red-icon. The "img" rule holds the sheet's URL.
            Assert.Equal(new[] { "img", "u8-img-blue-bar", "u8-img-green", "u8-img-red-icon" }, css.Keys.OrderBy(k => k));
            Assert.Equal("url(../img/sprites.png)", css["img"]["background-image"]);
            using (var sheet = new Bitmap(Path.Combine(_folder, "sprites.png")))
            {
                foreach (var (name, width, height, color) in new[] { ("u8-img-red-icon", 16, 16, Color.Red), ("u8-img-blue-bar", 40, 8, Color.Blue), ("u8-img-green", 10, 30, Color.Lime) })
                {
                    var rule = css[name];
                    Assert.Equal(width + "px", rule["width"]);
                    Assert.Equal(height + "px", rule["height"]);
                    // The positions are negative offsets. Negating "0px -1008px", for example,
                    // gives the image's top-left corner at (0, 1008) in the sheet.
                    int[] position = rule["background-position"].Split(' ').Select(p => -int.Parse(p.Replace("px", ""))).ToArray();
                    // Both the top-left and the bottom-right pixels are checked, so the position
                    // and the size of each copied image are verified.
                    Assert.Equal(color.ToArgb(), sheet.GetPixel(position[0], position[1]).ToArgb());
                    Assert.Equal(color.ToArgb(), sheet.GetPixel(position[0] + width - 1, position[1] + height - 1).ToArgb());
                }
            }
        }

        [Fact]
        public void ImagesThatOverflowThePackGoBelowItAndOversizedOnesAreRejected()
        {
            // Five 600×1000 images, each with a different blue value, so every copy can be told
            // apart in the sheet.
            for (var i = 0; i < 5; i++)
                SaveImage("tall" + i + ".png", 600, 1000, Color.FromArgb(255, 0, 0, 50 * i));

            Generate();

            var positions = ReadCss(Path.Combine(_folder, "sprites.css")).Where(r => r.Key != "img").Select(r => r.Value["background-position"]);
            // Under ordinal sorting "0px 0px" comes last. Four images stack at y 0, 1008, 2016 and
            // 3024, a step of 1000 plus 8, while the fifth starts at 4096 instead of 4032, below
            // the packed area.
            Assert.Equal(new[] { "0px -1008px", "0px -2016px", "0px -3024px", "0px -4096px", "0px 0px" }, positions.OrderBy(p => p, StringComparer.Ordinal));

            SaveImage("wide.png", 1100, 10, Color.Black);
            // An image 1100 px wide is expected to be rejected, with "too large" in the
            // ArgumentException message.
            Assert.Contains("too large", Assert.Throws<ArgumentException>(() => Generate()).Message);
        }
    }
}
