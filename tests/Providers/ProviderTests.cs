using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using EnzymeLib;
using Xeml.Document;
using Xeml.Document.Properties;
using Xeml.SQLDataProviders;
using Xeml.Sampling.Contracts;
using XemlInteractiveDesigner;
using Xunit;

namespace Xeml.Tests.Providers
{
    /// <summary>
    /// The GMD and EnzymeLab providers as the designer loads and configures them, against the SQL
    /// Server stand-in. The configurations are the ones the designer's App.config seeds (the tests'
    /// config is that file), pointed at the stand-in's port of this run.
    /// </summary>
    public class ProviderTests : IClassFixture<SqlServerStandIn>
    {
        private const string GmdUri = "http://metabolome-db.example/xeml/2011/";
        private const string EnzymeLabUri = "http://www.institute.example/xeml/2009/enzymelab";

        public ProviderTests(SqlServerStandIn server)
        {
            ProviderPlugins.Load();
            ProviderPlugins.SeedConfigurations();
            foreach (DataProviderConfiguration config in Settings.Default.DataProvider)
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(config.ConnectionString);
                builder.DataSource = "127.0.0.1," + server.Port;
                config.ConnectionString = builder.ConnectionString;
            }
        }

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

        private static SidMapping Mapping(int id, string experiment, string sample)
        {
            SidMapping map = new SidMapping(id);
            map.ForeignKeyMap.Add("Experiment", experiment);
            map.ForeignKeyMap.Add("Sample", sample);
            return map;
        }

        [Fact]
        public void BothProvidersAreRegisteredByTheirUri()
        {
            Dictionary<string, IDataProvider> providers = DataProviderManager.Instance.GetUriDataProviderDict;
            Assert.IsType<GmdDataProvider>(providers[GmdUri]);
            Assert.IsType<EnzymeLabProvider>(providers[EnzymeLabUri]);
        }

        [Fact]
        public void ResourceLoadedByConfigurationNameIsConfiguredFromIt()
        {
            GmdDataProvider gmd = (GmdDataProvider)Load("GMD");
            Assert.Same(Configuration.GetConfiguration("GMD"), gmd.Configuration);
            Assert.StartsWith("127.0.0.1,", gmd.Configuration.Server);
            Assert.Equal("GMD", gmd.Configuration.Database);

            Config enzymeLab = (Config)((EnzymeLabProvider)Load("EnzymeLab")).ConfigurationObject;
            Assert.Equal(gmd.Configuration.Server, enzymeLab.Server);
            Assert.Equal("EnzymeLab", enzymeLab.Database);
            Assert.False(enzymeLab.WinAuthentication);
        }

        [Theory]
        [InlineData("Experiment", null, null, "Cold_2011|Drought_2010")]
        [InlineData("Experiment", "Chromatogram", "110301_Leaf_01", "Cold_2011")]
        [InlineData("Chromatogram", null, null, "100101_Leaf_01|100101_Leaf_02|100101_Root_01|110301_Leaf_01")]
        [InlineData("Chromatogram", "Experiment", "Drought_2010", "100101_Leaf_01|100101_Leaf_02|100101_Root_01")]
        public void GmdListsKeyValuesWithAndWithoutFilter(string key, string filterKey, string filterValue, string expected)
        {
            IDataProvider gmd = Load("GMD");
            Assert.Equal(new[] { "Experiment", "Chromatogram" }, gmd.ListForeignKey());
            Dictionary<string, string> filter = new Dictionary<string, string>();
            if (filterKey != null)
                filter.Add(filterKey, filterValue);
            Assert.Equal(expected, string.Join("|", gmd.FilterKeyValues(key, filter)));
        }

        [Fact]
        public void ValidateFindsExistingMappingsOnly()
        {
            IDataProvider enzymeLab = Load("EnzymeLab");
            Assert.Equal(SidLookUpResult.Found, enzymeLab.Validate(Mapping(1, "Enzyme profiling 2009", "3")));
            Assert.Equal(SidLookUpResult.SidError, enzymeLab.Validate(Mapping(2, "Diurnal 2010", "3")));
            Assert.Equal(SidLookUpResult.InvalidMapping, enzymeLab.Validate(Mapping(3, "Diurnal 2010", "three")));

            IDataProvider gmd = Load("GMD");
            SidMapping gmdMap = new SidMapping(4);
            gmdMap.ForeignKeyMap.Add("Experiment", "Drought_2010");
            Assert.Equal(SidLookUpResult.UnsupportedMapping, gmd.Validate(gmdMap));
            gmdMap.ForeignKeyMap.Add("Chromatogram", "100101_Leaf_01");
            Assert.Equal(SidLookUpResult.Valid, gmd.Validate(gmdMap));
        }

        [Fact]
        public void EnzymeLabAutoMapsTheSampleIdsItFinds()
        {
            IDataProvider enzymeLab = Load("EnzymeLab");
            Assert.True(enzymeLab.SupportsAutoMapping);
            List<SidMapping> maps = enzymeLab.AutoMap(Guid.NewGuid(), "Enzyme profiling 2009", new[] { 1, 2, 7 }).ToList();
            Assert.Equal(new[] { 1, 2, 7 }, maps.Select(m => m.SampleId));
            Assert.Equal("Enzyme profiling 2009", maps[1].ForeignKeyMap["Experiment"]);
            Assert.Equal("2", maps[1].ForeignKeyMap["Sample"]);
            Assert.Equal(0, maps[2].ForeignKeyMap.Count);
        }

        [Fact]
        public void CancelledLoginGivesNoRowsAndNoException()
        {
            Assert.Empty(Load("GMD", true).FilterKeyValues("Experiment", new Dictionary<string, string>()));
            IDataProvider enzymeLab = Load("EnzymeLab", true);
            Assert.Empty(enzymeLab.AutoMap(Guid.NewGuid(), "Enzyme profiling 2009", new[] { 1 }));
            Assert.Equal(SidLookUpResult.SidError, enzymeLab.Validate(Mapping(1, "Enzyme profiling 2009", "1")));
        }

        /// <summary>
        /// Answers the next login prompt: fills it when a user name is given and presses OK,
        /// otherwise presses Cancel.
        /// </summary>
        private static void AnswerPrompt(string user, bool keep)
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                LoginFrm frm = Application.OpenForms.OfType<LoginFrm>().FirstOrDefault();
                if (frm == null || !frm.Visible)
                    return;
                timer.Dispose();
                if (user != null)
                {
                    frm.Controls.Find("userNameTextBox", true)[0].Text = user;
                    frm.Controls.Find("passwordTextBox", true)[0].Text = "xeml";
                    ((CheckBox)frm.Controls.Find("keepCheckBox", true)[0]).Checked = keep;
                }
                ((Button)frm.Controls.Find(user != null ? "okButton" : "cancelButton", true)[0]).PerformClick();
            };
            timer.Start();
        }

        [Fact]
        public void LoginPromptAnswersTheRequestAndKeepsTheCredentials()
        {
            DataProviderResource resource = new DataProviderResource();
            resource.LoadConfiguredComponent("EnzymeLab");
            IDataProvider enzymeLab = resource.Provider;
            LoginFrm.AnswerRequests(enzymeLab);

            AnswerPrompt(null, false);
            Assert.Empty(enzymeLab.FilterKeyValues("Sample", new Dictionary<string, string> { { "Experiment", "Diurnal 2010" } }));

            AnswerPrompt("xeml", true);
            Assert.Equal(new[] { "1", "2" }, enzymeLab.FilterKeyValues("Sample", new Dictionary<string, string> { { "Experiment", "Diurnal 2010" } }));
            // Kept: answered without a prompt.
            Assert.Equal(SidLookUpResult.Found, enzymeLab.Validate(Mapping(1, "Diurnal 2010", "2")));
        }
    }
}
