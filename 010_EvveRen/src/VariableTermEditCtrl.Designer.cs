namespace EvveRen
{
    partial class VariableTermEditCtrl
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
            this.kryptonHeaderValueTimeNav = new ComponentFactory.Krypton.Toolkit.KryptonHeader();
            this.kryptonPanel1 = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            this.kryptonPanelContextCtrls = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanel1)).BeginInit();
            this.kryptonPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanelContextCtrls)).BeginInit();
            this.SuspendLayout();
            // 
            // kryptonHeaderValueTimeNav
            // 
            this.kryptonHeaderValueTimeNav.AutoSize = false;
            this.kryptonHeaderValueTimeNav.Dock = System.Windows.Forms.DockStyle.Top;
            this.kryptonHeaderValueTimeNav.Location = new System.Drawing.Point(0, 0);
            this.kryptonHeaderValueTimeNav.Name = "kryptonHeaderValueTimeNav";
            this.kryptonHeaderValueTimeNav.Size = new System.Drawing.Size(639, 32);
            this.kryptonHeaderValueTimeNav.TabIndex = 4;
            this.kryptonHeaderValueTimeNav.Text = "TermValue Edit";
            this.kryptonHeaderValueTimeNav.Values.Description = "Description";
            this.kryptonHeaderValueTimeNav.Values.Heading = "TermValue Edit";
            this.kryptonHeaderValueTimeNav.Values.Image = null;
            // 
            // kryptonPanel1
            // 
            this.kryptonPanel1.Controls.Add(this.kryptonPanelContextCtrls);
            this.kryptonPanel1.Controls.Add(this.kryptonHeaderValueTimeNav);
            this.kryptonPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.kryptonPanel1.Location = new System.Drawing.Point(0, 0);
            this.kryptonPanel1.Name = "kryptonPanel1";
            this.kryptonPanel1.Size = new System.Drawing.Size(639, 173);
            this.kryptonPanel1.TabIndex = 6;
            // 
            // kryptonPanelContextCtrls
            // 
            this.kryptonPanelContextCtrls.AutoScroll = true;
            this.kryptonPanelContextCtrls.AutoSize = true;
            this.kryptonPanelContextCtrls.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.kryptonPanelContextCtrls.Dock = System.Windows.Forms.DockStyle.Top;
            this.kryptonPanelContextCtrls.Location = new System.Drawing.Point(0, 32);
            this.kryptonPanelContextCtrls.Name = "kryptonPanelContextCtrls";
            this.kryptonPanelContextCtrls.Size = new System.Drawing.Size(639, 0);
            this.kryptonPanelContextCtrls.TabIndex = 7;
            // 
            // VariableTermEditCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.kryptonPanel1);
            this.MinimumSize = new System.Drawing.Size(300, 100);
            this.Name = "VariableTermEditCtrl";
            this.Size = new System.Drawing.Size(639, 173);
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanel1)).EndInit();
            this.kryptonPanel1.ResumeLayout(false);
            this.kryptonPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanelContextCtrls)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private ComponentFactory.Krypton.Toolkit.KryptonHeader kryptonHeaderValueTimeNav;
        private ComponentFactory.Krypton.Toolkit.KryptonPanel kryptonPanel1;

        private ComponentFactory.Krypton.Toolkit.KryptonPanel kryptonPanelContextCtrls;

    }
}
