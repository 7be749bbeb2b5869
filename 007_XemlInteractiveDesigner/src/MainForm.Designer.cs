namespace XemlInteractiveDesigner
{
  partial class MainForm
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.menuStrip = new System.Windows.Forms.MenuStrip();
      this.fileMenu = new System.Windows.Forms.ToolStripMenuItem();
      this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.viewMenu = new System.Windows.Forms.ToolStripMenuItem();
      this.designModeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.codeModeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.designPanel = new System.Windows.Forms.Panel();
      this.codeTextBox = new System.Windows.Forms.TextBox();
      this.menuStrip.SuspendLayout();
      this.SuspendLayout();
      // 
      // menuStrip
      // 
      this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenu,
            this.viewMenu});
      this.menuStrip.Name = "menuStrip";
      // 
      // fileMenu
      // 
      this.fileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitMenuItem});
      this.fileMenu.Name = "fileMenu";
      this.fileMenu.Text = "&File";
      // 
      // exitMenuItem
      // 
      this.exitMenuItem.Name = "exitMenuItem";
      this.exitMenuItem.Text = "E&xit";
      this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
      // 
      // viewMenu
      // 
      this.viewMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.designModeMenuItem,
            this.codeModeMenuItem});
      this.viewMenu.Name = "viewMenu";
      this.viewMenu.Text = "&View";
      // 
      // designModeMenuItem
      // 
      this.designModeMenuItem.Name = "designModeMenuItem";
      this.designModeMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F7;
      this.designModeMenuItem.Text = "&Design";
      this.designModeMenuItem.Click += new System.EventHandler(this.designModeMenuItem_Click);
      // 
      // codeModeMenuItem
      // 
      this.codeModeMenuItem.Name = "codeModeMenuItem";
      this.codeModeMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F8;
      this.codeModeMenuItem.Text = "&Code";
      this.codeModeMenuItem.Click += new System.EventHandler(this.codeModeMenuItem_Click);
      // 
      // designPanel
      // 
      this.designPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.designPanel.Name = "designPanel";
      // 
      // codeTextBox
      // 
      this.codeTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this.codeTextBox.Font = new System.Drawing.Font("Courier New", 9F);
      this.codeTextBox.Multiline = true;
      this.codeTextBox.Name = "codeTextBox";
      this.codeTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
      this.codeTextBox.WordWrap = false;
      // 
      // MainForm
      // 
      this.ClientSize = new System.Drawing.Size(1000, 700);
      this.Controls.Add(this.designPanel);
      this.Controls.Add(this.codeTextBox);
      this.Controls.Add(this.menuStrip);
      this.MainMenuStrip = this.menuStrip;
      this.Name = "MainForm";
      this.Text = "XEML Interactive Designer";
      this.menuStrip.ResumeLayout(false);
      this.menuStrip.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.MenuStrip menuStrip;
    private System.Windows.Forms.ToolStripMenuItem fileMenu;
    private System.Windows.Forms.ToolStripMenuItem exitMenuItem;
    private System.Windows.Forms.ToolStripMenuItem viewMenu;
    private System.Windows.Forms.ToolStripMenuItem designModeMenuItem;
    private System.Windows.Forms.ToolStripMenuItem codeModeMenuItem;
    private System.Windows.Forms.Panel designPanel;
    private System.Windows.Forms.TextBox codeTextBox;
  }
}
