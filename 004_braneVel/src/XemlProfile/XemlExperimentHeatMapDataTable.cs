/*
 * Holds one experiment's metabolite measurements as a heat-map table, with one row per metabolite,
 * one float column per replica group, and variance and ANOVA F-score columns. Setup builds the
 * columns and the bare rows. DoDataVisualisation then fills the cells for a chosen normalisation,
 * sorts the rows by F score and raises Ready. The json members, correlation, clustering, network,
 * boxplot, export and colour-range members all read the filled table. They rely on
 * _ReplicaGroupColumns enumerating in ascending group order, which ties a matrix index to a
 * replica group. Binary serialization stores columns and rows as parallel lists that the
 * serialization constructor reads back in the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Drawing;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using gmdTools;

namespace braneVel.XemlProfile {
	[Serializable]
	[DataContract]
	[XmlSchemaProvider("GetTypedTableSchema")]

	[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
	public class XemlExperimentHeatMapDataTable: XemlProfileDataTable, ISerializable {

		private const string VarianceColName = "variance";
		private const string AnovaColName = "anova F score";

		/// <summary>
		/// Maps a replica group number to its data column. Being sorted, it enumerates in ascending
		/// group number, so position k in any vector or matrix built from it is the k-th smallest
		/// group.
		/// </summary>
		private SortedDictionary<int, DataColumn> _ReplicaGroupColumns;


		public DataColumn VarianceColumn {
			get { return Columns[VarianceColName]; }
		}


		public DataColumn AnovaColumn {
			get { return Columns[AnovaColName]; }
		}

		#region Events
		private EventHandler<HeatMapVisualisationTableEventArgs> ReadyEvent;
		public event EventHandler<HeatMapVisualisationTableEventArgs> Ready {
			add {
				// Lock-free add: the loop combines the handler with the delegate it last read.
				// CompareExchange stores the result only if the field still holds that delegate;
				// otherwise it retries with the newer value, so concurrent subscriptions are not
				// lost.
				var handler = this.ReadyEvent;
				EventHandler<HeatMapVisualisationTableEventArgs> assumed;
				do {
					assumed = handler;
					var desired = (EventHandler<HeatMapVisualisationTableEventArgs>)Delegate.Combine(assumed, value);
					handler = Interlocked.CompareExchange(ref this.ReadyEvent, desired, assumed);
				} while (handler != assumed);
			}

			remove {
				// Same compare-and-retry loop as add, using Delegate.Remove so a concurrent add or
				// remove is not overwritten.
				var handler = this.ReadyEvent;
				EventHandler<HeatMapVisualisationTableEventArgs> assumed;
				do {
					assumed = handler;
					var desired = (EventHandler<HeatMapVisualisationTableEventArgs>)Delegate.Remove(assumed, value);
					handler = Interlocked.CompareExchange(ref this.ReadyEvent, desired, assumed);
				} while (handler != assumed);
			}
		}


		/// <summary>
		/// Raises Ready with this table and the normalisation it was last filled with, so listeners
		/// can redraw.
		/// </summary>
		protected void OnReady(ShowingValuesRelativeToEnum ShowingValuesRelativeTo, int ShowingValuesRelativeToReplicaGroup) {
			if (ReadyEvent != null)
				ReadyEvent(this, new HeatMapVisualisationTableEventArgs(this, ShowingValuesRelativeTo, ShowingValuesRelativeToReplicaGroup));
		}


		/// <summary>
		/// Sets off Display only
		/// </summary>
		public void BeReady() { OnReady(ShowingValuesRelativeTo, ShowingValuesRelativeToReplicaGroup); }
		#endregion


		public ShowingValuesRelativeToEnum ShowingValuesRelativeTo { get; private set;}
		public int ShowingValuesRelativeToReplicaGroup { get; private set;}

		/// <summary>
		/// Stores the new normalisation before recomputing, so later calls to BeReady and GetName
		/// report the mode the cells were filled with.
		/// </summary>
		public void ChangeNormalisation(NormalisationChangedEventArgs e) {
			ShowingValuesRelativeTo = e.ShowingValuesRelativeTo;
			ShowingValuesRelativeToReplicaGroup = e.ShowingValuesRelativeToReplicaGroup;
			DoDataVisualisation(e.ShowingValuesRelativeTo, e.ShowingValuesRelativeToReplicaGroup);
		}

		private ManualResetEvent DataLoaded = new ManualResetEvent(false);

		#region Constructors
		/// <summary>
		/// Does not start preloading
		/// </summary>
		public XemlExperimentHeatMapDataTable(Guid XemlId) : base(XemlId) {
            _ReplicaGroupColumns = new SortedDictionary<int, DataColumn>();
		}

		/// <summary>
		/// Preloads the data in background
		/// </summary>
		public XemlExperimentHeatMapDataTable(out IAsyncResult asynctask, object sender, AsyncCallback callback, MapManProfileServiceAsyncState state) : this(state.XemlId) {
			asynctask = GetXemlExperimentHeatMapDataAsync(sender, EventArgs.Empty, callback, state);
		}

		/// <summary>
		/// Chaining to the Guid constructor creates the empty replica dictionary that the loop
		/// below fills.
		/// </summary>
		public XemlExperimentHeatMapDataTable(SerializationInfo info, StreamingContext context) : this((Guid)info.GetValue("XemlId", typeof(Guid))) {


			var colNames = (System.Collections.ArrayList)info.GetValue("colNames", typeof(System.Collections.ArrayList));
			var colTypes = (System.Collections.ArrayList)info.GetValue("colTypes", typeof(System.Collections.ArrayList));
			var dataRows = (System.Collections.ArrayList)info.GetValue("dataRows", typeof(System.Collections.ArrayList));
			var colProp = (System.Collections.ArrayList)info.GetValue("colProp", typeof(System.Collections.ArrayList));
			var replicaGroups = (System.Collections.ArrayList)info.GetValue("ReplicaGroups", typeof(System.Collections.ArrayList));

			// The lists are parallel and indexed by column, in the order GetObjectData wrote them.
			// Each column is recreated from its full type name and gets back its "type" property.
			// A column counts as a replica group column only where the stored group number is not
			// null.
			for (int i = 0; i < colNames.Count; i++) {
				var col = new DataColumn(colNames[i].ToString(), Type.GetType(colTypes[i].ToString()));
				col.ExtendedProperties.Add("type", colProp[i]);
				this.Columns.Add(col);
				if (replicaGroups[i] != null) { _ReplicaGroupColumns.Add((int)replicaGroups[i], col); }
			}
			// Rows are added positionally, so each stored item array must match the column order
			// just rebuilt.
			for (int i = 0; i < dataRows.Count; i++) {
				Rows.Add((object[])dataRows[i]);
			}
			// Marks the restored rows as unchanged, so the table does not report them as new
			// additions.
			this.AcceptChanges();
		}
		#endregion


		#region Setup
		/// <summary>
		/// Order matters: base.Setup supplies the name, id and class columns that FillFirstRows
		/// fills by position. The replica and statistic columns must exist before rows are added,
		/// so those cells start out null.
		/// </summary>
		protected override void Setup() {
			base.Setup();
			SetupReplicaGroups();
			AddFixedStatisticColumns();
			FillFirstRows();
		}

		#region SetupReplicaGroups
		private void SetupReplicaGroups() {
			// Maps every raw observation's chromatogram to its replica group and keeps each group
			// once, in ascending order. Raw groups {3,1,3,2} give columns for 1, 2 and 3 in that
			// order. Distinct prevents duplicate keys in the dictionary.
			foreach (var rg in this.MetaboliteRawData.Select(x => ChromatogramReplicaGroupMapping[x.ChromatogramId]).Distinct().OrderBy(x => x)) {
				var col = this.Columns.Add(GetReplicaGroupColumnName(rg), typeof(float));
				col.Caption = rg.ToString();
				col.ExtendedProperties.Add("type", ColumnType.Data);
				// Cells stay null until DoDataVisualisation writes them, and jsonHeatMapData turns
				// a null cell into NaN.
				col.AllowDBNull = true;
				_ReplicaGroupColumns.Add(rg, col);
			}
		}
		#endregion
		#region AddFixedStatisticColumns
		/// <summary>
		/// Statistic columns are tagged Stats rather than Data, so GetObjectData stores a null
		/// group for them.
		/// </summary>
		private void AddFixedStatisticColumns() {
			var varCol = this.Columns.Add(VarianceColName, typeof(float));
			varCol.ExtendedProperties.Add("type", ColumnType.Stats);
			var fscoreCol = this.Columns.Add(AnovaColName, typeof(float));
			fscoreCol.ExtendedProperties.Add("type", ColumnType.Stats);
		}

		/// <summary>
		/// An empty list gives NaN instead of calling VariancePopulation. Otherwise the population
		/// variance is taken over every observation of the metabolite, ignoring its replica groups.
		/// </summary>
		private double DoVariance(List<MetaboliteObservationValue> MetaboliteReplicates) {
			if (MetaboliteReplicates.FirstOrDefault() == null) return Double.NaN;
			return MetaboliteReplicates.VariancePopulation(x => x.value);
		}

		/// <summary>
		/// Pairs each value with its replica group so Anova can compare the groups; an empty list
		/// gives NaN.
		/// </summary>
		private double DoAnova(List<MetaboliteObservationValue> MetaboliteReplicates) {
			if (MetaboliteReplicates.FirstOrDefault() == null) return Double.NaN;
			return MetaboliteReplicates.Select(x => new Tuple<short, double>(ChromatogramReplicaGroupMapping[x.ChromatogramId], x.value)).ToList().Anova();
		}
		#endregion
		#region FillFirstRows
		private void FillFirstRows() {
			// add one row per distinct metabolite, only Metabolite ID and name
			var intersect_ids = this.MetaboliteRawData.Select(x => x.MetaboliteId).Distinct().OrderBy(x => x).ToList();
			foreach (var met in this.MetaboliteDescriptions) {
				if (intersect_ids.BinarySearch(met.Key) >= 0) {
					// Values go to the first three columns by position: name, id, class. Only
					// described metabolites that have raw data get a row, in the enumeration order
					// of MetaboliteDescriptions.
					this.Rows.Add(new object[] { met.Value.MetaboliteName, met.Key, met.Value.MetaboliteClass });
				}
			}
		}
		#endregion
		private void DoFScoreSorting() {
			// Queues the ids by descending F score, then moves each row to the next free position.
			// F scores A:1, B:3, C:2 in rows [A,B,C] give order B,C,A. B moves to 0, giving
			// [B,A,C]. C moves to 1, giving [B,C,A]. A is already at 2 and stays.
			var frows = new Queue<Guid>(this.Rows.Cast<DataRow>().OrderByDescending(x => x.Field<float>(AnovaColumn)).Select(x => x.Field<Guid>(MetaboliteIdColName)));
			var idCol = this.MetaboliteIdColumn;
			int pos = 0;
			while (frows.Count > 0) {
				var currentId = frows.Dequeue();
				var currentrow = this.Rows.Cast<DataRow>().Single(x => x.Field<Guid>(idCol) == currentId);
				// A row already in place is skipped. Otherwise its values are saved before removal
				// and written back before InsertAt, so the row keeps its cells in the new
				// position.
				if (this.Rows.IndexOf(currentrow) != pos) {
					var values = currentrow.ItemArray;
					this.Rows.Remove(currentrow);
					currentrow.ItemArray = values;
					this.Rows.InsertAt(currentrow, pos);
				}
				pos++;
			}
		}
		#endregion
		#region Serialisation
		/// <summary>
		/// Writes parallel per-column lists plus the rows' item arrays, in the order the
		/// serialization constructor reads them back.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext ctxt) {
			info.AddValue("XemlId", this.XemlId, typeof(Guid));
			var colNames = new System.Collections.ArrayList();
			var colTypes = new System.Collections.ArrayList();
			var colProp = new System.Collections.ArrayList();
			var dataRows = new System.Collections.ArrayList();
			var rgProp = new System.Collections.ArrayList();
			foreach (DataColumn col in this.Columns) {
				colNames.Add(col.ColumnName);
				colTypes.Add(col.DataType.FullName);
				colProp.Add(col.ExtendedProperties["type"]);
				// Every Data-tagged column must be in _ReplicaGroupColumns exactly once; otherwise
				// Single throws. Non-data columns store null so the lists stay aligned by index.
				if (isDataColumn(col)) {
					rgProp.Add(_ReplicaGroupColumns.Single(x=>x.Value == col).Key);
				}
				else {
					rgProp.Add(null);
				}
			}
			foreach (DataRow row in this.Rows) {
				dataRows.Add(row.ItemArray);
			}
			info.AddValue("colNames", colNames);
			info.AddValue("colTypes", colTypes);
			info.AddValue("colProp", colProp);
			info.AddValue("dataRows", dataRows);
			info.AddValue("ReplicaGroups", rgProp);
		}
		#endregion


		public int ReplicaGroupsCount { get { return _ReplicaGroupColumns.Count; } }

		/// <summary>
		/// Returns every raw observation of metabolite g, built with a factor that depends on the
		/// mode. None returns them unchanged. Average and Median use the mean or median of all the
		/// metabolite's values. ReplicaGroup uses the mean of the reference group's values.
		/// </summary>
		private IEnumerable<MetaboliteObservationValue> GetNormalisedMetaboliteValues(Guid g, ShowingValuesRelativeToEnum ShowingValuesRelativeTo, int ShowingValuesRelativeToReplicaGroup) {
			var values = MetaboliteRawData.Where(x => x.MetaboliteId == g).ToList();
			var normFactor = 1d;
			switch (ShowingValuesRelativeTo) {
				case ShowingValuesRelativeToEnum.None:
					return values;
				case ShowingValuesRelativeToEnum.Average:
					normFactor = values.Average(y => y.value);
					return values.Select(x => new MetaboliteObservationValue(x, normFactor));
				case ShowingValuesRelativeToEnum.Median:
					normFactor = values.Median(y => y.value);
					return values.Select(x => new MetaboliteObservationValue(x, normFactor));
				case ShowingValuesRelativeToEnum.ReplicaGroup:
					// If the metabolite has no observation in the reference group, the raw values
					// are returned unchanged instead of building any with a factor.
					var refValues = values.Where(x => ChromatogramReplicaGroupMapping[x.ChromatogramId] == ShowingValuesRelativeToReplicaGroup).ToList();
					if (refValues.Count > 0) {
						normFactor = refValues.Average(x => x.value);
						refValues.Clear();
						refValues.TrimExcess();
						return values.Select(x => new MetaboliteObservationValue(x, normFactor));
					}
					else {
						return values;
					}
				default:
					throw new ArgumentOutOfRangeException("ShowingValuesRelativeTo");
			}
		}


		/// <summary>
		/// Puts every row into edit mode, so cell writes are held as proposed values until EndEdit
		/// commits them.
		/// </summary>
		private void BeginEdit() {
			foreach (DataRow row in this.Rows) {
				row.BeginEdit();
			}

		}

		private void EndEdit() {
			foreach (DataRow row in this.Rows) {
				row.EndEdit();
			}
		}

		#region DoDataVisualisation
		/// <summary>
		/// Cells are always written with this call's parameters; ChangeNormalisation is what also
		/// records them as the table's current mode.
		/// </summary>
		protected override void DoDataVisualisation(ShowingValuesRelativeToEnum ShowingValuesRelativeTo, int ShowingValuesRelativeToReplicaGroup) {
			BeginEdit();
			// Each row is written by one worker only, and every worker writes only its own row's
			// cells; the writes are serialised by a lock on the table, which is not safe for
			// concurrent writes. BeginEdit has already been called on all rows.
			Parallel.ForEach(Rows.Cast<DataRow>(), currentrow => {
				// Each row gathers its metabolite's normalised values once, then splits them per
				// replica group below.
				var values = GetNormalisedMetaboliteValues(currentrow.Field<Guid>(MetaboliteIdColumn), ShowingValuesRelativeTo, ShowingValuesRelativeToReplicaGroup).ToList();
				List<MetaboliteObservationValue> refValues = null;
				lock (this) {
					foreach (var col in _ReplicaGroupColumns) {
						// Picks the observations of group col.Key. In None mode, group values 4
						// and 6 give a cell of 5; in Median mode, values 4, 6 and 20 give 6. A
						// group with no observation gets NaN.
						refValues = values.Where(x => ChromatogramReplicaGroupMapping[x.ChromatogramId] == col.Key).ToList();
						if (refValues.Count() > 0) {
							switch (ShowingValuesRelativeTo) {
								case ShowingValuesRelativeToEnum.None:
								case ShowingValuesRelativeToEnum.Average:
								case ShowingValuesRelativeToEnum.ReplicaGroup:
									currentrow[col.Value] = Convert.ToSingle(refValues.Average(x => x.value));
									break;
								case ShowingValuesRelativeToEnum.Median:
									currentrow[col.Value] = Convert.ToSingle(refValues.Median(x => x.value));
									break;
								default:
									throw new ArgumentOutOfRangeException("ShowingValuesRelativeTo");
							}
						}
						else {
							currentrow[col.Value] = float.NaN;
						}
					}
					// The variance and F score use all of the row's normalised values, not the
					// per-group summaries.
					currentrow[VarianceColumn] = Convert.ToSingle(DoVariance(values));
					currentrow[AnovaColumn] = Convert.ToSingle(DoAnova(values));
				}
			});
			// Rows are committed before sorting, so DoFScoreSorting reads final F scores.
			// AcceptChanges marks all cells unchanged before listeners are told through OnReady.
			EndEdit();
			DoFScoreSorting();
			this.AcceptChanges();

			OnReady(ShowingValuesRelativeTo, ShowingValuesRelativeToReplicaGroup);
		}
		#endregion

		#region Visualisation
		#region JavaScript Serialization
		private string Serialize(object obj) {
			var javaSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
			return javaSerializer.Serialize(obj);
		}
		#endregion



		/// <summary>
		/// Names in current row order, which after DoDataVisualisation is descending F score, the
		/// same order as the inner lists of jsonHeatMapData.
		/// </summary>
		public string jsonMetabolites {
			get { return Serialize(Rows.Cast<DataRow>().Select(x => x.Field<string>(MetaboliteNameColName)).ToList()); }
		}



		public string jsonMetaboliteClasses {
			get { return Serialize(this.Rows.Cast<DataRow>().Select(x => x.Field<string>(MetaboliteClassColumnName)).ToList()); }
		}


		/// <summary>
		/// Column names in ascending group order, matching the outer order of jsonHeatMapData.
		/// </summary>
		public string jsonReplicaGroups {
			get {
				return Serialize(_ReplicaGroupColumns.OrderBy(x => x.Key).Select(x => x.Value.ColumnName).ToList());
			}
		}


		public string jsonChromatograms {
			get {
				// Labels each distinct chromatogram as "replica column name - chromatogram name",
				// sorted by group and then name. This is the same order used for the rows of
				// jsonChromatogramCorrelationData.
				var list = this.MetaboliteRawData.Select(x => new { OP = ChromatogramReplicaGroupMapping[x.ChromatogramId], chr = x.ChromatogramId }).Distinct().Select(x => new { OP = x.OP, ChrName = ChromatogramNames[x.chr] }).OrderBy(x => x.OP).ThenBy(x => x.ChrName).Select(x => GetReplicaGroupColumnName(x.OP) + " - " + x.ChrName).ToList();
				return Serialize(list);
			}
		}
	


		#region XEML Variables
		/// <summary>
		/// Serialises an empty list, so the result is always "[]"; jsonXemlConditions likewise
		/// always gives "{}".
		/// </summary>
		public string jsonXemlVariables {
			get {
				var obj = new List<string>();
				return Serialize(obj);
			}
		}

		public string jsonXemlConditions {
			get {
				var obj = new Dictionary<string, string[]>();
				return Serialize(obj);
			}
		}
		#endregion
		#region HeatMap 
		/// <summary>
		/// Outer list is one entry per Data-tagged column in column order, inner list is one value
		/// per row in row order. A table with 3 replica columns and 10 metabolites gives 3 lists of
		/// 10 floats, with null cells as NaN.
		/// </summary>
		public string jsonHeatMapData {
			get {
				var values = new List<List<float>>(this.Columns.Count); // number of columns
				for (int j = 0; j < this.Columns.Count; j++) {
					var row = new List<float>(this.Rows.Count);
					if (this.isDataColumn(j)) {
						for (int i = 0; i < this.Rows.Count; i++) {
							if (DBNull.Value.Equals(this.Rows[i][j])) {
								row.Add(float.NaN);
							}
							else {
								row.Add(this.Rows[i].Field<float>(j));
							}
						}
						values.Add(row);
					}
				}
				return Serialize(values.ToArray());
			}
		}
		#endregion
		#region Chromatogram Correlation
		/// <summary>
		/// Builds one list per chromatogram, in jsonChromatograms order, holding one value per
		/// table row. Metabolites with no observation from that chromatogram get NaN.
		/// </summary>
		public string jsonChromatogramCorrelationData(ShowingValuesRelativeToEnum ShowingValuesRelativeTo, int ShowingValuesRelativeToReplicaGroup) {
			var values = new List<List<float>>(this.Columns.Count); // number of columns
			var metvals = new SortedDictionary<Guid, List<MetaboliteObservationValue>>();
			Guid metId;
			for (int j = 0; j < this.Rows.Count; j++) {
				metId = this.Rows[j].Field<Guid>(MetaboliteIdColumn);
				metvals.Add(metId, GetNormalisedMetaboliteValues(metId, ShowingValuesRelativeTo, ShowingValuesRelativeToReplicaGroup).ToList());
			}

			MetaboliteObservationValue metval = null;
			foreach (var chr in this.MetaboliteRawData.Select(x => new { OP = ChromatogramReplicaGroupMapping[x.ChromatogramId], chr = x.ChromatogramId }).Distinct().OrderBy(x => x.OP).ThenBy(x => ChromatogramNames[x.chr])) {
				var row = new List<float>(this.Rows.Count);
				for (int j = 0; j < this.Rows.Count; j++) {
					var metrow = metvals[this.Rows[j].Field<Guid>(MetaboliteIdColumn)];
					// Expects at most one observation per metabolite and chromatogram, because
					// SingleOrDefault throws when there are two.
					metval = metrow.SingleOrDefault(x => x.ChromatogramId == chr.chr);
					if (metval == null) {
						row.Add(float.NaN);
					}
					else {
						row.Add(Convert.ToSingle(metval.value));
					}
				}
				values.Add(row);
			}
			return Serialize(values.ToArray());
		}


		/// <summary>
		/// Correlation of pairs of replica groups (between 0 and 1)
		/// </summary>
		/// <param name="dim">number of replica groups</param>
		public float[,] GetCorrelation(int dim, Func<int, IEnumerable<float>> GetData) {
			// Each index from 0 to dim-1 is handed to GetData to fetch one vector; the result is a
			// dim by dim matrix.
			return GmdMath.Correlate(dim, GetData, GmdMath.Covariance);
		}

		/// <summary>
		/// Visits only j greater than i, so each unordered pair yields at most one edge and there
		/// are no self edges. The threshold is inclusive, the edge value is 1 minus the correlation
		/// (0.9 gives about 0.1), and lookup turns matrix indices into node ids.
		/// </summary>
		private IEnumerable<cxEdge> GetEdgesFromCorrelations(float[,] cor, float threshold, Func<int, int> lookup) {
			for (int i = 0; i < cor.GetLength(0); i++) {
				for (int j = i + 1; j < cor.GetLength(0); j++) {
					if (cor[i, j] >= threshold) {
						yield return new cxEdge(lookup(i), lookup(j), 1 - cor[i, j]);
					}
				}
			}
		}

		/// <summary>
		/// For the use with D3
		/// </summary>
		public string jsonReplicaNetworkData() {
			// The list is sorted like the dictionary, so matrix index k and replicagroups[k] name
			// the same group. Edge ends therefore equal the node ids, which are the group numbers
			// as text.
			var replicagroups = this._ReplicaGroupColumns.Keys.OrderBy(x => x).ToList();

			var nodes = new List<cxNode>();
			foreach (var rg in replicagroups) {
				nodes.Add(new cxNode(rg.ToString(), GetReplicaGroupColumnName(rg), rg, "Replica", "S", GetReplicaGroupColumnName(rg)));
			}


			var edges = GetEdgesFromCorrelations(GetCorrelation(_ReplicaGroupColumns.Count, getReplicaGroupProfileVector), 0.5f, x => replicagroups[x]).ToList();

			// Build final object
			var result = new Dictionary<string, object>();
			result.Add("nodes", nodes);
			result.Add("edges", edges);
			// serialize
			var builder = new StringBuilder();
			new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(result, builder);
			// JavaScriptSerializer writes field names, so this text replacement renames each
			// link's "parameters" key to "params" in the output.
			builder.Replace("\"parameters\"", "\"params\"");
			return builder.ToString();
		}

		/// <summary>
		/// For the use with D3
		/// </summary>
		public string jsonMetaboliteNetworkData() {
			// A node's id is the position of its metabolite Guid in the sorted list. The edge
			// lookup maps a row index, which is also the matrix index, to that same position, so
			// edges point at node ids. The threshold here is 0.8.
			var TableOrderedMetIDs = this.Rows.Cast<DataRow>().Select(x => x.Field<Guid>(MetaboliteIdColumn)).ToList();
			var AlphabeticOrderedMetIDs = this.Rows.Cast<DataRow>().Select(x => x.Field<Guid>(MetaboliteIdColumn)).OrderBy(x => x).ToList();
			var nodes = new List<cxNode>();
			Guid metid;
			foreach (var row in this.Rows.Cast<DataRow>()) {
				metid = row.Field<Guid>(MetaboliteIdColumn);
				nodes.Add(new cxNode(AlphabeticOrderedMetIDs.BinarySearch(metid).ToString(), row.Field<string>(MetaboliteNameColumn), row.Field<string>(MetaboliteClassColumn), "GMD", "S", row.Field<Guid>(MetaboliteIdColumn).ToString()));
			}

			var edges = GetEdgesFromCorrelations(GetCorrelation(this.Rows.Count, getMetaboliteProfileVector), 0.8f, x => AlphabeticOrderedMetIDs.BinarySearch(TableOrderedMetIDs[x])).ToList();

			// Build final object
			var result = new Dictionary<string, object>();
			result.Add("nodes", nodes);
			result.Add("edges", edges);
			// serialize
			var builder = new StringBuilder();
			new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(result, builder);
			builder.Replace("\"parameters\"", "\"params\"");
			return builder.ToString();
		}



		struct cxNode {
			public string id;
			public string name;
			public string group;
			public List<cxLink> links;

			/// <summary>
			/// Each node carries exactly one link made of a source name and a single key/value
			/// parameter.
			/// </summary>
			public cxNode(string id, string name, string group, string source, string linkKey, string linkValue) {
				this.id = id;
				this.name = name;
				this.group = group;
				links = new List<cxLink>();
				links.Add(new cxLink(source, linkKey, linkValue));
			}
			/// <summary>
			/// Accepts an integer group, such as a replica group number, and stores it as text.
			/// </summary>
			public cxNode(string id, string name, int group, string source, string linkKey, string linkValue) : this(id, name, group.ToString(), source, linkKey, linkValue) { }
		}

		struct cxEdge {
			public string id1;
			public string id2;
			public float value;

			public cxEdge(string id1, string id2, float value) {
				this.id1 = id1;
				this.id2 = id2;
				this.value = value;
			}

			/// <summary>
			/// Lets callers pass integer indices; they become the same strings that node ids use.
			/// </summary>
			public cxEdge(int id1, int id2, float value) : this(id1.ToString(), id2.ToString(), value) { }
		}

		[DataContract]
		struct cxLink {
			public string source;
			[field: DataMember(Name = "params")]
			public Dictionary<string, string> parameters;

			public cxLink(string source, string key, string value) {
				this.source = source;
				parameters = new Dictionary<string, string>();
				parameters.Add(key, value);
			}
		}

		#endregion
		#region Correlation Matrix
		/// <summary>
		/// Variables are replica column names in ascending group order, and dummydata holds one
		/// single-element array per group with its position (0, 1, 2, ...). The matrix rows and
		/// columns follow that same order.
		/// </summary>
		public string jsonCorrelationReplicaGroups {
			get {
				var a = new Dictionary<string, object>();
				a.Add("variables", _ReplicaGroupColumns.Keys.OrderBy(x => x).Select(x => GetReplicaGroupColumnName(x)).ToArray());
				a.Add("dummydata", _ReplicaGroupColumns.Select((x, index) => new float[] { index }).ToArray());
				a.Add("correlationmatrix", Convert2JaggedArray(GetCorrelation(_ReplicaGroupColumns.Count, getReplicaGroupProfileVector)));
				return Serialize(a);
			}
		}

		public string jsonCorrelationMetabolites {
			get {
				var a = new Dictionary<string, object>();
				// determine metabolite order by clustering
				var cr = GetCorrelation(this.Rows.Count, getMetaboliteProfileVector);
				var order = HierarchicalClustering(cr);
				var names = this.Rows.Cast<DataRow>().Select(x => x.Field<string>(MetaboliteNameColName)).ToList();
				a.Add("variables", Enumerable.Range(0, this.Rows.Count).Select(x => names[order[x]]).ToArray());
				a.Add("dummydata", this.Rows.Cast<DataRow>().Select((x, index) => new float[] { index }).ToArray());
				a.Add("correlationmatrix", Convert2JaggedArray(ReOrder(cr,order)));
				return Serialize(a);
			}
		}

		/// <summary>
		/// Copies entry (order[i], order[j]) to (i, j). For order [2,0,1], res[0,0] = M[2,2] and
		/// res[0,1] = M[2,0]. Each parallel task writes only its own row i.
		/// </summary>
		private float[,] ReOrder(float[,] DistanceMatrix, List<int> order) {
			var size = DistanceMatrix.GetLength(0);
			if (size != DistanceMatrix.GetLength(1)) {
				throw new ArgumentException("'data' has different dimensions");
			}
			var res = new float[size, size];

			Parallel.For(0, size, i => {
				for (int j = 0; j < size; j++) {
					res[i, j] = DistanceMatrix[order[i], order[j]];
				}
			});
			return res;
		}


		/// <summary>
		/// Replaces x and y in the working list with one tree holding both, so each call lowers the
		/// count by one.
		/// </summary>
		private void MergeList(List<NTree<int>> master, NTree<int> x, NTree<int> y) {
			master.Add(new NTree<int>(x, y));
			master.Remove(x);
			master.Remove(y);
		}


		/// <summary>
		/// Average-linkage clustering on 1 minus correlation: each round merges the pair of
		/// clusters whose cross-pair average is lowest, meaning the highest average correlation.
		/// With three items where only items 0 and 2 correlate at 0.9, clusters {0} and {2} merge
		/// first. The order returned is whatever Traverse yields from the final tree.
		/// </summary>
		private List<int> HierarchicalClustering(float[,] DistanceMatrix) {
			var size = DistanceMatrix.GetLength(0);
			if (size != DistanceMatrix.GetLength(1)) {
				throw new ArgumentException("'data' has different dimensions");
			}
			// inverting
			var copy = (float[,])DistanceMatrix.Clone();
			Parallel.For(0, size, i => {
				for (int j = 0; j < size; j++) {
					copy[i, j] = 1 - copy[i, j];
				}
			});

			var mastertree = Enumerable.Range(0, size).Select(x => new NTree<int>(x)).ToList();

			// Stops at two clusters and joins those two below, leaving a single tree.
			while (mastertree.Count > 2) {
				var item = getElements(copy, mastertree).OrderBy(x => x.Item1).First();
				MergeList(mastertree, item.Item2, item.Item3);
			}
			MergeList(mastertree, mastertree[0], mastertree[1]);

			return mastertree.Single().Traverse().ToList();
		}




		/// <summary>
		/// Scores every ordered pair of distinct clusters by the mean of all data[i,j] between
		/// their members, so each unordered pair appears twice with the same score.
		/// </summary>
		private IEnumerable<Tuple<float, NTree<int>, NTree<int>>> getElements(float[,] data, IEnumerable<NTree<int>> x) {
			foreach (var cluster1 in x) {
				foreach (var cluster2 in x) {
					if (cluster1 != cluster2) {
						yield return new Tuple<float, NTree<int>, NTree<int>>(getElements(data, cluster1.Traverse(), cluster2.Traverse()).Average(), cluster1, cluster2);
					}
				}
			}
		}

		private IEnumerable<float> getElements(float[,] data, IEnumerable<int> cluster1, IEnumerable<int> cluster2) {
			foreach (var i in cluster1) {
				foreach (var j in cluster2) {
					yield return data[i, j];
				}
			}
		}



		/// <summary>
		/// A two-dimensional float array is stored row-major, so row i starts at byte i*size*4. For
		/// size 3, row 1 is the 12 bytes starting at byte 12.
		/// </summary>
		private float[][] Convert2JaggedArray(float[,] data) {
			if (data.GetLength(0) != data.GetLength(1)) {
				throw new ArgumentException("'data' is not quadratic");
			}
			var size = data.GetLength(0);
			var jarray = new float[size][];
			for (int i = 0; i < size; i++) {
				jarray[i] = new float[size];
				Buffer.BlockCopy(data, (i * size) * sizeof(float), jarray[i], 0, size * sizeof(float));
			}
			return jarray;
		}
		#endregion
		#region Distribution
		/// <summary>
		/// Returns the dictionary's live key collection in ascending group order.
		/// </summary>
		public System.Collections.ICollection ReplicaGroupIDs {
			get {
				return this._ReplicaGroupColumns.Keys;
			}
		}

		/// <summary>
		/// Sample names as a datapoints on the horizontal axis
		/// </summary>
		public List<string> GetSamples(Guid g) {
			// Produces labels v1 to vN, where N is the number of replica group labels; g does not
			// affect the result. For three labels it returns v1, v2, v3.
			return Enumerable.Range(1, this.ReplicaGroupLabels.Count()).Select(x => "v" + x).ToList();
		}

		/// <summary>
		/// Order causion: First the subspace replica group
		/// Then different iterations
		/// </summary>
		public float[][] GetBoxPlotData(Guid g, ShowingValuesRelativeToEnum ShowingValuesRelativeTo, int ShowingValuesRelativeToReplicaGroup) {
			// Slot i holds the values of replica group i+1, so groups are expected to be numbered
			// 1 to N. With N = 2, data[0] is group 1 and data[1] is group 2; observations from any
			// other group are left out.
			IEnumerable<MetaboliteObservationValue> values = GetNormalisedMetaboliteValues(g, ShowingValuesRelativeTo, ShowingValuesRelativeToReplicaGroup);
			var data = new float[this.ReplicaGroupLabels.Count()][];
			for (int i = 0; i < this.ReplicaGroupLabels.Count(); i++) {
				data[i] = values.Where(x => ChromatogramReplicaGroupMapping[x.ChromatogramId] == i + 1).Select(x => Convert.ToSingle(x.value)).ToArray();
			}
			return data;
		}

		/// <summary>
		/// Javascript objects are arrays
		/// </summary>
		public List<string> GetObservationPoints() {
			// One "rg" entry per replica group label, matching the outer length of GetBoxPlotData.
			var result = new List<string>(this.ReplicaGroupLabels.Count());
			result.AddRange(Enumerable.Repeat<string>("rg", this.ReplicaGroupLabels.Count()));
			return result;
		}

		/// <summary>
		/// Replica Group Names
		/// </summary>
		public List<string> GetVars() {
			return this.ReplicaGroupLabels.OrderBy(x => x.Key).Select(x => x.Value).ToList();
		}


		/// <summary>
		/// Reads the table's stored mode, not a parameter; ReplicaGroup mode with group 2 gives "X
		/// profile relative to rg2". The default label's position in the switch does not matter,
		/// because cases match by value.
		/// </summary>
		public string GetName(string metaboliteName) {
			var namebuilder = new StringBuilder();
			namebuilder.AppendFormat("{0} profile", metaboliteName);
			switch (ShowingValuesRelativeTo) {
				case ShowingValuesRelativeToEnum.Average:
					namebuilder.Append(" relative to average");                    break;
				case ShowingValuesRelativeToEnum.Median:
					namebuilder.Append(" relative to median");                    break;
				case ShowingValuesRelativeToEnum.ReplicaGroup:
					namebuilder.AppendFormat(" relative to rg{0}", ShowingValuesRelativeToReplicaGroup);
					break;
				default:
					throw new ArgumentOutOfRangeException("ShowingValuesRelativeTo");
				case ShowingValuesRelativeToEnum.None:
					break;
			}
			return namebuilder.ToString();
		}

	
		/// <summary>
		/// Data-structure for a boxplot
		/// </summary>
		public string jsonBoxPlotDataRow(DataRow Row,  ShowingValuesRelativeToEnum ShowingValuesRelativeTo, int ShowingValuesRelativeToReplicaGroup) {
			var box = new Dictionary<string, object>(5);
			var g = Row.Field<Guid>(MetaboliteIdColName);
			box.Add("name", GetName(Row.Field<string>(MetaboliteNameColName)));

			box.Add("observationpoints", GetObservationPoints());
			box.Add("samples", GetSamples(g));
			box.Add("data", GetBoxPlotData(g, ShowingValuesRelativeTo, ShowingValuesRelativeToReplicaGroup));
			box.Add("vars", GetVars());

			return Serialize(box);
		}

		/// <summary>
		/// Structure for a boxplot is quadriemsional:
		///		obervation points
		///		dataset (particular for each metabolite)
		///		sample points
		///			some time-series do not have observations from sample-points
		///		protocol steps
		///		
		///	Variables on which the tests are run (sample points) are named via 'vars' array. Each variable corresponds to one category at the x-axis.
		///
		/// The observation points have same cardinality as outter dimension of 'data' (number of samples in a time-series)
		/// Samplepoints has same cardinality as inner dimension of 'data'
		/// </summary>
		public string jsonBoxPlotData(ShowingValuesRelativeToEnum ShowingValuesRelativeTo, int ShowingValuesRelativeToReplicaGroup) {
			// Builds the same five entries as jsonBoxPlotDataRow for each row, keyed by the
			// metabolite Guid as text. Here the title uses the mode passed in.
			var boxplots = new Dictionary<string, Dictionary<string, object>>();
			var namebuilder = new StringBuilder();
			for (int i = 0; i < this.Rows.Count; i++) {
				var box = new Dictionary<string, object>(5);
				var g = this.Rows[i].Field<Guid>(MetaboliteIdColName);
				namebuilder.Clear();
				namebuilder.AppendFormat("{0} profile", this.Rows[i].Field<string>(MetaboliteNameColName));
				switch (ShowingValuesRelativeTo) {
					case ShowingValuesRelativeToEnum.Average:
						namebuilder.Append(" relative to average");
						break;
					case ShowingValuesRelativeToEnum.Median:
						namebuilder.Append(" relative to median");
						break;
					case ShowingValuesRelativeToEnum.ReplicaGroup:
						namebuilder.AppendFormat(" relative to rg{0}", ShowingValuesRelativeToReplicaGroup);
						break;
					default:
						throw new ArgumentOutOfRangeException("ShowingValuesRelativeTo");
					case ShowingValuesRelativeToEnum.None:
						break;
				}
				box.Add("name", namebuilder.ToString());
				var observationpoints = new List<string>(this.ReplicaGroupLabels.Count());
				observationpoints.AddRange(Enumerable.Repeat<string>("rg", this.ReplicaGroupLabels.Count()));
				box.Add("observationpoints", observationpoints);
				box.Add("samples", GetSamples(g));
				box.Add("data", GetBoxPlotData(g, ShowingValuesRelativeTo, ShowingValuesRelativeToReplicaGroup));
				box.Add("vars", this.ReplicaGroupLabels.OrderBy(x => x.Key).Select(x => x.Value).ToArray());
				boxplots.Add(g.ToString(), box);
			}
			return Serialize(boxplots);
		}

		/// <summary>
		/// Unnormalised values are labelled as intensity, and all relative modes as fold change.
		/// </summary>
		public List<string> BoxPlotAxisDescription(ShowingValuesRelativeToEnum ShowingValuesRelativeTo) {
			switch (ShowingValuesRelativeTo) {
				case ShowingValuesRelativeToEnum.None:
					return new[] { "relative intensity" }.ToList();
				case ShowingValuesRelativeToEnum.Average:
				case ShowingValuesRelativeToEnum.Median:
				case ShowingValuesRelativeToEnum.ReplicaGroup:
					return new[] { "relative logarithmic fold change" }.ToList();
				default:
					throw new ArgumentOutOfRangeException("ShowingValuesRelativeTo", ShowingValuesRelativeTo, "not implemented" );
			}
		}

		public string jsonBoxplotAxisDescription(ShowingValuesRelativeToEnum ShowingValuesRelativeTo) { return Serialize(BoxPlotAxisDescription(ShowingValuesRelativeTo)); }
		#endregion
		#region GetVectors
		/// <summary>
		/// One value per row in row order, with null cells as NaN.
		/// </summary>
		private IEnumerable<float> getReplicaGroupProfileVector(DataColumn dc) {
			for (int i = 0; i < Rows.Count; i++) {
				if (Rows[i].IsNull(dc)) {
					yield return float.NaN;
				}
				else {
					yield return Rows[i].Field<float>(dc);
				}
			}
		}

		private IEnumerable<float> getReplicaGroupProfileVector(int index) {
			var pos = 0;
			// The counter skips the first index entries of the sorted dictionary. With keys
			// {1,3,7}, index 1 selects the column of group 3. An index past the end makes First
			// throw.
			return getReplicaGroupProfileVector(_ReplicaGroupColumns.SkipWhile(x => {
				return pos++ < index;
			}).First().Value);
		}

		/// <summary>
		/// One value per replica column in ascending group order, with null cells as NaN.
		/// </summary>
		private IEnumerable<float> getMetaboliteProfileVector(DataRow row) {
			foreach (var dc in this._ReplicaGroupColumns.Values) {
				if (row.IsNull(dc)) {
					yield return float.NaN;
				}
				else {
					yield return row.Field<float>(dc);
				}
			}
		}

		private IEnumerable<float> getMetaboliteProfileVector(int rowindex) {
			return getMetaboliteProfileVector(Rows[rowindex]); // IEnumerable seems to be deferred: since we manipulate the column data and call getVector always directly after, we do not have a problem here
		}
		#endregion
		#region Export Profiles
		/// <summary>
		/// Disposing the writer at the end also closes the output stream. Numbers are written with
		/// the invariant culture, and NaN cells are written as 0.
		/// </summary>
		public void ExportTabSeparated(System.IO.Stream output) {
			var labels = new List<string>();
			var idCol = this.MetaboliteIdColumn;
			using (var sw = new System.IO.StreamWriter(output)) {
				sw.Write("IDENTIFIER\t");
				sw.WriteLine(string.Join("\t", this._ReplicaGroupColumns.Keys.Select(x => GetReplicaGroupColumnName(x))));

				// One counter numbers both kinds of placeholder, so an unknown label and a later
				// duplicate get 1 and 2.
				var unmappable = 0;
				MetaboliteDescription met;
				for (int i = 0; i < Rows.Count; i++) {
					met = this.MetaboliteDescriptions.Single(x => x.Key == Rows[i].Field<Guid>(idCol)).Value;
					if (string.IsNullOrEmpty(met.MapMan)) {
						sw.Write("unknown MapMan " + ++unmappable + " '" + met.MetaboliteName + "'");
					}
					else {
						// check for duplicates
						var pos = labels.BinarySearch(met.MapMan);
						if (pos < 0) {
							labels.Insert(~pos, met.MapMan);
							sw.Write(met.MapMan);
						}
						else {
							sw.Write("duplicated MapMan " + ++unmappable + " '" + met.MetaboliteName + "'");
						}
					}
					sw.Write("\t");
					sw.WriteLine(string.Join("\t", getMetaboliteProfileVector(Rows[i]).Select(x => float.IsNaN(x) ? "0" : x.ToString(CultureInfo.InvariantCulture))));
				}
			}
		}
		#endregion
		#region Visualisation Range
		public float Min {
			get {
				var res = float.MaxValue;
				object sync = new Object();
				// Each worker keeps its own running minimum in the tuple, starting from
				// float.MaxValue and skipping NaN cells. The final delegate merges worker results,
				// re-checking under the lock so a lower value already stored is not overwritten.
				// With no rows the result stays float.MaxValue.
				Parallel.ForEach(
					Rows.Cast<DataRow>(),
					() => new Tuple<List<DataColumn>, float>(_ReplicaGroupColumns.Values.ToList(), float.MaxValue),
					(row, index_in_arr, state) => new Tuple<List<DataColumn>, float>(state.Item1, Math.Min(state.Item2, state.Item1.Select(col => row.Field<float>(col)).Where(x => !float.IsNaN(x)).Min()))
				, intermediateResult => {
					if(res>intermediateResult.Item2){
						lock (sync) {if(res>intermediateResult.Item2){res = intermediateResult.Item2;}}
					}
				});
				return res;
			}
		}

		public float Max {
			get {
				var res = float.MinValue;
				object sync = new Object();

				// Mirrors Min, with float.MinValue as the starting value and Math.Max as the
				// merge.
				Parallel.ForEach(
					Rows.Cast<DataRow>(),
					() => new Tuple<List<DataColumn>, float>(_ReplicaGroupColumns.Values.ToList(), float.MinValue),
					(row, index_in_arr, state) => new Tuple<List<DataColumn>, float>(state.Item1, Math.Max(state.Item2, state.Item1.Select(col => row.Field<float>(col)).Where(x => !float.IsNaN(x)).Max()))
				, intermediateResult => {
					if (res < intermediateResult.Item2) {
						lock (sync) { if (res < intermediateResult.Item2) { res = intermediateResult.Item2; } }
					}
				});
				return res;
			}
		}

		/// <summary>
		/// Unnormalised data uses its real range. Any relative mode uses a range symmetric around
		/// zero: Min -1.5 and Max 3 give (-3, 3).
		/// </summary>
		public Tuple<float, float> Scale(ShowingValuesRelativeToEnum ShowingValuesRelativeTo) {
			if (ShowingValuesRelativeTo == ShowingValuesRelativeToEnum.None)
				return new Tuple<float, float>(Min, Max);
			var cutoff = Math.Max(Math.Abs(Min), Math.Abs(Max));
			return new Tuple<float, float>(-cutoff, cutoff);
		}

		/// <summary>
		/// Uses a two-colour scale for raw values and a three-colour scale with white at the centre
		/// for relative values. A bound outside the decimal range, such as float.MaxValue from an
		/// empty table, makes Convert.ToDecimal throw OverflowException. The mapper then falls back
		/// to the full decimal range.
		/// </summary>
		public IColorMapper GetColorMapper(ShowingValuesRelativeToEnum ShowingValuesRelativeTo) {
			var interval = this.Scale(ShowingValuesRelativeTo);
			IColorMapper mapper;
			if (ShowingValuesRelativeTo == ShowingValuesRelativeToEnum.None) {
				try {
					mapper = new ColorMapper(Convert.ToDecimal(interval.Item1), Convert.ToDecimal(interval.Item2), Color.Blue, Color.Red); // due to rounding errors, we can get overflow exceptions here
				}catch(OverflowException){
					mapper = new ColorMapper(decimal.MinValue, decimal.MaxValue, Color.Blue, Color.Red); // due to rounding errors, we can get overflow exceptions here
				}catch(Exception){
					throw;
				}
			}
			else {
				try {
					mapper = new ColorMapper3(Convert.ToDecimal(interval.Item1), Convert.ToDecimal(interval.Item2), Color.Blue, Color.White, Color.Red);  // due to rounding errors, we can get overflow exceptions here
				}catch(OverflowException){
					mapper = new ColorMapper3(decimal.MinValue, decimal.MaxValue, Color.Blue, Color.White, Color.Red); // due to rounding errors, we can get overflow exceptions here
				}catch(Exception){
					throw;
				}
			}
			return mapper;
		}
		#endregion
		#endregion
	}
}
