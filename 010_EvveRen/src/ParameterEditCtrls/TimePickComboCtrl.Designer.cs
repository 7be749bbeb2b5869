namespace EvveRen.ParameterEditCtrls
{
    partial class TimePickComboCtrl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimePickComboCtrl));
            this.kryptonButtonTime = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.kryptonButtonAdd = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.kryptonButtonDropMe = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.timeSpanBox1 = new Caldaza.Common.Controls.TimeSpanBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // kryptonButtonTime
            // 
            this.kryptonButtonTime.AutoSize = true;
            this.kryptonButtonTime.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.kryptonButtonTime.Dock = System.Windows.Forms.DockStyle.Left;
            this.kryptonButtonTime.Location = new System.Drawing.Point(93, 0);
            this.kryptonButtonTime.Margin = new System.Windows.Forms.Padding(0);
            this.kryptonButtonTime.Name = "kryptonButtonTime";
            this.kryptonButtonTime.Size = new System.Drawing.Size(61, 37);
            this.kryptonButtonTime.StateCommon.Content.ShortText.Font = new System.Drawing.Font("Segoe UI", 9.25F, System.Drawing.FontStyle.Bold);
            this.kryptonButtonTime.TabIndex = 0;
            this.kryptonButtonTime.Text = "Zero to..";
            this.toolTip1.SetToolTip(this.kryptonButtonTime, "Click to edit");
            this.kryptonButtonTime.Values.ExtraText = "";
            this.kryptonButtonTime.Values.Image = null;
            this.kryptonButtonTime.Values.ImageStates.ImageCheckedNormal = null;
            this.kryptonButtonTime.Values.ImageStates.ImageCheckedPressed = null;
            this.kryptonButtonTime.Values.ImageStates.ImageCheckedTracking = null;
            this.kryptonButtonTime.Values.Text = "Zero to..";
            this.kryptonButtonTime.Click += new System.EventHandler(this.kryptonButtonTime_Click);
            // 
            // kryptonButtonAdd
            // 
            this.kryptonButtonAdd.AutoSize = true;
            this.kryptonButtonAdd.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.kryptonButtonAdd.Dock = System.Windows.Forms.DockStyle.Left;
            this.kryptonButtonAdd.Location = new System.Drawing.Point(175, 0);
            this.kryptonButtonAdd.Margin = new System.Windows.Forms.Padding(0);
            this.kryptonButtonAdd.MinimumSize = new System.Drawing.Size(0, 24);
            this.kryptonButtonAdd.Name = "kryptonButtonAdd";
            this.kryptonButtonAdd.Size = new System.Drawing.Size(46, 37);
            this.kryptonButtonAdd.StateCommon.Content.Image.ImageH = ComponentFactory.Krypton.Toolkit.PaletteRelativeAlign.Far;
            this.kryptonButtonAdd.StateCommon.Content.Image.ImageV = ComponentFactory.Krypton.Toolkit.PaletteRelativeAlign.Near;
            this.kryptonButtonAdd.StateCommon.Content.ShortText.Font = new System.Drawing.Font("Segoe UI", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.kryptonButtonAdd.TabIndex = 1;
            this.kryptonButtonAdd.Text = "Add split";
            this.toolTip1.SetToolTip(this.kryptonButtonAdd, "Add point in time");
            this.kryptonButtonAdd.Values.ExtraText = "";
            this.kryptonButtonAdd.Values.Image = global::EvveRen.Properties.Resources.DataContainer_NewRecordHS;
            this.kryptonButtonAdd.Values.ImageStates.ImageCheckedNormal = null;
            this.kryptonButtonAdd.Values.ImageStates.ImageCheckedPressed = null;
            this.kryptonButtonAdd.Values.ImageStates.ImageCheckedTracking = null;
            this.kryptonButtonAdd.Values.Text = "Add split";
            this.kryptonButtonAdd.Click += new System.EventHandler(this.kryptonButtonAdd_Click);
            // 
            // kryptonButtonDropMe
            // 
            this.kryptonButtonDropMe.AutoSize = true;
            this.kryptonButtonDropMe.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.kryptonButtonDropMe.Dock = System.Windows.Forms.DockStyle.Left;
            this.kryptonButtonDropMe.Location = new System.Drawing.Point(154, 0);
            this.kryptonButtonDropMe.Margin = new System.Windows.Forms.Padding(0);
            this.kryptonButtonDropMe.MinimumSize = new System.Drawing.Size(0, 24);
            this.kryptonButtonDropMe.Name = "kryptonButtonDropMe";
            this.kryptonButtonDropMe.Size = new System.Drawing.Size(21, 37);
            this.kryptonButtonDropMe.TabIndex = 3;
            this.toolTip1.SetToolTip(this.kryptonButtonDropMe, "Remove this point.");
            this.kryptonButtonDropMe.Values.ExtraText = "";
            this.kryptonButtonDropMe.Values.Image = ((System.Drawing.Image)(resources.GetObject("kryptonButtonDropMe.Values.Image")));
            this.kryptonButtonDropMe.Values.ImageStates.ImageCheckedNormal = null;
            this.kryptonButtonDropMe.Values.ImageStates.ImageCheckedPressed = null;
            this.kryptonButtonDropMe.Values.ImageStates.ImageCheckedTracking = null;
            this.kryptonButtonDropMe.Values.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.kryptonButtonDropMe.Values.Text = "";
            this.kryptonButtonDropMe.Visible = false;
            this.kryptonButtonDropMe.Click += new System.EventHandler(this.kryptonButtonDropMe_Click);
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel1.Controls.Add(this.timeSpanBox1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(93, 37);
            this.panel1.TabIndex = 4;
            this.panel1.Visible = false;
            // 
            // timeSpanBox1
            // 
            this.timeSpanBox1.DrawInfoLabel = true;
            this.timeSpanBox1.Font = new System.Drawing.Font("Arial", 10F);
            this.timeSpanBox1.LabelFont = new System.Drawing.Font("Arial", 9F);
            this.timeSpanBox1.Location = new System.Drawing.Point(0, 0);
            this.timeSpanBox1.Margin = new System.Windows.Forms.Padding(0);
            this.timeSpanBox1.Max = System.TimeSpan.Parse("10675199.02:48:05.4775807");
            this.timeSpanBox1.Min = System.TimeSpan.Parse("00:00:00");
            this.timeSpanBox1.MinimumSize = new System.Drawing.Size(93, 0);
            this.timeSpanBox1.Name = "timeSpanBox1";
            this.timeSpanBox1.Size = new System.Drawing.Size(93, 33);
            this.timeSpanBox1.TabIndex = 3;
            this.timeSpanBox1.Value = System.TimeSpan.Parse("6.00:00:00");
            // 
            // TimePickComboCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.kryptonButtonAdd);
            this.Controls.Add(this.kryptonButtonDropMe);
            this.Controls.Add(this.kryptonButtonTime);
            this.Controls.Add(this.panel1);
            this.MinimumSize = new System.Drawing.Size(0, 37);
            this.Name = "TimePickComboCtrl";
            this.Size = new System.Drawing.Size(221, 37);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private ComponentFactory.Krypton.Toolkit.KryptonButton kryptonButtonTime;
        private ComponentFactory.Krypton.Toolkit.KryptonButton kryptonButtonAdd;
        private ComponentFactory.Krypton.Toolkit.KryptonButton kryptonButtonDropMe;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Panel panel1;
        private Caldaza.Common.Controls.TimeSpanBox timeSpanBox1;
    }
}
