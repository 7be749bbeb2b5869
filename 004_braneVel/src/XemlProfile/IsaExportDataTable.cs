/*
 * Builds an export table for one experiment with one row per described metabolite, several
 * descriptive string columns, a Guid key column, and one float column per chromatogram holding
 * that metabolite's raw values. The base class reads the query results and calls Setup once to
 * create the columns and rows, then calls DoDataVisualisation to fill the chromatogram cells.
 * _ChromatogramColumns links each chromatogram id to its column so the fill step can find cells by
 * id. Setup is the only place that map is filled, so it must run before the fill step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using gmdTools;

namespace braneVel.XemlProfile
{
    public class IsaExportDataTable : XemlProfileDataTable
    {
        /// <summary>
        /// Column names follow the export's own headers, so the ChEBI value goes into a column
        /// named identifier and the metabolite name into description.
        /// </summary>
        private const string ChebiColName = "identifier";
        private const string FormulaColName = "chemical_formula";
        private const string DescriptionColName = "description";
        private const string InChIColName = "comment[InChI]";
        private const string GmdIdColName = "comment[GMD Id]";
        /// <summary>
        /// Contains chromatogram id column mappings. needed during datavisualistion
        /// </summary>
        private SortedDictionary<Guid, DataColumn> _ChromatogramColumns;
        /// <summary>
        /// The map is created here, after the base constructor has run, and stays empty until Setup
        /// adds one entry per chromatogram.
        /// </summary>
        public IsaExportDataTable(Guid XemlId) : base(XemlId) { _ChromatogramColumns = new SortedDictionary<Guid, DataColumn>(); }
        /// <summary>
        /// Chains to the plain constructor first so the column map exists, then starts the query
        /// using the connection string and id carried in state; the returned handle is passed out
        /// for the caller to wait on or end.
        /// </summary>
        public IsaExportDataTable(out IAsyncResult asynctask, object sender, AsyncCallback callback, MapManProfileServiceAsyncState state): this(state.XemlId)
        {
            asynctask = GetXemlExperimentHeatMapDataAsync(sender, EventArgs.Empty, callback, state);
        } 

        /// <summary>
        /// Each accessor looks its column up by name and yields null until Setup has created that
        /// column.
        /// </summary>
        public DataColumn ChEBIColumn { get { return Columns[ChebiColName]; } }
        public DataColumn FormulaColumn { get { return Columns[FormulaColName]; } }
        public DataColumn DescriptionColumn { get { return Columns[DescriptionColName]; } }
        public DataColumn InChIColumn { get { return Columns[InChIColName]; } }
        public DataColumn GmdIdColumn { get { return Columns[GmdIdColName]; } }

        protected override void Setup()
        {
            // Rows.Add below passes values by position, so the order of these four string columns
            // must match the order of its arguments.
            foreach (string name in new string[] { ChebiColName, FormulaColName, DescriptionColName, InChIColName })
            {
                Columns.Add(new DataColumn(name, typeof(string)));
            }
            // The Guid key column comes fifth, matching the last value in each Rows.Add call.
            Columns.Add(new DataColumn(GmdIdColName, typeof(Guid)));
            foreach (DataColumn item in Columns) { item.ExtendedProperties.Add("type", ColumnType.Header); }

            PrimaryKey = new DataColumn[] { GmdIdColumn };
            // Chromatogram ids come from the raw data rather than from ChromatogramNames, so a
            // chromatogram with no observation gets no column. Ids are ordered by replica group,
            // then by name, so with groups 1 and 2 every group-1 column comes before any group-2
            // column. Each id must appear in both lookup maps, or the indexer throws.
            foreach (Guid id in (from x in MetaboliteRawData orderby ChromatogramReplicaGroupMapping[x.ChromatogramId], ChromatogramNames[x.ChromatogramId] select x.ChromatogramId).Distinct())
            {
                // Chromatogram names become column names, so two chromatograms with the same name,
                // or one named like a header column, make Add throw.
                DataColumn col = Columns.Add(ChromatogramNames[id], typeof(float));
                col.ExtendedProperties.Add("type", ColumnType.Data);
                col.AllowDBNull = true;
                _ChromatogramColumns.Add(id, col);
            }
            // Only metabolites in MetaboliteDescriptions get a row; Load has already dropped the
            // excluded ones, whose observations stay in the raw data but never appear in this
            // table.
            foreach (var item in MetaboliteDescriptions)
            {
                Rows.Add(item.Value.ChEBI, item.Value.MetaboliteFormula, item.Value.MetaboliteName, item.Value.InChI,item.Key);
            }
        }

        /// <summary>
        /// Fills the chromatogram columns of every row with the raw values of its metabolite
        /// </summary>
        protected override void DoDataVisualisation(ShowingValuesRelativeToEnum ShowingValuesRelativeTo, int ShowingValuesRelativeToReplicaGroup)
        {
            object sync = new object();
            Parallel.ForEach(Rows.Cast<DataRow>(), new Action<DataRow>((currentrow) => {
                    Guid MetaboliteId = currentrow.Field<Guid>(GmdIdColumn);
                    // The full raw list is scanned for each row outside the lock, so these scans
                    // run in parallel; reading MetaboliteRawData blocks until the base class has
                    // stored the data.
                    List<MetaboliteObservationValue> rawdata = (from x in MetaboliteRawData where x.MetaboliteId == MetaboliteId select x).ToList();

                    // BeginEdit, the cell writes and EndEdit are serialised across the parallel row
                    // workers, since the table is not safe for concurrent writes.
                    lock (sync)
                    {
                        currentrow.BeginEdit();
                    }


                    MetaboliteObservationValue observation = null;
                    lock (sync)
                    {
                        // These rewrite the InChI and ChEBI cells already set by Setup, and leave
                        // a cell untouched when the description holds an empty string.
                        if(!string.IsNullOrEmpty(MetaboliteDescriptions[MetaboliteId].InChI))
                        {
                            currentrow[InChIColumn]=MetaboliteDescriptions[MetaboliteId].InChI;
                        }
                        if (!string.IsNullOrEmpty(MetaboliteDescriptions[MetaboliteId].ChEBI))
                        {
                            currentrow[ChEBIColumn] = MetaboliteDescriptions[MetaboliteId].ChEBI;
                        }


                        foreach (var column in _ChromatogramColumns)
                        {
                            // SingleOrDefault throws if the raw data hold two observations for the
                            // same metabolite and chromatogram. A missing observation becomes NaN
                            // rather than DBNull, so every data cell ends up holding a number.
                            observation = rawdata.SingleOrDefault(x => (x.ChromatogramId == column.Key));
                            if (observation != null)
                            {
                                // The double value is narrowed to float by the column's type when
                                // it is stored.
                                currentrow[column.Value] = observation.value;
                            }
                            else { currentrow[column.Value] = float.NaN; }
                        }
                    }


                    lock (sync)
                    {
                        currentrow.EndEdit();
                    }
                }
                     )
             );
            // Marks every filled row as unchanged, so the table reports no pending edits after the
            // fill.
            AcceptChanges();
        }


    }
}
