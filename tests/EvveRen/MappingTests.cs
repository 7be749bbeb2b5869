/*
 * Drives the mapping grid control on the example document and checks the document's
 * ProviderDataMappings. Picking keys in the panel, typing them, AutoMap, pasting and clearing must
 * update both the grid rows and that collection. Each row's state cell must show the
 * SidLookUpResult of the provider's validation. The constructor seeds the provider configurations,
 * and EnzymeLab loads the configured component and answers its authentication requests. Each test
 * shows the control in a form and then calls Setup; the helpers find rows by sample id, read their
 * state and key cells, and press header buttons by their text.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Caldaza.Common.Collections;
using ComponentFactory.Krypton.Toolkit;
using EvveRen.SampleCompiler;
using Xeml.Document;
using Xeml.Document.XemlEventArgs;
using Xeml.Sampling.Contracts;
using Xunit;

namespace Xeml.Tests.EvveRen
{
    /// <summary>
    /// The mapping view on the example document with the EnzymeLab provider (keys Experiment and
    /// Sample, validated against its FreshWeights rows) through the SQL Server stand-in.
    /// </summary>
    [Collection(SqlServerCollection.Name)]
    public class MappingTests
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so the configurations are
        /// seeded again before every test.
        /// </summary>
        public MappingTests(SqlServerStandIn server)
        {
            server.SeedConfigurations();
        }

        private static XemlDocument Example()
        {
            return XemlDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "examples", "drought-and-cold.xeml"));
        }

        private static DataProviderResource EnzymeLab()
        {
            DataProviderResource res = new DataProviderResource() { FriendlyName = "EnzymeLab" };
            // The component is loaded by the name under which the configuration was seeded.
            res.LoadConfiguredComponent("EnzymeLab");
            // Every authentication request gets the same fixed user name and password, so the
            // provider's lookups can sign in.
            res.Provider.AuthenticationRequest += (s, e) => { e.UserName = "xeml"; e.Password = "xeml"; };
            return res;
        }

        private static DataGridView Grid(DataMappingCtrl ctrl)
        {
            return EnvironmentDocument.Find<KryptonDataGridView>(ctrl, "kryptonDataGridView1");
        }

        private static DataGridViewRow Row(DataMappingCtrl ctrl, int sampleId)
        {
            // Single throws if no row, or more than one row, has that sample id.
            return Grid(ctrl).Rows.Cast<DataGridViewRow>().Single(r => (int)r.Cells["sampleIdDataGridViewTextBoxColumn"].Value == sampleId);
        }

        private static SidLookUpResult State(DataMappingCtrl ctrl, int sampleId)
        {
            // The state sits in the first column; the cast fails if that cell holds anything but a
            // SidLookUpResult.
            return (SidLookUpResult)Row(ctrl, sampleId).Cells[0].Value;
        }

        private static string Keys(DataMappingCtrl ctrl, int sampleId)
        {
            return (string)Row(ctrl, sampleId).Cells["foreignKeyMappingDataGridViewTextBoxColumn"].Value;
        }

        private static int[] Shown(DataMappingCtrl ctrl)
        {
            // Only visible rows count, which is how the observation-point filter is observed.
            return Grid(ctrl).Rows.Cast<DataGridViewRow>().Where(r => r.Visible).Select(r => (int)r.Cells["sampleIdDataGridViewTextBoxColumn"].Value).ToArray();
        }

        private static void Select(DataMappingCtrl ctrl, int sampleId)
        {
            // Making a cell of the row current makes that row the one the key panel edits.
            Grid(ctrl).CurrentCell = Row(ctrl, sampleId).Cells["sampleIdDataGridViewTextBoxColumn"];
        }

        /// <summary>
        /// Opens the key's list in the panel (filled by the provider) and picks the value.
        /// </summary>
        private static void Pick(DataMappingCtrl ctrl, string key, string value)
        {
            ComboBox cb = EnvironmentDocument.Find<ComboBox>(ctrl, key);
            cb.DroppedDown = true;
            // IndexOf gives -1 for a value not in the list, which clears the selection rather than
            // failing.
            cb.SelectedIndex = cb.Items.IndexOf(value);
            cb.DroppedDown = false;
        }

        private static void Click(DataMappingCtrl ctrl, string button)
        {
            KryptonHeaderGroup header = EnvironmentDocument.Find<KryptonHeaderGroup>(ctrl, "kryptonHeaderGroup2");
            // Single requires exactly one header button with that text.
            header.ButtonSpecs.Single(b => b.Text == button).PerformClick();
        }

        [Fact]
        public void KeysPickedInThePanelAreWrittenToTheDocumentAndValidated()
        {
            XemlDocument doc = Example();
            // The example has no developmental stage; sample 2's observation gets one.
            doc.StoryBoard.Cast<TreeNode<StoryBase>>().First().Content.ObservationPoints.First().Observations.First().DevelopmentalStages.Add(new Term("PO:0007616") { Name = "flowering" });
            DataMappingCtrl ctrl = new DataMappingCtrl();
            DataProviderResource enzymeLab = EnzymeLab();
            using (EnvironmentDocument.Show(ctrl))
            {
                ctrl.Setup(doc, enzymeLab);
                // Setup gives one row per sample, 1 to 5, in sample order.
                Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Grid(ctrl).Rows.Cast<DataGridViewRow>().Select(r => (int)r.Cells["sampleIdDataGridViewTextBoxColumn"].Value));
                // The germplasm comes from the pool, the material from the partition, and the
                // stage from the observation changed above.
                Assert.Equal("Col-0|root|flowering", Row(ctrl, 2).Cells["Germplasm"].Value + "|" + Row(ctrl, 2).Cells["Material"].Value + "|" + Row(ctrl, 2).Cells["DevelopmentalStage"].Value);

                Select(ctrl, 2);
                Pick(ctrl, "Experiment", "Diurnal 2010");
                // The sample list is the provider's for the experiment picked.
                Pick(ctrl, "Sample", "2");
                // The key text lists Experiment before Sample, the order of the provider's keys.
                Assert.Equal("Experiment=Diurnal 2010;Sample=2", Keys(ctrl, 2));
                Assert.Equal(SidLookUpResult.Found, State(ctrl, 2));
                // Picking wrote a mapping straight into the document under the provider's friendly
                // name; sample 2 is the only one so far.
                SidMapping map = doc.ProviderDataMappings["EnzymeLab"].Single();
                Assert.Equal(2, map.SampleId);
                Assert.Equal("2", map.ForeignKeyMap["Sample"]);

                // An empty map is started from the keys of the row left last.
                Select(ctrl, 3);
                Pick(ctrl, "Sample", "1");
                // Only Sample was picked, and Experiment was carried over from row 2, the row left
                // last.
                Assert.Equal("Experiment=Diurnal 2010;Sample=1", Keys(ctrl, 3));
                Assert.Equal(SidLookUpResult.Found, State(ctrl, 3));

                // Typed and confirmed: a sample the experiment does not hold.
                Select(ctrl, 4);
                ComboBox sample = EnvironmentDocument.Find<ComboBox>(ctrl, "Sample");
                // Typed text takes effect only when focus leaves the box, so focus moves into it
                // and then on to the Experiment box.
                sample.Text = "9";
                sample.Focus();
                EnvironmentDocument.Find<ComboBox>(ctrl, "Experiment").Focus();
                // The provider holds no sample 9 for this experiment, so the row shows SidError.
                Assert.Equal(SidLookUpResult.SidError, State(ctrl, 4));
                // The refused keys are still stored, so sample 4 has a mapping too.
                Assert.Equal(new[] { 2, 3, 4 }, doc.ProviderDataMappings["EnzymeLab"].Select(m => m.SampleId).OrderBy(x => x));

                // Set up again with a row current, as on returning to the view: the document's keys stay.
                ctrl.Setup(doc, enzymeLab);
                Assert.Equal("Experiment=Diurnal 2010;Sample=1", Keys(ctrl, 3));
            }
        }

        [Fact]
        public void AutoMapFillsTheGridAndReplacesTheDocumentsMappings()
        {
            XemlDocument doc = Example();
            // AutoMap fills the Experiment key from the document's name, as the expected key texts
            // show.
            doc.Name = "Diurnal 2010";
            DataMappingCtrl ctrl = new DataMappingCtrl();
            using (EnvironmentDocument.Show(ctrl))
            {
                ctrl.Setup(doc, EnzymeLab());
                Click(ctrl, "AutoMap");
                Assert.Equal("Experiment=Diurnal 2010;Sample=1", Keys(ctrl, 1));
                Assert.Equal("Experiment=Diurnal 2010;Sample=2", Keys(ctrl, 2));
                Assert.Equal(SidLookUpResult.Found, State(ctrl, 2));
                // Sample 5 has no counterpart at the provider; its keys stay empty and it is
                // marked SidError.
                Assert.Equal("", Keys(ctrl, 5));
                Assert.Equal(SidLookUpResult.SidError, State(ctrl, 5));
                // Every sample now has a mapping, including sample 5 with empty keys, in sample
                // order.
                Assert.Equal(new[] { 1, 2, 3, 4, 5 }, doc.ProviderDataMappings["EnzymeLab"].Select(m => m.SampleId));
                // The descriptive columns are still filled after AutoMap rebuilt the rows.
                Assert.Equal("leaf", Row(ctrl, 5).Cells["Material"].Value);
            }
        }

        [Fact]
        public void AutoMapIsOfferedOnlyByProvidersThatSupportIt()
        {
            XemlDocument doc = Example();
            DataMappingCtrl ctrl = new DataMappingCtrl();
            KryptonHeaderGroup header = EnvironmentDocument.Find<KryptonHeaderGroup>(ctrl, "kryptonHeaderGroup2");
            using (EnvironmentDocument.Show(ctrl))
            {
                // The document's own data provider does not offer AutoMap, so the button is
                // disabled.
                ctrl.Setup(doc, doc.DocumentResources.DataProvider.Single());
                Assert.Equal(ButtonEnabled.False, header.ButtonSpecs.Single(b => b.Text == "AutoMap").Enabled);
                // The document's own GMD mappings are shown, validated by that provider.
                Assert.Equal("Experiment=DroughtCold2024;Chromatogram=DC_004", Keys(ctrl, 4));
                // An existing mapping checked by its provider shows Valid, a different state from
                // the Found of keys picked or pasted.
                Assert.Equal(SidLookUpResult.Valid, State(ctrl, 4));
                ctrl.Setup(doc, EnzymeLab());
                Assert.Equal(ButtonEnabled.True, header.ButtonSpecs.Single(b => b.Text == "AutoMap").Enabled);

                // A provider that did not load: its mappings in the document are shown, unvalidated.
                DataProviderResource unknown = new DataProviderResource() { FriendlyName = "GMD" };
                // This id loads no component, yet the resource can still be given to Setup.
                unknown.LoadComponent("urn:no-such-provider");
                ctrl.Setup(doc, unknown);
                Assert.Equal(ButtonEnabled.False, header.ButtonSpecs.Single(b => b.Text == "AutoMap").Enabled);
                Assert.Equal("Experiment=DroughtCold2024;Chromatogram=DC_004", Keys(ctrl, 4));
                // Without a loaded provider, existing mappings are shown with the Keep state
                // instead of being validated.
                Assert.Equal(SidLookUpResult.Keep, State(ctrl, 4));
            }
        }

        [Fact]
        public void PastedLinesGoToTheRowsOfTheirSampleIdsAndClearingEmptiesSelectedRows()
        {
            XemlDocument doc = Example();
            DataMappingCtrl ctrl = new DataMappingCtrl();
            using (EnvironmentDocument.Show(ctrl))
            {
                ctrl.Setup(doc, EnzymeLab());
                // Tab-separated lines with a header; the first column is the sample id, and the
                // rest are the key values in header order.
                Clipboard.SetText("SampleId\tExperiment\tSample\n1\tEnzyme profiling 2009\t3\n3\tEnzyme profiling 2009\t7\n");
                Click(ctrl, "Paste Mapping");
                Assert.Equal("Experiment=Enzyme profiling 2009;Sample=3", Keys(ctrl, 1));
                Assert.Equal(SidLookUpResult.Found, State(ctrl, 1));
                // Sample 7 is not in that experiment, so the row for sample 3 is refused.
                Assert.Equal(SidLookUpResult.SidError, State(ctrl, 3));
                // Only the pasted sample ids get mappings, in the order of the lines.
                Assert.Equal(new[] { 1, 3 }, doc.ProviderDataMappings["EnzymeLab"].Select(m => m.SampleId));
                Assert.Equal("leaf", Row(ctrl, 3).Cells["Material"].Value);

                // Clearing empties the selected rows' keys; their state is unknown again.
                Select(ctrl, 1);
                Click(ctrl, "Clear Selected Mapping");
                Assert.Equal("", Keys(ctrl, 1));
                Assert.Equal(SidLookUpResult.Unknown, State(ctrl, 1));
                // Clearing leaves the mapping in the document with an empty key map instead of
                // removing it.
                Assert.Equal(0, doc.ProviderDataMappings["EnzymeLab"].Single(m => m.SampleId == 1).ForeignKeyMap.Count);
            }
        }

        [Fact]
        public void AnObservationPointSelectedShowsOnlyTheRowsOfItsSamples()
        {
            XemlDocument doc = Example();
            DataMappingCtrl ctrl = new DataMappingCtrl();
            using (EnvironmentDocument.Show(ctrl))
            {
                ctrl.Setup(doc, EnzymeLab());
                StoryBase control = doc.StoryBoard.Cast<TreeNode<StoryBase>>().First().Content;
                // The handler is called directly, as the selection event of an observation point
                // would call it.
                ctrl.OnSelectedObservationPointChanged(this, new ObservationPointSelectedEventArgs(control.ObservationPoints.First()));
                // The story's first observation point holds the samples 1 and 2.
                Assert.Equal(new[] { 1, 2 }, Shown(ctrl));
                // The row at the binding's position (sample 1) is hidden too: the position moves.
                ctrl.OnSelectedObservationPointChanged(this, new ObservationPointSelectedEventArgs(control.ObservationPoints.Last()));
                Assert.Equal(new[] { 3 }, Shown(ctrl));
                // Nothing to show: only the row at the position stays.
                ctrl.OnSelectedObservationPointChanged(this, new ObservationPointSelectedEventArgs(null));
                Assert.Equal(new[] { 3 }, Shown(ctrl));
            }
        }
    }
}
