/*
 * Runs the GMD and EnzymeLab data providers, configured by name, against the database of the
 * SqlServerStandIn fixture, and also through the designer's MainForm. Load makes a provider from a
 * named configuration and answers its login requests in code with xeml/xeml, or cancels them.
 * AnswerPrompt instead answers the real LoginFrm through a timer. Tests cover listing and
 * filtering key values, validating and auto-mapping sample ids, querying data, keeping a login or
 * asking again, copying configurations, and the designer's report and mapping tabs.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Caldaza.Common.Collections;
using Xeml.Document;
using Xeml.SQLDataProviders;
using Xeml.Sampling.Contracts;
using Xeml.Visualization;
using Xeml.Visualization.Controls;
using XemlInteractiveDesigner;
using Xunit;
using static Xeml.Tests.EvveRen.EnvironmentDocument;

namespace Xeml.Tests.Providers
{
    /// <summary>
    /// The GMD and EnzymeLab providers as the designer loads and configures them, against the SQL
    /// Server stand-in. The configurations are the ones the designer's App.config seeds (the tests'
    /// config is that file), pointed at the stand-in's port of this run.
    /// </summary>
    [Collection(SqlServerCollection.Name)]
    public class ProviderTests
    {
        /// <summary>
        /// Kept for its Port, which builds connection strings and checks configured server
        /// addresses.
        /// </summary>
        private readonly SqlServerStandIn server;

        public ProviderTests(SqlServerStandIn server)
        {
            // The class is made before the plug-in attribute's Before runs.
            server.SeedConfigurations();
            this.server = server;
        }

        /// <summary>
        /// Asserts that the configuration loaded, then answers every login request with xeml/xeml
        /// and cancels it when cancelLogin is true.
        /// </summary>
        private static IDataProvider Load(string configurationName, bool cancelLogin = false)
        {
            DataProviderResource resource = new DataProviderResource();
            resource.LoadConfiguredComponent(configurationName);
            Assert.Equal(ComponentLoadState.Loaded, resource.ComponentState);
            resource.Provider.AuthenticationRequest += (s, e) =>
            {
                e.Cancel = cancelLogin;
                e.UserName = "xeml";
                e.Password = "xeml";
            };
            return resource.Provider;
        }

        /// <summary>
        /// Maps one sample id to an Experiment key and a Sample key, the keys the EnzymeLab
        /// validation tests use.
        /// </summary>
        private static SidMapping Mapping(int id, string experiment, string sample)
        {
            SidMapping map = new SidMapping(id);
            map.ForeignKeyMap.Add("Experiment", experiment);
            map.ForeignKeyMap.Add("Sample", sample);
            return map;
        }

        [Theory]
        [InlineData("Experiment", null, null, "Cold_2011|Drought_2010")]
        [InlineData("Experiment", "Chromatogram", "110301_Leaf_01", "Cold_2011")]
        [InlineData("Chromatogram", null, null, "100101_Leaf_01|100101_Leaf_02|100101_Root_01|110301_Leaf_01")]
        [InlineData("Chromatogram", "Experiment", "Drought_2010", "100101_Leaf_01|100101_Leaf_02|100101_Root_01")]
        public void GmdListsKeyValuesWithAndWithoutFilter(string key, string filterKey, string filterValue, string expected)
        {
            IDataProvider gmd = Load("GMD");
            // GMD offers two keys, Experiment then Chromatogram.
            Assert.Equal(new[] { "Experiment", "Chromatogram" }, gmd.ListForeignKey());
            Dictionary<string, string> filter = new Dictionary<string, string>();
            if (filterKey != null)
                filter.Add(filterKey, filterValue);
            // Values are joined in the order returned. For example, Chromatogram filtered by
            // Drought_2010 gives its three chromatograms and leaves out 110301_Leaf_01, which
            // belongs to Cold_2011.
            Assert.Equal(expected, string.Join("|", gmd.FilterKeyValues(key, filter)));
        }

        [Fact]
        public void ValidateFindsExistingMappingsOnly()
        {
            IDataProvider enzymeLab = Load("EnzymeLab");
            // A known experiment and sample give Found, and sample 3, which Diurnal 2010 does not
            // list, gives SidError. The word "three" gives InvalidMapping.
            Assert.Equal(SidLookUpResult.Found, enzymeLab.Validate(Mapping(1, "Enzyme profiling 2009", "3")));
            Assert.Equal(SidLookUpResult.SidError, enzymeLab.Validate(Mapping(2, "Diurnal 2010", "3")));
            Assert.Equal(SidLookUpResult.InvalidMapping, enzymeLab.Validate(Mapping(3, "Diurnal 2010", "three")));

            IDataProvider gmd = Load("GMD");
            SidMapping gmdMap = new SidMapping(4);
            gmdMap.ForeignKeyMap.Add("Experiment", "Drought_2010");
            // GMD needs both keys: with Experiment alone the mapping is UnsupportedMapping, and
            // with Chromatogram added it is Valid.
            Assert.Equal(SidLookUpResult.UnsupportedMapping, gmd.Validate(gmdMap));
            gmdMap.ForeignKeyMap.Add("Chromatogram", "100101_Leaf_01");
            Assert.Equal(SidLookUpResult.Valid, gmd.Validate(gmdMap));
        }

        [Fact]
        public void GmdQueriesTheDataOfTheMappedChromatograms()
        {
            GmdDataProvider gmd = (GmdDataProvider)Load("GMD");
            SidMapping map = new SidMapping(7);
            map.ForeignKeyMap.Add("Experiment", "Drought_2010");
            map.ForeignKeyMap.Add("Chromatogram", "100101_Leaf_02");

            // Results are keyed by compound name and by the mapping's sample id, here 7.
            KeyKeyValueCollection<string, int, object> data = gmd.QueryData(new List<SidMapping> { map });
            Assert.Equal(new[] { "Glucose (1MEOX) (5TMS)", "Proline (2TMS)" }, data.FirstLevelKeys().OrderBy(x => x));
            Assert.Equal(2.5, data["Glucose (1MEOX) (5TMS)", 7]);
        }

        [Fact]
        public void GmdKeepsTheLoginForItsLaterConnectionsAndAsksAgainWhenTheServerRefusesIt()
        {
            // The login is answered without keeping it in the configuration.
            GmdDataProvider gmd = (GmdDataProvider)Load("GMD");
            // This first call prompts and Load's handler answers. The connection string built
            // afterwards holds user xeml, while the configuration's Username stays empty.
            Assert.NotEmpty(gmd.FilterKeyValues("Experiment", null));
            Assert.Equal("xeml", new SqlConnectionStringBuilder(gmd.ConnectionString()).UserID);
            Assert.Equal("", gmd.Configuration.Username);

            // The server refuses a login to a catalog it does not have; the next call asks again
            // (and that prompt is cancelled).
            GmdDataProvider refused = new GmdDataProvider("Data Source=127.0.0.1," + server.Port + ";Initial Catalog=NoSuchCatalog");
            int prompts = 0;
            // The first prompt is answered and any later prompt is cancelled.
            refused.AuthenticationRequest += (s, e) => { e.Cancel = ++prompts > 1; e.UserName = "xeml"; e.Password = "xeml"; };
            // ToList enumerates the result inside the lambda, so the refusal surfaces as a
            // SqlException here.
            Assert.Throws<SqlException>(() => refused.FilterKeyValues("Experiment", null).ToList());
            // The next call prompts again, is cancelled and returns no rows without throwing,
            // which makes two prompts in all.
            Assert.Empty(refused.FilterKeyValues("Experiment", null));
            Assert.Equal(2, prompts);
        }

        [Fact]
        public void ManagerMakesAProviderWithTheNamedConfigurationAndConfigurationsCopyWhole()
        {
            // ProviderBase, abstract, is passed over when the manager looks for providers.
            IDataProvider gmd = DataProviderManager.Instance.CreateProvider(new GmdDataProvider().Uri, "GMD");
            DataProviderConfiguration config = ((GmdDataProvider)gmd).Configuration;
            Assert.Equal("GMD", config.Name);
            Assert.Equal("127.0.0.1," + server.Port, config.Server);

            DataProviderConfiguration original = new DataProviderConfiguration(gmd.Uri) { Port = 1433 };
            original.SampleMappingQueries.Add(new KeyValue { Key = "chromatogram", Value = "select name from GC_Chromatogram" });
            // The copy constructor carries Port, an unsigned value as 1433u shows, and the mapping
            // queries.
            DataProviderConfiguration copy = new DataProviderConfiguration(original);
            Assert.Equal(1433u, copy.Port);
            Assert.Equal("select name from GC_Chromatogram", copy.SampleMappingQueries.Single().Value);
        }

        [Fact]
        public void EnzymeLabAutoMapsTheSampleIdsItFinds()
        {
            IDataProvider enzymeLab = Load("EnzymeLab");
            Assert.True(enzymeLab.SupportsAutoMapping);
            // Every requested id gets a mapping in the same order. Ids 1 and 2 are found in the
            // experiment and receive their Sample value, while 7 comes back with an empty key map.
            List<SidMapping> maps = enzymeLab.AutoMap(Guid.NewGuid(), "Enzyme profiling 2009", new[] { 1, 2, 7 }).ToList();
            Assert.Equal(new[] { 1, 2, 7 }, maps.Select(m => m.SampleId));
            Assert.Equal("Enzyme profiling 2009", maps[1].ForeignKeyMap["Experiment"]);
            Assert.Equal("2", maps[1].ForeignKeyMap["Sample"]);
            Assert.Equal(0, maps[2].ForeignKeyMap.Count);
        }

        [Fact]
        public void CancelledLoginGivesNoRowsAndNoException()
        {
            IDataProvider enzymeLab = Load("EnzymeLab", true);
            // A cancelled login gives empty results and SidError instead of an exception.
            Assert.Empty(enzymeLab.AutoMap(Guid.NewGuid(), "Enzyme profiling 2009", new[] { 1 }));
            Assert.Equal(SidLookUpResult.SidError, enzymeLab.Validate(Mapping(1, "Enzyme profiling 2009", "1")));
        }

        /// <summary>
        /// Answers the next login prompt: fills it when a user name is given and presses OK,
        /// otherwise presses Cancel. Dispose the timer when no prompt may come.
        /// </summary>
        private static Timer AnswerPrompt(string user)
        {
            // A Windows Forms timer whose Tick runs on this thread's message loop polls every 50
            // ms for an open LoginFrm.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                LoginFrm frm = Application.OpenForms.OfType<LoginFrm>().FirstOrDefault();
                // Ticks that come before the prompt is visible are ignored.
                if (frm == null || !frm.Visible)
                    return;
                // The timer stops before answering, so only one prompt is answered.
                timer.Stop();
                if (user != null)
                {
                    Find<TextBox>(frm, "userNameTextBox").Text = user;
                    Find<TextBox>(frm, "passwordTextBox").Text = "xeml";
                    // Checking keep stores the answered login for later requests.
                    Find<CheckBox>(frm, "keepCheckBox").Checked = true;
                }
                Find<Button>(frm, user != null ? "okButton" : "cancelButton").PerformClick();
            };
            timer.Start();
            return timer;
        }

        [Fact]
        public void DesignerAnswersTheLoginOfTheDocumentsProviders()
        {
            using (MainForm form = new MainForm())
            {
                form.OpenDocument(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "examples", "drought-and-cold.xeml"));
                // The GMD provider is taken from the document the designer opened.
                IDataProvider gmd = form.Document.DocumentResources.DataProvider.Single(r => r.FriendlyName == "GMD").Provider;
                Dictionary<string, string> filter = new Dictionary<string, string> { { "Chromatogram", "110301_Leaf_01" } };

                // Disposing each timer keeps it from answering a later prompt. The cancelled
                // prompt gives no rows, and the answered one, with keep checked, leaves the user
                // name stored in the configuration.
                using (AnswerPrompt(null))
                    Assert.Empty(gmd.FilterKeyValues("Experiment", filter));
                using (AnswerPrompt("xeml"))
                    Assert.Equal(new[] { "Cold_2011" }, gmd.FilterKeyValues("Experiment", filter));
                Assert.Equal("xeml", ((GmdDataProvider)gmd).Configuration.Username);
            }
        }

        [Fact]
        public void LoginPromptKeepsTheCredentialsForTheProvidersLaterRequests()
        {
            DataProviderResource resource = new DataProviderResource();
            resource.LoadConfiguredComponent("EnzymeLab");
            IDataProvider enzymeLab = resource.Provider;
            // Connects the dialog to this provider's login requests without the designer.
            LoginFrm.AnswerRequests(enzymeLab);

            // The answered and kept login lets the later Validate run without a prompt; any prompt
            // there would be cancelled and the mapping not found.
            using (AnswerPrompt("xeml"))
                Assert.Equal(new[] { "1", "2" }, enzymeLab.FilterKeyValues("Sample", new Dictionary<string, string> { { "Experiment", "Diurnal 2010" } }));
            // A prompt now would be cancelled, and the mapping not found.
            using (AnswerPrompt(null))
                Assert.Equal(SidLookUpResult.Found, enzymeLab.Validate(Mapping(1, "Diurnal 2010", "2")));
        }
    
        [Fact]
        public void DesignerShowsTheReportAndAMappingViewFilteredByTheSelectedObservationPoint()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                form.OpenDocument(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "examples", "drought-and-cold.xeml"));
                TabControl tabs = Find<TabControl>(form, "designTabs");

                // Selecting the Report tab writes report.htm to the temp report folder.
                tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => p.Text == "Report");
                Assert.Contains("Ana", File.ReadAllText(Path.Combine(Path.GetTempPath(), "XemlReport", "report.htm")));

                // Opening the GMD mapping tab connects to the server, so its prompt is answered
                // while the tab is being selected.
                using (AnswerPrompt("xeml"))
                    tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => p.Text == "Mapping: GMD");
                DataGridView grid = Find<DataGridView>(tabs.SelectedTab, "kryptonDataGridView1");
                // Five mapped rows are listed before any observation point is chosen.
                Assert.Equal(5, grid.Rows.Count);

                XemlViewer viewer = Find<AdvancedXemlViewer>(form, "xemlViewer").XemlViewer;
                VisObserverPoint vop = viewer.VisualElements.OfType<VisObserverPoint>().First(v => v.ObservationPoint.Id == 2);
                // MouseDown, imported from EnvironmentDocument through using static, presses on
                // observation point 2, three pixels above its Y.
                MouseDown(viewer, (int)vop.X, (int)vop.Y - 3);
                // Rows of other points are hidden, not removed, and only sample 3 stays visible.
                Assert.Equal(new[] { 3 }, grid.Rows.Cast<DataGridViewRow>().Where(r => r.Visible).Select(r => ((global::EvveRen.SampleMapping)r.DataBoundItem).SampleId));
            }
        }
    }

    /// <summary>
    /// A base for providers: abstract, so the provider manager cannot make one.
    /// </summary>
    public abstract class ProviderBase : GmdDataProvider
    {
    }
}
