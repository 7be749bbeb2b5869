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
      this.newMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.openMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.saveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.saveAsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.fileSeparator = new System.Windows.Forms.ToolStripSeparator();
      this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.viewMenu = new System.Windows.Forms.ToolStripMenuItem();
      this.designModeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.codeModeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.designPanel = new System.Windows.Forms.Panel();
      this.codeTextBox = new System.Windows.Forms.TextBox();
      this.designTabs = new System.Windows.Forms.TabControl();
      this.experimentTab = new System.Windows.Forms.TabPage();
      this.timelineSplit = new System.Windows.Forms.SplitContainer();
      this.parameterSplit = new System.Windows.Forms.SplitContainer();
      this.xemlViewer = new Xeml.Visualization.Controls.AdvancedXemlViewer();
      this.parameterTree = new EvveRen.ParameterBrowserCtrls.ParameterTreeCtrl();
      this.reportTab = new System.Windows.Forms.TabPage();
      this.reportCtrl = new EvveRen.HtmlReportCtrl();
      this.statusStrip = new System.Windows.Forms.StatusStrip();
      this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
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
            this.newMenuItem,
            this.openMenuItem,
            this.saveMenuItem,
            this.saveAsMenuItem,
            this.fileSeparator,
            this.exitMenuItem});
      this.fileMenu.Name = "fileMenu";
      this.fileMenu.Text = "&File";
      // 
      // newMenuItem
      // 
      this.newMenuItem.Name = "newMenuItem";
      this.newMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
      this.newMenuItem.Text = "&New";
      this.newMenuItem.Click += new System.EventHandler(this.newMenuItem_Click);
      // 
      // openMenuItem
      // 
      this.openMenuItem.Name = "openMenuItem";
      this.openMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
      this.openMenuItem.Text = "&Open...";
      this.openMenuItem.Click += new System.EventHandler(this.openMenuItem_Click);
      // 
      // saveMenuItem
      // 
      this.saveMenuItem.Name = "saveMenuItem";
      this.saveMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
      this.saveMenuItem.Text = "&Save";
      this.saveMenuItem.Click += new System.EventHandler(this.saveMenuItem_Click);
      // 
      // saveAsMenuItem
      // 
      this.saveAsMenuItem.Name = "saveAsMenuItem";
      this.saveAsMenuItem.Text = "Save &As...";
      this.saveAsMenuItem.Click += new System.EventHandler(this.saveAsMenuItem_Click);
      // 
      // fileSeparator
      // 
      this.fileSeparator.Name = "fileSeparator";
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
      this.designPanel.Controls.Add(this.designTabs);
      this.designPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.designPanel.Name = "designPanel";
      // 
      // designTabs
      // 
      this.designTabs.Controls.Add(this.experimentTab);
      this.designTabs.Controls.Add(this.reportTab);
      this.designTabs.Dock = System.Windows.Forms.DockStyle.Fill;
      this.designTabs.Name = "designTabs";
      this.designTabs.SelectedIndexChanged += new System.EventHandler(this.designTabs_SelectedIndexChanged);
      // 
      // experimentTab
      // 
      this.experimentTab.Controls.Add(this.timelineSplit);
      this.experimentTab.Name = "experimentTab";
      this.experimentTab.Text = "Experiment";
      // 
      // reportTab
      // 
      this.reportTab.Controls.Add(this.reportCtrl);
      this.reportTab.Name = "reportTab";
      this.reportTab.Text = "Report";
      // 
      // reportCtrl
      // 
      this.reportCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.reportCtrl.Name = "reportCtrl";
      this.reportCtrl.BackgroundWorkStarted += new System.EventHandler<Caldaza.Common.Controls.BusyEventArgs>(this.reportCtrl_BackgroundWorkStarted);
      this.reportCtrl.BackgroundWorkEnded += new System.EventHandler(this.reportCtrl_BackgroundWorkEnded);
      // 
      // timelineSplit
      // 
      this.timelineSplit.Dock = System.Windows.Forms.DockStyle.Fill;
      this.timelineSplit.Name = "timelineSplit";
      this.timelineSplit.Orientation = System.Windows.Forms.Orientation.Horizontal;
      this.timelineSplit.Panel1.Controls.Add(this.xemlViewer);
      this.timelineSplit.Panel2.Controls.Add(this.parameterSplit);
      this.timelineSplit.Size = new System.Drawing.Size(990, 620);
      this.timelineSplit.SplitterDistance = 280;
      // 
      // xemlViewer
      // 
      this.xemlViewer.Dock = System.Windows.Forms.DockStyle.Fill;
      this.xemlViewer.Name = "xemlViewer";
      // 
      // parameterSplit
      // 
      this.parameterSplit.Dock = System.Windows.Forms.DockStyle.Fill;
      this.parameterSplit.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
      this.parameterSplit.Name = "parameterSplit";
      this.parameterSplit.Panel1.Controls.Add(this.parameterTree);
      this.parameterSplit.Size = new System.Drawing.Size(990, 330);
      this.parameterSplit.SplitterDistance = 300;
      // 
      // parameterTree
      // 
      this.parameterTree.Dock = System.Windows.Forms.DockStyle.Fill;
      this.parameterTree.Name = "parameterTree";
      this.parameterTree.SelectedParamTreeNodeChanged += new System.EventHandler(this.parameterTree_SelectedParamTreeNodeChanged);
      this.parameterTree.MessageEmitted += new EvveRen.ParameterBrowserCtrls.ParameterTreeCtrl.MessageEmittedEventHandler(this.parameterTree_MessageEmitted);
      // 
      // statusStrip
      // 
      this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel});
      this.statusStrip.Name = "statusStrip";
      // 
      // statusLabel
      // 
      this.statusLabel.Name = "statusLabel";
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
      this.Controls.Add(this.statusStrip);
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
    private System.Windows.Forms.ToolStripMenuItem newMenuItem;
    private System.Windows.Forms.ToolStripMenuItem openMenuItem;
    private System.Windows.Forms.ToolStripMenuItem saveMenuItem;
    private System.Windows.Forms.ToolStripMenuItem saveAsMenuItem;
    private System.Windows.Forms.ToolStripSeparator fileSeparator;
    private System.Windows.Forms.ToolStripMenuItem exitMenuItem;
    private System.Windows.Forms.ToolStripMenuItem viewMenu;
    private System.Windows.Forms.ToolStripMenuItem designModeMenuItem;
    private System.Windows.Forms.ToolStripMenuItem codeModeMenuItem;
    private System.Windows.Forms.Panel designPanel;
    private System.Windows.Forms.TextBox codeTextBox;
    private System.Windows.Forms.TabControl designTabs;
    private System.Windows.Forms.TabPage experimentTab;
    private System.Windows.Forms.SplitContainer timelineSplit;
    private System.Windows.Forms.SplitContainer parameterSplit;
    private Xeml.Visualization.Controls.AdvancedXemlViewer xemlViewer;
    private EvveRen.ParameterBrowserCtrls.ParameterTreeCtrl parameterTree;
    private EvveRen.ParameterEditCtrls.ParameterEditCtrl parameterEdit;
    private System.Windows.Forms.TabPage reportTab;
    private EvveRen.HtmlReportCtrl reportCtrl;
    private System.Windows.Forms.StatusStrip statusStrip;
    private System.Windows.Forms.ToolStripStatusLabel statusLabel;
  }
}
