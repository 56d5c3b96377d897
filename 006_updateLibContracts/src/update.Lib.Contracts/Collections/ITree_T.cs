/*
 * A tree that creates nodes, empty or with an item, with a settable Root and enumerable Nodes.
 */
using System.Collections.Generic;

namespace update.Lib.Contracts.Collections
{
    public interface ITree<T>
    {
        ITreeNode<T> CreateNode();

        ITreeNode<T> CreateNode(T item);

        ITreeNode<T> Root { get; set; }

        IEnumerable<ITreeNode<T>> Nodes { get; }
    }
}
