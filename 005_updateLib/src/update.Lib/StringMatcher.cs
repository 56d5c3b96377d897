/*
 * Decides whether a string matches any of a set of exact strings or regular expressions loaded
 * from an XML node. Load reads the CaseSensitive and UseRegularExpressions attributes, clears both
 * collections, then adds each Regex child element as a compiled pattern and each String child
 * element as an exact entry. IsMatch checks the exact set first and then the patterns. Both
 * collections stay null until their first AddMatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

using update.Lib.Xml;

namespace update.Lib
{
    public class StringMatcher
    {
        private bool _isCaseSensitive = true;
        private IDictionary<string, object> _matches;
        private IList<Regex> _regularExpressions;
        private bool _useRegularExpressions;

        protected bool IsCaseSensitive
        {
            get { return _isCaseSensitive; }
            set { _isCaseSensitive = value; }
        }

        public void Load(XmlNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            _isCaseSensitive = XmlConvert.ToBoolean(node.GetAttributeValue("CaseSensitive", XmlConvert.ToString(_isCaseSensitive)));
            _useRegularExpressions = XmlConvert.ToBoolean(node.GetAttributeValue("UseRegularExpressions", XmlConvert.ToString(_useRegularExpressions)));
            // Clearing after CaseSensitive is read matters, because the exact-match dictionary
            // takes its comparer when it is first created, and a dictionary left from an earlier
            // load would keep the old case rule.
            Clear();

            if (node.HasChildNodes)
            {
                var regexOptions = RegexOptions.Compiled | RegexOptions.Singleline;
                if (!_isCaseSensitive)
                    regexOptions |= RegexOptions.IgnoreCase;

                foreach (XmlNode childNode in node.ChildNodes)
                {
                    if (childNode.NodeType != XmlNodeType.Element)
                        continue;

                    if ("Regex" == childNode.LocalName)
                        AddMatch(new Regex(childNode.InnerText, regexOptions));
                    else if ("String" == childNode.LocalName)
                        AddMatch(childNode.InnerText);
                }
            }
        }

        public void Clear()
        {
            _regularExpressions = null;
            _matches = null;
        }

        public void AddMatch(Regex regex)
        {
            if (_regularExpressions == null)
                _regularExpressions = new List<Regex>();

            _regularExpressions.Add(regex);
        }

        public void AddMatch(string match)
        {
            // The comparer is fixed here, so a later change to IsCaseSensitive only affects
            // strings added after the next Clear.
            if (_matches == null)
            {
                var stringComparer = _isCaseSensitive
                                         ? StringComparer.CurrentCulture
                                         : StringComparer.CurrentCultureIgnoreCase;

                _matches = new Dictionary<string, object>(stringComparer);
            }

            // Dictionary.Add throws ArgumentException on a duplicate, including one that is equal
            // only under the chosen case rule, e.g. "Foo" then "foo" when matching is
            // case-insensitive.
            _matches.Add(match, null);
        }


        public bool IsMatch(string pattern)
        {
            if (_matches != null)
            {
                if (_matches.ContainsKey(pattern))
                    return true;
            }

            if (_regularExpressions != null)
            {
                return _regularExpressions.Any(regex => regex.IsMatch(pattern));
            }

            return false;
        }
    }
}
