/*
 * Extension methods over IEnumerable<T> that turn sequences into dictionaries, sets, arrays, lists
 * and joined strings, and that walk, slice, chunk and fold them. The dictionary builders accept a
 * null source and return an empty dictionary, and differ mainly in whether a repeated key keeps
 * the first or the last item. Methods written with yield return, such as ExcludeRange, Chunk,
 * OldAppend and OldPrepend, run lazily, so their argument checks fire on the first MoveNext rather
 * than at the call. SelectRecursive checks its argument eagerly and then hands the walk to a
 * private iterator.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

using update.Lib.Contracts.Annotations;

namespace update.Lib.Extensions;

/// <summary>
/// Provides a set of static extension methods for <see cref="IEnumerable{T}"/> for use with LINQ.
/// </summary>
public static class EnumerableExtensions
{
  /// <summary>
  /// Builds a dictionary keyed by keySelector; the indexer assignment overwrites, so when two items
  /// share a key the later one stays. A null source gives an empty dictionary; a null key from
  /// keySelector makes the Dictionary throw ArgumentNullException.
  /// </summary>
  [NotNull]
  public static IDictionary<TKey, TValue> ToDictionaryLastKeyWins<[NotNull] TKey, [NotNull] TValue>([CanBeNull] this IEnumerable<TValue> values, [NotNull] Func<TValue, TKey> keySelector)
  {
    if (keySelector == null)
      throw new ArgumentNullException(nameof(keySelector));

    Dictionary<TKey, TValue> result = new Dictionary<TKey, TValue>();

    if (values != null)
      foreach (TValue value in values)
      {
        var keyValue = keySelector(value);
        result[keyValue] = value;
      }

    return result;
  }

  /// <summary>
  /// Same as ToDictionaryLastKeyWins, but the ContainsKey check skips later items whose key was
  /// already seen, so for ["a1", "a2", "b1"] keyed by first letter the result keeps a1 and b1.
  /// </summary>
  [NotNull]
  public static IDictionary<TKey, TValue> ToDictionaryFirstKeyWins<[NotNull] TKey, [NotNull] TValue>([CanBeNull] this IEnumerable<TValue> values, [NotNull] Func<TValue, TKey> keySelector)
  {
    if (keySelector == null)
      throw new ArgumentNullException(nameof(keySelector));

    Dictionary<TKey, TValue> result = new Dictionary<TKey, TValue>();

    if (values != null)
      foreach (TValue value in values)
      {
        var keyValue = keySelector(value);

        if (!result.ContainsKey(keyValue))
          result[keyValue] = value;
      }

    return result;
  }

  /// <summary>
  /// Projecting form of first-key-wins: valueSelector runs only for the first item of each key, so
  /// later duplicates are never projected.
  /// </summary>
  [NotNull]
  public static IDictionary<TKey, TValue> ToDictionaryFirstKeyWins<[NotNull] TKey, TValue, [NotNull] TSource>([CanBeNull] this IEnumerable<TSource> values, [NotNull] Func<TSource, TKey> keySelector, [NotNull] Func<TSource, TValue> valueSelector)
  {
    if (keySelector == null)
      throw new ArgumentNullException(nameof(keySelector));

    if (valueSelector == null)
      throw new ArgumentNullException(nameof(valueSelector));

    Dictionary<TKey, TValue> result = new Dictionary<TKey, TValue>();

    if (values != null)
      foreach (TSource value in values)
      {
        var keyValue = keySelector(value);

        if (!result.ContainsKey(keyValue))
          result[keyValue] = valueSelector(value);
      }

    return result;
  }

  /// <summary>
  /// Projecting form of last-key-wins: valueSelector runs for every item and each result overwrites
  /// the earlier value for its key.
  /// </summary>
  [NotNull]
  public static IDictionary<TKey, TValue> ToDictionaryLastKeyWins<[NotNull] TKey, TValue, [NotNull] TSource>([CanBeNull] this IEnumerable<TSource> values, [NotNull] Func<TSource, TKey> keySelector, [NotNull] Func<TSource, TValue> valueSelector)
  {
    if (keySelector == null)
      throw new ArgumentNullException(nameof(keySelector));

    if (valueSelector == null)
      throw new ArgumentNullException(nameof(valueSelector));

    Dictionary<TKey, TValue> result = new Dictionary<TKey, TValue>();

    if (values != null)
      foreach (TSource value in values)
      {
        var keyValue = keySelector(value);
        result[keyValue] = valueSelector(value);
      }

    return result;
  }

  /// <summary>
  /// Copies pairs with Add, which throws ArgumentException on a repeated key instead of choosing a
  /// winner as the methods above do; null pairs gives an empty dictionary.
  /// </summary>
  [NotNull]
  public static IDictionary<TKey, TValue> ToDictionary<[NotNull] TKey, [NotNull] TValue>([CanBeNull] this IEnumerable<KeyValuePair<TKey, TValue>> pairs)
  {
    Dictionary<TKey, TValue> result = new Dictionary<TKey, TValue>();

    if (pairs != null)
      foreach (KeyValuePair<TKey, TValue> pair in pairs)
      {
        result.Add(pair.Key, pair.Value);
      }

    return result;
  }

  /// <summary>
  /// Returns the index of the item in the sequence that matches the specified predicate, or -1.
  /// </summary>
  public static int IndexOf<T>([NotNull] this IEnumerable<T> values, [NotNull] Func<T, bool> predicate)
  {
    if (values == null)
      throw new ArgumentNullException(nameof(values));

    if (predicate == null)
      throw new ArgumentNullException(nameof(predicate));

    // Zero-based position, advanced only after a non-matching item; for [4, 7, 9] with x > 5 the
    // result is 1.
    int index = 0;

    foreach (T value in values)
    {
      if (predicate(value))
        return index;
      index++;
    }

    return -1;
  }

  /// <summary>
  /// Materialises the sequence and collapses both null and empty input to null, so a single null
  /// test means no items.
  /// </summary>
  [CanBeNull]
  public static T[] ToArrayOrNull<T>([CanBeNull] this IEnumerable<T> values)
  {
    if (values == null)
      return null;

    var array = values.ToArray();
    return array.Length == 0 ? null : array;
  }

  [NotNull]
  public static IEnumerable<T> ToEmptyIfNull<T>([CanBeNull] this IEnumerable<T> values)
  {
    return values ?? Enumerable.Empty<T>();
  }

  /// <summary>
  /// Both ToSet overloads build a new HashSet with the default equality comparer, dropping
  /// duplicates; null input gives an empty set.
  /// </summary>
  [NotNull]
  public static ISet<T> ToSet<T>([CanBeNull] this IEnumerable<T> values)
  {
    return values == null ? new HashSet<T>() : new HashSet<T>(values);
  }

  [NotNull]
  public static ISet<TKey> ToSet<T, TKey>([CanBeNull] this IEnumerable<T> values, Func<T, TKey> keySelector)
  {
    return values == null ? new HashSet<TKey>() : new HashSet<TKey>(values.Select(keySelector));
  }

  /// <summary>
  /// List counterpart of ToArrayOrNull: null for null or empty input, otherwise a new list.
  /// </summary>
  [CanBeNull]
  public static IList<T> ToListOrNull<T>([CanBeNull] this IEnumerable<T> values)
  {
    if (values == null)
      return null;

    var list = values.ToList();
    return list.Count == 0 ? null : list;
  }

  /// <summary>
  /// Writes the first item alone and prefixes every later item with separator, so [1, 2, 3] with
  /// ',' gives "1,2,3" and an empty sequence gives an empty string.
  /// </summary>
  public static string Join<T>([NotNull] this IEnumerable<T> joinMe, char separator)
  {
    if (joinMe == null)
      throw new ArgumentNullException(nameof(joinMe));

    var e = joinMe.GetEnumerator();
    var sb = new StringBuilder();

    if (e.MoveNext())
      sb.Append(e.Current);

    while (e.MoveNext())
      sb.Append(separator).Append(e.Current);

    return sb.ToString();
  }

  /// <summary>
  /// string.Join converts each item to text and writes null items as empty.
  /// </summary>
  public static string Join<T>([NotNull] this IEnumerable<T> joinMe, string separator)
  {
    if (joinMe == null)
      throw new ArgumentNullException(nameof(joinMe));

    return string.Join(separator, joinMe);
  }


  /// <summary>
  /// Flattens a tree in depth-first pre-order: each item is yielded, then its children and their
  /// descendants before its next sibling. With A having children B and C and B having child D, the
  /// order is A, B, D, C. A null getChildren returns source unchanged.
  /// </summary>
  [NotNull]
  public static IEnumerable<T> SelectRecursive<T>([NotNull] this IEnumerable<T> source, [CanBeNull] Func<T, IEnumerable<T>> getChildren)
  {
    if (source == null)
      throw new ArgumentNullException(nameof(source));

    return (getChildren == null) ? source : SelectRecursiveIterator(source, getChildren);
  }

  private static IEnumerable<T> SelectRecursiveIterator<T>(IEnumerable<T> source, Func<T, IEnumerable<T>> getChildren)
  {
    // Holds one enumerator per open level; the top of the stack is the level being read.
    var stack = new Stack<IEnumerator<T>>();

    try
    {
      stack.Push(source.GetEnumerator());

      while (stack.Count != 0)
      {
        var iter = stack.Peek();

        if (iter.MoveNext())
        {
          T current = iter.Current;

          yield return current;

          // getChildren runs only once the consumer asks for the next item, so stopping right
          // after an item never fetches its children; a null result marks a leaf.
          var children = getChildren(current);

          if (children != null)
            stack.Push(children.GetEnumerator());
        }
        else
        {
          // A finished level is disposed and popped so reading resumes in its parent.
          iter.Dispose();

          stack.Pop();
        }
      }
    }
    finally
    {
      // Dispose iterators that were pushed on the stack but have not been disposed.
      while (stack.Count != 0)
        stack.Pop().Dispose();
    }
  }

  /// <summary>
  /// Yields the first start items, skips the next count items and yields the rest, decrementing
  /// both counters per item. For 0..6 with start 2 and count 3 the output is 0, 1, 5, 6. A start of
  /// zero or less skips from the beginning, and a count of zero or less skips nothing.
  /// </summary>
  [NotNull]
  public static IEnumerable<T> ExcludeRange<T>(
    [NotNull] this IEnumerable<T> source, int start,
    int count)
  {
    if (source == null)
      throw new ArgumentNullException(nameof(source));

    foreach (var x in source)
    {
      if (start-- > 0)
        yield return x;
      else if (--count >= 0)
        continue;
      else
        yield return x;
    }
  }


  /// <summary>
  /// Splits the sequence into arrays of chunkSize items with a shorter last array, so five items
  /// with size 2 give [a, b], [c, d], [e].
  /// </summary>
  [NotNull]
  public static IEnumerable<IEnumerable<T>> Chunk<T>([NotNull] this IEnumerable<T> sequence, int chunkSize)
  {
    if (chunkSize <= 0)
      throw new ArgumentOutOfRangeException(nameof(chunkSize), "chunkSize must be greater than 0");

    var chunk = new List<T>(chunkSize);

    foreach (var item in sequence)
    {
      chunk.Add(item);

      if (chunk.Count == chunkSize)
      {
        // ToArray copies the buffer, so the yielded chunk stays intact after Clear reuses the
        // list.
        yield return chunk.ToArray();
        chunk.Clear();
      }
    }

    // Emits the leftover partial chunk; no empty chunk appears when the count divides evenly.
    if (chunk.Count > 0)
    {
      yield return chunk.ToArray();
    }
  }

  public static void ForEach<T>([NotNull] this IEnumerable<T> sequence, [NotNull] Action<T> action)
  {
    if (sequence == null)
      throw new ArgumentNullException(nameof(sequence));

    if (action == null)
      throw new ArgumentNullException(nameof(action));

    foreach (var item in sequence)
      action(item);
  }

  /// <summary>
  /// Returns the first item matching predicate, or defaultValue when none matches or the sequence
  /// is empty; enumeration stops at the first match.
  /// </summary>
  [CanBeNull]
  public static TSource FirstOrDefault<TSource>([NotNull] this IEnumerable<TSource> source,
      [NotNull] Func<TSource, bool> predicate, TSource defaultValue)
  {
    if (source == null)
      throw new ArgumentNullException(nameof(source));

    if (predicate == null)
      throw new ArgumentNullException(nameof(predicate));

    foreach (var item in source.Where(predicate))
      return item;

    return defaultValue;
  }

  /// <summary>
  /// Reports whether every item equals the first under EqualityComparer&lt;T&gt;.Default, returning
  /// false at the first mismatch with value left at default. An empty sequence returns true with
  /// value default, and [5, 5] returns true with value 5.
  /// </summary>
  [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
  public static bool AllEqual<T>([NotNull] this IEnumerable<T> values, out T value)
  {
    if (values == null)
      throw new ArgumentNullException(nameof(values));

    value = default;

    int count = 0;
    T current = default;

    foreach (var val in values)
    {
      count++;

      if (count == 1)
      {
        current = val;
        continue;
      }

      if (!EqualityComparer<T>.Default.Equals(current, val))
        return false;
    }

    value = current;
    return true;
  }

  [Obsolete("Use IEnumerable.Concat() or IEnumerable.Append()")]
  [NotNull]
  public static IEnumerable<T> After<T>([NotNull] this IEnumerable<T> values, params T[] elements)
  {
    if (values == null)
      throw new ArgumentNullException(nameof(values));

    return values.Concat(elements);
  }

  /// <summary>
  /// Puts elements ahead of values through Concat.
  /// </summary>
  [Obsolete("Use IEnumerable.Concat() or IEnumerable.Prepend()")]
  [NotNull]
  public static IEnumerable<T> Before<T>([NotNull] this IEnumerable<T> values, params T[] elements)
  {
    if (values == null)
      throw new ArgumentNullException(nameof(values));

    return elements.Concat(values);
  }


  /// <summary>
  /// Yields every item of head and then tail.
  /// </summary>
  public static IEnumerable<T> OldAppend<T>([NotNull] this IEnumerable<T> head, T tail)
  {
    if (head == null)
      throw new ArgumentNullException(nameof(head));
    foreach (var e in head)
      yield return e;
    yield return tail;
  }

  /// <summary>
  /// Yields head first, then every item of tail.
  /// </summary>
  public static IEnumerable<T> OldPrepend<T>([NotNull] this IEnumerable<T> tail, T head)
  {
    if (tail == null)
      throw new ArgumentNullException(nameof(tail));
    yield return head;
    foreach (var e in tail)
      yield return e;
  }

  /// <summary>
  /// Folds with the first item as the seed, so func runs one time fewer than the item count: [1, 2,
  /// 3] with addition gives 6, a single item comes back unchanged, and an empty sequence returns
  /// resultIfEmpty.
  /// </summary>
  [CanBeNull]
  public static TSource Aggregate<TSource>([NotNull] this IEnumerable<TSource> source, [NotNull] Func<TSource, TSource, TSource> func, TSource resultIfEmpty)
  {
    if (source == null)
      throw new ArgumentNullException(nameof(source));

    if (func == null)
      throw new ArgumentNullException(nameof(func));

    using (var e = source.GetEnumerator())
    {
      if (!e.MoveNext())
        return resultIfEmpty;

      var result = e.Current;

      while (e.MoveNext())
        result = func(result, e.Current);

      return result;
    }
  }

  /// <summary>
  /// Removes duplicates eagerly, keeping each value at the position of its first occurrence but
  /// replacing it with the last equal value; lookup maps a value to its index in list. With a
  /// case-insensitive comparer, ["a", "B", "A"] gives ["A", "B"]. A null comparer makes the
  /// Dictionary use the default comparer.
  /// </summary>
  [NotNull]
  public static IEnumerable<T> DistinctLastWins<T>([NotNull] this IEnumerable<T> values, IEqualityComparer<T> comparer)
  {
    var lookup = new Dictionary<T, int>(comparer);
    var list = new List<T>();

    foreach (var value in values)
    {
      if (lookup.TryGetValue(value, out int index))
      {
        list[index] = value;
      }
      else
      {
        lookup.Add(value, list.Count);
        list.Add(value);
      }
    }

    return list;
  }

  /// <summary>
  /// Same scheme with equality decided on keySelector's key, so the last item per key ends up in
  /// the first item's slot.
  /// </summary>
  [NotNull]
  public static IEnumerable<TValue> DistinctLastWins<TValue, TKey>([NotNull] this IEnumerable<TValue> values, Func<TValue, TKey> keySelector, IEqualityComparer<TKey> comparer)
  {
    var lookup = new Dictionary<TKey, int>(comparer);
    var list = new List<TValue>();

    foreach (var value in values)
    {
      var key = keySelector(value);
      if (lookup.TryGetValue(key, out int index))
      {
        list[index] = value;
      }
      else
      {
        lookup.Add(key, list.Count);
        list.Add(value);
      }
    }

    return list;
  }
}
