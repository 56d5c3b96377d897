/*
 * Tests the CSS pipeline of update.Lib.Web.Css. CssParser reads text or files into a StyleSheet,
 * CssCompiler changes that sheet in place by inlining imports, substituting variables and mix-ins,
 * flattening nested rules and evaluating expressions, and CssWriter prints it in compact or
 * indented form. Compile chains parse, compile and write, so values appear evaluated only because
 * the compiler runs before Write. Files for imports live in a per-instance temporary folder that
 * Dispose deletes.
 */
using System;
using System.IO;
using update.Lib.Web.Css;
using update.Lib.Web.Css.Model;
using Xunit;

namespace Enterprise.Tests
{
    public class CssTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "css-tests-" + Guid.NewGuid().ToString("N"));

        public CssTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private static StyleSheet Parse(string css)
        {
            return new CssParser().ReadStyleSheet(new StringReader(css));
        }

        /// <summary>
        /// Formatting defaults to None, the compact form that the expected strings in these tests
        /// use.
        /// </summary>
        private static string Write(StyleSheet styleSheet, CssFormatting formatting = CssFormatting.None)
        {
            var text = new StringWriter();
            using (var writer = new CssWriter(text) { Formatting = formatting })
                styleSheet.Write(writer);
            return text.ToString();
        }

        /// <summary>
        /// Lenient by default, so undefined names are reported through warningAction. Passing false
        /// selects strict mode, which throws instead.
        /// </summary>
        private static string Compile(string css, bool isLenient = true, Action<string> warningAction = null)
        {
            var styleSheet = Parse(css);
            new CssCompiler(styleSheet) { IsLenient = isLenient, WarningAction = warningAction }.Compile();
            return Write(styleSheet);
        }

        [Fact]
        public void LessLikeStyleSheetCompilesWithItsImportsIntoIndentedAndCompactCss()
        {
            // Defines !base and the rounded mix-in, which main.css reaches only through its
            // import. The expected output therefore depends on the import being inlined before
            // evaluation.
            File.WriteAllText(Path.Combine(_folder, "theme.css"),
                "/* shared */\n!base = #336699;\n=rounded(!r) { border-radius: !r; }\n.imported { color: !base; }\n");
            string main = Path.Combine(_folder, "main.css");
            File.WriteAllText(main, @"@import url(theme.css);
@import url(print.less) print;
!pad = 4px;
!wide = !pad * 3;
=box(!w, !b, !c) { width: (!w * 2); border: !b; color: darken(!c, 10%); }
#menu {
  padding: !pad (!pad / 2);
  background: darken(!base, 10%);
  color: lighten(#333, 20%);
  border-color: (#336699 + #111);
  =box(10px, 1px solid red, #fff);
  a {
    color: mix(#ff0000, #0000ff, 50%);
    =rounded(!wide);
    &:hover { color: fade(#000, 50%); }
  }
  > li { float: left; }
}
.note { =box(5px, 2px dotted #000, #336699); }
@media print { #menu { display: none; } }
@keyframes spin { from { opacity: 0; } to { opacity: 1; } }
");
            var styleSheet = new CssParser().ReadStyleSheet(main);
            // The resolver turns each import URL into a path in the test folder.
            new CssCompiler(styleSheet) { ImportUrlResolver = context => Path.Combine(_folder, context.Url) }.Compile();

            // Worked values: !pad 4px gives "4px 2px"; !wide is 4px*3=12px for border-radius; box
            // doubles 10px to 20px; #336699 + #111 adds per channel to #4477aa, written short as
            // #47a. The import with a media type stays as written, while theme.css is inlined
            // first.
            Assert.Equal("@import url(print.less) print;.imported{color:#336699;}"
                + "#menu{padding:4px 2px;background:#264d73;color:#666;border-color:#47a;width:20px;border:1px solid red;color:#e6e6e6;}"
                + "#menu a{color:#800080;border-radius:12px;}#menu a:hover{color:rgba(0,0,0,0.5);}#menu>li{float:left;}"
                + ".note{width:10px;border:2px dotted #000;color:#264d73;}@media print{#menu{display:none;}}"
                + "@keyframes spin{from{opacity:0;}to{opacity:1;}}", Write(styleSheet));
            // Indented output uses three spaces per level and Environment.NewLine between lines.
            Assert.Contains(string.Join(Environment.NewLine, "@media print {", "   #menu {", "      display: none;", "   }", "}"),
                Write(styleSheet, CssFormatting.Indented));
        }

        [Fact]
        public void StyleSheetsThatImportEachOtherAreImportedOnce()
        {
            File.WriteAllText(Path.Combine(_folder, "a.css"), "@import url(b.css);\n.a { x: 1; }\n");
            File.WriteAllText(Path.Combine(_folder, "b.css"), "@import url(a.css);\n.b { x: 2; }\n");
            var styleSheet = Parse("@import url(a.css);");
            new CssCompiler(styleSheet) { ImportUrlResolver = context => Path.Combine(_folder, context.Url) }.Compile();

            // a imports b and b imports a, yet each is inlined only once. b is inlined into a
            // ahead of a's own rule, so .b comes before .a.
            Assert.Equal(".b{x:2;}.a{x:1;}", Write(styleSheet));
        }

        [Fact]
        public void ParsedCssIsWrittenBackUnchangedInMeaning()
        {
            const string css = @"/* site */
@font-face { font-family: 'My Font'; src: url('fonts/my.woff'); }
html, body { margin: 0; padding: .5em auto; font: 12px Arial, sans-serif; }
div.menu > ul li + li ~ a[href^='http']:hover::after { content: 'it\'s'; color: #ff0000 !important; }
#main .red:nth-child(2n+1) { width: -1.5em; background: rgba(0, 0, 0, 0.5) url(img/a.png) no-repeat; }
a[target] p { quotes: ""\201C"" ""\201D""; z-index: 10 }
@media screen, print { .x { display: none; } }
@-webkit-keyframes fade { from { opacity: 0; } 50%, 75% { opacity: 1; } }";

            string written = Write(Parse(css));

            // Writing normalises the text: spaces around combinators and after commas are dropped,
            // .5em becomes 0.5em, double quotes become single quotes, and a missing final
            // semicolon is added.
            Assert.Equal("@font-face{font-family:'My Font';src:url('fonts/my.woff');}"
                + "html,body{margin:0;padding:0.5em auto;font:12px Arial,sans-serif;}"
                + @"div.menu>ul li+li~a[href^='http']:hover::after{content:'it\'s';color:#ff0000 !important;}"
                + "#main .red:nth-child(2n+1){width:-1.5em;background:rgba(0,0,0,0.5)url(img/a.png)no-repeat;}"
                + @"a[target] p{quotes:'\201C''\201D';z-index:10;}"
                + "@media screen,print{.x{display:none;}}@-webkit-keyframes fade{from{opacity:0;}50%,75%{opacity:1;}}", written);
            // Parsing the written text again gives the same text, and so does a detour through the
            // indented form, so both formats read back to the same sheet.
            Assert.Equal(written, Write(Parse(written)));
            Assert.Equal(written, Write(Parse(Write(Parse(css), CssFormatting.Indented))));
        }

        [Fact]
        public void NestedRulesJoinTheirParentsSelectors()
        {
            // & stands for the parent wherever it appears, a leading > or + keeps that combinator,
            // a leading / becomes a descendant space, and rules nested inside @media stay inside
            // it.
            Assert.Equal("a{color:red;}a:hover,a:focus{x:1;}.dark a{x:2;}a b i{x:3;}a>b{x:4;}a+p{x:5;}a span{x:6;}@media print{ul{x:7;}ul li{x:8;}}",
                Compile("a { color: red; &:hover, &:focus { x: 1; } .dark & { x: 2; } b { i { x: 3; } } > b { x: 4; } + p { x: 5; } / span { x: 6; } }"
                    + " @media print { ul { x: 7; li { x: 8; } } }"));
        }

        [Fact]
        public void IdentifiersThatBeginWithTrueOrFalseStayIdentifiers()
        {
            // Checks that true and false are not taken as keywords when they only begin an
            // identifier.
            Assert.Equal(".trueblue{font-family:falsetto;}", Write(Parse(".trueblue { font-family: falsetto; }")));
        }

        [Fact]
        public void NestedRulesJoinEachOfTheirParentsSelectors()
        {
            // Under a parent with a selector list, each nested selector is joined to every parent
            // selector, and deeper nesting repeats this, giving "a p u,b p u".
            Assert.Equal("a,b{color:red;}a i,b i{x:1;}a:hover,b:hover{x:2;}a p u,b p u{x:3;}",
                Compile("a, b { color: red; i { x: 1; } &:hover { x: 2; } p { u { x: 3; } } }"));
        }

        [Fact]
        public void ColourDividedBelowOneIsClippedToWhite()
        {
            // Dividing by 0.5 doubles each channel from 128 to 256, which is past 255, so every
            // channel is clipped and the result is #fff.
            Assert.Equal("a{w:#fff;}", Compile("a { w: (#808080 / 0.5); }"));
        }

        [Fact]
        public void ExpressionsAndColourFunctionsEvaluateOnNumbersAndColours()
        {
            // Worked values: 10 % 3em is 1em, so the unitless operand takes the other's unit;
            // #204060 / 4 gives #081018; lightening by 200% clips to #fff; floor and ceil keep the
            // unit.
            Assert.Equal("a{a:2.5px;b:1em;c:#f0f;d:#258;e:#404040;f:#081018;g:#888;"
                + "h:#010203;i:rgba(255,0,0,0.5);j:rgba(0,0,0,0.6);k:rgba(0,0,0,0.8);l:#fff;m:2;n:3em;}",
                Compile("!a = 10px; a { a: (!a / 4); b: (10 % 3em); c: (#f00 + #00f); d: (#336699 - #111); e: (#808080 * 0.5);"
                    + " f: (#204060 / 4); g: (#808080 + #080808); h: rgb(1, 2, 3); i: rgba(255, 0, 0, 0.5); j: fadein(rgba(0, 0, 0, 0.5), 10%);"
                    + " k: fadeout(black, 20%); l: lighten(#333, 200%); m: floor(2.7); n: ceil(2.1em); }"));

            // Adding px to em, a colour to a unit, or passing a number to a colour function throws
            // CssException.
            Assert.Contains("do not match", Assert.Throws<CssException>(() => Compile("a { w: (2px + 3em); }")).Message);
            Assert.Contains("Units are not supported", Assert.Throws<CssException>(() => Compile("a { w: (#123 + 1px); }")).Message);
            Assert.Contains("Expected ColorIdentifier", Assert.Throws<CssException>(() => Compile("a { w: darken(10px, 10%); }")).Message);
        }

        [Fact]
        public void UndefinedVariablesAndMixInsAreDroppedWhenLenientAndRejectedWhenStrict()
        {
            var warnings = new System.Collections.Generic.List<string>();

            // In lenient mode "w" is kept with an empty value, the unknown mix-in is dropped, and
            // both are reported in order.
            Assert.Equal("a{w:;x:1;}", Compile("a { w: !nope; =nomix; x: 1; }", true, warnings.Add));
            Assert.Equal(new[] { "Undefined variable '!nope'.", "Ignoring reference to unknown mix in 'nomix'." }, warnings);
            Assert.Throws<CssException>(() => Compile("a { w: !nope; }", false));
            Assert.Throws<CssException>(() => Compile("a { =nomix; }", false));
        }

        [Fact]
        public void SyntaxErrorsNameTheirPlace()
        {
            string file = Path.Combine(_folder, "broken.css");
            File.WriteAllText(file, "a {\n  color: : red;\n}");

            Assert.StartsWith(file + "(2:10): Invalid declaration.", Assert.Throws<CssException>(() => new CssParser().ReadStyleSheet(file)).Message);
            Assert.StartsWith("unknown(1:19): Unexpected token", Assert.Throws<CssException>(() => Parse("a { color: red; } }")).Message);
            // A character that starts no token gets its own message, unlike the extra brace, which
            // is a valid token in the wrong place.
            Assert.Contains("Unexpected character", Assert.Throws<CssException>(() => Parse("a { color: red; } ?")).Message);
        }
    }
}
