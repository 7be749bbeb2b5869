using System;
using System.Collections.Generic;
using System.Linq;
using Caldaza.Common.Collections;
using Xunit;

namespace Xeml.Tests.Caldaza
{
    public class CollectionTests
    {
        private class Item
        {
            public string Id;
            public object Owner;
            public Item(string id) { Id = id; }
        }

        private class ItemCollection : ObservableIdCollectionBase<Item, string>
        {
            protected override string GetIdentifiere(Item item) { return item.Id; }
            protected override void SetOwner(Item item) { item.Owner = this; }
            protected override void RemoveOwner(Item item) { item.Owner = null; }
        }

        [Fact]
        public void SharedIdsAreFoundTogetherAndEventsTellEachChange()
        {
            ItemCollection items = new ItemCollection();
            List<string> log = new List<string>();
            items.ItemAdded += (s, e) => log.Add("+" + e.Item.Id);
            items.ItemRemoved += (s, e) => log.Add("-" + e.Item.Id);
            items.Cleared += (s, e) => log.Add("clear");
            Item a1 = new Item("a"), a2 = new Item("a"), b = new Item("b");
            items.Add(a1);
            items.Add(a2);
            items.Add(b);

            Assert.Same(items, a2.Owner);
            Assert.Same(a1, items.Find("a"));
            Assert.Equal(2, items.FindAll("a").Count);
            Assert.Equal(new[] { "a", "b" }, items.ListDistinctIdentifiers().ToArray());
            Assert.True(items.Exists(i => i.Id == "b"));

            items.Remove("a");
            Assert.False(items.Contains("a"));
            Assert.Null(a1.Owner);
            items.Clear();
            Assert.Null(b.Owner);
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

            Assert.Equal(4, tree.Count);
            Assert.Same(child, tree.FindNode("child"));
            Assert.Same(root, tree.FindNode("grandchild").Parent.Parent);
            Assert.Equal(2, tree.IndexOf("grandchild"));
            Assert.Equal(new[] { "root", "second", "child", "grandchild" },
                tree.Cast<TreeNode<string>>().Select(n => n.Content).ToArray());
            Assert.Equal(2, root.SubNodes(true).Count);
            Assert.Throws<ArgumentException>(() => tree.IndexOf("missing"));
        }
    }
}
