using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using ComponentFactory.Krypton.Toolkit;

using Xeml.Document;
using Xeml.Document.Contracts;
using Xeml.Document.XemlEventArgs;
using EvveRen;

namespace EvveRen.SampleCompiler
{
	public partial class DataMappingCtrl : UserControl
	{
		#region class-level vars

		private IDocument _xemlDoc;
		private DataProviderResource _provider;
		private SampleMappings _mappings = new SampleMappings();
		private ForeignKeyMap LastUsedKeyMapping = null;

		#endregion class-level vars

		public DataMappingCtrl()
		{
			InitializeComponent();

			sampleMappingBindingSource.DataSource = _mappings;
			// Mono's grid raises no RowsAdded for bound rows, so the descriptions are filled
			// when the bound list gets a row or is bound anew.
			sampleMappingBindingSource.ListChanged += (s, e) =>
			{
				if (e.ListChangedType == ListChangedType.ItemAdded)
					kryptonDataGridView1_RowsAdded(kryptonDataGridView1, new DataGridViewRowsAddedEventArgs(e.NewIndex, 1));
				else if (e.ListChangedType == ListChangedType.Reset)
					kryptonDataGridView1_RowsAdded(kryptonDataGridView1, new DataGridViewRowsAddedEventArgs(0, kryptonDataGridView1.Rows.Count));
			};

			fkmPanelCtrl1.KeyMapCtrl.KeyMapChanged += new EventHandler(KeyMapCtrl_KeyMapChanged);
		}

		#region xeml providerdata mapping event handling

		void KeyMapCtrl_KeyMapChanged(object sender, EventArgs e)
		{
			if (kryptonDataGridView1.SelectedCells.Count > 0)
			{
				// The provider's entry must exist before it is indexed below.
				if (!_xemlDoc.ProviderDataMappings.ContainsKey(_provider.FriendlyName))
				{
					_xemlDoc.ProviderDataMappings.Add(_provider.FriendlyName, new DataMappings());
				}
				kryptonDataGridView1.Rows[kryptonDataGridView1.SelectedCells[0].RowIndex].Cells["foreignKeyMappingDataGridViewTextBoxColumn"].Value = (string)fkmPanelCtrl1.KeyMap;

				SampleMapping sampMap = kryptonDataGridView1.Rows[kryptonDataGridView1.SelectedCells[0].RowIndex].DataBoundItem as SampleMapping;
				// The document gets each sample's mapping only once, so repeated key edits add no
				// duplicates.
				if(!_xemlDoc.ProviderDataMappings[_provider.FriendlyName].Contains(sampMap.SampleId))
				{
					_xemlDoc.ProviderDataMappings[_provider.FriendlyName].Add(sampMap.SidMapping);
				}
				// Validation runs after the keys are stored, so Refresh shows the new state
				// through CellFormatting.
				sampMap.LookUp = this._provider.Provider.Validate(sampMap.SidMapping);
				kryptonDataGridView1.Refresh();
			}
		}

		/// <summary>
		/// Setup the key map control and the datasource for the datagriview control.  
		/// Note that the ForeignKeyMappingDataGridViewTextBoxColumn 
		/// dataproperty is bound to the foreignkeymapping collection 
		/// in the datamapping object, but is edited only indirectly via the 
		/// foreign key map panel.
		/// </summary>
		/// <param name="xemlDoc"></param>
		/// <param name="prov"></param>
		public void Setup(IDocument xemlDoc, DataProviderResource prov)
		{
			this._xemlDoc = xemlDoc;
			this._provider = prov;

			if (this._provider != null && this._provider.ComponentState == ComponentLoadState.Loaded)
			{
				ForeignKeyMap fkm = new ForeignKeyMap();
				foreach (string fk in this._provider.Provider.ListForeignKey())
				{
					fkm.Add(fk, string.Empty);
				}
				this.fkmPanelCtrl1.KeyMapCtrl.Setup(this._provider);
				this.fkmPanelCtrl1.KeyMapCtrl.KeyMapProtoType = fkm;
			}

			//set some initial paramaters of the form
			// The current row is left while its mapping is still bound: the new list below
			// holds no row for RowLeave to read.
			this.kryptonDataGridView1.CurrentCell = null;
			this.sampleMappingBindingSource.DataSource = new List<SampleMapping>();

			if (this._xemlDoc != null)
			{
				string currentprovider = string.Empty;
				if (this._provider != null)
				{
					currentprovider = this._provider.FriendlyName;

					kryptonDataGridView1.Enabled = true;
					this.buttonSpecAutoMap.Enabled = ((this._provider.ComponentState == ComponentLoadState.Loaded && this._provider.Provider.SupportsAutoMapping) ? ButtonEnabled.True : ButtonEnabled.False);
					IEnumerable<Sample> samples = DocumentHelper.ExtractSamples(this._xemlDoc);

					List<SidMapping> mapSids = new List<SidMapping>();
					if (this._xemlDoc.ProviderDataMappings.ContainsKey(this._provider.FriendlyName))
					{
						mapSids = this._xemlDoc.ProviderDataMappings[this._provider.FriendlyName].ToList();
					}

					// Rows are ordered by sample id. A sample takes the document's existing
					// mapping for its id and is validated by a loaded provider; otherwise it starts
					// with an empty one.
					foreach (SampleMapping sm in samples.OrderBy(x => x.Id).Select(x => new SampleMapping(new SidMapping(x.Id))))
					{
						SidMapping map = mapSids.FirstOrDefault(x => x.SampleId == sm.SampleId);
						if (map != null)
						{
							sm.SidMapping = map;
							if (this._provider.ComponentState == ComponentLoadState.Loaded)
								sm.LookUp = this._provider.Provider.Validate(map);
						}
						sampleMappingBindingSource.Add(sm);
					}
				}
				else
				{
					kryptonDataGridView1.Enabled = false;
				}

				kryptonDataGridView1.Refresh();
			}//if (this._xemlDoc != null)
		}
		#endregion providerdata mapping event handling

		#region Button actions

		private void kryptonButtonAutomap_Click(object sender, EventArgs e)
		{
			var ids = DocumentHelper.ExtractSamples(_xemlDoc).Select(x => x.Id).OrderBy(y => y);

			IEnumerable<SidMapping> sm = _provider.Provider.AutoMap(_xemlDoc.Id, _xemlDoc.Name, ids);
			// An empty auto-map result leaves both the grid and the document unchanged.
			if (sm.Count() > 0)
			{
				IEnumerable<SampleMapping> sampleMaps = sm.Select(x => new SampleMapping(x, _provider.Provider.Validate(x)));
				sampleMappingBindingSource.DataSource = sampleMaps.ToList();
				sampleMappingBindingSource.ResetBindings(false);
				kryptonDataGridView1.Refresh();

				//update the sids associated with the provider mapping dictionary
				if (!this._xemlDoc.ProviderDataMappings.ContainsKey(this._provider.FriendlyName))
				{
					this._xemlDoc.ProviderDataMappings.Add(this._provider.FriendlyName, new DataMappings());
				}
				// The provider's document mappings are replaced entirely by the auto-map result,
				// and duplicates are dropped.
				this._xemlDoc.ProviderDataMappings[this._provider.FriendlyName].Clear();
				foreach (SidMapping sid in sm)
				{
					if (!this._xemlDoc.ProviderDataMappings[this._provider.FriendlyName].Contains(sid))
						this._xemlDoc.ProviderDataMappings[this._provider.FriendlyName].Add(sid);
				}//foreach sid
			}//if sm.count >0
		}

		private void kryptonDataGridView1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			if (e.ColumnIndex == 1)
			{
				// Column 1 is the image column. Its picture comes from the hidden LookUp value in
				// column 0, so the column order set in the designer must stay as it is.
				switch ((Xeml.Sampling.Contracts.SidLookUpResult)kryptonDataGridView1.Rows[e.RowIndex].Cells[0].Value)
				{
					case Xeml.Sampling.Contracts.SidLookUpResult.Unknown:
						e.Value = Properties.Resources.Unknown;
						break;
					case Xeml.Sampling.Contracts.SidLookUpResult.Error:
						e.Value = Properties.Resources.Error;
						break;
					case Xeml.Sampling.Contracts.SidLookUpResult.Success:
						e.Value = Properties.Resources.OK;
						break;
					default:
						e.Value = Properties.Resources.Unknown;
						break;
				}
			}
		}

		private void kryptonDataGridView1_SelectionChanged(object sender, EventArgs e)
		{
			if (kryptonDataGridView1.SelectedCells.Count > 0)
			{
				// Column 3 gives the selected row's top edge, which is used to line the key map
				// panel up with the row.
				this.fkmPanelCtrl1.FkmTop = kryptonDataGridView1.GetCellDisplayRectangle(3, kryptonDataGridView1.SelectedCells[0].RowIndex, false).Top;
				ForeignKeyMap fkm = (ForeignKeyMap)(kryptonDataGridView1.CurrentRow.DataBoundItem as SampleMapping).ForeignKeyMapping;
				//assign the keyvalues from the last keyvaluemap
				if (fkm.Count == 0 && LastUsedKeyMapping != null)
				{
					foreach (var kvp in LastUsedKeyMapping)
					{
						fkm.Add(kvp.Key, kvp.Value);
					}
				}
				this.fkmPanelCtrl1.KeyMap =fkm;

			}//if selectedcells >0
		}

		private void kryptonDataGridView1_Scroll(object sender, ScrollEventArgs e)
		{
			if (kryptonDataGridView1.SelectedCells.Count > 0)
			{
				this.fkmPanelCtrl1.FkmTop = kryptonDataGridView1.GetCellDisplayRectangle(3, kryptonDataGridView1.SelectedCells[0].RowIndex, false).Top;
			}//if selectedcells >0
		}

		private void buttonSpecClearMapping_Click(object sender, EventArgs e)
		{
			foreach (var row in kryptonDataGridView1.SelectedRows)
			{
				SampleMapping sm = (row as DataGridViewRow).DataBoundItem as SampleMapping;
				//first clear foreignkeymappings.
				sm.SidMapping.ForeignKeyMap.Clear();
				//second set the lookupstatus to unknown
				sm.LookUp = Xeml.Sampling.Contracts.SidLookUpResult.Unknown;
			}
			sampleMappingBindingSource.ResetBindings(false);
		}

		private void kryptonDataGridView1_RowLeave(object sender, DataGridViewCellEventArgs e)
		{
			//remember the last used keymapping
			LastUsedKeyMapping = (ForeignKeyMap)((sender as KryptonDataGridView).Rows[e.RowIndex].DataBoundItem as SampleMapping).ForeignKeyMapping;
		}
		#endregion Button actions

		/// <summary>
		/// On selected Observations changed, find which samples are involved in them
		/// and show only those rows in the datagridview.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		internal void OnSelectedObservationPointChanged(Object sender, ObservationPointSelectedEventArgs e)
		{
			// Clearing the current cell first is needed because the grid refuses to hide the row
			// that is current, and the loop below may hide any row.
			this.kryptonDataGridView1.CurrentCell = null;
			this.kryptonDataGridView1.ClearSelection();

			//create sorted list of sample id's
			List<int> sids = new List<int>();
			if (e.ObservationPoint != null &&
				e.ObservationPoint.Observations != null &&
				e.ObservationPoint.Observations.FirstOrDefault() != null)
			{
				foreach (Observation obs in e.ObservationPoint.Observations)
				{
					foreach (Partition c in obs.Partitions)
					{
						sids.Add(c.GetSample().Id);
					}
				}
			}
			// BinarySearch below needs the list sorted. A null point, or one without observations,
			// leaves the list empty, so every row is hidden but the one at the binding's position.
			sids.Sort();

			// Nor does it hide the row at the binding's position, so that moves to a row that stays
			// shown; with none, the row at the position stays shown.
			int keep = this.kryptonDataGridView1.Rows.Cast<DataGridViewRow>().ToList().FindIndex(r => sids.BinarySearch((r.DataBoundItem as SampleMapping).SampleId) >= 0);
			if (keep >= 0) sampleMappingBindingSource.Position = keep;
			foreach (DataGridViewRow row in this.kryptonDataGridView1.Rows)
			{
				if (sids.BinarySearch((row.DataBoundItem as SampleMapping).SampleId) >= 0)
				{
					row.Visible = true;
				}
				else if (row.Index != sampleMappingBindingSource.Position)
				{
					row.Visible = false;
				}
			}
		}

		private void kryptonDataGridView1_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
		{
			KryptonDataGridView kdgv = sender as KryptonDataGridView;
			//overwrite forkeys (not bound to a object property)
			for (int x = 0; x < e.RowCount; x++)
			{
				Sample samp = DocumentHelper.GetSample(_xemlDoc, (kdgv.Rows[e.RowIndex + x].DataBoundItem as SampleMapping).SampleId);
				kdgv.Rows[e.RowIndex + x].Cells["Germplasm"].Value = DocumentHelper.GetGermDescription(samp);
				kdgv.Rows[e.RowIndex + x].Cells["Material"].Value= DocumentHelper.GetMaterialDescription(samp);
				kdgv.Rows[e.RowIndex + x].Cells["DevelopmentalStage"].Value= DocumentHelper.GetDevelopmentalStageDescription(samp);
			}
		}

		//Read matrix of data from clipboard to be pasted in sids and forkeymap fields.
		//resides in excel sheet so I assume field delimit is either tab or comma
		private void btnPasteMapping_Click(object sender, EventArgs e)
		{
			// ProcessReader indexes the provider's entry directly, so it must exist before
			// parsing.
			if (!_xemlDoc.ProviderDataMappings.ContainsKey(_provider.FriendlyName))
			{
				_xemlDoc.ProviderDataMappings.Add(_provider.FriendlyName, new DataMappings());
			}
			try
			{
				// When the clipboard holds both plain text and CSV, the tab-separated text is
				// used.
				if (Clipboard.ContainsData(DataFormats.Text))
				{
					using (System.IO.StringReader reader = new System.IO.StringReader(Clipboard.GetText()))
					{
						ProcessReader(reader, "\t"); // tab separator
					}
					return;
				}
				else if (Clipboard.ContainsData(DataFormats.CommaSeparatedValue))
				{
					IDataObject iData = Clipboard.GetDataObject();
					// CSV clipboard data arrives as a stream and is decoded as code page 1252.
					using (System.IO.StreamReader reader = new System.IO.StreamReader(iData.GetData(DataFormats.CommaSeparatedValue) as System.IO.Stream, System.Text.Encoding.GetEncoding(1252)))
					{
						ProcessReader(reader, ","); // comma separator
					}
					return;
				}
				throw new Exception("No clipboard data available or data in wrong format, expecting comma separated values or text with tab separated values");
			}
			catch (Exception err)
			{
				Microsoft.SqlServer.MessageBox.ExceptionMessageBox emb = new Microsoft.SqlServer.MessageBox.ExceptionMessageBox(err);
				emb.Show(this);
			}
		}

		private void ProcessReader(System.IO.TextReader reader, string separator)
		{
			//read first line of clipboard and map column indexes to columnname
			string[] vals = reader.ReadLine().Split(separator.ToCharArray());
			Dictionary<string, int> colnames = new Dictionary<string, int>();
			foreach (string s in vals)
			{
				// Each header maps to its position, e.g. "SampleId\tA" gives SampleId=0, A=1. A
				// repeated header makes Add throw.
				colnames.Add(s, colnames.Count);
			}

			//check if mandatory columns are present
			if (!colnames.ContainsKey("SampleId")) throw new Exception("missing column 'SampleId'");
			foreach (string fk in _provider.Provider.ListForeignKey())
			{
				if (!colnames.ContainsKey(fk)) throw new Exception(string.Format("missing column '{0}'", fk));
			}

			//now all columns, fill matching row in grid
			while (reader.Peek() > 0)
			{
				vals = reader.ReadLine().Split(separator.ToCharArray());
				// This matches the grid's SampleId text exactly against the untrimmed pasted
				// value. Lines with no matching row are skipped, and two rows with the same id
				// make SingleOrDefault throw.
				DataGridViewRow RowToPasteInto = (from r in kryptonDataGridView1.Rows.Cast<DataGridViewRow>()
												  where r.Cells["sampleIdDataGridViewTextBoxColumn"].Value.ToString() == vals[colnames["SampleId"]]
												  select r).SingleOrDefault();

				//insert accordingly in the kryptondatagridview
				if (RowToPasteInto != null)
				{
					//bind
					SampleMapping sm = RowToPasteInto.DataBoundItem as SampleMapping;
					ForeignKeyMap fkm = (ForeignKeyMap)sm.ForeignKeyMapping;
					fkm.Clear();

					// The keys are filled only when every provider key column is non-blank on this
					// line. Otherwise the map stays cleared, so a partly blank line erases the
					// row's mapping. The stored values are not trimmed.
					if (_provider.Provider.ListForeignKey().All(x => !String.IsNullOrEmpty(vals[colnames[x]].Trim())))
					{
						foreach (string fk in _provider.Provider.ListForeignKey())
						{
							fkm.Add(fk, vals[colnames[fk]]);
						}
					}
					RowToPasteInto.Cells["foreignKeyMappingDataGridViewTextBoxColumn"].Value = (string)fkm;
					//Then update ProviderMapping list of this package
					if (!_xemlDoc.ProviderDataMappings[_provider.FriendlyName].Contains(sm.SampleId))
					{
						_xemlDoc.ProviderDataMappings[_provider.FriendlyName].Add(sm.SidMapping);
					}
					sm.LookUp = this._provider.Provider.Validate(sm.SidMapping);

				}//if fkm was found

			}
			sampleMappingBindingSource.ResetBindings(false);
			kryptonDataGridView1.Refresh();
		}

		#region Dispose method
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
			base.Dispose(disposing);
		}
		#endregion Dispose method

	}//class
}//namespace
