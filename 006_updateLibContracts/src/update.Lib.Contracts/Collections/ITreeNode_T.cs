/*
 * A tree node holding an item, a list of child nodes and a link to its tree.
 */
using System.Collections.Generic;

namespace update.Lib.Contracts.Collections
{
    public interface ITreeNode<T>
    {
        T Item { get; set; }

        IList<ITreeNode<T>> Children { get; }

        ITree<T> Tree { get; }


        void AddChild(ITreeNode<T> childNode);
    }
}
