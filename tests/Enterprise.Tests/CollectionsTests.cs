/*
 * Exercises the collection types of update.Lib.Collections through xUnit facts: a priority queue
 * ordered by a comparer, a sparse indexed set that clones deeply, a lock-guarded dictionary under
 * parallel writes, a dictionary view over a NameValueCollection, and XML round trips of
 * DictionaryObject. Each fact builds its own instances, so no state is shared between facts and
 * they can run in any order.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Xml;
using update.Lib.Collections;
using Xunit;

namespace Enterprise.Tests
{
    public class CollectionsTests
    {
        /// <summary>
        /// Minimal ICloneable element for IndexedSet. Clone copies Name into a new Item, so the
        /// clone test can tell copied items from shared ones by renaming the original after
        /// cloning.
        /// </summary>
        private sealed class Item : ICloneable
        {
            public string Name;

            public object Clone()
            {
                return new Item { Name = Name };
            }
        }

        [Fact]
        public void PriorityQueueDequeuesInTheOrderOfItsComparer()
        {
            // OrdinalIgnoreCase ranks the strings alphabetically without regard to case, which is
            // why "Alpha" comes out first although "delta" went in first.
            var queue = new PriorityQueue<string>(StringComparer.OrdinalIgnoreCase);
            queue.Enqueue("delta");
            queue.Enqueue("Alpha");
            queue.Enqueue("charlie");

            Assert.Equal("Alpha", queue.Dequeue());
            Assert.Equal("charlie", queue.Dequeue());
            // After two dequeues only "delta" is left. Dequeuing it empties the queue, and the
            // next Dequeue is expected to throw InvalidOperationException.
            Assert.Single(queue);
            queue.Dequeue();
            Assert.Throws<InvalidOperationException>(() => queue.Dequeue());
        }

        [Fact]
        public void PriorityQueueKeepsItemsOfEqualPriorityInTheirOrder()
        {
            var queue = new PriorityQueue<string>(StringComparer.OrdinalIgnoreCase);
            queue.Enqueue("b");
            queue.Enqueue("a");
            // "a" and "A" are equal under OrdinalIgnoreCase, so the expected order a, A, b shows
            // that ties leave in insertion order, while "b", enqueued first, still leaves last.
            queue.Enqueue("A");

            Assert.Equal(3, queue.Count);
            // Array elements are evaluated left to right, so the three Dequeue calls run in the
            // listed order.
            Assert.Equal(new[] { "a", "A", "b" }, new[] { queue.Dequeue(), queue.Dequeue(), queue.Dequeue() });
        }

        [Fact]
        public void IndexedSetKeepsLowAndHighIndexesAndClonesDeeply()
        {
            // The size 4 is far below index 1000, so the set is expected to accept indexes past
            // its initial size.
            var set = new IndexedSet<Item>(4);
            set[2] = new Item { Name = "low" };
            set[1000] = new Item { Name = "high" };
            set[3] = new Item { Name = "gone" };
            // Assigning null removes the item at index 3, which is why Count is 2 below.
            set[3] = null;

            var clone = (IndexedSet<Item>)set.Clone();
            // The clone is taken before this rename and keeps "low", which shows that Clone copied
            // the items instead of sharing them.
            set[2].Name = "changed";

            Assert.Equal(2, set.Count);
            Assert.Equal(new[] { "changed", "high" }, set.Items.Select(i => i.Name));
            Assert.Equal(new[] { "low", "high" }, clone.Items.Select(i => i.Name));
            // An index that was never set reads as null, while a negative index throws.
            Assert.Null(set[999]);
            Assert.Throws<ArgumentOutOfRangeException>(() => set[-1]);
        }

        [Fact]
        public void LockedDictionaryTakesParallelWritesAndEnumeratesASnapshot()
        {
            using (var dictionary = new LockedDictionary<int, int>())
            {
                // A thousand keys are written from parallel threads, and all of them must survive.
                System.Threading.Tasks.Parallel.For(0, 1000, i => dictionary[i] = i * 2);

                // Removing keys inside this foreach relies on the enumerator walking a snapshot.
                // Removing every key leaves the dictionary empty.
                foreach (var pair in dictionary)
                {
                    dictionary.Remove(pair.Key);
                }

                Assert.Empty(dictionary);
            }
        }

        [Fact]
        public void NameValueDictionaryWritesThroughToTheCollection()
        {
            // "tag" holds two values, which the dictionary view is expected to return as "a,b".
            var query = new NameValueCollection { { "id", "7" }, { "tag", "a" }, { "tag", "b" } };
            IDictionary<string, object> dictionary = new NameValueDictionary(query);

            // Add and Remove write straight through to query, as the later read of query["page"]
            // shows.
            dictionary.Add("page", "2");
            dictionary.Remove("id");

            Assert.Equal("2", query["page"]);
            Assert.Equal("a,b", dictionary["tag"]);
            Assert.False(dictionary.ContainsKey("id"));
            // Keys follow the collection's order: "id" is removed, "tag" is kept and "page" is
            // appended.
            Assert.Equal(new[] { "tag", "page" }, dictionary.Keys);
            Assert.Throws<ArgumentException>(() => dictionary.Add("tag", "c"));
            // A missing key throws ArgumentOutOfRangeException, not KeyNotFoundException.
            Assert.Throws<ArgumentOutOfRangeException>(() => dictionary["missing"]);
        }

        [Fact]
        public void DictionaryObjectRoundTripsThroughXml()
        {
            // Covers the value kinds of the XML form: a string with an ampersand that needs
            // escaping, a decimal, a bool, a list, a nested dictionary, and a null under a key
            // that contains a space.
            var data = new DictionaryObject(null, "Order")
            {
                { "customer", "Smith & Co" },
                { "total", 12.5m },
                { "paid", true },
                { "lines", new List<object> { "a", 2 } },
                { "address", new Dictionary<string, object> { { "city", "Wien" } } },
                { "due date", null }
            };
            var xml = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(xml))
            {
                data.WriteXml(writer);
            }

            DictionaryObject back = DictionaryObject.CreateFromReader(XmlReader.Create(new StringReader(xml.ToString())), null, null);

            Assert.Equal("Order", back.RootElementName);
            Assert.Equal("Smith & Co", back["customer"]);
            Assert.Equal(12.5m, back["total"]);
            Assert.Equal(true, back["paid"]);
            // The int 2 inside the list comes back as decimal 2m, while the top-level 12.5m stays
            // a decimal.
            Assert.Equal(new List<object> { "a", 2m }, back["lines"]);
            Assert.Equal("Wien", ((IDictionary<string, object>)back["address"])["city"]);
            // A null value keeps its key: ContainsKey is true and the value is null.
            Assert.True(back.ContainsKey("due date"));
            Assert.Null(back["due date"]);
        }

        [Fact]
        public void DictionaryObjectReadsBackDoublesWrittenWithAnExponentOrAsNaN()
        {
            // Both large exponents and NaN must come back as the same doubles, not as decimals or
            // strings.
            var data = new DictionaryObject(null, "Values") { { "small", 1E-300 }, { "large", 1E+300 }, { "none", double.NaN } };
            var xml = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(xml))
            {
                data.WriteXml(writer);
            }

            DictionaryObject back = DictionaryObject.CreateFromReader(XmlReader.Create(new StringReader(xml.ToString())), null, null);

            Assert.Equal(1E-300, back["small"]);
            Assert.Equal(1E+300, back["large"]);
            // Assert.Equal on object arguments compares with Equals, for which NaN equals NaN, so
            // this check can pass.
            Assert.Equal(double.NaN, back["none"]);
        }
    }
}
