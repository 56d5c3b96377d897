/*
 * Enumerates a tree node and all its descendants in depth-first pre-order by recursing lazily into
 * each child; a null node or null Children ends that branch without further items.
 */
using System.Collections.Generic;

using update.Lib.Contracts.Collections;

namespace update.Lib.Extensions;

public static class TreeNodeExtensions
{
  public static IEnumerable<ITreeNode<T>> AllNodes<T>(this ITreeNode<T> node)
  {
    if (node == null)
      yield break;

    // return self
    yield return node;

    if (node.Children == null)
      yield break;

    foreach (var child1 in node.Children)
    {
      foreach (var child2 in child1.AllNodes())
      {
        yield return child2;
      }
    }
  }
}
