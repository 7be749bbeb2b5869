using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Caldaza.Common;
using Xeml.Document;
using Xeml.Document.Contracts;

namespace EvveRen.ParameterEditCtrls
{
    /// <summary>
    /// Editor of one context of a term at one time point: shows the context's value at the
    /// navigated time in the editor its type asks for (enum list, number within the spec's bounds,
    /// true/false, free text) or, for a cycle, in a CycleEditorCtrl, and writes edits into the term.
    /// </summary>
    public partial class ContextEditCtrl : UserControl
    {
        #region Init

        private IDynamicOntologyTerm _spec = null;
        private string _context = null;
        private DynamicTerm _parameter = null;
        private TimeSpan _time = TimeSpan.Zero;
        private EditMode edtMode = EditMode.ComboValue;
        /// <summary>
        /// True while a value is being shown, so the editors' change events write nothing back.
        /// </summary>
        private bool _showing = false;

        public ContextEditCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chooses the editor for the context as CycleEntryEditCtrl does: enum list first, then
        /// number, then true/false, else free text. A null spec or context leaves the editor empty.
        /// </summary>
        public void SetupSpec(IDynamicOntologyTerm spec, string context, string nsAlias, Color color)
        {
            _showing = true;
            _spec = spec;
            _context = context;
            panelColor.BackColor = color;
            comboBoxValue.DataSource = null;
            comboBoxValue.Items.Clear();
            edtMode = EditMode.ComboValue;
            comboBoxValue.DropDownStyle = ComboBoxStyle.DropDown;
            if (spec != null && !string.IsNullOrEmpty(context))
            {
                kryptonHeaderContext.Values.Heading = context;
                kryptonHeaderContext.Values.Description = spec.DefaultValue(context, TimeSpan.Zero).Unit ?? "";
                List<KeyValuePair<string, string>> enums = spec.GetEnums(context);
                VariableDataTypes type = spec.GetDataType(context);
                if (enums.Count > 0)
                {
                    edtMode = EditMode.ComboListValue;
                    comboBoxValue.DropDownStyle = ComboBoxStyle.DropDownList;
                    comboBoxValue.DataSource = enums;
                    comboBoxValue.DisplayMember = "Key";
                    comboBoxValue.ValueMember = "Value";
                }
                else if (type == VariableDataTypes.Number)
                {
                    edtMode = EditMode.NumericValue;
                    decimal? min = spec.GetMin(context);
                    decimal? max = spec.GetMax(context);
                    numericUpDownValue.Minimum = min.HasValue ? min.Value : decimal.MinValue;
                    numericUpDownValue.Maximum = max.HasValue ? max.Value : decimal.MaxValue;
                }
                else if (type == VariableDataTypes.Bool)
                {
                    edtMode = EditMode.BooleanValue;
                    var col = new List<KeyValuePair<bool, bool>>();
                    col.Add(new KeyValuePair<bool, bool>(true, true));
                    col.Add(new KeyValuePair<bool, bool>(false, false));
                    comboBoxValue.DropDownStyle = ComboBoxStyle.DropDownList;
                    comboBoxValue.DataSource = col;
                    comboBoxValue.DisplayMember = "Key";
                    comboBoxValue.ValueMember = "Value";
                }
            }
            else
            {
                kryptonHeaderContext.Values.Heading = "";
                kryptonHeaderContext.Values.Description = "";
            }
            cycleEditorCtrl1.ParameterSpec = spec;
            cycleEditorCtrl1.Context = context;
            _showing = false;
            ShowValue();
        }

        /// <summary>
        /// The term edited; null while the term is not in the story. The first value entered
        /// then creates the term and raises ParameterPopulated.
        /// </summary>
        public DynamicTerm Parameter
        {
            get { return _parameter; }
            set { _parameter = value; ShowValue(); }
        }

        /// <summary>
        /// Shows the context's value at the given time point.
        /// </summary>
        public void NavigateTo(TimeSpan time)
        {
            _time = time;
            ShowValue();
        }

        /// <summary>
        /// Moves the context's value at the shown time point to the new time, replacing a value
        /// of the context already there. A hidden (disabled) pool editor does nothing.
        /// </summary>
        public TimeSpan TargetTime
        {
            set
            {
                if (!Enabled) return;
                if (_parameter != null)
                {
                    DynamicValueBase v = CurrentValue;
                    if (v != null)
                    {
                        foreach (DynamicValueBase old in _parameter.ValueBy(_context).Where(x => x.Time == value && x != v))
                            _parameter.Values.Remove(old);
                        v.Time = value;
                    }
                }
                _time = value;
                ShowValue();
            }
        }

        /// <summary>
        /// Removes the context's value at the shown time point. When the term is left without
        /// values, ParameterDePopulated is raised. A hidden (disabled) pool editor does nothing.
        /// </summary>
        public void DropValue()
        {
            if (!Enabled || _parameter == null) return;
            DynamicValueBase v = CurrentValue;
            if (v != null)
            {
                _parameter.Values.Remove(v);
                if (_parameter.Values.Count == 0)
                {
                    if (ParameterDePopulated != null) ParameterDePopulated(this, new EventArgs());
                    return;
                }
            }
            ShowValue();
        }

        #endregion

        #region Value

        private DynamicValueBase CurrentValue
        {
            get
            {
                if (_parameter == null || _context == null) return null;
                return _parameter.ValueBy(_context).FirstOrDefault(x => x.Time == _time);
            }
        }

        private void ShowValue()
        {
            _showing = true;
            DynamicValueBase v = CurrentValue;
            bool ready = _spec != null && !string.IsNullOrEmpty(_context);
            bool isCycle = v is Cycle;
            comboBoxValue.Visible = ready && !isCycle && edtMode != EditMode.NumericValue;
            numericUpDownValue.Visible = ready && !isCycle && edtMode == EditMode.NumericValue;
            checkBoxCycle.Visible = ready;
            checkBoxCycle.Checked = isCycle;
            cycleEditorCtrl1.Visible = isCycle;
            if (isCycle)
            {
                cycleEditorCtrl1.SetupCycle((Cycle)v);
            }
            else if (ready)
            {
                DynamicValue dv = v as DynamicValue;
                switch (edtMode)
                {
                    case EditMode.ComboListValue:
                        if (dv != null) comboBoxValue.SelectedValue = dv.Val ?? "";
                        else comboBoxValue.SelectedIndex = -1;
                        break;
                    case EditMode.BooleanValue:
                        if (dv != null) comboBoxValue.SelectedValue = dv.BooleanValue;
                        else comboBoxValue.SelectedIndex = -1;
                        break;
                    case EditMode.NumericValue:
                        DynamicValue shown = dv ?? _spec.DefaultValue(_context, _time) as DynamicValue;
                        numericUpDownValue.Value = Math.Max(numericUpDownValue.Minimum, Math.Min(numericUpDownValue.Maximum, shown.DoubleValue));
                        break;
                    default:
                        comboBoxValue.Text = dv != null ? dv.Val : "";
                        break;
                }
            }
            labelState.Text = !ready ? "" : (v == null ? "No value" : "Value") + " from " + _time.OptimizedStringRepresentation(TimeSpanParseOption.OmitMinusSign);
            _showing = false;
        }

        /// <summary>
        /// Writes the value at the shown time point: the existing value of the context there,
        /// else a new one from the spec. Without a term, the term is created first (without
        /// its default values) and ParameterPopulated is raised for the host to add it to the story.
        /// </summary>
        private void StoreValue(Action<DynamicValue> write)
        {
            if (_showing || _spec == null || string.IsNullOrEmpty(_context)) return;
            DynamicValue dv = CurrentValue as DynamicValue;
            if (dv != null)
            {
                write(dv);
                ShowValue();
                return;
            }
            dv = (DynamicValue)_spec.DefaultValue(_context, _time);
            write(dv);
            ReplaceValue(null, dv);
        }

        /// <summary>
        /// Creates the term when there is none yet, without its default values; true if it did.
        /// </summary>
        private bool CreateParameter()
        {
            if (_parameter != null) return false;
            _parameter = (DynamicTerm)_spec.EmitDefaultObject(true);
            _parameter.Values.Clear();
            return true;
        }

        private void comboBoxValue_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxValue.SelectedIndex < 0) return;
            if (edtMode == EditMode.ComboListValue)
                StoreValue(dv => dv.Val = (string)comboBoxValue.SelectedValue);
            else if (edtMode == EditMode.BooleanValue)
                StoreValue(dv => dv.BooleanValue = (bool)comboBoxValue.SelectedValue);
        }

        /// <summary>
        /// Free text is written when the editor is left or Return is pressed, not on every key.
        /// </summary>
        private void comboBoxValue_Validated(object sender, EventArgs e)
        {
            if (edtMode != EditMode.ComboValue) return;
            DynamicValue dv = CurrentValue as DynamicValue;
            if ((dv != null ? dv.Val : "") != comboBoxValue.Text)
                StoreValue(x => x.Val = comboBoxValue.Text);
        }

        private void comboBoxValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return) comboBoxValue_Validated(sender, e);
        }

        private void numericUpDownValue_ValueChanged(object sender, EventArgs e)
        {
            StoreValue(dv => dv.DoubleValue = numericUpDownValue.Value);
        }

        /// <summary>
        /// Checking turns the value at the time point into a cycle of two 12-hour entries, both
        /// holding the value (or the spec's default); unchecking turns a cycle back into a single
        /// value holding its first entry's value.
        /// </summary>
        private void checkBoxCycle_CheckedChanged(object sender, EventArgs e)
        {
            if (_showing || _spec == null || string.IsNullOrEmpty(_context)) return;
            DynamicValueBase v = CurrentValue;
            if (checkBoxCycle.Checked && !(v is Cycle))
            {
                string val = v is DynamicValue ? (v as DynamicValue).Val : null;
                Cycle c = new Cycle();
                c.Context = _context;
                c.Time = _time;
                for (int i = 0; i < 2; i++)
                {
                    DynamicValue entry = (DynamicValue)_spec.DefaultValue(_context, new TimeSpan(12, 0, 0));
                    if (val != null) entry.Val = val;
                    c.Values.Add(entry);
                }
                ReplaceValue(v, c);
            }
            else if (!checkBoxCycle.Checked && v is Cycle)
            {
                DynamicValue dv = (DynamicValue)_spec.DefaultValue(_context, _time);
                DynamicValue first = (v as Cycle).Values.FirstOrDefault() as DynamicValue;
                if (first != null) dv.Val = first.Val;
                ReplaceValue(v, dv);
            }
        }

        private void ReplaceValue(DynamicValueBase old, DynamicValueBase neu)
        {
            bool populated = CreateParameter();
            if (old != null) _parameter.Values.Remove(old);
            _parameter.Values.Add(neu);
            if (populated && ParameterPopulated != null) ParameterPopulated(this, new EventArgs());
            ShowValue();
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised when the first value entered created the term (Parameter); the host adds it to
        /// the story.
        /// </summary>
        public event EventHandler ParameterPopulated;

        /// <summary>
        /// Raised when the last value of the term was dropped; the host removes it from the story.
        /// </summary>
        public event EventHandler ParameterDePopulated;

        #endregion
    }
}
