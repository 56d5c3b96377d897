/*
 * Inlines a stylesheet's @import rules. Each URL is passed through UrlResolver, and each resolved
 * .css file is parsed from disk and merged into a temporary sheet, whose variables, mix-ins and
 * rules are then copied back onto the original. Imports are followed depth-first, so an imported
 * file's contents are appended before those of the sheet that imports it. Imports whose resolved
 * URL is not a .css path stay as @import rules at the front, in the order they were met.
 * UrlResolver must be set before Import runs, because it is invoked directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using update.Lib.Extensions;
using update.Lib.Web.Css.Model;

namespace update.Lib.Web.Css
{
    internal class CssImporter
    {
        private readonly StyleSheet _styleSheet;
        private StyleSheet _temporaryStylesheet;
        private int _keptImports;
        /// <summary>
        /// Holds the full paths currently being imported, compared ignoring case. A path is removed
        /// once its file is finished, so only cyclic imports are cut, and a file reached through
        /// two separate branches is inlined twice.
        /// </summary>
        private readonly HashSet<string> _importStack = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public Func<CssUrlResolverContext, string> UrlResolver { get; set; }

        public CssImporter(StyleSheet styleSheet)
        {
            _styleSheet = styleSheet;
        }

        public void Import()
        {
            // With no rules nothing is merged, not even variables or mix-ins.
            if (_styleSheet.Rules == null)
                return;

            _temporaryStylesheet = new StyleSheet { Rules = new List<Rule>() };
            foreach (var rule in _styleSheet.Rules)
            {
                if (!(rule is ImportRule import))
                    continue;

                if (Import(new CssUrlResolverContext{ ParentUrl = null, Url = import.Url.Value })) 
                    continue;
                    
                // _keptImports is the next front slot: the first kept import goes to index 0 and
                // the next to 1, so kept imports stay ahead of every merged rule in their original
                // order.
                _temporaryStylesheet.Rules.Insert(_keptImports++, import); // @import rules stand before all others
            }

            // The root sheet is added after all imports, so its variables and rules follow the
            // imported ones.
            Add(_styleSheet);

            _styleSheet.Variables = _temporaryStylesheet.Variables;
            _styleSheet.MixIns = _temporaryStylesheet.MixIns;
            _styleSheet.Rules = _temporaryStylesheet.Rules;
        }

        private bool Import(CssUrlResolverContext urlResolverContext)
        {
            var url = UrlResolver(urlResolverContext);
            if (!IsCssUrl(url)) return false;
            var parser = new CssParser();

            if (!File.Exists(url))
                return true;
            var fullPath = Path.GetFullPath(url);
            if (!_importStack.Add(fullPath))
                return true;
            var styleSheet = parser.ReadStyleSheet(url);

            if (styleSheet.Rules != null)
            {
                foreach (var rule in styleSheet.Rules)
                {
                    if (!(rule is ImportRule import))
                        continue;

                    // The importing file's resolved URL is passed as ParentUrl so that the
                    // resolver can interpret nested relative URLs.
                    if (Import(new CssUrlResolverContext { ParentUrl = url, Url = import.Url.Value })) 
                        continue;
                    
                    _temporaryStylesheet.Rules.Insert(_keptImports++, import); // @import rules stand before all others
                }
            }
            _importStack.Remove(fullPath);
            Add(styleSheet);
            return true;
        }

        private void Add(StyleSheet styleSheet)
        {
            if (styleSheet.Variables != null)
            {
                if (_temporaryStylesheet.Variables == null)
                    _temporaryStylesheet.Variables = new List<VariableRule>();
                _temporaryStylesheet.Variables.AddRange(styleSheet.Variables);
            }
            if (styleSheet.MixIns != null)
            {
                if (_temporaryStylesheet.MixIns == null)
                    _temporaryStylesheet.MixIns = new List<MixInRule>();
                _temporaryStylesheet.MixIns.AddRange(styleSheet.MixIns);
            }
            if (styleSheet.Rules != null)
            {
                if (_temporaryStylesheet.Rules == null)
                    _temporaryStylesheet.Rules = new List<Rule>();
                // Import rules are filtered out because each one has already been inlined,
                // dropped, or reinserted at the front.
                _temporaryStylesheet.Rules.AddRange(styleSheet.Rules.Where(r => !(r is ImportRule)));
            }
        }

        private static bool IsCssUrl(string url)
        {
            // "a/b.CSS" qualifies, but "b.less" and "b.css?v=1" do not.
            return !string.IsNullOrEmpty(url) && url.EndsWith(".css", StringComparison.OrdinalIgnoreCase);
        }
    }
}
