/*
 * Opens VariableTermEditFrm on a VariableTerm and the matching term of the positioning stub
 * ontology, then edits through the editor control of each context and reads the change back from
 * the term. Term loads a new document for each call, and Editor finds the editor of a context by
 * its index in the ontology term's Contexts. Each edit reaches the term at once, while the dialog
 * is still open.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EvveRen;
using EvveRen.ParameterEditCtrls;
using Xeml.Document;
using Xeml.Document.Contracts;
using Xeml.Document.Ontology;
using Xunit;

namespace Xeml.Tests.EvveRen
{
    /// <summary>
    /// The positioning term dialog on terms of the stub positioning ontology, opened as the
    /// example program does.
    /// </summary>
    public class VariableTermTests
    {
        private static IVariableOntologyTerm Term(string termId)
        {
            XemlDocument doc = new XemlDocument();
            OntologyHandlerResource ohr = doc.DocumentResources.Add(PositioningOntologyHandler.URI, "XPO",
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "stubs", "ontologies", "positioning.xml"), false);
            ohr.LoadOntology();
            // Single throws unless exactly one term has the id.
            return ((IVariableOntologyHandler)ohr.Handler).Terms.Single(t => t.TermId == termId);
        }

        private static VariableTermContextEditCtrl Editor(Form frm, IVariableOntologyTerm ot, string context)
        {
            // Editors are named CEC_ plus the context's index: if Contexts is { x, y }, y gives
            // CEC_1.
            return EnvironmentDocument.Find<VariableTermContextEditCtrl>(frm, "CEC_" + Array.IndexOf(ot.Contexts, context));
        }

        [Fact]
        public void ValueEditedInTheDialogLandsInTheTermForItsContext()
        {
            IVariableOntologyTerm ot = Term("XPO:0000001");
            // The term starts with no values; the dialog creates one when a context is first
            // edited.
            VariableTerm term = new VariableTerm(ot.TermId) { Name = ot.Name, NameSpaceAlias = "XPO" };
            using (VariableTermEditFrm frm = new VariableTermEditFrm())
            {
                frm.Setup(term, ot);
                frm.Show();
                NumericUpDown y = EnvironmentDocument.Find<NumericUpDown>(Editor(frm, ot, "y"), "numericUpDownValue");
                Assert.True(y.Visible);
                Assert.Equal(500, y.Maximum);
                // Setting the number alone, with no OK, writes a single Value for y holding "35"
                // as text with the default unit cm.
                y.Value = 35;

                Value v = term.Values.Single();
                Assert.Equal("y", v.Context);
                Assert.Equal("35", v.Val);
                Assert.Equal("cm", v.Unit);

                // Picking another unit changes the unit of that same value.
                EnvironmentDocument.Find<ComboBox>(Editor(frm, ot, "y"), "comboBoxUnit").SelectedItem = "m";
                Assert.Equal("m", term.Values.Find("y").Unit);
            }
        }

        [Fact]
        public void ExistingValuesAreShownAndEditedInPlaceAndEnumsArePickedFromTheirList()
        {
            IVariableOntologyTerm ot = Term("XPO:0000002");
            VariableTerm term = new VariableTerm(ot.TermId);
            // A value that already exists for level has to be shown, not replaced.
            Value level = new Value("level") { Val = "top" };
            term.Values.Add(level);
            using (VariableTermEditFrm frm = new VariableTermEditFrm())
            {
                frm.Setup(term, ot);
                frm.Show();
                ComboBox cb = EnvironmentDocument.Find<ComboBox>(Editor(frm, ot, "level"), "comboBoxValue");
                // The enum choices keep the ontology's order, top, middle, bottom, and the current
                // value is preselected.
                Assert.Equal(new object[] { "top", "middle", "bottom" }, cb.Items.Cast<object>());
                Assert.Equal("top", cb.SelectedItem);
                // No unit set: no unit list.
                Assert.False(EnvironmentDocument.Find<ComboBox>(Editor(frm, ot, "level"), "comboBoxUnit").Visible);

                // Choosing an item edits the existing Value object in place; no second value is
                // added.
                cb.SelectedItem = "bottom";
                Assert.Same(level, term.Values.Single());
                Assert.Equal("bottom", level.Val);
            }
        }
    }
}
