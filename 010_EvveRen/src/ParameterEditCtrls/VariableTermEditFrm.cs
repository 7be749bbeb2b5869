/*
 * Dialog that hosts a VariableTermEditCtrl above a bottom panel holding an OK button. Setup passes
 * the term and its ontology term to the control's NavigateTo, and the button closes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Xeml.Document;
using Xeml.Document.Contracts;

namespace EvveRen.ParameterEditCtrls
{
    public class VariableTermEditFrm : System.Windows.Forms.Form
    {
        private VariableTermEditCtrl variableTermEditCtrl1;
        private KryptonPanel kryptonPanel1;
        private KryptonButton kryptonButtonOk;
        private IContainer components = null;

        public VariableTermEditFrm()
        {
            InitializeComponent();
        }

        public void Setup(Term t, IVariableOntologyTerm ot)
        {
            variableTermEditCtrl1.NavigateTo(t, ot);
        }

        private void kryptonButtonOk_Click(object sender, EventArgs e)
        {
            // The button's DialogResult is OK, so a caller using ShowDialog receives OK after this
            // closes the form.
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.variableTermEditCtrl1 = new VariableTermEditCtrl();
            this.kryptonPanel1 = new KryptonPanel();
            this.kryptonButtonOk = new KryptonButton();
            ((ISupportInitialize)(this.kryptonPanel1)).BeginInit();
            this.kryptonPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // variableTermEditCtrl1
            // 
            this.variableTermEditCtrl1.AutoSize = true;
            this.variableTermEditCtrl1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.variableTermEditCtrl1.Dock = DockStyle.Fill;
            this.variableTermEditCtrl1.Location = new Point(0, 0);
            this.variableTermEditCtrl1.MinimumSize = new Size(300, 100);
            this.variableTermEditCtrl1.Name = "variableTermEditCtrl1";
            this.variableTermEditCtrl1.Size = new Size(762, 165);
            this.variableTermEditCtrl1.TabIndex = 0;
            // 
            // kryptonPanel1
            // 
            this.kryptonPanel1.AutoScroll = true;
            this.kryptonPanel1.Controls.Add(this.kryptonButtonOk);
            this.kryptonPanel1.Dock = DockStyle.Bottom;
            this.kryptonPanel1.Location = new Point(0, 165);
            this.kryptonPanel1.Name = "kryptonPanel1";
            this.kryptonPanel1.Padding = new Padding(5);
            this.kryptonPanel1.Size = new Size(762, 34);
            this.kryptonPanel1.TabIndex = 1;
            // 
            // kryptonButtonOk
            // 
            this.kryptonButtonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.kryptonButtonOk.DialogResult = DialogResult.OK;
            this.kryptonButtonOk.Location = new Point(677, 4);
            this.kryptonButtonOk.Name = "kryptonButtonOk";
            this.kryptonButtonOk.Size = new Size(77, 25);
            this.kryptonButtonOk.TabIndex = 2;
            this.kryptonButtonOk.Text = "OK";
            this.kryptonButtonOk.Values.ExtraText = "";
            this.kryptonButtonOk.Values.Image = null;
            this.kryptonButtonOk.Values.ImageStates.ImageCheckedNormal = null;
            this.kryptonButtonOk.Values.ImageStates.ImageCheckedPressed = null;
            this.kryptonButtonOk.Values.ImageStates.ImageCheckedTracking = null;
            this.kryptonButtonOk.Values.Text = "OK";
            this.kryptonButtonOk.Click += new EventHandler(this.kryptonButtonOk_Click);
            // 
            // VariableTermEditFrm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(762, 199);
            this.Controls.Add(this.variableTermEditCtrl1);
            this.Controls.Add(this.kryptonPanel1);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Name = "VariableTermEditFrm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "TermValue Editor";
            ((ISupportInitialize)(this.kryptonPanel1)).EndInit();
            this.kryptonPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
