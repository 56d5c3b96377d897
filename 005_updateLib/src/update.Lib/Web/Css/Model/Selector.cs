using System.Collections.Generic;

namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// A simple selector (tag, class, id, attributes, pseudo classes and elements) and, through
    /// <see cref="Next"/>, the chain of selectors that follow it (<c>div.menu &gt; a:hover</c>).
    /// </summary>
    public class Selector
    {
        public Selector()
        {
            PseudoClasses = new List<PseudoClass>();
            PseudoElements = new List<string>();
        }

        public string Tag { get; set; }

        public string Class { get; set; }

        public string Id { get; set; }

        public List<AttributeSelector> Attributes { get; set; }

        public List<PseudoClass> PseudoClasses { get; set; }

        public List<string> PseudoElements { get; set; }

        /// <summary>
        /// Gets or sets how this selector is linked to the one before it.
        /// </summary>
        public ParentSelectorLinkType ParentLinkType { get; set; }

        /// <summary>
        /// Gets or sets the next selector of the chain.
        /// </summary>
        public Selector Next { get; set; }

        /// <summary>
        /// Returns this selector and those that follow it.
        /// </summary>
        public IEnumerable<Selector> Chain()
        {
            for (var selector = this; selector != null; selector = selector.Next)
                yield return selector;
        }

        /// <summary>
        /// Returns the last selector of the chain.
        /// </summary>
        public Selector Last()
        {
            var selector = this;
            while (selector.Next != null)
                selector = selector.Next;
            return selector;
        }

        /// <summary>
        /// Copies this selector and those that follow it, with their own lists.
        /// </summary>
        public Selector CloneChain()
        {
            var clone = (Selector)MemberwiseClone();
            if (Attributes != null)
                clone.Attributes = new List<AttributeSelector>(Attributes);
            if (PseudoClasses != null)
                clone.PseudoClasses = new List<PseudoClass>(PseudoClasses);
            if (PseudoElements != null)
                clone.PseudoElements = new List<string>(PseudoElements);
            if (Next != null)
                clone.Next = Next.CloneChain();
            return clone;
        }

        public void Write(ICssWriter writer)
        {
            var isFirst = true;
            foreach (var selector in Chain())
            {
                switch (selector.ParentLinkType)
                {
                    case ParentSelectorLinkType.Descendant:
                        if (!isFirst)
                            writer.WriteSeparator(" ");
                        break;
                    case ParentSelectorLinkType.Child:
                        writer.WriteOperator(">");
                        break;
                    case ParentSelectorLinkType.AdjacentSibling:
                        writer.WriteOperator("+");
                        break;
                    case ParentSelectorLinkType.Sibling:
                        writer.WriteOperator("~");
                        break;
                    case ParentSelectorLinkType.NestedDescendant:
                        writer.WriteOperator("/");
                        break;
                }
                isFirst = false;

                var tag = selector.ParentLinkType == ParentSelectorLinkType.Parent ? "&" + selector.Tag : selector.Tag;
                if (tag != null || selector.Class != null || selector.Id != null)
                    writer.WriteSelector(tag, selector.Class, selector.Id);
                if (selector.Attributes != null)
                    foreach (var attribute in selector.Attributes)
                        attribute.Write(writer);
                if (selector.PseudoClasses != null)
                    foreach (var pseudoClass in selector.PseudoClasses)
                        writer.WriteIdentifier(pseudoClass.ToString());
                if (selector.PseudoElements != null)
                    foreach (var pseudoElement in selector.PseudoElements)
                        writer.WriteIdentifier("::" + pseudoElement);
            }
        }
    }
}
