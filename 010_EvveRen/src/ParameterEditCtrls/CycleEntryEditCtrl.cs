/*
 * Edits one timed entry of a dynamic value: a duration picker, one value editor, and a button that
 * asks the owner to drop the entry. SetupSpec reads the ontology term and context to pick an edit
 * mode. That mode decides whether the combo box (free text, enum list or true/false list) or the
 * numeric box is shown. Assigning Value then binds the picker and the chosen editor to the
 * DynamicValue. SetupValue reads the mode that SetupSpec left, so SetupSpec has to run before
 * Value is assigned. Clicking the drop button only raises DropMe, and whoever listens removes the
 * entry.
 */
using System;
using System.Collections.Generic;
using Xeml.Document;

namespace EvveRen.ParameterEditCtrls
{
    public partial class CycleEntryEditCtrl : System.Windows.Forms.UserControl
    {
        #region Init
        private Xeml.Document.Contracts.IDynamicOntologyTerm _paramSpec = null;
        private string _context = null;
        private DynamicValue _value = null;
        /// <summary>
        /// Defaults to free text, so a control whose SetupSpec never ran, or ran without a context,
        /// binds the combo box Text to Val.
        /// </summary>
        private EditMode edtMode = EditMode.ComboValue;
        public DynamicValue Value
        {
            get { return this._value; }
            set { this._value = value; SetupValue(); }
        }
        /// <summary>
        /// Binds the picker to Time and one editor to the property that matches edtMode. With
        /// OnPropertyChanged, each edit is written back to the DynamicValue at once rather than
        /// when focus leaves. A null value adds no bindings.
        /// </summary>
        private void SetupValue()
        {
            if (this._value != null)
            {
                this.timeSpanPicker1.DataBindings.Add("Value", this._value, "Time", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                switch (edtMode)
                {
                    case EditMode.ComboValue:
                        this.comboBoxValue.DataBindings.Add("Text", this._value, "Val", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                        break;
                    case EditMode.ComboListValue:
                        this.comboBoxValue.DataBindings.Add("SelectedValue", this._value, "Val", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                        break;
                    case EditMode.NumericValue:
                        // Numeric mode binds DoubleValue instead of Val, so the NumericUpDown
                        // works on a number, shown with the two decimal places SetupSpec sets.
                        this.numericUpDownValue.DataBindings.Add("Value", this._value, "DoubleValue", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                        break;
                    case EditMode.BooleanValue:
                        // The Boolean list's ValueMember is the pair's Value, so SelectedValue is
                        // a bool and is written straight to BooleanValue.
                        this.comboBoxValue.DataBindings.Add("SelectedValue", this._value, "BooleanValue", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                        break;
                }
            }
        }
        public bool EnableDrop
        {
            get { return this.kryptonButtonDrop.Enabled; }
            set { this.kryptonButtonDrop.Enabled = value; }
        }

        public CycleEntryEditCtrl()
        {
            InitializeComponent();
            // The picker is set to 21 pixels to match the combo box in the same row. The drop
            // button stays off until SetupSpec gets a non-empty context or EnableDrop turns it on.
            this.timeSpanPicker1.Height = 21;
            this.kryptonButtonDrop.Enabled = false;
        }

        public void SetupSpec(Xeml.Document.Contracts.IDynamicOntologyTerm spec, string context)
        {
            this._paramSpec = spec;
            this._context = context;
            if (!string.IsNullOrEmpty(this._context))
            {
                this.kryptonButtonDrop.Enabled = true;
                // Enumerations win over the data type: a numeric term with a non-empty enum list
                // for this context still gets a fixed drop-down list that shows Key and stores
                // Value. The spec is only dereferenced on this non-empty-context path, so a null
                // spec works only with an empty context.
                if (this._paramSpec.GetEnums(context).Count > 0)
                {
                    this.edtMode = EditMode.ComboListValue;
                    this.comboBoxValue.Visible = true;
                    this.numericUpDownValue.Visible = false;
                    this.comboBoxValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                    this.comboBoxValue.DataSource = this._paramSpec.GetEnums(context);
                    this.comboBoxValue.DisplayMember = "Key";
                    this.comboBoxValue.ValueMember = "Value";
                }
                else if (this._paramSpec.GetDataType(context) == VariableDataTypes.Numeric)
                {
                    this.edtMode = EditMode.NumericValue;
                    this.comboBoxValue.Visible = false;
                    this.numericUpDownValue.Visible = true;
                    this.numericUpDownValue.DecimalPlaces = 2;
                  
                    // Minimum is set before Maximum. NumericUpDown raises Maximum when a new
                    // Minimum exceeds it, so a spec range of 150 to 300 first lifts the default
                    // Maximum of 100 to 150, then sets it to 300.
                    decimal? min = this._paramSpec.GetMin(context);
                    decimal? max = this._paramSpec.GetMax(context);
                    // Spec bounds are used as given. A missing bound becomes decimal.MinValue or
                    // decimal.MaxValue, so that side is unbounded.
                    if (min.HasValue) this.numericUpDownValue.Minimum = (decimal)min;
                    else this.numericUpDownValue.Minimum = decimal.MinValue;
                    if (max.HasValue) this.numericUpDownValue.Maximum = (decimal)max;
                    else this.numericUpDownValue.Maximum = decimal.MaxValue;
                }
                else if (this._paramSpec.GetDataType(context) == VariableDataTypes.Boolean)
                {
                    this.edtMode = EditMode.BooleanValue;
                    // The pairs (true, true) and (false, false) make the list show True and False,
                    // and SelectedValue yields the matching bool.
                    var col = new List<KeyValuePair<bool, bool>>();
                    col.Add(new KeyValuePair<bool, bool>(true, true));
                    col.Add(new KeyValuePair<bool, bool>(false, false));
                    this.comboBoxValue.Visible = true;
                    this.numericUpDownValue.Visible = false;
                    this.comboBoxValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                    this.comboBoxValue.DataSource = col;
                    this.comboBoxValue.DisplayMember = "Key";
                    this.comboBoxValue.ValueMember = "Value";
                }
                else
                {
                    this.edtMode = EditMode.ComboValue;
                    this.comboBoxValue.Visible = true;
                    this.numericUpDownValue.Visible = false;
                    this.comboBoxValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
                }
            }
            else
            {
                // With no context, the free-text combo is used and the drop button is left as it
                // was.
                this.edtMode = EditMode.ComboValue;
                this.comboBoxValue.Visible = true;
                this.numericUpDownValue.Visible = false;
                this.comboBoxValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            }
        }
        #endregion
        #region Events
        public event EventHandler DropMe;
        private void kryptonButton1_Click(object sender, EventArgs e)
        {
            // The sender is this control, so a listener that handles several entries can tell
            // which one to drop.
            if (this.DropMe != null)
            {
                this.DropMe(this, new EventArgs());
            }
        }
        #endregion
    }
}
