/*
 * Drives the parameter tree control, shown inside a form, against a document whose environment
 * ontology holds four terms under the groups Climate, Light and Watering. Each test gets a fresh
 * document, story and control from the constructor and calls SetupStory only when it needs a
 * story. It then acts on the inner TreeView found by name: it looks nodes up by key, selects them,
 * clicks context menu items or raises the double click. Afterwards it reads back the story's
 * variables, the nodes' texts, colours and fonts, and how often the populate events fired.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EvveRen.ParameterBrowserCtrls;
using Xeml.Document;
using Xeml.Document.Contracts;
using Xunit;

namespace Xeml.Tests.EvveRen
{
    public class ParameterTreeTests : IDisposable
    {
        private readonly Story story;
        private readonly XemlDocument doc;
        private readonly ParameterTreeCtrl tree = new ParameterTreeCtrl();
        private readonly Form form;

        /// <summary>
        /// Setup with level 0 lists the document's ontologies before any story is set, so the menu
        /// shows the select-a-story hint and no Populate item until SetupStory is called.
        /// </summary>
        public ParameterTreeTests()
        {
            doc = EnvironmentDocument.Create(out story);
            form = EnvironmentDocument.Show(tree);
            tree.Setup(doc.DocumentResources, 0);
        }

        /// <summary>
        /// xUnit disposes each test's instance after the test, so every test closes its own form.
        /// </summary>
        public void Dispose()
        {
            form.Dispose();
        }

        /// <summary>
        /// Searches every level of the inner TreeView by node key, not by text, and returns the
        /// first match. It returns null when no node has the key, which the filter tests use to
        /// detect hidden terms.
        /// </summary>
        private static ParamTreeNode Node(ParameterTreeCtrl tree, string name)
        {
            TreeNode[] found = EnvironmentDocument.Find<TreeView>(tree, "treeView").Nodes.Find(name, true);
            return found.Length == 0 ? null : (ParamTreeNode)found[0];
        }

        /// <summary>
        /// Finds the menu item by name at any depth of the TreeView's context menu and clicks it,
        /// so it acts on whatever node the tree has selected; an unknown name throws on the [0]
        /// index.
        /// </summary>
        private static void Click(ParameterTreeCtrl tree, string menuItem)
        {
            ContextMenuStrip menu = EnvironmentDocument.Find<TreeView>(tree, "treeView").ContextMenuStrip;
            menu.Items.Find(menuItem, true)[0].PerformClick();
        }

        [Fact]
        public void TreeListsTheOntologysTermsAndMarksThoseTheStoryUses()
        {
            // One Climate term is added to the story before SetupStory, so the tree has to read
            // the story's existing variables when it is set up.
            story.Variables.Add(EnvironmentDocument.Term(doc, "XEO:0000101").EmitDefaultObject(false));
            tree.SetupStory(story, 0);

            TreeNode root = EnvironmentDocument.Find<TreeView>(tree, "treeView").Nodes["env"];
            // Each group folder shows used/total: Climate holds 101 and 102, and only 101 is in
            // the story, giving 1/2, while Light and Watering have none of their one term used.
            Assert.Equal(new[] { "Climate(1/2)", "Light(0/1)", "Watering(0/1)" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal("air temperature", Node(tree, "env:XEO:0000101").Text);
            // Terms used by the story are drawn RoyalBlue and unused ones Silver.
            Assert.Equal(Color.RoyalBlue, Node(tree, "env:XEO:0000101").ForeColor);
            Assert.Equal(Color.Silver, Node(tree, "env:XEO:0000102").ForeColor);
            Assert.NotNull(Node(tree, "env:XEO:0000111"));
            Assert.NotNull(Node(tree, "env:XEO:0000121"));
        }

        [Fact]
        public void PopulatingATermAddsItWithDefaultsAndRemovingTakesItOut()
        {
            tree.SetupStory(story, 0);
            int populated = 0, dePopulated = 0;
            // The counters show that each menu action raises its event exactly once.
            tree.ParameterPopulated += delegate { populated++; };
            tree.ParameterDePopulated += delegate { dePopulated++; };
            IDynamicOntologyTerm spec = EnvironmentDocument.Term(doc, "XEO:0000111");

            // Populate and Drop act on the selected node, so the term is selected by key before
            // the click.
            tree.SelectById("env:XEO:0000111");
            Click(tree, "populateToolStripMenuItem");

            DynamicTerm term = (DynamicTerm)story.Variables.Find("XEO:0000111");
            // Populating adds one value per context of the ontology term; both sides are sorted
            // because only the set of contexts is compared. Under the story itself every default
            // is timed at zero.
            Assert.Equal(spec.Contexts.OrderBy(c => c), term.Values.Select(v => v.Context).OrderBy(c => c));
            Assert.All(term.Values, v => Assert.Equal(TimeSpan.Zero, v.Time));
            Assert.Same(term, tree.SelectedNode.Variable);
            // The new variable comes under the ontology term's supervision, and dropping it ends
            // that supervision.
            Assert.Contains(term, spec.SupervisedObjects);
            Assert.Equal(1, populated);

            // Drop works on the same selected node, which stays in the tree but loses its
            // variable.
            Click(tree, "dropToolStripMenuItem");

            Assert.Null(story.Variables.Find("XEO:0000111"));
            Assert.Null(tree.SelectedNode.Variable);
            Assert.DoesNotContain(term, spec.SupervisedObjects);
            Assert.Equal(1, dePopulated);
        }

        [Fact]
        public void WithoutAStoryTheMenuShowsTheHintAndInfoOnlyOnATerm()
        {
            TreeView tv = EnvironmentDocument.Find<TreeView>(tree, "treeView");
            // With no story set, a group folder gets only the hint item and no Info item.
            tv.SelectedNode = Node(tree, "env.Climate");
            ContextMenuStrip menu = tv.ContextMenuStrip;
            // The menu is shown at (0,0) of the tree before Available is read, and it is closed
            // before the next case.
            menu.Show(tv, 0, 0);
            Assert.True(menu.Items["selectAStoryFirstToolStripMenuItem"].Available);
            Assert.False(menu.Items["infoToolStripMenuItem"].Available);
            menu.Close();

            // On a term, Info is offered, but Populate stays hidden while there is no story.
            tv.SelectedNode = Node(tree, "env:XEO:0000101");
            menu.Show(tv, 0, 0);
            Assert.True(menu.Items["infoToolStripMenuItem"].Available);
            Assert.False(menu.Items["populateToolStripMenuItem"].Available);
            menu.Close();
        }

        [Fact]
        public void DoubleClickPopulatesTheClickedTermNotTheSelectedOne()
        {
            tree.SetupStory(story, 0);
            tree.SelectById("env:XEO:0000111");
            TreeView tv = EnvironmentDocument.Find<TreeView>(tree, "treeView");
            // OnNodeMouseDoubleClick is protected, so it is invoked by reflection with 121 as the
            // clicked node while 111 stays selected. The asserts then show that only the clicked
            // node got a variable.
            typeof(TreeView).GetMethod("OnNodeMouseDoubleClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(tv, new object[] { new TreeNodeMouseClickEventArgs(Node(tree, "env:XEO:0000121"), MouseButtons.Left, 2, 0, 0) });

            Assert.Same(story.Variables.Find("XEO:0000121"), Node(tree, "env:XEO:0000121").Variable);
            Assert.Null(Node(tree, "env:XEO:0000111").Variable);
        }

        [Fact]
        public void PopulatingInASplitStartsTheDefaultsAtTheSplit()
        {
            // The split at day 2 is added below the story's node on the story board and then made
            // the tree's story.
            StorySplit split = new StorySplit { Label = "drought", TimePoint = TimeSpan.FromDays(2) };
            doc.StoryBoard.Add(doc.StoryBoard.FindNode(story), split);
            tree.SetupStory(split, 0);
            tree.SelectById("env:XEO:0000121");
            Click(tree, "populateToolStripMenuItem");

            DynamicTerm term = (DynamicTerm)split.Variables.Find("XEO:0000121");
            // Defaults of a term populated in the split are timed at the split's TimePoint of two
            // days, and the parent story's variables stay empty.
            Assert.All(term.Values, v => Assert.Equal(TimeSpan.FromDays(2), v.Time));
            Assert.Empty(story.Variables);
        }

        [Fact]
        public void ImportanceFilterHidesTermsBelowTheLevelAndShowsThemAgain()
        {
            ComboBox filter = EnvironmentDocument.Find<ComboBox>(tree, "comboBoxImportanceFilter");
            // RecommendationLevel in the stub ontology: 101 and 111 level 3, 102 level 2, 121 level 1.
            string[] all = { "env:XEO:0000101", "env:XEO:0000102", "env:XEO:0000111", "env:XEO:0000121" };

            // Index 2 keeps level 3 only, index 1 keeps levels 2 and 3, and index 0 keeps every
            // level. So 102, which is level 2, is hidden at index 2 and back at index 1.
            filter.SelectedIndex = 2;
            Assert.Equal(new[] { "env:XEO:0000101", "env:XEO:0000111" }, all.Where(n => Node(tree, n) != null));
            // Watering's only term, 121, is level 1, so at index 2 the whole folder goes, and at
            // index 0 it returns with its count.
            Assert.Null(Node(tree, "env.Watering"));

            filter.SelectedIndex = 1;
            Assert.Equal(new[] { "env:XEO:0000101", "env:XEO:0000102", "env:XEO:0000111" }, all.Where(n => Node(tree, n) != null));

            filter.SelectedIndex = 0;
            Assert.Equal(all, all.Where(n => Node(tree, n) != null));
            Assert.Equal("Watering(0/1)", Node(tree, "env.Watering").Text);
        }

        [Fact]
        public void ATermOfLevelZeroIsListedAsOneOfLevelOne()
        {
            // Setup is called again after the attribute change, so the tree is built from the new
            // level.
            EnvironmentDocument.Term(doc, "XEO:0000121").Attributes.Find("RecommendationLevel").Value = "0";
            tree.Setup(doc.DocumentResources, 0);
            // Level 1 and below: the font's base size.
            Assert.Equal(8.25f, Node(tree, "env:XEO:0000121").NodeFont.Size);

            ComboBox filter = EnvironmentDocument.Find<ComboBox>(tree, "comboBoxImportanceFilter");
            // Level 0 is treated as level 1: the term is hidden at index 1 and shown at index 0,
            // the same as 121 before the change.
            filter.SelectedIndex = 1;
            Assert.Null(Node(tree, "env:XEO:0000121"));
            filter.SelectedIndex = 0;
            Assert.NotNull(Node(tree, "env:XEO:0000121"));
        }
    }
}
