namespace EvveRen.ParameterEditCtrls
{
    partial class CycleEntryEditCtrl
    {
        private System.ComponentModel.IContainer components = null;        
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timeSpanPicker1 = new TimeSpanPicker.TimeSpanPicker();
            this.comboBoxValue = new System.Windows.Forms.ComboBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.numericUpDownValue = new System.Windows.Forms.NumericUpDown();
            this.kryptonButtonDrop = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownValue)).BeginInit();
            this.SuspendLayout();
            // 
            // timeSpanPicker1
            // 
            this.timeSpanPicker1.BackColor = System.Drawing.Color.White;
            this.timeSpanPicker1.DrawInfoLabel = false;
            this.timeSpanPicker1.Font = new System.Drawing.Font("Arial", 10F);
            this.timeSpanPicker1.LabelFont = new System.Drawing.Font("Arial", 9F);
            this.timeSpanPicker1.Location = new System.Drawing.Point(0, 0);
            this.timeSpanPicker1.Margin = new System.Windows.Forms.Padding(0);
            this.timeSpanPicker1.Max = System.TimeSpan.Parse("10675199.02:48:05.4775807");
            this.timeSpanPicker1.Min = System.TimeSpan.Parse("00:00:00");
            this.timeSpanPicker1.MinimumSize = new System.Drawing.Size(93, 0);
            this.timeSpanPicker1.Name = "timeSpanPicker1";
            this.timeSpanPicker1.Size = new System.Drawing.Size(93, 19);
            this.timeSpanPicker1.TabIndex = 0;
            this.toolTip1.SetToolTip(this.timeSpanPicker1, "The duration for this cycle entry.");
            this.timeSpanPicker1.Value = System.TimeSpan.Parse("00:00:00");
            // 
            // comboBoxValue
            // 
            this.comboBoxValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxValue.FormattingEnabled = true;
            this.comboBoxValue.Location = new System.Drawing.Point(93, 0);
            this.comboBoxValue.Margin = new System.Windows.Forms.Padding(0);
            this.comboBoxValue.Name = "comboBoxValue";
            this.comboBoxValue.Size = new System.Drawing.Size(130, 21);
            this.comboBoxValue.TabIndex = 1;
            this.toolTip1.SetToolTip(this.comboBoxValue, "The value for this cycle entry.");
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.timeSpanPicker1);
            this.flowLayoutPanel1.Controls.Add(this.comboBoxValue);
            this.flowLayoutPanel1.Controls.Add(this.numericUpDownValue);
            this.flowLayoutPanel1.Controls.Add(this.kryptonButtonDrop);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(377, 22);
            this.flowLayoutPanel1.TabIndex = 2;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // numericUpDownValue
            // 
            this.numericUpDownValue.Location = new System.Drawing.Point(223, 1);
            this.numericUpDownValue.Margin = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.numericUpDownValue.Name = "numericUpDownValue";
            this.numericUpDownValue.Size = new System.Drawing.Size(130, 20);
            this.numericUpDownValue.TabIndex = 3;
            this.toolTip1.SetToolTip(this.numericUpDownValue, "The value for this cycle entry.");
            // 
            // kryptonButtonDrop
            // 
            this.kryptonButtonDrop.AutoSize = true;
            this.kryptonButtonDrop.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.kryptonButtonDrop.Location = new System.Drawing.Point(353, 0);
            this.kryptonButtonDrop.Margin = new System.Windows.Forms.Padding(0);
            this.kryptonButtonDrop.MaximumSize = new System.Drawing.Size(0, 22);
            this.kryptonButtonDrop.Name = "kryptonButtonDrop";
            this.kryptonButtonDrop.Size = new System.Drawing.Size(22, 22);
            this.kryptonButtonDrop.TabIndex = 2;
            this.toolTip1.SetToolTip(this.kryptonButtonDrop, "Drop this cycle entry.");
            this.kryptonButtonDrop.Values.ExtraText = "";
            this.kryptonButtonDrop.Values.Image = global::EvveRen.Properties.Resources.delete_16x;
            this.kryptonButtonDrop.Values.ImageStates.ImageCheckedNormal = null;
            this.kryptonButtonDrop.Values.ImageStates.ImageCheckedPressed = null;
            this.kryptonButtonDrop.Values.ImageStates.ImageCheckedTracking = null;
            this.kryptonButtonDrop.Values.Text = "";
            this.kryptonButtonDrop.Click += new System.EventHandler(this.kryptonButton1_Click);
            // 
            // CycleEntryEditCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "CycleEntryEditCtrl";
            this.Size = new System.Drawing.Size(377, 22);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownValue)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private TimeSpanPicker.TimeSpanPicker timeSpanPicker1;
        private System.Windows.Forms.ComboBox comboBoxValue;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private ComponentFactory.Krypton.Toolkit.KryptonButton kryptonButtonDrop;
        private System.Windows.Forms.NumericUpDown numericUpDownValue;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
