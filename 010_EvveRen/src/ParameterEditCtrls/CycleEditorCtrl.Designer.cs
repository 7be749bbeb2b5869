namespace EvveRen.ParameterEditCtrls
{
    partial class CycleEditorCtrl
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.kryptonLabelLength = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.kryptonButtonAddEntry = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.Controls.Add(this.kryptonLabelLength);
            this.panel1.Controls.Add(this.kryptonButtonAddEntry);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(245, 25);
            this.panel1.TabIndex = 1;
            // 
            // kryptonLabelLength
            // 
            this.kryptonLabelLength.Location = new System.Drawing.Point(0, 2);
            this.kryptonLabelLength.Name = "kryptonLabelLength";
            this.kryptonLabelLength.Size = new System.Drawing.Size(99, 20);
            this.kryptonLabelLength.TabIndex = 1;
            this.kryptonLabelLength.Text = "CycleLength:";
            this.toolTip1.SetToolTip(this.kryptonLabelLength, "The length of this cycle definition.");
            this.kryptonLabelLength.Values.ExtraText = "12";
            this.kryptonLabelLength.Values.Image = null;
            this.kryptonLabelLength.Values.Text = "CycleLength:";
            // 
            // kryptonButtonAddEntry
            // 
            this.kryptonButtonAddEntry.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.kryptonButtonAddEntry.AutoSize = true;
            this.kryptonButtonAddEntry.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.kryptonButtonAddEntry.Location = new System.Drawing.Point(223, 0);
            this.kryptonButtonAddEntry.Margin = new System.Windows.Forms.Padding(0);
            this.kryptonButtonAddEntry.Name = "kryptonButtonAddEntry";
            this.kryptonButtonAddEntry.Size = new System.Drawing.Size(22, 22);
            this.kryptonButtonAddEntry.TabIndex = 0;
            this.toolTip1.SetToolTip(this.kryptonButtonAddEntry, "Add cycle entry.");
            this.kryptonButtonAddEntry.Values.ExtraText = "";
            this.kryptonButtonAddEntry.Values.Image = global::EvveRen.Properties.Resources.AddTableHS;
            this.kryptonButtonAddEntry.Values.ImageStates.ImageCheckedNormal = null;
            this.kryptonButtonAddEntry.Values.ImageStates.ImageCheckedPressed = null;
            this.kryptonButtonAddEntry.Values.ImageStates.ImageCheckedTracking = null;
            this.kryptonButtonAddEntry.Values.Text = "";
            this.kryptonButtonAddEntry.Click += new System.EventHandler(this.kryptonButton1_Click);
            // 
            // CycleEditorCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.panel1);
            this.MinimumSize = new System.Drawing.Size(245, 0);
            this.Name = "CycleEditorCtrl";
            this.Size = new System.Drawing.Size(245, 25);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private ComponentFactory.Krypton.Toolkit.KryptonButton kryptonButtonAddEntry;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel kryptonLabelLength;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
