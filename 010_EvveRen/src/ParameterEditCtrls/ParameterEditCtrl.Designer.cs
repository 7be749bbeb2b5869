namespace EvveRen.ParameterEditCtrls
{
    partial class ParameterEditCtrl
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
            // The story may outlive this view; its variables stop calling back here.
            if (disposing && this._story != null)
            {
                this._story.Variables.ItemAdded -= Parameters_ItemAdded;
                this._story.Variables.ItemRemoved -= Parameters_ItemRemoved;
                this._story.Variables.Cleared -= Parameters_Cleared;
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.kryptonHeaderValueTimeNav = new ComponentFactory.Krypton.Toolkit.KryptonHeader();
            this.kryptonPanelContextCtrls = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            this.timePointStackCtrl1 = new TimePointStackCtrl();
            this.kryptonPanel1 = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanelContextCtrls)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanel1)).BeginInit();
            this.kryptonPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // kryptonHeaderValueTimeNav
            // 
            this.kryptonHeaderValueTimeNav.AutoSize = false;
            this.kryptonHeaderValueTimeNav.Dock = System.Windows.Forms.DockStyle.Top;
            this.kryptonHeaderValueTimeNav.Location = new System.Drawing.Point(0, 0);
            this.kryptonHeaderValueTimeNav.Name = "kryptonHeaderValueTimeNav";
            this.kryptonHeaderValueTimeNav.Size = new System.Drawing.Size(915, 32);
            this.kryptonHeaderValueTimeNav.TabIndex = 4;
            this.kryptonHeaderValueTimeNav.Text = "Value time navigation";
            this.kryptonHeaderValueTimeNav.Values.Description = "Description";
            this.kryptonHeaderValueTimeNav.Values.Heading = "Value time navigation";
            this.kryptonHeaderValueTimeNav.Values.Image = null;
            // 
            // kryptonPanelContextCtrls
            // 
            this.kryptonPanelContextCtrls.AutoScroll = true;
            this.kryptonPanelContextCtrls.AutoSize = true;
            this.kryptonPanelContextCtrls.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.kryptonPanelContextCtrls.Dock = System.Windows.Forms.DockStyle.Top;
            this.kryptonPanelContextCtrls.Location = new System.Drawing.Point(0, 69);
            this.kryptonPanelContextCtrls.Name = "kryptonPanelContextCtrls";
            this.kryptonPanelContextCtrls.Size = new System.Drawing.Size(915, 0);
            this.kryptonPanelContextCtrls.TabIndex = 7;
            // 
            // timePointStackCtrl1
            // 
            this.timePointStackCtrl1.AutoSize = true;
            this.timePointStackCtrl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.timePointStackCtrl1.BackColor = System.Drawing.Color.White;
            this.timePointStackCtrl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.timePointStackCtrl1.Location = new System.Drawing.Point(0, 32);
            this.timePointStackCtrl1.Margin = new System.Windows.Forms.Padding(0);
            this.timePointStackCtrl1.MaxTime = System.TimeSpan.Parse("10675199.02:48:05.4775807");
            this.timePointStackCtrl1.MinTime = System.TimeSpan.Parse("00:00:00");
            this.timePointStackCtrl1.Name = "timePointStackCtrl1";
            this.timePointStackCtrl1.Size = new System.Drawing.Size(915, 37);
            this.timePointStackCtrl1.TabIndex = 5;
            // 
            // kryptonPanel1
            // 
            this.kryptonPanel1.Controls.Add(this.kryptonPanelContextCtrls);
            this.kryptonPanel1.Controls.Add(this.timePointStackCtrl1);
            this.kryptonPanel1.Controls.Add(this.kryptonHeaderValueTimeNav);
            this.kryptonPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.kryptonPanel1.Location = new System.Drawing.Point(0, 0);
            this.kryptonPanel1.Name = "kryptonPanel1";
            this.kryptonPanel1.Size = new System.Drawing.Size(915, 297);
            this.kryptonPanel1.TabIndex = 6;
            // 
            // ParameterEditCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.kryptonPanel1);
            this.Name = "ParameterEditCtrl";
            this.Size = new System.Drawing.Size(915, 297);
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanelContextCtrls)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanel1)).EndInit();
            this.kryptonPanel1.ResumeLayout(false);
            this.kryptonPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private ComponentFactory.Krypton.Toolkit.KryptonHeader kryptonHeaderValueTimeNav;
        private TimePointStackCtrl timePointStackCtrl1;
        private ComponentFactory.Krypton.Toolkit.KryptonPanel kryptonPanelContextCtrls;
        private ComponentFactory.Krypton.Toolkit.KryptonPanel kryptonPanel1;
    }
}
