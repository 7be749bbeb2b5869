/*
 * Builds an HTML summary of an experiment document and shows it in an embedded web browser, with
 * header buttons to refresh, print, preview and save it. On construction it clears a folder under
 * the system temp path and refills it with images, a stylesheet and an HTML template taken from
 * resources. GenerateReport reads that template back and replaces each $...$ placeholder. Each one
 * gets either encoded header text, or an HTML table or count built by walking every story-board
 * node of the document passed to Setup. It then writes report.htm into the same folder and points
 * the browser at it. Each generation run is bracketed by the busy events, so listeners can show
 * progress.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Caldaza.Common.Controls;
using Xeml.Document.Contracts;
using IO = System.IO;
using Imaging = System.Drawing.Imaging;
using Globalization = System.Globalization;

namespace EvveRen
{
    /// <summary>
    /// Implements IBusyReporter through the BackgroundWorkStarted and BackgroundWorkEnded events
    /// declared at the end of the class.
    /// </summary>
    public class HtmlReportCtrl : UserControl, IBusyReporter 
    {
        /// <summary>
        /// Set once by ExtractReportFiles and read by GenerateReport for both the template it loads
        /// and the report.htm it writes.
        /// </summary>
        private string _reportFolder;

        public HtmlReportCtrl()
        {
            InitializeComponent();

            // Refresh is wired here, while the print, preview and save buttons are wired inside
            // InitializeComponent.
            buttonSpecRefresh.Click += buttonSpecRefresh_Click;

            // Extraction must come first because GenerateReport reads the template from this
            // folder.
            ExtractReportFiles();
            // Setup has not run yet, so _xemlDoc is null here and this call only raises the two
            // busy events.
            GenerateReport();
        }

        private void ExtractReportFiles()
        {
            // The folder name is fixed, so every instance of this control writes to the same
            // place.
            _reportFolder = IO.Path.Combine(IO.Path.GetTempPath(), "XemlReport");
            // The recursive delete removes report.htm and any earlier files before everything is
            // written again.
            if (IO.Directory.Exists(_reportFolder)) IO.Directory.Delete(_reportFolder, true);
            IO.Directory.CreateDirectory(_reportFolder);

            // Each image resource is saved under the file name and format given on its line, into
            // the same folder as report.htm.
            XemlReportRes.index_r1_c1.Save(IO.Path.Combine(_reportFolder, "index_r1_c1.gif"), Imaging.ImageFormat.Gif);
            XemlReportRes.background_blue.Save(IO.Path.Combine(_reportFolder, "background_blue.jpg"), Imaging.ImageFormat.Jpeg);
            XemlReportRes.index_r2_c1.Save(IO.Path.Combine(_reportFolder, "index_r2_c1.gif"), Imaging.ImageFormat.Gif);
            XemlReportRes.index_r2_c3.Save(IO.Path.Combine(_reportFolder, "index_r2_c3.gif"), Imaging.ImageFormat.Gif);
            XemlReportRes.index_r4_c1.Save(IO.Path.Combine(_reportFolder, "index_r4_c1.gif"), Imaging.ImageFormat.Gif);
            XemlReportRes.index_r3_c2.Save(IO.Path.Combine(_reportFolder, "index_r3_c2.gif"), Imaging.ImageFormat.Gif);
            XemlReportRes.spacer.Save(IO.Path.Combine(_reportFolder, "spacer.gif"), System.Drawing.Imaging.ImageFormat.Gif);
            XemlReportRes.tdbackground.Save(IO.Path.Combine(_reportFolder, "tdbackground.jpg"), Imaging.ImageFormat.Jpeg);

            // The template is stored as text and read back from disk on every GenerateReport call,
            // not taken from the resource directly.
            IO.File.WriteAllText(IO.Path.Combine(_reportFolder, "report_template.htm"), XemlReportRes.report_template);
            IO.File.WriteAllText(IO.Path.Combine(_reportFolder, "styles_blue.css"), XemlReportRes.styles_blue);
        }

        /// <summary>
        /// Stays null until Setup is called, and while it is null GenerateReport writes and shows
        /// nothing.
        /// </summary>
        private IDocument _xemlDoc;
        /// <summary>
        /// Only stores the reference; the report is rebuilt from it on the next GenerateReport call
        /// or refresh click.
        /// </summary>
        public void Setup(IDocument xemlDoc)
        {
            _xemlDoc = xemlDoc;
        }

        public void GenerateReport()
        {
            // Started is raised before the work and Ended in the finally block, so listeners see
            // Ended even when reading the template or building a table throws.
            OnBackgroundWorkStarted("Generating report.");
            try
            {
                if (_xemlDoc != null)
                {
                    // A fixed en-US culture makes the dates and times in the report look the same
                    // whatever the machine's regional settings are.
                    Globalization.CultureInfo ci = new Globalization.CultureInfo("en-US");
                    // Header texts below are HTML-encoded, the table builders return ready markup,
                    // and the start date is inserted as formatted. Each Replace substitutes every
                    // occurrence of its placeholder.
                    string doc = IO.File.ReadAllText(IO.Path.Combine(this._reportFolder, "report_template.htm"));
                    doc = doc.Replace("$xeml_experimenter_firstname$", Html(_xemlDoc.ExperimentHeader.Experimenter.FirstName));
                    doc = doc.Replace("$xeml_experimenter_lastname$", Html(_xemlDoc.ExperimentHeader.Experimenter.LastName));
                    doc = doc.Replace("$xeml_experimenter_email$", Html(_xemlDoc.ExperimentHeader.Experimenter.Email));
                    doc = doc.Replace("$xeml_experiment_description$", Html(_xemlDoc.ExperimentHeader.Description));
                    doc = doc.Replace("$xeml_experimenter_organisation$", Html(_xemlDoc.ExperimentHeader.Experimenter.Organisation));
                    doc = doc.Replace("$xeml_experiment_name$", Html(_xemlDoc.Name));
                    doc = doc.Replace("$xeml_experiment_date$", _xemlDoc.StartDate.ToString("F", ci));
                    doc = doc.Replace("$xeml_ontology_table$", GenerateOntologyTable());
                    doc = doc.Replace("$xeml_sample_count$", GenerateSampleCount());
                    doc = doc.Replace("$xeml_observationpoint_count$", GenerateObPointCount());
                    doc = doc.Replace("$xeml_allparameter_table$", GenerateParameterTable());
                    doc = doc.Replace("$xeml_variables_table$", GenerateVariableParameterTable());
                    doc = doc.Replace("$xeml_material_table$", GenerateMaterialTable());
                    doc = doc.Replace("$xeml_observationschedule_table$", GenerateObservationScheduleTable(ci));

                    IO.File.WriteAllText(IO.Path.Combine(this._reportFolder, "report.htm"), doc);
                    webBrowser1.Navigate("file://" + System.IO.Path.Combine(this._reportFolder, "report.htm"));
                }
            }
            finally
            {
                OnBackgroundWorkEnded();
            }
        }

        /// <summary>
        /// Groups observation points by absolute start time, which is the document start date plus
        /// the point's TimePoint offset. Points sharing a time are merged into one row. Each list
        /// holds, in order, the formatted date, the formatted time, the summed Duration and the
        /// summed observation count. Example: two points at the same time with durations 01:00:00
        /// and 00:30:00 and 3 and 2 observations give one row with 01:30:00 and 5.
        /// </summary>
        private string GenerateObservationScheduleTable(Globalization.CultureInfo ci)
        {
            SortedDictionary<DateTime, List<object>> schedule = new SortedDictionary<DateTime, List<object>>();
            foreach (Caldaza.Common.Collections.TreeNode<Xeml.Document.StoryBase> step in _xemlDoc.StoryBoard)
            {
                foreach (Xeml.Document.ObservationPoint ob in step.Content.ObservationPoints)
                {
                    DateTime date = _xemlDoc.StartDate + ob.TimePoint;
                    if (schedule.ContainsKey(date))
                    {
                        List<object> val = schedule[date];
                        // Slots 2 and 3 are boxed as object, so they are cast back to TimeSpan and
                        // int before adding.
                        val[2] = (TimeSpan)val[2] + ob.Duration;
                        val[3] = (int)val[3] + ob.Observations.Count;
                    }
                    else
                    {
                        List<object> val = new List<object>();
                        val.Add(date.ToString("D", ci));
                        val.Add(date.ToString("T", ci));
                        val.Add(ob.Duration);
                        val.Add(ob.Observations.Count);

                        schedule.Add(date, val);
                    }
                }
            }

            System.Text.StringBuilder doc = new System.Text.StringBuilder();
            doc.Append("<table width=\"100%\"  bordercolor=\"#3399FF\" id=\"contenttable\">\r\n");
            doc.Append("<tr>\r\n");
            doc.Append("<th>Date</th>\r\n");
            doc.Append("<th>Time</th>\r\n");
            doc.Append("<th>Duration</th>\r\n");
            doc.Append("<th>#Individuals</th>\r\n");
            doc.Append("</tr>\r\n");

            // The SortedDictionary yields rows in chronological order; durations print in
            // TimeSpan's default format, such as 01:30:00.
            foreach(var val in schedule.Values)
            {
                doc.Append("<tr>\r\n");
                doc.AppendFormat("<td>{0}</td>\r\n", val[0]);
                doc.AppendFormat("<td>{0}</td>\r\n", val[1]);
                doc.AppendFormat("<td>{0}</td>\r\n", val[2].ToString());
                doc.AppendFormat("<td>{0}</td>\r\n", val[3].ToString());
                doc.Append("</tr>");
            }

            doc.Append("</table>\r\n");

            return doc.ToString();
        }

        /// <summary>
        /// Collects each distinct material term across every partition of every observation of
        /// every observation point, in every node.
        /// </summary>
        private string GenerateMaterialTable()
        {
            SortedDictionary<string, Xeml.Document.Term> material = new SortedDictionary<string, Xeml.Document.Term>();
            foreach (Caldaza.Common.Collections.TreeNode<Xeml.Document.StoryBase> step in _xemlDoc.StoryBoard)
            {
                foreach (Xeml.Document.ObservationPoint ob in step.Content.ObservationPoints)
                {
                    foreach (Xeml.Document.Observation observation in ob.Observations)
                    {
                        foreach (Xeml.Document.Partition part in observation.Partitions)
                        {
                            foreach (Xeml.Document.Term m in part.Material)
                            {
                                // Keyed by TermId, so the first term seen for an id is kept and
                                // later ones are skipped; rows come out sorted by TermId.
                                if (!material.ContainsKey(m.TermId)) material.Add(m.TermId, m);
                            }
                        }
                    }
                }
            }

            System.Text.StringBuilder doc = new System.Text.StringBuilder();
            doc.Append("<table width=\"100%\"  bordercolor=\"#3399FF\" id=\"contenttable\">\r\n");
            doc.Append("<tr>\r\n");
            doc.Append("<th>NameSpaceAlias</th>\r\n");
            doc.Append("<th>Material</th>\r\n");
            doc.Append("<th>TermId</th>\r\n");
            doc.Append("</tr>\r\n");
            foreach (var m in material)
            {
                doc.Append("<tr>\r\n");
                doc.AppendFormat("<td>{0}</td>\r\n", Html(m.Value.NameSpaceAlias));
                doc.AppendFormat("<td>{0}</td>\r\n", Html(m.Value.Name));
                doc.AppendFormat("<td>{0}</td>\r\n", Html(m.Value.TermId));
                doc.Append("</tr>");
            }

            doc.Append("</table>\r\n");

            return doc.ToString();
        }

        /// <summary>
        /// Counts Sample entries over all story-board nodes; the result is returned as a string so
        /// it can be substituted straight into the template.
        /// </summary>
        private string GenerateSampleCount()
        {
            int count = 0;

            foreach (Caldaza.Common.Collections.TreeNode<Xeml.Document.StoryBase> step in _xemlDoc.StoryBoard)
            {
                foreach (Xeml.Document.Sample ob in step.Content.Samples)
                {
                    count += 1;
                }
            }
            return count.ToString();
        }

        /// <summary>
        /// Counts every observation point separately, even when several share a start time, which
        /// the schedule table would merge into one row.
        /// </summary>
        private string GenerateObPointCount()
        {
            int count = 0;

            foreach (Caldaza.Common.Collections.TreeNode<Xeml.Document.StoryBase> step in _xemlDoc.StoryBoard)
            {
                foreach (Xeml.Document.ObservationPoint ob in step.Content.ObservationPoints)
                {
                    count += 1;
                }
            }
            return count.ToString();
        }

        /// <summary>
        /// Lists each distinct term from the nodes' Variables, keeping the first one per TermId,
        /// sorted by TermId. The third column prints the dictionary key, which is that term's
        /// TermId.
        /// </summary>
        private string GenerateParameterTable()
        {
            System.Text.StringBuilder doc = new System.Text.StringBuilder();

            SortedDictionary<string, Xeml.Document.Term> data = new SortedDictionary<string, Xeml.Document.Term>();
            foreach (Caldaza.Common.Collections.TreeNode<Xeml.Document.StoryBase> step in _xemlDoc.StoryBoard)
            {
                foreach (Xeml.Document.DynamicTerm dt in step.Content.Variables)
                {
                    if (!data.ContainsKey(dt.TermId))
                    {
                        data.Add(dt.TermId, dt);
                    }
                }
            }

            doc.Append("<table width=\"100%\"  bordercolor=\"#3399FF\" id=\"contenttable\">\r\n");
            doc.Append("<tr>\r\n");
            doc.Append("<th>NameSpaceAlias</th>\r\n");
            doc.Append("<th>Variable</th>\r\n");
            doc.Append("<th>TermId</th>\r\n");
            doc.Append("</tr>\r\n");
            foreach (KeyValuePair<string, Xeml.Document.Term> dt in data)
            {
                doc.Append("<tr>\r\n");
                doc.AppendFormat("<td>{0}</td>\r\n", Html(dt.Value.NameSpaceAlias));
                doc.AppendFormat("<td>{0}</td>\r\n", Html(dt.Value.Name));
                doc.AppendFormat("<td>{0}</td>\r\n", Html(dt.Key));
                doc.Append("</tr>");
            }

            doc.Append("</table>\r\n");

            return doc.ToString();
        }

        /// <summary>
        /// Finds variable terms whose history includes at least one time after zero. For each node,
        /// AllOverParameters maps a term to a list of strings. Each string is passed with the
        /// TermId to HistoryValues, and the TimeSpan keys of the result are merged into one
        /// de-duplicated list per TermId.
        /// </summary>
        private string GenerateVariableParameterTable()
        {
            System.Text.StringBuilder doc = new System.Text.StringBuilder();

            SortedDictionary<string, Xeml.Document.DynamicTerm> prms = new SortedDictionary<string, Xeml.Document.DynamicTerm>();
            SortedDictionary<string, List<TimeSpan>> vals = new SortedDictionary<string, List<TimeSpan>>();
            foreach (Caldaza.Common.Collections.TreeNode<Xeml.Document.StoryBase> step in _xemlDoc.StoryBoard)
            {
                Dictionary<Xeml.Document.DynamicTerm, List<string>> parms = step.Content.AllOverParameters();
                foreach (Xeml.Document.DynamicTerm c in parms.Keys)
                {
                    List<TimeSpan> history;
                    // When the TermId was kept from an earlier node, history is the very list
                    // stored in vals, so new times are added to it in place and no new entry is
                    // needed.
                    if (vals.ContainsKey(c.TermId))
                        history = vals[c.TermId];
                    else
                        history = new List<TimeSpan>();

                    foreach (string f in parms[c])
                    {
                        foreach (TimeSpan ts in step.Content.HistoryValues(c.TermId, f).Keys)
                        {
                            if (!history.Contains(ts)) history.Add(ts);
                        }
                    }

                    // After sorting, the last element is the largest. A term gets a row only if
                    // that value is above zero, so a term whose only time is zero is left out.
                    history.Sort();
                    if (history.Count > 0 && history[history.Count - 1] > TimeSpan.Zero)
                    {
                        if (!prms.ContainsKey(c.TermId)) prms.Add(c.TermId, c);
                        if (!vals.ContainsKey(c.TermId)) vals.Add(c.TermId, history);
                    }
                }
            }

            doc.Append("<table width=\"100%\"  bordercolor=\"#3399FF\" id=\"contenttable\">\r\n");
            doc.Append("<tr>\r\n");
            doc.Append("<th>NameSpaceAlias</th>\r\n");
            doc.Append("<th>Variable</th>\r\n");
            doc.Append("<th>TermId</th>\r\n");
            doc.Append("<th>Changed at</th>\r\n");
            doc.Append("</tr>\r\n");
            foreach (Xeml.Document.DynamicTerm c in prms.Values)
            {
                doc.Append("<tr>\r\n");
                doc.AppendFormat("<td>{0}</td>\r\n", Html(c.NameSpaceAlias));
                doc.AppendFormat("<td>{0}</td>\r\n", Html(c.Name));
                doc.AppendFormat("<td>{0}</td>\r\n", Html(c.TermId));
                // Zero times are skipped and the rest are joined with commas. For example, times
                // 0, 02:00:00 and 1.00:00:00 give "02:00:00,1.00:00:00". The trailing comma is
                // removed only when something was appended.
                string s = "";
                foreach (TimeSpan ts in vals[c.TermId])
                {
                    if (ts > TimeSpan.Zero)
                    {
                        s = s + ts.ToString() + ",";
                    }
                }
                if (s.Length > 0) s = s.Remove(s.Length - 1, 1);
                doc.AppendFormat("<td>{0}</td>\r\n", s);
                doc.Append("</tr>");
            }

            doc.Append("</table>\r\n");

            return doc.ToString();
        }

        /// <summary>
        /// Rows come in three groups in a fixed order (environment, organism structure, germ plasm)
        /// and are not sorted within a group.
        /// </summary>
        private string GenerateOntologyTable()
        {
            System.Text.StringBuilder doc = new System.Text.StringBuilder();

            doc.Append("<table width=\"100%\"  bordercolor=\"#3399FF\" id=\"contenttable\">\r\n");
            doc.Append("<tr>\r\n");
            doc.Append("<th>Alias</th>\r\n");
            doc.Append("<th>NameSpace</th>\r\n");
            doc.Append("<th>Ontology</th>\r\n");
            doc.Append("</tr>\r\n");
            foreach (Xeml.Document.OntologyHandlerResource resource in _xemlDoc.DocumentResources.EnvironmentOntologyHandler)
            {
                // For environment and organism-structure resources, LoadOntology runs before the
                // handler's NameSpace is read; the germ plasm loop reads it without that call.
                resource.LoadOntology();
                doc.Append("<tr>\r\n");
                doc.AppendFormat("<td>{0}</td>\r\n", Html(resource.NameSpaceAlias));
                doc.AppendFormat("<td>{0}</td>\r\n", Html(resource.Handler.NameSpace));
                doc.AppendFormat("<td>{0}</td>\r\n", Html(resource.Location));
                doc.Append("</tr>");
            }
            foreach (Xeml.Document.OntologyHandlerResource resource in _xemlDoc.DocumentResources.OrganismStructureOntologyHandler)
            {
                resource.LoadOntology();
                doc.Append("<tr>\r\n");
                doc.AppendFormat("<td>{0}</td>\r\n", Html(resource.NameSpaceAlias));
                doc.AppendFormat("<td>{0}</td>\r\n", Html(resource.Handler.NameSpace));
                // Only organism-structure locations go through BreakUrl, which can split a long
                // location over two lines.
                doc.AppendFormat("<td>{0}</td>\r\n", BreakUrl(resource.Location));
                doc.Append("</tr>");
            }
            foreach (Xeml.Document.OntologyHandlerResource resource in _xemlDoc.DocumentResources.GermPlasmOntologyHandler)
            {
                doc.Append("<tr>\r\n");
                doc.AppendFormat("<td>{0}</td>\r\n", Html(resource.NameSpaceAlias));
                doc.AppendFormat("<td>{0}</td>\r\n", Html(resource.Handler.NameSpace));
                doc.AppendFormat("<td>{0}</td>\r\n", Html(resource.Location));
                doc.Append("</tr>\r\n");
            }


            doc.Append("</table>\r\n");

            return doc.ToString();
        }

        private string BreakUrl(string url)
        {
            // The search for a slash starts at index 50, or at the last character for shorter
            // strings. For example, a 70-character URL with its first later slash at index 55
            // becomes the first 55 characters, then a line break, then "/..." . If there is no
            // slash at or after that index, the URL is returned encoded and unbroken. An empty URL
            // starts the search at 0 and is returned as it is.
            int split = url.IndexOf('/', Math.Max(0, Math.Min(50, url.Length - 1)));
            if (split > 0)
                return Html(url.Substring(0, split)) + "<br/>" + Html(url.Substring(split));
            else
                return Html(url);
        }

        /// <summary>
        /// Encodes characters such as &lt; and &amp; so values from the document show as text in
        /// the page rather than being read as markup.
        /// </summary>
        private static string Html(string text)
        {
            return System.Net.WebUtility.HtmlEncode(text);
        }

        private void buttonSpecRefresh_Click(object sender, EventArgs e)
        {
            // Rebuilds the whole report from the current _xemlDoc, so changes made to the document
            // since the last run appear.
            GenerateReport();
        }

    /// <summary>
    /// Opens the browser's own print dialog for whatever page it currently holds, which is
    /// report.htm once a report has been generated.
    /// </summary>
    private void buttonSpecPrint_Click(object sender, EventArgs e)
    {
        webBrowser1.ShowPrintDialog();
    }

    /// <summary>
    /// Opens the browser's print preview for the page it currently shows.
    /// </summary>
    private void buttonSpecPrintPreview_Click(object sender, EventArgs e)
    {
        webBrowser1.ShowPrintPreviewDialog();
    }

    /// <summary>
    /// Opens the browser's save dialog, so the user can store the generated page elsewhere.
    /// </summary>
    private void buttonSpecSaveHtml_Click(object sender, EventArgs e)
    {
        webBrowser1.ShowSaveAsDialog();
    }

    protected override void Dispose(bool disposing)
    {
        // components is never assigned in this class, so in practice only the base disposal runs
        // here.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    // This method is required for Windows Forms designer support.
    // Do not change the method contents inside the source code editor. The Forms designer might
    // not be able to load or parse this method.
    private void InitializeComponent()
    {
        this.kryptonPanel1 = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
        this.kryptonHeaderGroup2 = new ComponentFactory.Krypton.Toolkit.KryptonHeaderGroup();
        this.buttonSpecRefresh = new ComponentFactory.Krypton.Toolkit.ButtonSpecHeaderGroup();
        this.buttonSpecPrint = new ComponentFactory.Krypton.Toolkit.ButtonSpecHeaderGroup();
        this.buttonSpecPrintPreview = new ComponentFactory.Krypton.Toolkit.ButtonSpecHeaderGroup();
        this.buttonSpecSaveHtml = new ComponentFactory.Krypton.Toolkit.ButtonSpecHeaderGroup();
        this.webBrowser1 = new System.Windows.Forms.WebBrowser();
        ((System.ComponentModel.ISupportInitialize)(this.kryptonPanel1)).BeginInit();
        this.kryptonPanel1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.kryptonHeaderGroup2)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.kryptonHeaderGroup2.Panel)).BeginInit();
        this.kryptonHeaderGroup2.Panel.SuspendLayout();
        this.kryptonHeaderGroup2.SuspendLayout();
        this.SuspendLayout();
        // 
        // kryptonPanel1
        // 
        this.kryptonPanel1.Controls.Add(this.kryptonHeaderGroup2);
        this.kryptonPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.kryptonPanel1.Location = new System.Drawing.Point(0, 0);
        this.kryptonPanel1.Name = "kryptonPanel1";
        this.kryptonPanel1.Size = new System.Drawing.Size(1048, 687);
        this.kryptonPanel1.TabIndex = 0;
        // 
        // kryptonHeaderGroup2
        // 
        this.kryptonHeaderGroup2.ButtonSpecs.AddRange(new ComponentFactory.Krypton.Toolkit.ButtonSpecHeaderGroup[] {
            this.buttonSpecRefresh,
            this.buttonSpecPrint,
            this.buttonSpecPrintPreview,
            this.buttonSpecSaveHtml});
        this.kryptonHeaderGroup2.Dock = System.Windows.Forms.DockStyle.Fill;
        this.kryptonHeaderGroup2.Location = new System.Drawing.Point(0, 0);
        this.kryptonHeaderGroup2.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
        this.kryptonHeaderGroup2.Name = "kryptonHeaderGroup2";
        // 
        // kryptonHeaderGroup2.Panel
        // 
        this.kryptonHeaderGroup2.Panel.Controls.Add(this.webBrowser1);
        this.kryptonHeaderGroup2.Size = new System.Drawing.Size(1048, 687);
        this.kryptonHeaderGroup2.TabIndex = 6;
        this.kryptonHeaderGroup2.Text = "HTML Report";
        this.kryptonHeaderGroup2.ValuesPrimary.Description = "A html generated report.";
        this.kryptonHeaderGroup2.ValuesPrimary.Heading = "HTML Report";
        this.kryptonHeaderGroup2.ValuesPrimary.Image = global::EvveRen.Properties.Resources.HTMLPageHS;
        this.kryptonHeaderGroup2.ValuesSecondary.Description = "";
        this.kryptonHeaderGroup2.ValuesSecondary.Heading = "Description";
        this.kryptonHeaderGroup2.ValuesSecondary.Image = null;
        // 
        // buttonSpecRefresh
        // 
        this.buttonSpecRefresh.ExtraText = "";
        this.buttonSpecRefresh.Image = global::EvveRen.Properties.Resources.RefreshDocViewHS;
        this.buttonSpecRefresh.Text = "";
        this.buttonSpecRefresh.ToolTipImage = null;
        this.buttonSpecRefresh.UniqueName = "15FD704285B1431815FD704285B14318";
        // 
        // buttonSpecPrint
        // 
        this.buttonSpecPrint.ExtraText = "";
        this.buttonSpecPrint.Image = global::EvveRen.Properties.Resources.PrintHS;
        this.buttonSpecPrint.Text = "";
        this.buttonSpecPrint.ToolTipBody = "Print this report";
        this.buttonSpecPrint.ToolTipImage = null;
        this.buttonSpecPrint.UniqueName = "271D9EFADF304C94271D9EFADF304C94";
        this.buttonSpecPrint.Click += new System.EventHandler(this.buttonSpecPrint_Click);
        // 
        // buttonSpecPrintPreview
        // 
        this.buttonSpecPrintPreview.ExtraText = "";
        this.buttonSpecPrintPreview.Image = global::EvveRen.Properties.Resources.PrintPreviewHS;
        this.buttonSpecPrintPreview.Text = "";
        this.buttonSpecPrintPreview.ToolTipImage = null;
        this.buttonSpecPrintPreview.UniqueName = "933D00CC493C412E933D00CC493C412E";
        this.buttonSpecPrintPreview.Click += new System.EventHandler(this.buttonSpecPrintPreview_Click);
        // 
        // buttonSpecSaveHtml
        // 
        this.buttonSpecSaveHtml.ExtraText = "";
        this.buttonSpecSaveHtml.Image = global::EvveRen.Properties.Resources.SaveAsWebPageHS;
        this.buttonSpecSaveHtml.Text = "";
        this.buttonSpecSaveHtml.ToolTipImage = null;
        this.buttonSpecSaveHtml.UniqueName = "BDEFDC1F8941436CBDEFDC1F8941436C";
        this.buttonSpecSaveHtml.Click += new System.EventHandler(this.buttonSpecSaveHtml_Click);
        // 
        // webBrowser1
        // 
        this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.webBrowser1.Location = new System.Drawing.Point(0, 0);
        this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
        this.webBrowser1.Name = "webBrowser1";
        this.webBrowser1.Size = new System.Drawing.Size(1046, 634);
        this.webBrowser1.TabIndex = 0;
        // 
        // HtmlReportCtrl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.kryptonPanel1);
        this.Name = "HtmlReportCtrl";
        this.Size = new System.Drawing.Size(1048, 687);
        ((System.ComponentModel.ISupportInitialize)(this.kryptonPanel1)).EndInit();
        this.kryptonPanel1.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.kryptonHeaderGroup2.Panel)).EndInit();
        this.kryptonHeaderGroup2.Panel.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.kryptonHeaderGroup2)).EndInit();
        this.kryptonHeaderGroup2.ResumeLayout(false);
        this.ResumeLayout(false);

    }

    /// <summary>
    /// These fields are created, laid out and given their images and tooltips in
    /// InitializeComponent.
    /// </summary>
    private ComponentFactory.Krypton.Toolkit.KryptonPanel kryptonPanel1;
    private ComponentFactory.Krypton.Toolkit.KryptonHeaderGroup kryptonHeaderGroup2;
    private ComponentFactory.Krypton.Toolkit.ButtonSpecHeaderGroup buttonSpecRefresh;
    private WebBrowser webBrowser1;
    private ComponentFactory.Krypton.Toolkit.ButtonSpecHeaderGroup buttonSpecPrint;
    private ComponentFactory.Krypton.Toolkit.ButtonSpecHeaderGroup buttonSpecPrintPreview;
    private ComponentFactory.Krypton.Toolkit.ButtonSpecHeaderGroup buttonSpecSaveHtml;
    private IContainer components = null;


        /// <summary>
        /// Busy notifications of IBusyReporter; Started carries a message such as "Generating
        /// report.".
        /// </summary>
        public event EventHandler<BusyEventArgs> BackgroundWorkStarted;
        public event EventHandler BackgroundWorkEnded;

        protected virtual void OnBackgroundWorkStarted(string message)
        {
            // Raised only when there are subscribers, since invoking a null delegate would throw.
            if (BackgroundWorkStarted != null) BackgroundWorkStarted(this, new BusyEventArgs(message));
        }

        protected virtual void OnBackgroundWorkEnded()
        {
            if (BackgroundWorkEnded != null) BackgroundWorkEnded(this, new EventArgs());
        }
    }
}
