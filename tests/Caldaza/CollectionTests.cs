/*
 * Checks the Caldaza collections through small cases. TermCollection is tested as an id-keyed
 * observable collection that accepts duplicate ids, Tree and TreeNode for lookup, ordering and
 * moving nodes, and ColorMapper for its alpha handling. Each test builds its own collection and
 * asserts both state and raised events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Caldaza.Common;
using Caldaza.Common.Collections;
using Xeml.Document;
using Xunit;

namespace Xeml.Tests.Caldaza
{
    public class CollectionTests
    {
        /// <summary>ObservableIdCollectionBase through the document's TermCollection (terms keyed by TermId).</summary>
        [Fact]
        public void SharedIdsAreFoundTogetherAndEventsTellEachChange()
        {
            TermCollection items = new TermCollection();
            List<string> log = new List<string>();
            items.ItemAdded += (s, e) => log.Add("+" + e.Item.TermId);
            items.ItemRemoved += (s, e) => log.Add("-" + e.Item.TermId);
            items.Cleared += (s, e) => log.Add("clear");
            // a1 and a2 share the id "a", so lookups can be checked against duplicates.
            Term a1 = new Term("a"), a2 = new Term("a"), b = new Term("b");
            items.Add(a1);
            items.Add(a2);
            items.Add(b);

            Assert.Same(items, a2.Collection);
            // Find returns the first item added with the id, and FindAll returns both.
            Assert.Same(a1, items.Find("a"));
            Assert.Equal(2, items.FindAll("a").Count);
            // Each id is listed once, in the order it was first added.
            Assert.Equal(new[] { "a", "b" }, items.ListDistinctIdentifiers().ToArray());
            Assert.True(items.Exists(i => i.TermId == "b"));

            // Removing by id takes both "a" items, logs "-a" twice and clears their Collection.
            items.Remove("a");
            Assert.False(items.Contains("a"));
            Assert.Null(a1.Collection);
            // Clear raises only Cleared, so b logs no "-b", yet its Collection is still reset.
            items.Clear();
            Assert.Null(b.Collection);
            Assert.Equal(new[] { "+a", "+a", "+b", "-a", "-a", "clear" }, log.ToArray());
        }

        [Fact]
        public void TreeFindsAndEnumeratesNodesDepthFirst()
        {
            Tree<string> tree = new Tree<string>();
            TreeNode<string> root = tree.Add("root");
            TreeNode<string> child = tree.Add(root, "child");
            tree.Add(child, "grandchild");
            tree.Add("second");

            // Count includes nested nodes: root, child, grandchild and second.
            Assert.Equal(4, tree.Count);
            Assert.Same(child, tree.FindNode("child"));
            Assert.Same(root, tree.FindNode("grandchild").Parent.Parent);
            // The expected 2 matches counting root, child, grandchild in pre-order. Enumeration
            // below lists top-level nodes first.
            Assert.Equal(2, tree.IndexOf("grandchild"));
            Assert.Equal(new[] { "root", "second", "child", "grandchild" },
                tree.Cast<TreeNode<string>>().Select(n => n.Content).ToArray());
            // With true, sub-nodes are counted through all levels: child and grandchild.
            Assert.Equal(2, root.SubNodes(true).Count);
            Assert.Throws<ArgumentException>(() => tree.IndexOf("missing"));
        }

        [Fact]
        public void TreeNodesLeaveAndJoinTheTree()
        {
            Tree<string> tree = new Tree<string>();
            TreeNode<string> root = tree.Add("root");
            TreeNode<string> child = tree.Add(root, "child");
            tree.Remove(child);
            tree.Add(root, child);
            Assert.Same(root, child.Root);

            root.Add("leaf");
            TreeNode<string> leaf = tree.FindNode("leaf");
            // The leaf added through root.Add sits one level below root, which is level 0.
            Assert.Equal(1, leaf.Level);
            tree.Remove(leaf);
            Assert.Equal(1, root.SubNodeCount);

            // Removing the virtual root empties the tree, and root can then be attached again.
            tree.Remove(tree.VirtualRoot);
            Assert.Equal(0, tree.Count);
            tree.Add(root);
            // A node with null content must not break the later search for "second".
            tree.Add(root, (string)null);
            tree.Add("second");
            Assert.Equal("second", tree.FindNode("second").Content);
        }

        [Fact]
        public void ColorMappingKeepsItsAlphaChannel()
        {
            ColorMapping cm = new ColorMapping { Min = 0, Max = 100, MinColor = Color.Black, MaxColor = Color.White, AlphaChannel = 128 };
            // Mapping 50 between black and white still carries alpha 128 into the result color.
            Assert.Equal(128, ColorMapper.MapValue(50, cm).A);
        }
    }
}
