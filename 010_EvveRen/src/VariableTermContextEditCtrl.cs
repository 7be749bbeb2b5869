using System;
using System.Drawing;
using System.Windows.Forms;
using Xeml.Document;
using Xeml.Document.Contracts;

namespace EvveRen
{
    /// <summary>
    /// Editor of one context's value of a VariableTerm (no time axis): the context's name and a
    /// text field whose text is written into the term's value of that context when it is left.
    /// </summary>
    public class VariableTermContextEditCtrl : UserControl
    {
        private IVariableOntologyTerm _spec;
        private string _context;
        private VariableTerm _term;
        private Value _value;
        private Label labelContext;
        private TextBox textBoxValue;

        public VariableTermContextEditCtrl()
        {
            InitializeComponent();
        }

        public void SetupSpec(IVariableOntologyTerm spec, string context, string nsAlias, Color color)
        {
            _spec = spec;
            _context = context;
            labelContext.Text = context ?? "";
            labelContext.BackColor = color;
            SetupValue(null, false);
        }

        /// <summary>
        /// The term edited; must be set after SetupSpec.
        /// </summary>
        public VariableTerm Term
        {
            set { _term = value; textBoxValue.Enabled = _term != null; }
        }

        /// <summary>
        /// Shows the value (null: the term has none for the context yet).
        /// </summary>
        public void SetupValue(Value value, bool readOnly)
        {
            _value = value;
            textBoxValue.Text = value != null ? value.Val : "";
            textBoxValue.ReadOnly = readOnly;
        }

        /// <summary>
        /// Writes the text into the context's value, adding the value to the term if it had none.
        /// </summary>
        private void textBoxValue_Validated(object sender, EventArgs e)
        {
            if (_term == null || _context == null) return;
            if (_value == null)
            {
                if (textBoxValue.Text.Length == 0) return;
                _value = new Value(_context);
                _term.Values.Add(_value);
            }
            _value.Val = textBoxValue.Text;
        }

        private void InitializeComponent()
        {
            this.labelContext = new Label();
            this.textBoxValue = new TextBox();
            this.SuspendLayout();
            // 
            // labelContext
            // 
            this.labelContext.Dock = DockStyle.Top;
            this.labelContext.Name = "labelContext";
            this.labelContext.Size = new Size(250, 20);
            this.labelContext.TabIndex = 0;
            this.labelContext.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // textBoxValue
            // 
            this.textBoxValue.Dock = DockStyle.Top;
            this.textBoxValue.Name = "textBoxValue";
            this.textBoxValue.Size = new Size(250, 20);
            this.textBoxValue.TabIndex = 1;
            this.textBoxValue.Validated += new EventHandler(this.textBoxValue_Validated);
            // 
            // VariableTermContextEditCtrl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.textBoxValue);
            this.Controls.Add(this.labelContext);
            this.Name = "VariableTermContextEditCtrl";
            this.Size = new Size(250, 40);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
