/*
 * Flattens a parsed style sheet into plain CSS in place and returns the same StyleSheet object. If
 * an import resolver is set, imports run first. Then each top-level rule is rewritten: mix-in
 * references expand into declarations, variables are substituted, arithmetic on numbers and colors
 * is evaluated, and registered functions are applied. Nested child rules become top-level rules
 * whose selectors combine every ancestor's selectors, and they are emitted right after their
 * parent. Lookups read _styleSheet.Variables, which mix-in expansion swaps for a copy holding
 * bound arguments and then restores. Unknown names go through Warning, which throws only when
 * IsLenient is false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using update.Lib.Contracts.Annotations;
using update.Lib.Extensions;
using update.Lib.Web.Css.Model;

namespace update.Lib.Web.Css
{
    /// <summary>
    /// Compiles CSS code.
    /// </summary>
    public class CssCompiler
    {
        #region Fields

        /// <summary>
        /// The sheet being compiled. The Compile methods write their results back into it rather
        /// than building a new sheet.
        /// </summary>
        private readonly StyleSheet _styleSheet;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CssCompiler"/> class.
        /// </summary>
        /// <param name="styleSheet">The style sheet.</param>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="styleSheet"/> is <c>null</c>.</exception>
        public CssCompiler([NotNull] StyleSheet styleSheet)
        {
            if (styleSheet == null) throw new ArgumentNullException("styleSheet");

            _styleSheet = styleSheet;
            // Lenient by default, so undefined variables and mix-ins only produce warnings instead
            // of exceptions.
            IsLenient = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the import URL resolver.
        /// </summary>
        /// <value>
        /// The callback which handles the style sheet import url's.
        /// </value>
        public Func<CssUrlResolverContext, string> ImportUrlResolver { get; set; }

        /// <summary>
        /// Gets or sets the URL resolver.
        /// </summary>
        /// <value>
        /// The callback which handles the CSS url's.
        /// </value>
        public Func<string, string> UrlResolver { get; set; }

        /// <summary>
        /// Gets or sets the warning action.
        /// </summary>
        /// <value>
        /// The warning action.
        /// </value>
        public Action<string> WarningAction { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the style sheet should be compiled leniently.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the style sheet should be compiled leniently; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// Leniently compiled style sheets ignore variable references, mixins, etc. That are not defined.
        /// </remarks>
        public bool IsLenient { get; set; }

        /// <summary>
        /// Gets the style sheet.
        /// </summary>
        public StyleSheet StyleSheet
        {
            get { return _styleSheet; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Compiles this instance.
        /// </summary>
        /// <returns>
        /// The CSS <see cref="StyleSheet"/>.
        /// </returns>
        [NotNull]
        public StyleSheet Compile(bool keepVariablesAndMixIns = false)
        {
            // Import runs before any rule is compiled, so whatever it changes in the sheet is seen
            // by the compile steps below.
            if (ImportUrlResolver != null) Import();

            if (_styleSheet.Rules != null)
            {
                var rules = new List<Rule>();
                // One top-level rule can expand into several: the rule itself followed by its
                // flattened descendants, in that order. AddRange enumerates the iterator fully,
                // which also runs the Children = null step at its end.
                foreach (var rule in _styleSheet.Rules) rules.AddRange(Compile(rule));
                _styleSheet.Rules = rules;
            }

            // Mix-ins and variables are dropped only after every rule is compiled, because all
            // lookups need them until then.
            if (!keepVariablesAndMixIns)
            {
                _styleSheet.MixIns = null;
                _styleSheet.Variables = null;
            }

            return _styleSheet;
        }

        /// <summary>
        /// An iterator, so nothing runs until it is enumerated. It compiles the rule's declarations
        /// and any media or keyframe contents, yields the rule, then yields each flattened
        /// descendant after compiling its declarations.
        /// </summary>
        private IEnumerable<Rule> Compile(Rule rule)
        {
            // The cast selects the declaration-compiling overload instead of recursing into this
            // one.
            Compile((RuleBase)rule);

            var mediaRule = rule as MediaRule;
            if (mediaRule != null)
                Compile(mediaRule);

            var keyFramesRule = rule as KeyFramesRule;
            if (keyFramesRule != null)
                Compile(keyFramesRule);

            yield return rule;

            if (rule.Children != null)
            {
                foreach (var childRule in rule.Children)
                    foreach (var resolvedRule in CompileChildRule((Rule)childRule))
                    {
                        // Rules from CompileChildRule still carry the nested rule's uncompiled
                        // declarations, so they are compiled here before being yielded.
                        Compile((RuleBase)resolvedRule);
                        yield return resolvedRule;
                    }

                // Nested rules are removed so the output is flat. This runs only once the consumer
                // has enumerated past the last child.
                rule.Children = null;
            }
        }

        /// <summary>
        /// Builds full selectors for a nested rule from all of its ancestors. It yields a new rule
        /// only when the child has declarations, then recurses into grandchildren.
        /// </summary>
        private static IEnumerable<Rule> CompileChildRule(Rule child)
        {
            if (child.Parent != null)
            {
                // Only the first child selector's link is changed, from nested-descendant to plain
                // descendant.
                var firstChildSelector = child.Selectors[0];

                if (firstChildSelector.ParentLinkType == ParentSelectorLinkType.NestedDescendant)
                    firstChildSelector.ParentLinkType = ParentSelectorLinkType.Descendant;

                // The ancestors are processed in the reverse of Parents() order. Each step appends
                // the next ancestor's selectors to every chain built so far.
                var parents = child.Parents().Reverse().ToList();
                // Seeded with a single null so the first ancestor's selectors are taken unchanged
                // by the prefix == null path.
                var parentSelectors = new List<Selector> { null };
                foreach (var parent in parents)
                {
                    var parentRule = parent as Rule;
                    if (parentRule == null) continue;
                    if (parentRule.Selectors == null) continue;
                    var combined = new List<Selector>();
                    // Cross product of prefixes and selectors. For example, ancestors with
                    // selectors (a, b) and then (c, d) give four chains: a c, a d, b c, b d.
                    foreach (var prefix in parentSelectors)
                    foreach (var parentSelector in parentRule.Selectors)
                    {
                        var chain = parentSelector.CloneChain();
                        if (prefix != null)
                        {
                            chain = prefix.CloneChain();
                            // The ancestor's cloned chain is hung off the last node of the cloned
                            // prefix.
                            chain.Last().Next = parentSelector.CloneChain();
                        }
                        combined.Add(chain);
                    }
                    parentSelectors = combined;
                }

                var childSelectors = new List<Selector>();
                foreach (var firstParentSelector in parentSelectors)
                foreach (var childSelector in child.Selectors)
                {
                    // A Parent link anywhere in the chain means the ancestor chain is spliced in
                    // at that point rather than prepended.
                    var hasParentSelector = childSelector.Chain().Any(s => s.ParentLinkType == ParentSelectorLinkType.Parent);
                    if (hasParentSelector)
                    {
                        var selector = childSelector.CloneChain();
                        var insertSelector = firstParentSelector == null ? null : firstParentSelector.CloneChain();

                        // s walks the cloned child chain while p trails one node behind, so the
                        // node before the parent reference can be relinked.
                        Selector s = selector, p = null;
                        for (; s != null; s = s.Next)
                        {
                            if (s.ParentLinkType == ParentSelectorLinkType.Parent)
                            {
                                if (p != null)
                                {
                                    // The preceding node now points at the ancestor chain, and the
                                    // reference node is then merged onto or linked after that
                                    // chain's last node.
                                    p.Next = insertSelector;
                                    CombineWithParentSelector(insertSelector.Last(), s);
                                }
                                else
                                {
                                    // The reference is at the head of the chain, so the ancestor
                                    // chain becomes the start of the resulting selector.
                                    CombineWithParentSelector(insertSelector.Last(), s);
                                    selector = insertSelector;
                                }
                                // Only the first parent reference in a chain is replaced.
                                break;
                            }
                            p = s;
                        }

                        childSelectors.Add(selector);
                        p = null;
                    }
                    else
                    {
                        // Without a parent reference, the ancestor chain is prepended. The child
                        // selector object itself is linked in, not a clone of it.
                        var selector = firstParentSelector.CloneChain();
                        selector.Last().Next = childSelector;
                        childSelectors.Add(selector);
                    }
                }

                // A child holding only nested rules yields nothing for itself, but its children
                // still come out through the recursion below.
                if (child.Declarations != null)
                {
                    var rule = new Rule { Selectors = childSelectors, Declarations = child.Declarations };
                    yield return rule;
                }
            }

            // Each grandchild builds its own prefixes from its own Parents() sequence, independent
            // of the selectors combined above.
            if (child.Children != null)
            {
                foreach (var grandChild in child.Children)
                {
                    foreach (var resolvedRule in CompileChildRule((Rule)grandChild))
                    {
                        yield return resolvedRule;
                    }
                }
            }
        }

        /// <summary>
        /// Joins a parent-reference node onto the last node of an ancestor chain. If the node has
        /// no tag, class or id, it is only a suffix: its pseudo-classes, pseudo-elements and
        /// attributes move onto the ancestor node, and the node itself drops out of the chain.
        /// </summary>
        private static Selector CombineWithParentSelector(Selector parent, Selector child)
        {
            if (child.Tag == null && child.Class == null && child.Id == null)
            {
                if (child.PseudoClasses != null)
                {
                    if (parent.PseudoClasses == null)
                    {
                        parent.PseudoClasses = child.PseudoClasses;
                    }
                    else
                    {
                        parent.PseudoClasses.AddRange(child.PseudoClasses);
                    }
                }

                if (child.PseudoElements != null)
                {
                    if (parent.PseudoElements == null)
                    {
                        parent.PseudoElements = child.PseudoElements;
                    }
                    else
                    {
                        parent.PseudoElements.AddRange(child.PseudoElements);
                    }
                }

                if (child.Attributes != null)
                {
                    if (parent.Attributes == null)
                    {
                        parent.Attributes = child.Attributes;
                    }
                    else
                    {
                        parent.Attributes.AddRange(child.Attributes);
                    }
                }

                // The ancestor node takes the suffix node's place by linking straight to whatever
                // followed it.
                parent.Next = child.Next;

                return parent;
            }

            parent.Next = child;
            // A node with its own tag, class or id stays in the chain, linked after the ancestor
            // node as a descendant.
            child.ParentLinkType = ParentSelectorLinkType.Descendant;

            return parent;
        }

        /// <summary>
        /// Replaces the rule's declaration list. A mix-in reference expands to zero or more
        /// declarations, and every other declaration compiles one-to-one.
        /// </summary>
        private void Compile(RuleBase rule)
        {
            if (rule.Declarations != null)
            {
                var declarations = new List<DeclarationBase>();
                foreach (var d in rule.Declarations)
                {
                    var mixInDeclaration = d as MixInDeclaration;
                    if (mixInDeclaration != null) declarations.AddRange(Compile(mixInDeclaration));
                    else declarations.Add(Compile(d));
                }
                rule.Declarations = declarations;
            }
        }

        private void Compile(MediaRule rule)
        {
            if (rule.Rules == null)
                return;

            var rules = new List<Rule>();
            // The rules inside a media block are flattened the same way as top-level rules.
            foreach (var r in rule.Rules) rules.AddRange(Compile(r));
            rule.Rules = rules;
        }

        private void Compile(KeyFramesRule rule)
        {
            if (rule.KeyFrames == null)
                return;

            foreach (var keyFrame in rule.KeyFrames)
                Compile(keyFrame);
        }

        private void Compile(KeyFrameRule rule)
        {
            if (rule.Declarations == null)
                return;

            // Each keyframe declaration is compiled one-to-one through the DeclarationBase
            // overload, so mix-in references are not expanded here.
            rule.Declarations = rule.Declarations.Select(Compile).ToList();
        }

        /// <summary>
        /// Dispatches on identifier type. Expressions are evaluated, variables are substituted and
        /// may yield several identifiers, and lists are compiled item by item. Functions get
        /// compiled arguments and go to a CssFunctions entry when one is registered. Anything else
        /// passes through unchanged.
        /// </summary>
        private IEnumerable<Identifier> Compile(Identifier identifier)
        {
            var expression = identifier as ExpressionIdentifier;
            if (expression != null)
            {
                foreach(Identifier i in Compile(expression)) {
                  yield return i;
                }
            } else {
                VariableIdentifier variable = identifier as VariableIdentifier;
                if (variable != null)
                {
                  foreach(Identifier i in Compile(variable)) {
                    yield return i;
                  }
                }
                else
                {
                    var list = identifier as IdentifierList;
                    if (list != null)
                    {
                        var items = list.Items;
                        // A new list receives the compiled items, so the source list is not edited
                        // in place.
                        list = new IdentifierList();
                        for (int i = 0; i < items.Count; i++)
                            list.Items.Add(ToIdentifier(Compile(items[i])));

                        yield return list;
                        yield break;
                    }

                    var function = identifier as FunctionIdentifier;
                    if (function != null)
                    {
                        // Only the first compiled identifier of each argument is kept. For
                        // example, an argument variable whose value compiles to two identifiers
                        // passes just the first.
                        function = new FunctionIdentifier { Value = function.Value, Arguments = function.Arguments.Select(argument => Compile(argument).First()).ToList() };
                    }

                    if (function != null)
                    {
                        var fn = CssFunctions.Get(function.Value);
                        if (fn != null)
                        {
                            // The registered function receives this compiler and the call with
                            // compiled arguments, and its result replaces the call.
                            yield return fn(this, function);
                        }
                        else
                        {
                            yield return function;
                        }
                    }
                    else
                    {
                        yield return identifier;
                    }
                }
            }
        }

        /// <summary>
        /// Collapses a sequence: empty gives null, one item gives that item, and two or more give
        /// an IdentifierList. For example, a, b, c yields a list containing a, b and c.
        /// </summary>
        private static Identifier ToIdentifier(IEnumerable<Identifier> sequence)
        {
            var identifiers = sequence.GetEnumerator();
            if(!identifiers.MoveNext()) {
              return null;
            }
            var firstIdentifier = identifiers.Current;
            if (!identifiers.MoveNext())
            {
                return firstIdentifier;
            }

            var list = new IdentifierList();
            list.Items.Add(firstIdentifier);
            // A do-while is used because Current already holds the second item after the check
            // above.
            do {
              list.Items.Add(identifiers.Current);
            } while(identifiers.MoveNext());

            return list;
        }

        /// <summary>
        /// Expands a mix-in reference into compiled declarations. An unknown name yields none after
        /// the warning.
        /// </summary>
        private IEnumerable<DeclarationBase> Compile(MixInDeclaration declaration)
        {
            var name = declaration.Identifier.Value;
            // LastOrDefault makes the last definition with a given name win.
            var found = (_styleSheet.MixIns ?? new List<MixInRule>()).Where(v => v.Name == name).LastOrDefault();
            if (found == null)
            {
                Warning(string.Format("Ignoring reference to unknown mix in '{0}'.", name));
            }
            else
            {
                // the arguments are variables while a copy of the mix in is compiled: the next use binds its own
                var variables = _styleSheet.Variables;
                if (found.Arguments != null && declaration.Values != null)
                {
                    // The arguments are appended to a copy of the variables. Because lookups take
                    // the last match, they shadow sheet variables with the same name. Arguments
                    // pair up to the shorter count: a mix-in with arguments (a, b) called with one
                    // value binds only a.
                    _styleSheet.Variables = new List<VariableRule>(variables ?? new List<VariableRule>());
                    for (var i = 0; i < found.Arguments.Count && i < declaration.Values.Count; i++)
                        _styleSheet.Variables.Add(new VariableRule { Name = found.Arguments[i].Value, Value = ToIdentifier(Compile(declaration.Values[i])) });
                }
                // A fresh MixInRule shares the declaration list, so Compile(RuleBase) replaces the
                // list on this copy. The stored mix-in keeps its original declarations for the
                // next use.
                found = new MixInRule { Declarations = found.Declarations };
                Compile((RuleBase)found);
                // Restores the caller's variables. Since this is an iterator, the restore happens
                // during enumeration, before anything is yielded.
                _styleSheet.Variables = variables;

                if (found.Declarations != null)
                {
                    foreach (var mixInDeclaration in found.Declarations)
                        yield return Compile(mixInDeclaration);
                }
            }
        }

        /// <summary>
        /// Always returns a new Declaration, whatever the input type. Every value's compiled
        /// identifiers are flattened into one collection that keeps the original separator; null
        /// values give an empty collection.
        /// </summary>
        private DeclarationBase Compile(DeclarationBase declaration)
        {
            var values = new IdentifierCollection();
            if (declaration.Values != null)
            {
                values.Separator = declaration.Values.Separator;

                foreach(var value in declaration.Values)
                foreach(var i in Compile(value)) {
                    values.Add(i);
                }
            }

            return new Declaration
            {
                Identifier = declaration.Identifier,
                Values = values
            };
        }

        private IEnumerable<Identifier> Compile(VariableIdentifier variable)
        {
            var name = variable.Value;
            // The last definition wins, and its value is compiled recursively, so one variable can
            // refer to another.
            var found = (_styleSheet.Variables ?? new List<VariableRule>()).Where(v => v.Name == name).LastOrDefault();
            if (found != null)
            {
                foreach(Identifier i in Compile(found)) {
                  yield return i;
                }
            }
            else
            {
                Warning(string.Format("Undefined variable '{0}'.", name));
                // When lenient, an undefined variable compiles to an empty Identifier placeholder.
                yield return new Identifier();
            }
        }

        private IEnumerable<Identifier> Compile(VariableRule variableRule)
        {
            return Compile(variableRule.Value);
        }

        /// <summary>
        /// The left side is compiled first, and its result is returned alone when there is no
        /// operator or right side. Otherwise only the first compiled item of each side is used.
        /// When Evaluate cannot combine the two types, the expression is kept with compiled
        /// operands and its parenthesis flag.
        /// </summary>
        private IEnumerable<Identifier> Compile(ExpressionIdentifier expression)
        {
            var left = Compile(expression.LeftValue).ToList();
            var @operator = expression.Operator;
            if (@operator == null)
            {
                return left;
            }

            if (expression.RightValue == null)
            {
                return left;
            }

            var right = Compile(expression.RightValue).ToList();

            expression = new ExpressionIdentifier { LeftValue = left.First(), Operator = @operator, RightValue = right.First(), EncloseInParenthesis = expression.EncloseInParenthesis };

            var result = Evaluate(expression.LeftValue, @operator, expression.RightValue);
            return result == null ? new ExpressionIdentifier[] { expression } : new[] { result };
        }

        /// <summary>
        /// Handles only number with number, color with color, and color with number; any other
        /// pairing, such as number with color, returns null. A unitless side takes the other side's
        /// unit: 10px with 2 gives a result in px.
        /// </summary>
        private static Identifier Evaluate(Identifier leftValue, string @operator, Identifier rightValue)
        {
            var leftNumber = leftValue as NumberIdentifier;
            var rightNumber = rightValue as NumberIdentifier;
            var leftColor = leftValue as ColorIdentifier;
            var rightColor = rightValue as ColorIdentifier;

            if (leftNumber != null && rightNumber != null)
            {
                if (leftNumber.Unit != null && 
                    rightNumber.Unit != null &&
                    string.CompareOrdinal(leftNumber.Unit, rightNumber.Unit) != 0)
                {
                    // Mismatched units throw even when IsLenient is true, because this path does
                    // not go through Warning.
                    throw new CssException(string.Format(CultureInfo.InvariantCulture, "Failed to evaluate expression on numbers. Units '{0}' and '{1}' do not match!", leftNumber.Unit, rightNumber.Unit));
                }

                var lv = CssConverter.ToDouble(leftNumber.Value);
                var rv = CssConverter.ToDouble(rightNumber.Value);
                var result = CssArithmetic.Evaluate(lv, @operator, rv);

                return new NumberIdentifier
                {
                    Value = CssConverter.ToString(result),
                    Unit = leftNumber.Unit ?? rightNumber.Unit
                };
            }

            if (leftColor != null && rightColor != null)
            {
                var lv = CssConverter.ToColor(leftColor.Value);
                var rv = CssConverter.ToColor(rightColor.Value);
                var result = CssArithmetic.Evaluate(lv, @operator, rv);

                return new ColorIdentifier
                {
                    Value = CssConverter.ToString(result)
                };
            }

            if (leftColor != null && rightNumber != null)
            {
                if (rightNumber.Unit != null)
                    throw new CssException("Failed to evaluate expression on number and color. Units are not supported!");

                var lv = CssConverter.ToColor(leftColor.Value);
                var rv = CssConverter.ToDouble(rightNumber.Value);
                var result = CssArithmetic.Evaluate(lv, @operator, rv);

                return new ColorIdentifier
                {
                    Value = CssConverter.ToString(result)
                };
            }

            return null;
        }

        private void Import()
        {
            // The importer receives ImportUrlResolver as its UrlResolver, not this class's
            // UrlResolver property.
            var cssImporter = new CssImporter(_styleSheet)
            {
                UrlResolver = ImportUrlResolver
            };

            cssImporter.Import();
        }

        private void Warning(string message)
        {
            // The action runs first, so the message is reported even when strict mode then throws.
            if (WarningAction != null)
                WarningAction(message);
            if (!IsLenient)
                throw new CssException(message);
        }
        #endregion
    }
}
