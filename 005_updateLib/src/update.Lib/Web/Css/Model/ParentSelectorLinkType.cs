namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// How a selector of a chain is linked to the one before it (or a nested rule's selector to its parent rule).
    /// </summary>
    public enum ParentSelectorLinkType
    {
        /// <summary>White space: a descendant (<c>a b</c>).</summary>
        Descendant,
        /// <summary><c>&gt;</c>: a child (<c>a &gt; b</c>).</summary>
        Child,
        /// <summary><c>+</c>: the next sibling (<c>a + b</c>).</summary>
        AdjacentSibling,
        /// <summary><c>~</c>: a later sibling (<c>a ~ b</c>).</summary>
        Sibling,
        /// <summary><c>/</c> before a nested rule: a descendant of the parent rule.</summary>
        NestedDescendant,
        /// <summary><c>&amp;</c>: the parent rule's selector itself (<c>&amp;:hover</c>).</summary>
        Parent
    }
}
