/*
 * Checks that the parameter editor writes each edit straight into the story's DynamicTerm values.
 * This covers values typed in the per-context editors, points added, moved and dropped in the
 * time-point stack, and entries changed in the cycle editor. Each test gets a document with the
 * stub environment ontology and the editor shown in a form, which Dispose closes. Open must run
 * first: it loads the term's spec and navigates the editor to it, and only then do Editor and
 * Points find their controls. A context's editor is found by "CEC_" followed by that context's
 * index in the spec.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Caldaza.Common.Controls;
using ComponentFactory.Krypton.Toolkit;
using EvveRen.ParameterEditCtrls;
using Xeml.Document;
using Xeml.Document.Contracts;
using Xunit;

namespace Xeml.Tests.EvveRen
{
    public class ParameterEditTests : IDisposable
    {
        private readonly Story story;
        private readonly XemlDocument doc;
        /// <summary>
        /// Created with the instance and shown by the constructor, so each test has a fresh editor.
        /// </summary>
        private readonly ParameterEditCtrl edit = new ParameterEditCtrl();
        private readonly Form form;

        public ParameterEditTests()
        {
            doc = EnvironmentDocument.Create(out story);
            form = EnvironmentDocument.Show(edit);
        }

        public void Dispose()
        {
            // xUnit calls Dispose after each test, closing that test's form.
            form.Dispose();
        }

        /// <summary>Opens the editor on the story's term of the given id and returns the term's spec.</summary>
        private IDynamicOntologyTerm Open(string termId)
        {
            IDynamicOntologyTerm spec = EnvironmentDocument.Term(doc, termId);
            edit.NavigateTo(story, spec, termId);
            return spec;
        }

        private static ContextEditCtrl Editor(ParameterEditCtrl edit, IDynamicOntologyTerm spec, string context)
        {
            // A context not in the spec gives index -1 and the name "CEC_-1", so the lookup throws
            // on the empty result.
            return EnvironmentDocument.Find<ContextEditCtrl>(edit, "CEC_" + Array.IndexOf(spec.Contexts, context));
        }

        private static TimePickComboCtrl[] Points(ParameterEditCtrl edit)
        {
            // The time pickers sit inside the stack's first child control.
            return EnvironmentDocument.Find<TimePointStackCtrl>(edit, "timePointStackCtrl1").Controls[0].Controls.OfType<TimePickComboCtrl>().ToArray();
        }

        private static void Click(Control ctrl, string button)
        {
            EnvironmentDocument.Find<KryptonButton>(ctrl, button).PerformClick();
        }

        private static string ValueAt(Story story, string termId, string context, double days)
        {
            DynamicTerm term = (DynamicTerm)story.Variables.Find(termId);
            // Returns null when the term has no value at that day; the term itself must exist, or
            // ValueBy is called on null.
            DynamicValue v = term.ValueBy(context).OfType<DynamicValue>().FirstOrDefault(x => x.Time == TimeSpan.FromDays(days));
            return v == null ? null : v.Val;
        }

        [Fact]
        public void ValuesFollowTheTimePointsTheyAreEnteredMovedAndDroppedAt()
        {
            IDynamicOntologyTerm spec = Open("XEO:0000101");
            // Opening the editor does not add the term; the first value entered does.
            Assert.Null(story.Variables.Find(spec.TermId));

            EnvironmentDocument.Find<NumericUpDown>(Editor(edit, spec, "Temperature"), "numericUpDownValue").Value = 21;
            // The first value is placed at time zero.
            Assert.Equal("21", ValueAt(story, spec.TermId, "Temperature", 0));

            // Adding after the last point makes a new point one day later.
            Click(Points(edit).Last(), "kryptonButtonAdd");
            EnvironmentDocument.Find<NumericUpDown>(Editor(edit, spec, "Temperature"), "numericUpDownValue").Value = 30;
            Assert.Equal("30", ValueAt(story, spec.TermId, "Temperature", 1));

            TimePickComboCtrl day1 = Points(edit).Last();
            Click(day1, "kryptonButtonTime");
            EnvironmentDocument.Find<TimeSpanBox>(day1, "timeSpanBox1").Value = TimeSpan.FromDays(3);
            // The new time takes effect once another point's time button is clicked, moving the
            // value from day 1 to day 3.
            Click(Points(edit).First(), "kryptonButtonTime");
            Assert.Null(ValueAt(story, spec.TermId, "Temperature", 1));
            Assert.Equal("30", ValueAt(story, spec.TermId, "Temperature", 3));

            Click(day1, "kryptonButtonTime");
            Click(day1, "kryptonButtonTime");
            // Dropping the point removes its value and leaves the time-zero value in place.
            Click(day1, "kryptonButtonDropMe");
            Assert.Null(ValueAt(story, spec.TermId, "Temperature", 3));
            Assert.Equal("21", ValueAt(story, spec.TermId, "Temperature", 0));
            Assert.Single(Points(edit));

            // Dropping the term's last value takes the term out of the story.
            Click(Points(edit)[0], "kryptonButtonTime");
            Click(Points(edit)[0], "kryptonButtonDropMe");
            Assert.Null(story.Variables.Find(spec.TermId));
        }

        [Fact]
        public void EachContextIsEditedInTheEditorItsTypeAsksFor()
        {
            IDynamicOntologyTerm spec = Open("XEO:0000121");
            ComboBox level = EnvironmentDocument.Find<ComboBox>(Editor(edit, spec, "Watering level"), "comboBoxValue");
            ComboBox controlled = EnvironmentDocument.Find<ComboBox>(Editor(edit, spec, "Controlled"), "comboBoxValue");
            Assert.Equal(ComboBoxStyle.DropDownList, level.DropDownStyle);
            // The list entries are key/value pairs in the order high, low, medium, so index 2
            // below selects "medium".
            Assert.Equal(new[] { "high", "low", "medium" }, level.Items.Cast<System.Collections.Generic.KeyValuePair<string, string>>().Select(e => e.Key));
            // An enumerated context is edited in the list only; its number box is hidden.
            Assert.False(EnvironmentDocument.Find<NumericUpDown>(Editor(edit, spec, "Watering level"), "numericUpDownValue").Visible);

            level.SelectedIndex = 2;
            controlled.SelectedIndex = 0;

            Assert.Equal("medium", ValueAt(story, spec.TermId, "Watering level", 0));
            // Choosing the first entry of "Controlled" stores a value whose BooleanValue is true.
            Assert.True(((DynamicValue)((DynamicTerm)story.Variables.Find(spec.TermId)).ValueBy("Controlled").Single()).BooleanValue);
        }

        [Fact]
        public void ACycleHasItsEntriesAndTheirSummedLength()
        {
            IDynamicOntologyTerm spec = Open("XEO:0000111");
            ContextEditCtrl flux = Editor(edit, spec, "Photon flux density");
            // Checking the box puts a single Cycle in place of the context's values, starting with
            // two entries that last one day in total.
            EnvironmentDocument.Find<CheckBox>(flux, "checkBoxCycle").Checked = true;

            Cycle cycle = (Cycle)((DynamicTerm)story.Variables.Find(spec.TermId)).ValueBy("Photon flux density").Single();
            CycleEditorCtrl editor = EnvironmentDocument.Find<CycleEditorCtrl>(flux, "cycleEditorCtrl1");
            KryptonLabel length = EnvironmentDocument.Find<KryptonLabel>(editor, "kryptonLabelLength");
            Assert.Equal(2, cycle.Values.Count);
            Assert.Equal(2, editor.Controls.OfType<CycleEntryEditCtrl>().Count());
            Assert.Equal(TimeSpan.FromDays(1).ToString(), length.Values.ExtraText);

            Click(editor, "kryptonButtonAddEntry");
            Assert.Equal(3, cycle.Values.Count);
            // The added entry brings 12 more hours, from 24 h to 36 h.
            Assert.Equal(TimeSpan.FromHours(36).ToString(), length.Values.ExtraText);

            Click(editor.Controls.OfType<CycleEntryEditCtrl>().First(), "kryptonButtonDrop");
            Click(editor.Controls.OfType<CycleEntryEditCtrl>().First(), "kryptonButtonDrop");
            CycleEntryEditCtrl last = editor.Controls.OfType<CycleEntryEditCtrl>().Single();
            Assert.Single(cycle.Values);
            Assert.False(last.EnableDrop);
            // After two drops a single 12-hour entry remains, and it cannot be dropped, so the
            // cycle never becomes empty.
            Assert.Equal(TimeSpan.FromHours(12).ToString(), length.Values.ExtraText);
        }
    }
}
