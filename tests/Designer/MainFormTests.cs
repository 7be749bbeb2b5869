/*
 * Drives the designer's MainForm on the example document in the output folder. TestForm collects
 * reported errors instead of showing them. MenuItem finds commands by name, and Labels reads the
 * story labels of a document's storyboard. The tests open and save a document, switch between code
 * and design mode, and follow a timeline click through to the parameter browser and value editor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Caldaza.Common.Collections;
using EvveRen.ParameterBrowserCtrls;
using EvveRen.ParameterEditCtrls;
using Xeml.Document;
using Xeml.Visualization;
using Xeml.Visualization.Controls;
using XemlInteractiveDesigner;
using Xunit;
using static Xeml.Tests.EvveRen.EnvironmentDocument;

namespace Xeml.Tests.Designer
{
    public class MainFormTests
    {
        private static ToolStripMenuItem MenuItem(Form form, string name)
        {
            // Only the drop-down items of top-level menus are searched, and First throws if no
            // item has the name.
            return form.MainMenuStrip.Items.OfType<ToolStripMenuItem>()
                .SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>())
                .First(i => i.Name == name);
        }

        /// <summary>
        /// Keeps the reported errors instead of showing them.
        /// </summary>
        private class TestForm : MainForm
        {
            public readonly List<string> Errors = new List<string>();

            protected override void ShowError(string message)
            {
                Errors.Add(message);
            }
        }

        private static string Example
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "examples", "drought-and-cold.xeml"); }
        }

        private static IEnumerable<string> Labels(XemlDocument doc)
        {
            return doc.StoryBoard.OfType<TreeNode<StoryBase>>().Select(n => n.Content.Label);
        }

        [Fact]
        public void OpensTheExampleWithItsOntologiesAndSavesItUnchanged()
        {
            // Saving overwrites this copy, which leaves the example itself untouched.
            string copy = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "saved", "example.xeml");
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(Example, copy, true);
            using (TestForm form = new TestForm())
            {
                form.OpenDocument(copy);
                Assert.Equal(new[] { "Control", "Cold", "Drought" }, Labels(form.Document));
                // Every environment, organism structure and positioning ontology handler must have
                // loaded.
                Assert.All(form.Document.DocumentResources.EnvironmentOntologyHandler
                        .Concat(form.Document.DocumentResources.OrganismStructureOntologyHandler)
                        .Concat(form.Document.DocumentResources.PositioningOntologyHandler),
                    r => Assert.Equal(Xeml.Document.Contracts.OntologyLoadState.Loaded, r.Handler.OntologyLoadState));
                Assert.Equal(ComponentLoadState.Loaded, form.Document.DocumentResources.DataProvider.Single().ComponentState);

                MenuItem(form, "saveMenuItem").PerformClick();
                Assert.Empty(form.Errors);
                // The saved text must equal the example with trailing whitespace removed.
                Assert.Equal(File.ReadAllText(Example).TrimEnd(), File.ReadAllText(copy));
            }
        }

        [Fact]
        public void EditedCodeIsTakenIntoTheDocumentAndBadCodeKeepsCodeMode()
        {
            using (TestForm form = new TestForm())
            {
                // The form is shown so that the control visibility checked below is real.
                form.Show();
                form.OpenDocument(Example);
                XemlDocument opened = form.Document;
                int changes = 0;
                form.DocumentChanged += delegate { changes++; };
                TextBox code = Find<TextBox>(form, "codeTextBox");
                TabControl tabs = Find<TabControl>(form, "designTabs");
                // The report tab is put in front so the report file is written when the document
                // is taken.
                tabs.SelectedTab = Find<TabPage>(form, "reportTab");

                MenuItem(form, "codeModeMenuItem").PerformClick();
                Assert.Contains("Label=\"Cold\"", code.Text);
                // Both the story label and the title are changed, so both can be checked in the
                // result.
                code.Text = code.Text.Replace("Label=\"Cold\"", "Label=\"Frost\"").Replace("Drought and cold", "Drought and frost");
                MenuItem(form, "designModeMenuItem").PerformClick();
                Assert.False(code.Visible);
                Assert.Equal(1, changes);
                Assert.Contains("Frost", Labels(form.Document));
                // The report in front is written for the document taken.
                Assert.Contains("<h1>Drought and frost on Arabidopsis</h1>", File.ReadAllText(Path.Combine(Path.GetTempPath(), "XemlReport", "report.htm")));

                MenuItem(form, "codeModeMenuItem").PerformClick();
                // Removing the closing bracket makes the code unreadable, so the switch back
                // fails.
                code.Text = code.Text.Replace("<StoryBoard>", "<StoryBoard");
                MenuItem(form, "designModeMenuItem").PerformClick();
                // Code mode stays, the error is reported once, and DocumentChanged is not raised
                // again.
                Assert.True(code.Visible);
                Assert.Single(form.Errors);
                Assert.Equal(1, changes);
                // The document is still the one taken from the first edit, not the one opened.
                Assert.NotSame(opened, form.Document);
            }
        }
    
        [Fact]
        public void TimelineSelectionLeadsTheParameterBrowserAndATermOpensInTheEditor()
        {
            using (TestForm form = new TestForm())
            {
                form.Show();
                form.OpenDocument(Example);
                ParameterTreeCtrl tree = Find<ParameterTreeCtrl>(form, "parameterTree");
                ParameterEditCtrl edit = Find<ParameterEditCtrl>(form, "parameterEdit");
                XemlViewer viewer = Find<AdvancedXemlViewer>(form, "xemlViewer").XemlViewer;
                Assert.Equal("Control", tree.Story.Label);

                VisStory cold = viewer.VisualElements.OfType<VisStory>().First(v => v.Story.Content.Label == "Cold");
                // Clicks 20 pixels inside the Cold element's left edge, halfway down, to select
                // that story.
                MouseDown(viewer, (int)cold.X + 20, (int)(cold.Y + cold.Size.Height / 2));
                Assert.Equal("Cold", tree.Story.Label);

                // The browser's id is the term id prefixed with the ontology alias. The story's
                // variables are looked up by the term id alone.
                tree.SelectById("XEO:XEO:0000101");
                Assert.Same(tree.Story.Variables.Find("XEO:0000101"), Find<ContextEditCtrl>(edit, "CEC_0").Parameter);

                // Another document: the value editor shows nothing of the old one.
                MenuItem(form, "newMenuItem").PerformClick();
                // The editor is looked up again after New.
                edit = Find<ParameterEditCtrl>(form, "parameterEdit");
                Assert.Null(Find<ContextEditCtrl>(edit, "CEC_0").Parameter);
            }
        }
    }
}
