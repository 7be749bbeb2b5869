using System;
using System.Windows.Forms;

namespace XemlInteractiveDesigner
{
  /// <summary>
  /// The designer's main window: the document is shown either in the design view or as source
  /// code in the code view, as the edit mode says.
  /// </summary>
  public partial class MainForm : Form
  {
    private EditMode _editMode = EditMode.DesignMode;

    public MainForm()
    {
      InitializeComponent();
      ShowEditMode();
    }

    /// <summary>
    /// The view in front: DesignMode shows the design view, CodeMode the document's text.
    /// </summary>
    internal EditMode EditMode
    {
      get { return _editMode; }
      set
      {
        _editMode = value;
        ShowEditMode();
      }
    }

    private void ShowEditMode()
    {
      designPanel.Visible = _editMode == EditMode.DesignMode;
      codeTextBox.Visible = _editMode == EditMode.CodeMode;
      designModeMenuItem.Checked = _editMode == EditMode.DesignMode;
      codeModeMenuItem.Checked = _editMode == EditMode.CodeMode;
    }

    private void designModeMenuItem_Click(object sender, EventArgs e)
    {
      EditMode = EditMode.DesignMode;
    }

    private void codeModeMenuItem_Click(object sender, EventArgs e)
    {
      EditMode = EditMode.CodeMode;
    }

    private void exitMenuItem_Click(object sender, EventArgs e)
    {
      Close();
    }
  }
}
