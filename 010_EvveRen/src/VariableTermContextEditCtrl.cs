using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using EvveRen.ParameterEditCtrls;
using Xeml.Document;
using Xeml.Document.Contracts;
using Xeml.Document.EnvironmentalOntology;
using Xeml.Document.Ontologies.Positioning;

namespace EvveRen
{
    /// <summary>
    /// Editor of one context of a VariableTerm (a term without a time axis, such as a position):
    /// shows the context's value in the editor its type asks for (enum list, number within the
    /// spec's bounds, true/false, free text) with its unit, and writes edits into the term.
    /// </summary>
    public partial class VariableTermContextEditCtrl : UserControl
    {
        #region Init

        private IVariableOntologyTerm _spec = null;
        private VariableContextSpec _contextSpec = null;
        private string _context = null;
        private VariableTerm _term = null;
        private Value _value = null;
        private EditMode edtMode = EditMode.ComboValue;
        /// <summary>
        /// True while a value is being shown, so the editors' change events write nothing back.
        /// </summary>
        private bool _showing = false;

        public VariableTermContextEditCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chooses the editor for the context from its spec in the positioning ontology: enum
        /// list first, then number, then true/false, else free text; the unit list holds the
        /// spec's default unit and the units convertible to it. A null spec or context leaves the
        /// editor empty.
        /// </summary>
        public void SetupSpec(IVariableOntologyTerm spec, string context, string nsAlias, Color color)
        {
            _showing = true;
            _spec = spec;
            _context = context;
            _contextSpec = null;
            PosTerm pt = spec as PosTerm;
            if (pt != null && context != null && pt.ContextCollection.ContainsKey(context))
                _contextSpec = pt.ContextCollection[context];
            panelColor.BackColor = color;
            kryptonHeaderContext.Values.Heading = context ?? "";
            kryptonHeaderContext.Values.Description = _contextSpec != null ? _contextSpec.Description ?? "" : "";

            comboBoxValue.DataSource = null;
            comboBoxValue.Items.Clear();
            edtMode = EditMode.ComboValue;
            comboBoxValue.DropDownStyle = ComboBoxStyle.DropDown;
            TypeSpecification type = _contextSpec != null ? _contextSpec.TypeDefine : null;
            if (type != null)
            {
                List<TypeSpecifics> enums = type.TypeSpecifica.Where(x => x is Xeml.Document.EnvironmentalOntology.Enum).ToList();
                if (enums.Count > 0)
                {
                    edtMode = EditMode.ComboListValue;
                    comboBoxValue.DropDownStyle = ComboBoxStyle.DropDownList;
                    comboBoxValue.Items.AddRange(enums.Select(x => (object)x.TextVal).ToArray());
                }
                else if (type.BaseType == VariableDataTypes.Number)
                {
                    edtMode = EditMode.NumericValue;
                    TypeSpecifics min = type.TypeSpecifica.FirstOrDefault(x => x is Min);
                    TypeSpecifics max = type.TypeSpecifica.FirstOrDefault(x => x is Max);
                    numericUpDownValue.Minimum = min != null ? min.NumberVal : decimal.MinValue;
                    numericUpDownValue.Maximum = max != null ? max.NumberVal : decimal.MaxValue;
                }
                else if (type.BaseType == VariableDataTypes.Bool)
                {
                    edtMode = EditMode.BooleanValue;
                    comboBoxValue.DropDownStyle = ComboBoxStyle.DropDownList;
                    comboBoxValue.Items.AddRange(new object[] { bool.TrueString, bool.FalseString });
                }
            }

            comboBoxUnit.Items.Clear();
            UnitSet units = _contextSpec != null ? _contextSpec.UnitSet : null;
            if (units != null && units.DefaultUnit != null)
            {
                comboBoxUnit.Items.Add(units.DefaultUnit.Symbol);
                comboBoxUnit.Items.AddRange(units.ConvertableUnits.Select(x => (object)x.Symbol).ToArray());
            }
            _showing = false;
            SetupValue(null, false);
        }

        /// <summary>
        /// The term edited; must be set after SetupSpec. Null shows nothing editable.
        /// </summary>
        public VariableTerm Term
        {
            set
            {
                _term = value;
                flowLayoutPanel1.Enabled = _term != null;
            }
        }

        /// <summary>
        /// Shows the context's value; null when the term has none for the context yet (the
        /// spec's default is shown then, and nothing is written until it is edited).
        /// </summary>
        public void SetupValue(Value value, bool readOnly)
        {
            _showing = true;
            _value = value;
            bool ready = _spec != null && !string.IsNullOrEmpty(_context);
            comboBoxValue.Visible = ready && edtMode != EditMode.NumericValue;
            numericUpDownValue.Visible = ready && edtMode == EditMode.NumericValue;
            comboBoxUnit.Visible = ready && comboBoxUnit.Items.Count > 0;
            comboBoxValue.Enabled = numericUpDownValue.Enabled = comboBoxUnit.Enabled = !readOnly;
            string val = ShownValue;
            switch (edtMode)
            {
                case EditMode.NumericValue:
                    decimal d;
                    if (!decimal.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) d = 0;
                    numericUpDownValue.Value = Math.Max(numericUpDownValue.Minimum, Math.Min(numericUpDownValue.Maximum, d));
                    break;
                case EditMode.ComboListValue:
                case EditMode.BooleanValue:
                    comboBoxValue.SelectedIndex = comboBoxValue.Items.IndexOf(val);
                    break;
                default:
                    comboBoxValue.Text = val ?? "";
                    break;
            }
            if (comboBoxUnit.Items.Count > 0)
            {
                int unit = value != null ? comboBoxUnit.Items.IndexOf(value.Unit) : -1;
                comboBoxUnit.SelectedIndex = unit >= 0 ? unit : 0;
            }
            labelState.Text = !ready ? "" : (value == null ? "No value" : "Value");
            _showing = false;
        }

        /// <summary>
        /// The context's value, or the spec's default while the term has none for the context.
        /// </summary>
        private string ShownValue
        {
            get { return _value != null ? _value.Val : (_contextSpec != null ? _contextSpec.DefaultValue : null); }
        }

        #endregion

        #region Value

        /// <summary>
        /// Writes into the context's value, adding a new value (with the unit chosen) to the term
        /// when it has none for the context yet.
        /// </summary>
        private void StoreValue(Action<Value> write)
        {
            if (_showing || _term == null || string.IsNullOrEmpty(_context)) return;
            if (_value == null)
            {
                _value = new Value(_context);
                _value.Unit = comboBoxUnit.SelectedItem as string;
                write(_value);
                _term.Values.Add(_value);
            }
            else
            {
                write(_value);
            }
            SetupValue(_value, false);
        }

        private void comboBoxValue_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxValue.SelectedIndex < 0 || edtMode == EditMode.ComboValue) return;
            StoreValue(v => v.Val = (string)comboBoxValue.SelectedItem);
        }

        /// <summary>
        /// Free text is written when the editor is left or Return is pressed, not on every key.
        /// </summary>
        private void comboBoxValue_Validated(object sender, EventArgs e)
        {
            if (edtMode != EditMode.ComboValue) return;
            if ((ShownValue ?? "") != comboBoxValue.Text)
                StoreValue(v => v.Val = comboBoxValue.Text);
        }

        private void comboBoxValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return) comboBoxValue_Validated(sender, e);
        }

        private void numericUpDownValue_ValueChanged(object sender, EventArgs e)
        {
            StoreValue(v => v.Val = numericUpDownValue.Value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// A unit chosen for a context that has no value yet is taken with the first value.
        /// </summary>
        private void comboBoxUnit_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_value != null) StoreValue(v => v.Unit = comboBoxUnit.SelectedItem as string);
        }

        #endregion
    }
}
