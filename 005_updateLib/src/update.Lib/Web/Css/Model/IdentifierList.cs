using System.Collections.Generic;

namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// Values that stand together, separated by white space, as one function argument (<c>red 10%</c>).
    /// </summary>
    public class IdentifierList : Identifier
    {
        public IdentifierList()
        {
            Items = new List<Identifier>();
        }

        public IList<Identifier> Items { get; private set; }

        public override void Write(ICssWriter writer)
        {
            foreach (var item in Items)
                item.Write(writer);
        }
    }
}
