namespace EvveRen.ParameterEditCtrls
{
    partial class ContextEditCtrl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.kryptonHeaderContext = new ComponentFactory.Krypton.Toolkit.KryptonHeader();
            this.panelColor = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.comboBoxValue = new System.Windows.Forms.ComboBox();
            this.numericUpDownValue = new System.Windows.Forms.NumericUpDown();
            this.checkBoxCycle = new System.Windows.Forms.CheckBox();
            this.labelState = new System.Windows.Forms.Label();
            this.cycleEditorCtrl1 = new EvveRen.ParameterEditCtrls.CycleEditorCtrl();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownValue)).BeginInit();
            this.SuspendLayout();
            // 
            // kryptonHeaderContext
            // 
            this.kryptonHeaderContext.AutoSize = false;
            this.kryptonHeaderContext.Dock = System.Windows.Forms.DockStyle.Top;
            this.kryptonHeaderContext.Location = new System.Drawing.Point(6, 0);
            this.kryptonHeaderContext.Name = "kryptonHeaderContext";
            this.kryptonHeaderContext.Size = new System.Drawing.Size(244, 24);
            this.kryptonHeaderContext.TabIndex = 0;
            this.kryptonHeaderContext.Values.Description = "";
            this.kryptonHeaderContext.Values.Heading = "";
            this.kryptonHeaderContext.Values.Image = null;
            // 
            // panelColor
            // 
            this.panelColor.BackColor = System.Drawing.Color.White;
            this.panelColor.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelColor.Location = new System.Drawing.Point(0, 0);
            this.panelColor.Name = "panelColor";
            this.panelColor.Size = new System.Drawing.Size(6, 90);
            this.panelColor.TabIndex = 4;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.comboBoxValue);
            this.flowLayoutPanel1.Controls.Add(this.numericUpDownValue);
            this.flowLayoutPanel1.Controls.Add(this.checkBoxCycle);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(6, 24);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(244, 27);
            this.flowLayoutPanel1.TabIndex = 1;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // comboBoxValue
            // 
            this.comboBoxValue.FormattingEnabled = true;
            this.comboBoxValue.Location = new System.Drawing.Point(3, 3);
            this.comboBoxValue.Name = "comboBoxValue";
            this.comboBoxValue.Size = new System.Drawing.Size(150, 21);
            this.comboBoxValue.TabIndex = 0;
            this.toolTip1.SetToolTip(this.comboBoxValue, "The value of this context from the selected time point on.");
            this.comboBoxValue.SelectedIndexChanged += new System.EventHandler(this.comboBoxValue_SelectedIndexChanged);
            this.comboBoxValue.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBoxValue_KeyDown);
            this.comboBoxValue.Validated += new System.EventHandler(this.comboBoxValue_Validated);
            // 
            // numericUpDownValue
            // 
            this.numericUpDownValue.DecimalPlaces = 2;
            this.numericUpDownValue.Location = new System.Drawing.Point(159, 3);
            this.numericUpDownValue.Name = "numericUpDownValue";
            this.numericUpDownValue.Size = new System.Drawing.Size(150, 20);
            this.numericUpDownValue.TabIndex = 1;
            this.toolTip1.SetToolTip(this.numericUpDownValue, "The value of this context from the selected time point on.");
            this.numericUpDownValue.Visible = false;
            this.numericUpDownValue.ValueChanged += new System.EventHandler(this.numericUpDownValue_ValueChanged);
            // 
            // checkBoxCycle
            // 
            this.checkBoxCycle.AutoSize = true;
            this.checkBoxCycle.Location = new System.Drawing.Point(315, 3);
            this.checkBoxCycle.Name = "checkBoxCycle";
            this.checkBoxCycle.Size = new System.Drawing.Size(52, 17);
            this.checkBoxCycle.TabIndex = 2;
            this.checkBoxCycle.Text = "Cycle";
            this.toolTip1.SetToolTip(this.checkBoxCycle, "Repeat a sequence of values from the selected time point on.");
            this.checkBoxCycle.UseVisualStyleBackColor = true;
            this.checkBoxCycle.CheckedChanged += new System.EventHandler(this.checkBoxCycle_CheckedChanged);
            // 
            // labelState
            // 
            this.labelState.AutoSize = true;
            this.labelState.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelState.ForeColor = System.Drawing.Color.DimGray;
            this.labelState.Location = new System.Drawing.Point(6, 51);
            this.labelState.Name = "labelState";
            this.labelState.Padding = new System.Windows.Forms.Padding(3);
            this.labelState.Size = new System.Drawing.Size(6, 19);
            this.labelState.TabIndex = 2;
            // 
            // cycleEditorCtrl1
            // 
            this.cycleEditorCtrl1.AutoSize = true;
            this.cycleEditorCtrl1.Context = null;
            this.cycleEditorCtrl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.cycleEditorCtrl1.Location = new System.Drawing.Point(6, 70);
            this.cycleEditorCtrl1.Name = "cycleEditorCtrl1";
            this.cycleEditorCtrl1.ParameterSpec = null;
            this.cycleEditorCtrl1.Size = new System.Drawing.Size(244, 25);
            this.cycleEditorCtrl1.TabIndex = 3;
            this.cycleEditorCtrl1.Visible = false;
            // 
            // ContextEditCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.cycleEditorCtrl1);
            this.Controls.Add(this.labelState);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.kryptonHeaderContext);
            this.Controls.Add(this.panelColor);
            this.Name = "ContextEditCtrl";
            this.Size = new System.Drawing.Size(250, 95);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownValue)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private ComponentFactory.Krypton.Toolkit.KryptonHeader kryptonHeaderContext;
        private System.Windows.Forms.Panel panelColor;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.ComboBox comboBoxValue;
        private System.Windows.Forms.NumericUpDown numericUpDownValue;
        private System.Windows.Forms.CheckBox checkBoxCycle;
        private System.Windows.Forms.Label labelState;
        private CycleEditorCtrl cycleEditorCtrl1;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
