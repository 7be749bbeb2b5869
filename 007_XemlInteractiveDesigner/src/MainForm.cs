using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Caldaza.Common.Collections;
using Caldaza.Common.Controls;
using EvveRen.SampleCompiler;
using Xeml.Document;
using Xeml.Document.CoreObjects;
using Xeml.Document.XemlEventArgs;
using Xeml.Visualization;

namespace XemlInteractiveDesigner
{
  /// <summary>
  /// The designer's main window: the document is shown either in the design view or as source
  /// code in the code view, as the edit mode says.
  /// </summary>
  public partial class MainForm : Form
  {
    private const string FileFilter = "XEML documents (*.xeml)|*.xeml|All files (*.*)|*.*";

    private EditMode _editMode = EditMode.DesignMode;
    private XemlDocument _document;
    private ObservationPoint _observationPoint;

    public MainForm()
    {
      InitializeComponent();
      xemlViewer.XemlViewer.SelectedElementChanged += xemlViewer_SelectedElementChanged;
      Document = new XemlDocument();
      ShowEditMode();
    }

    /// <summary>
    /// The document being edited. Opening, starting a new one and taking edited code replace it.
    /// </summary>
    public XemlDocument Document
    {
      get { return _document; }
      private set
      {
        _document = value;
        ShowDocument();
        ShowDesign();
        LoginFrm.AnswerRequests(_document);
        ShowMappings();
        if (DocumentChanged != null)
          DocumentChanged(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Raised when another document is in the window.
    /// </summary>
    public event EventHandler DocumentChanged;

    /// <summary>
    /// The view in front: DesignMode shows the design view, CodeMode the document's text.
    /// Leaving code mode takes the edited text into the document; text that is no document is
    /// reported and the view stays in code mode.
    /// </summary>
    internal EditMode EditMode
    {
      get { return _editMode; }
      set
      {
        if (_editMode == EditMode.CodeMode && value == EditMode.DesignMode && !TakeCode())
          return;
        if (_editMode != EditMode.CodeMode && value == EditMode.CodeMode)
          ShowCode();
        _editMode = value;
        ShowEditMode();
      }
    }

    /// <summary>
    /// Opens the document of the file; a file that cannot be read is reported.
    /// </summary>
    public void OpenDocument(string fileName)
    {
      try
      {
        Document = XemlDocument.Load(fileName);
      }
      catch (Exception e) when (e is XmlException || e is IOException || e is UnauthorizedAccessException)
      {
        ShowError(e.Message);
      }
    }

    /// <summary>
    /// Shows the document's file name in the title and, in code mode, its text.
    /// </summary>
    private void ShowDocument()
    {
      Text = (_document.FileName != null ? Path.GetFileName(_document.FileName) : "New document") + " - XEML Interactive Designer";
      if (_editMode == EditMode.CodeMode)
        ShowCode();
    }

    /// <summary>
    /// Hands the document to the design view: the timeline shows it, the parameter browser lists
    /// its environment ontologies and works on its first story until another one is selected,
    /// the value editor starts empty and a report in front is generated anew.
    /// </summary>
    private void ShowDesign()
    {
      xemlViewer.XemlDoc = _document;
      parameterTree.Setup(_document.DocumentResources, 0);
      if (parameterEdit != null)
        parameterEdit.Dispose();
      parameterEdit = new EvveRen.ParameterEditCtrls.ParameterEditCtrl() { Dock = DockStyle.Fill, Name = "parameterEdit" };
      parameterSplit.Panel2.Controls.Add(parameterEdit);
      parameterEdit.Setup(_document.ObservationTime);
      TreeNode<StoryBase> first = _document.StoryBoard.Cast<TreeNode<StoryBase>>().FirstOrDefault();
      parameterTree.SetupStory(first != null ? first.Content : null, parameterTree.FilterLevel);
      reportCtrl.Setup(_document);
      if (designTabs.SelectedTab == reportTab)
        reportCtrl.GenerateReport();
      _observationPoint = null;
    }

    /// <summary>
    /// One mapping view per data-provider resource of the document that has loaded.
    /// </summary>
    private void ShowMappings()
    {
      foreach (TabPage page in MappingViews().Select(m => m.Parent).Cast<TabPage>().ToList())
      {
        designTabs.TabPages.Remove(page);
        page.Dispose();
      }
      foreach (DataProviderResource dpr in _document.DocumentResources.DataProvider.Where(p => p.ComponentState == ComponentLoadState.Loaded))
      {
        TabPage page = new TabPage("Mapping: " + dpr.FriendlyName);
        page.Controls.Add(new DataMappingCtrl() { Dock = DockStyle.Fill, Tag = dpr });
        designTabs.TabPages.Add(page);
      }
    }

    private System.Collections.Generic.IEnumerable<DataMappingCtrl> MappingViews()
    {
      return designTabs.TabPages.Cast<TabPage>().SelectMany(p => p.Controls.OfType<DataMappingCtrl>());
    }

    /// <summary>
    /// The report is generated when its view is shown; a mapping view is set up when it is shown,
    /// with the observation point selected in the timeline.
    /// </summary>
    private void designTabs_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (designTabs.SelectedTab == reportTab)
        reportCtrl.GenerateReport();
      DataMappingCtrl mapping = designTabs.SelectedTab.Controls.OfType<DataMappingCtrl>().FirstOrDefault();
      if (mapping != null)
      {
        mapping.Setup(_document, (DataProviderResource)mapping.Tag);
        if (_observationPoint != null)
          mapping.OnSelectedObservationPointChanged(this, new ObservationPointSelectedEventArgs(_observationPoint));
      }
    }

    private void reportCtrl_BackgroundWorkStarted(object sender, BusyEventArgs e)
    {
      statusLabel.Text = e.Message;
      UseWaitCursor = true;
    }

    private void reportCtrl_BackgroundWorkEnded(object sender, EventArgs e)
    {
      statusLabel.Text = "";
      UseWaitCursor = false;
    }

    /// <summary>
    /// A story selected in the timeline goes to the parameter browser, an observation point to
    /// the mapping views.
    /// </summary>
    private void xemlViewer_SelectedElementChanged(object sender, SelectedElementChangedEventArgs e)
    {
      if (e.SelectedStoryChanged && e.MostTopSelectedElement != null)
        parameterTree.SetupStory(((VisStory)e.MostTopSelectedElement).Story.Content, parameterTree.FilterLevel);
      if (e.SelectedObservationPointChanged)
      {
        VisObserverPoint vop = e.MostTopSelectedElement as VisObserverPoint;
        _observationPoint = vop != null ? vop.ObservationPoint : null;
        foreach (DataMappingCtrl mapping in MappingViews())
          mapping.OnSelectedObservationPointChanged(this, new ObservationPointSelectedEventArgs(_observationPoint));
      }
    }

    /// <summary>
    /// A term selected in the parameter browser opens in the value editor.
    /// </summary>
    private void parameterTree_SelectedParamTreeNodeChanged(object sender, EventArgs e)
    {
      if (parameterTree.Story == null)
        return;
      var supervisor = parameterTree.SelectedVariableNode.VariableSupervisor;
      parameterEdit.NavigateTo(parameterTree.Story, supervisor, supervisor.TermId);
    }

    private void parameterTree_MessageEmitted(object sender, MessageEventArgs e)
    {
      statusLabel.Text = e.Message;
    }

    private void ShowCode()
    {
      _document.RefreshXeml();
      codeTextBox.Text = _document.Xeml;
      codeTextBox.Select(0, 0);
    }

    /// <summary>
    /// Builds the document anew from edited code; false when the text is no document.
    /// </summary>
    private bool TakeCode()
    {
      if (codeTextBox.Text == _document.Xeml)
        return true;
      try
      {
        Document = XemlDocument.LoadXeml(codeTextBox.Text, _document.FileName);
        return true;
      }
      catch (XmlException e)
      {
        ShowError(e.Message);
        return false;
      }
    }

    private void SaveDocument(string fileName)
    {
      if (_editMode == EditMode.CodeMode && !TakeCode())
        return;
      try
      {
        _document.Save(fileName);
        ShowDocument();
      }
      catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
      {
        ShowError(e.Message);
      }
    }

    /// <summary>
    /// Tells the user what went wrong.
    /// </summary>
    protected virtual void ShowError(string message)
    {
      MessageBox.Show(this, message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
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

    private void newMenuItem_Click(object sender, EventArgs e)
    {
      Document = new XemlDocument();
    }

    private void openMenuItem_Click(object sender, EventArgs e)
    {
      using (OpenFileDialog dialog = new OpenFileDialog() { Filter = FileFilter })
      {
        if (dialog.ShowDialog(this) == DialogResult.OK)
          OpenDocument(dialog.FileName);
      }
    }

    private void saveMenuItem_Click(object sender, EventArgs e)
    {
      if (_document.FileName == null)
        saveAsMenuItem_Click(sender, e);
      else
        SaveDocument(_document.FileName);
    }

    private void saveAsMenuItem_Click(object sender, EventArgs e)
    {
      using (SaveFileDialog dialog = new SaveFileDialog() { Filter = FileFilter })
      {
        if (dialog.ShowDialog(this) == DialogResult.OK)
          SaveDocument(dialog.FileName);
      }
    }

    private void exitMenuItem_Click(object sender, EventArgs e)
    {
      Close();
    }
  }
}
