using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xeml.Document;
using Xeml.Document.Contracts;

namespace Xeml.Tests.EvveRen
{
    /// <summary>
    /// A document with the stub environment ontology (alias "env") and one story, and the
    /// controls under test shown in a form, as the designer hosts them.
    /// </summary>
    internal static class EnvironmentDocument
    {
        internal static XemlDocument Create(out Story story)
        {
            XemlDocument doc = new XemlDocument();
            doc.DocumentResources.Add("http://xeml.example/xemlobo", "env", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "stubs", "ontologies", "environment.obo"), false);
            story = new Story { Label = "control" };
            doc.StoryBoard.Add(story);
            return doc;
        }

        internal static IDynamicOntologyTerm Term(XemlDocument doc, string termId)
        {
            OntologyHandlerResource ohr = doc.DocumentResources.EnvironmentOntologyHandler[0];
            ohr.LoadOntology();
            return ((IDynamicOntologyHandler)ohr.Handler).Terms.First(t => t.TermId == termId);
        }

        internal static Form Show(Control ctrl)
        {
            Form form = new Form();
            ctrl.Dock = DockStyle.Fill;
            form.Controls.Add(ctrl);
            form.Show();
            return form;
        }

        internal static T Find<T>(Control ctrl, string name) where T : Control
        {
            return (T)ctrl.Controls.Find(name, true)[0];
        }

        /// <summary>Presses the left mouse button on the control at the given point.</summary>
        internal static void MouseDown(Control ctrl, int x, int y)
        {
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(ctrl, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }
    }
}
