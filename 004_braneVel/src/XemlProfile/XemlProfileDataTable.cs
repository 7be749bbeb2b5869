/*
 * Abstract DataTable base that loads one experiment's metabolite profile from SQL Server and
 * leaves subclasses to shape it into columns and fill the cells. A single batch command returns
 * seven result sets, which Load reads in a fixed order into lookup maps; Setup then builds the
 * columns on the first load, and DoDataVisualisation fills them. Loading runs either synchronously
 * through GetXemlExperimentHeatMapData or in two steps, GetXemlExperimentHeatMapDataAsync followed
 * by GetXemlExperimentHeatMapDataCallback, with MapManProfileServiceAsyncState carrying the
 * command between them. A ManualResetEvent makes readers of MetaboliteRawData wait until Load has
 * stored it. Columns are tagged Header, Data or Stats through an extended property named type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.Serialization;
using gmdTools;
using System.Threading;
namespace braneVel.XemlProfile
{
    [global::System.Runtime.Serialization.DataContractAttribute()]
    public abstract class XemlProfileDataTable : DataTable, IDisposable
    {
        protected const string MetaboliteIdColName = "metaboliteId";
        protected const string MetaboliteNameColName = "metabolite";
        /// <summary>
        /// name of the class-column
        /// </summary>
        protected const string MetaboliteClassColumnName = "class";
        /// <summary>
        /// Stored under the key type in each column's ExtendedProperties; isDataColumn and
        /// isStatColumn read it back.
        /// </summary>
        internal enum ColumnType : byte { Header, Data, Stats }
        
        private List<MetaboliteObservationValue> _MetaboliteRawData;
        
        /// <summary>
        /// Filled from the last result set in Load, mapping each replica group id to its label;
        /// null until then.
        /// </summary>
        public Dictionary<short, string> ReplicaGroupLabels;

        /// <summary>
        /// virtual method to do datavisualisation afater the rawdata is loaded
        /// Very subclass might implement it's own flavour
        /// </summary>
        protected abstract void DoDataVisualisation(ShowingValuesRelativeToEnum ShowingValuesRelativeTo, int ShowingValuesRelativeToReplicaGroup);

        public DataColumn MetaboliteIdColumn { get { return Columns[MetaboliteIdColName]; } }
        public DataColumn MetaboliteNameColumn { get { return Columns[MetaboliteNameColName]; } }
        public DataColumn MetaboliteClassColumn { get { return Columns[MetaboliteClassColumnName]; } }

        private bool isColumnOfType(DataColumn col, ColumnType columntype)
        {
            // Checking the key and the boxed type first lets untagged columns, or columns tagged
            // with some other kind of value, return false instead of throwing on the cast.
            return col.ExtendedProperties.ContainsKey("type") && col.ExtendedProperties["type"] is ColumnType && (ColumnType)col.ExtendedProperties["type"] == columntype;
        }

        public bool isDataColumn(DataColumn col) { return isColumnOfType(col, ColumnType.Data); }
        /// <summary>
        /// Columns[index] throws for an index outside the column range.
        /// </summary>
        public bool isDataColumn(int index) { return isDataColumn(Columns[index]); }

        public bool isStatColumn(DataColumn col) { return isColumnOfType(col, ColumnType.Stats); }
        public bool isStatColumn(int index) { return isStatColumn(Columns[index]); }
        public Guid XemlId { get; private set; }

        /// <summary>
        /// raw data "time"-profiles 
        /// </summary>
        protected List<MetaboliteObservationValue> MetaboliteRawData { get 
        {
            // Blocks the calling thread until the setter has run, so readers that start before the
            // query finishes wait for Load. If loading stops before the setter runs, they keep
            // waiting. Nothing here resets the event, so later reads return at once.
            DataLoaded.WaitOne();
            return _MetaboliteRawData; 
        } 
          set 
        { 
            _MetaboliteRawData = value;
            // Setting the list, even to null, releases every waiting reader.
            DataLoaded.Set();
        } }

        /// <summary>
        /// These maps are set by Load and are null before the first load.
        /// </summary>
        protected SortedDictionary<Guid, MetaboliteDescription> MetaboliteDescriptions { get; set; }
        public SortedDictionary<Guid, string> ChromatogramNames { get; set; }
        public SortedDictionary<Guid, short> ChromatogramReplicaGroupMapping { get; set; }
        private ManualResetEvent DataLoaded = new ManualResetEvent(false);

        /// <summary>
        /// Gives the table the name result and a fixed namespace; LoadExperimentName replaces the
        /// name with the experiment's name when that result set has a row.
        /// </summary>
        private XemlProfileDataTable() : base("result", "http://metabolome.example/HeatMap") { }
        
        /// <summary>
        /// constructor used by subclasses
        /// </summary>
        public XemlProfileDataTable(Guid XemlId) : this()
        {
            this.XemlId = XemlId;
        }
      
        /// <summary>
        /// constructor to prepare the table for asynchronous loading
        /// </summary>
        public XemlProfileDataTable(out IAsyncResult asynctask,object sender, AsyncCallback callback,Guid XemlId,MapManProfileServiceAsyncState state) : this(XemlId)
        {
            asynctask = GetXemlExperimentHeatMapDataAsync(sender, EventArgs.Empty, callback, state);
        }
        #region asynchronous loading methods

        /// <summary>
        /// synchronoisation callback
        /// </summary>
        public void GetXemlExperimentHeatMapDataCallback(IAsyncResult result)
        {
            // The state must be the MapManProfileServiceAsyncState given to BeginExecuteReader,
            // since it carries the command to end.
            MapManProfileServiceAsyncState state = result.AsyncState as MapManProfileServiceAsyncState;

            using (SqlCommand cmd = state.cmd)
            {

                using (SqlDataReader reader = cmd.EndExecuteReader(result))
                {
                    Load(reader);
                    if (Rows.Count > 0) { DoDataVisualisation(ShowingValuesRelativeToEnum.None, 0); }
                }
            }
        }
        /// <summary>
        /// Closes the pending command's connection and disposes the command, then throws
        /// TimeoutException from finally every time, which also replaces any exception raised while
        /// closing.
        /// </summary>
        public void GetXemlExperimentHeatMapDataTimeout(IAsyncResult result)
        {
            try
            {
                MapManProfileServiceAsyncState state = (MapManProfileServiceAsyncState)result.AsyncState;
                using (SqlCommand cmd = state.cmd)
                {

                    cmd.Connection.Close();
                }
            }
            finally
            {
                throw new TimeoutException("timeout");
            }
        }
        #endregion
        #region data specific load methods


        /// <summary>
        /// Reads columns by position: 0 id, 1 name, 2 formula, 3 class, 4 InChI, 5 ChEBI, 6 KEGG, 7
        /// MapMan. A database null becomes null for name and formula, na for class and an empty
        /// string for the rest, which is why later code tests with IsNullOrEmpty. Excluded ids are
        /// skipped through a linear list search, and a repeated id makes Add throw.
        /// </summary>
        private SortedDictionary<Guid, MetaboliteDescription> LoadMetaboliteDescription(SqlDataReader reader,List<Guid> MetaboliteExclusion)
        {
            SortedDictionary<Guid, MetaboliteDescription> GmdMetabolites = new SortedDictionary<Guid, MetaboliteDescription>();
            while (reader.Read())
            {
                Guid MetaboliteId = reader.GetGuid(0);
                if (!MetaboliteExclusion.Contains(MetaboliteId))
                {
                    GmdMetabolites.Add(MetaboliteId, new MetaboliteDescription
                    {
                        MetaboliteName = reader.IsDBNull(1) ? null : reader.GetString(1),
                        MetaboliteFormula = reader.IsDBNull(2) ? null : reader.GetString(2),
                        MetaboliteClass = reader.IsDBNull(3) ? "na" : reader.GetString(3),
                        InChI = reader.IsDBNull(4) ? string.Empty : reader.GetString(4),
                        ChEBI = reader.IsDBNull(5) ? string.Empty : reader.GetString(5),
                        KEGG = reader.IsDBNull(6) ? string.Empty : reader.GetString(6),
                        MapMan = reader.IsDBNull(7) ? string.Empty : reader.GetString(7)
                    });
                }
            }
            return GmdMetabolites;

        }
        /// <summary>
        /// Column 0 is the chromatogram id and column 1 its name; a repeated id makes Add throw.
        /// </summary>
        private SortedDictionary<Guid, string> LoadChromatogramNames(SqlDataReader reader)
        {
            SortedDictionary<Guid, string> ChromatogramNames = new SortedDictionary<Guid, string>();
            while (reader.Read())
            {
                ChromatogramNames.Add(reader.GetGuid(0), reader.GetString(1));
            }
            return ChromatogramNames;

        }
        /// <summary>
        /// Yields lazily from the live reader, so it must be fully enumerated before NextResult
        /// moves the reader on; Load calls ToList on it, and on LoadExcludedMetabolites, for that
        /// reason.
        /// </summary>
        private IEnumerable<MetaboliteObservationValue> LoadMetaboliteRawData(IDataReader reader)
        {
            while (reader.Read())
            {
                yield return new MetaboliteObservationValue(reader.GetGuid(0), reader.GetGuid(1), reader.GetDouble(2));
            }
        }
        /// <summary>
        /// Only the first row is read; with no row the table keeps its previous name.
        /// </summary>
        private void LoadExperimentName(SqlDataReader reader)
        {
            if (reader.Read())
            {
                this.TableName = reader.GetString(0);
            }
        }

        private IEnumerable<Guid> LoadExcludedMetabolites(IDataReader reader)
        {
            while (reader.Read())
            {
                yield return reader.GetGuid(0);
            }
        }


        /// <summary>
        /// The order of reads must match the order of statements in GetSqlCommand, and each
        /// NextResult moves on to the next statement's rows. Exclusions are read before
        /// descriptions so they can filter them, while the raw data keep every metabolite. Setup
        /// runs only while the table has no columns, so a repeated Load refreshes the maps without
        /// adding columns or rows again. AcceptChanges then marks the rows added by Setup as
        /// unchanged.
        /// </summary>
        private void Load(SqlDataReader reader)
        {
            ChromatogramReplicaGroupMapping = LoadChromatogramReplicaGroupMapping(reader);
            reader.NextResult();
            // Assigning through the property sets DataLoaded, which releases any thread waiting on
            // MetaboliteRawData.
            this.MetaboliteRawData = LoadMetaboliteRawData(reader).ToList();
            reader.NextResult();
            List<Guid> MetaboliteExclusion = LoadExcludedMetabolites(reader).ToList();
            reader.NextResult();
            this.MetaboliteDescriptions = LoadMetaboliteDescription(reader, MetaboliteExclusion);
            reader.NextResult();
            this.ChromatogramNames = LoadChromatogramNames(reader);
            reader.NextResult();
            LoadExperimentName(reader);
            reader.NextResult();
            ReplicaGroupLabels = LoadReplicaGroupLabels(reader);
            if (this.Columns.Count == 0)
            {
                Setup();
                this.AcceptChanges();
            }
        }

        /// <summary>
        /// Column 1 must be a smallint for GetInt16 to succeed; a chromatogram listed twice makes
        /// Add throw.
        /// </summary>
        private SortedDictionary<Guid, short> LoadChromatogramReplicaGroupMapping(SqlDataReader reader)
        {
            SortedDictionary<Guid, short> mapping = new SortedDictionary<Guid, short>();
            while (reader.Read())
            {
                mapping.Add(reader.GetGuid(0), reader.GetInt16(1));
            }
            return mapping;
        }

        /// <summary>
        /// Maps each replica group id, read as a smallint, to its label; a repeated id makes Add
        /// throw.
        /// </summary>
        private Dictionary<short, string> LoadReplicaGroupLabels(SqlDataReader reader)
        {
            Dictionary<short, string> labels = new Dictionary<short, string>();
            while (reader.Read())
            {
                labels.Add(reader.GetInt16(0), reader.GetString(1));
            }
            return labels;
        }

        #endregion
        #region WCF Serivce Methods of Load and LoadAsync

        private static SqlCommand GetSqlCommand(Guid XemlId)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.CommandText=@"
--declare @XemlId uniqueidentifier; set @XemlId = '10b38aaf-b977-4950-85b8-f4775f66658d'

--Chromatogram to ReplicaGroup Mapping
SELECT        c.id AS ChromatogramId, g.Id AS ReplicaGroupId
FROM            GC_Chromatogram AS c INNER JOIN
                         xeml.[Document] AS d INNER JOIN
                         xeml.SampleMapping AS m ON d.Id = m.FK_Document ON c.name = m.Value INNER JOIN
                         xeml.ReplicaGroupMapping AS r ON m.FK_Document = r.FK_Document AND m.FK_Story = r.FK_Story AND m.FK_Sample = r.FK_Sample INNER JOIN
                         xeml.ReplicaGroup AS g ON r.FK_Document = g.FK_Document AND r.FK_HashCode = g.HashCode
WHERE        (m.SubKey = 'chromatogram') AND (d.XemlId = @XemlId)
ORDER BY ChromatogramId;

--metabolite raw profile
exec [profile].[GetXemlMetaboliteProfile] @XemlId, 1, 1;

--MetaboliteExclusion
SELECT x.FK_Metabolite FROM xeml.[Document] d
	INNER JOIN profile.MetaboliteExclusion x ON d.Id = x.FK_XemlDocumentId WHERE d.XemlId = @XemlId;

--MetaboliteDescriptions
with
chromatogram as(
	SELECT DISTINCT c.id as id
		FROM            GC_Chromatogram AS c INNER JOIN
							 xeml.[Document] AS d INNER JOIN
							 xeml.SampleMapping AS s ON d.Id = s.FK_Document ON c.name = s.Value
		WHERE        (s.SubKey = 'chromatogram') AND (d.XemlId = @XemlId)
),
TagList as (
	SELECT DISTINCT FK_TagList as id
		FROM            tf.IntensityValue i
			INNER JOIN chromatogram c on i.FK_chromatogram = c.id
)
SELECT DISTINCT m.id, m.name, m.formula, m.class, m.InChI, dbo.GetChEbiId(m.id) AS ChEBI, dbo.GetKeggId(m.id) AS KEGG, dbo.GetMapManId(m.id) AS MapMan
    FROM  TagList t
	    INNER JOIN tf.MSTAnnotation a on t.id = a.FK_TagList
	    INNER JOIN FavouredAnalyteMetaboliteMapping f ON f.Analyte = a.FK_Analyte
	    INNER JOIN Metabolite AS m ON f.Metabolite = m.id
    WHERE        (a.[Is Quantitative Cluster] = 1) AND (a.[analyte quality] = 1);

--ChromatogramNames
SELECT        c.id AS ChromatogramId, c.name AS ChromatogramName
FROM            GC_Chromatogram AS c INNER JOIN
                         xeml.[Document] AS d INNER JOIN
                         xeml.SampleMapping AS m ON d.Id = m.FK_Document ON c.name = m.Value
WHERE        (m.SubKey = 'chromatogram') AND (d.XemlId = @XemlId)
ORDER BY c.id;

--LoadExperimentName
SELECT Name FROM xeml.[Document] WHERE XemlId = @XemlId;

--ReplicaGroupLabels
SELECT g.Id AS ReplicaGroupId, g.Label as ReplicaGroupLabel
FROM                     xeml.[Document] AS d INNER JOIN
                         xeml.ReplicaGroup AS g ON d.Id = g.FK_Document
WHERE (d.XemlId = @XemlId)
GROUP BY g.Id, g.Label;
";
            cmd.CommandType = CommandType.Text;

            cmd.Parameters.AddWithValue("@XemlId", XemlId);
            return cmd;
        }
        /// <summary>
        /// Runs the batch on a new connection under read-uncommitted isolation, loads every result
        /// set, then calls DoDataVisualisation unconditionally. The reader closes the connection
        /// when it is disposed, finally closes it again on every path, and any error is passed on
        /// to the caller.
        /// </summary>
        public void GetXemlExperimentHeatMapData(string connectionstring)
        {
            using (SqlCommand cmd = GetSqlCommand(XemlId))
            {
                using (cmd.Connection = new SqlConnection(connectionstring))
                {
                    try
                    {
                        cmd.Connection.Open();
                        cmd.Transaction = cmd.Connection.BeginTransaction(IsolationLevel.ReadUncommitted);
                        using (SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                        {
                            Load(reader);
                        }
                        DoDataVisualisation(ShowingValuesRelativeToEnum.None, 0);

                    }
                    catch (Exception)
                    {

                        throw;
                    }
                    finally
                    {
                        cmd.Connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Opens the connection and starts the batch without waiting for it. The state must be a
        /// MapManProfileServiceAsyncState holding the connection string, and it receives the
        /// command so the callback and the timeout handler can reach it. The caller's callback must
        /// end the reader, as GetXemlExperimentHeatMapDataCallback does.
        /// </summary>
        public IAsyncResult GetXemlExperimentHeatMapDataAsync(object sender, EventArgs e, AsyncCallback callback, object state)
        {
            MapManProfileServiceAsyncState asyncstate = state as MapManProfileServiceAsyncState;
            asyncstate.cmd = GetSqlCommand(XemlId);

            asyncstate.cmd.CommandTimeout = 120;

            asyncstate.cmd.Connection = new SqlConnection(asyncstate.AsyncGmdConnectionString);

            try
            {
                asyncstate.cmd.Connection.Open();
                asyncstate.cmd.Transaction = asyncstate.cmd.Connection.BeginTransaction(IsolationLevel.ReadUncommitted);
                // With CloseConnection, the connection closes when the callback disposes the
                // reader.
                return asyncstate.cmd.BeginExecuteReader(callback, asyncstate, CommandBehavior.CloseConnection);
            }
            catch (Exception)
            {
                // If opening or starting fails, an open connection is closed, disposed and
                // detached before the exception goes on to the caller.
                if (asyncstate.cmd.Connection.State == ConnectionState.Open)
                {
                    asyncstate.cmd.Connection.Close();
                    asyncstate.cmd.Connection.Dispose();
                    asyncstate.cmd.Connection = null;
                    
                }
                throw;
            }
        }
        #endregion
        #region helper methods
        public string GetReplicaGroupColumnName(int rg)
        {
            // Convert.ToInt16 throws OverflowException for values outside the short range.
            return GetReplicaGroupColumnName(Convert.ToInt16(rg));
        }
        public string GetReplicaGroupColumnName(short rg)
        {
            // Example: group 3 labelled control gives rg3 control; an id missing from
            // ReplicaGroupLabels throws KeyNotFoundException.
            return "rg" + rg + " " + ReplicaGroupLabels[rg];
        }
        public short GetReplicaGroupID(string label)
        {
            // Returns the first group with exactly that label; First throws
            // InvalidOperationException when no label matches.
            return ReplicaGroupLabels.Where(x => x.Value == label).First().Key;
        }
        #endregion


        public IEnumerable<string> KeggIds
        {
            get
            {
                // Each non-empty KEGG id gets the cpd: prefix, so C00031 becomes cpd:C00031, and
                // duplicates are removed; it reads MetaboliteDescriptions, so it needs a completed
                // load.
                return (from y in MetaboliteDescriptions where !string.IsNullOrEmpty(y.Value.KEGG) select "cpd:" + y.Value.KEGG).Distinct();
            }
        }
        /// <summary>
        /// Default layout with name, id and class as Header columns, keyed on the metabolite id. A
        /// subclass that overrides this without calling base does not get these columns, and the
        /// accessors above then return null.
        /// </summary>
        protected virtual void Setup()
        {
            Columns.Add(new DataColumn(MetaboliteNameColName, typeof(string)));
            Columns[MetaboliteNameColName].ExtendedProperties.Add("type", ColumnType.Header);

            Columns.Add(new DataColumn(MetaboliteIdColName, typeof(Guid)));
            MetaboliteIdColumn.ExtendedProperties.Add("type", ColumnType.Header);

            Columns.Add(new DataColumn(MetaboliteClassColumnName, typeof(string)));
            Columns[MetaboliteClassColumnName].ExtendedProperties.Add("type", ColumnType.Header);
            PrimaryKey = new DataColumn[] { MetaboliteIdColumn };
        }

        public string GetCacheKey()
        {
            // Example: an experiment id gives XMP: followed by the Guid's default lowercase
            // hyphenated text, so tables for the same experiment share one key.
            return GetCacheKey(XemlId);
        }
        public static string GetCacheKey(Guid id)
        {
            return "XMP:" + id.ToString();
        }
    }
    /// <summary>
    /// Carries the command, the connection string and the experiment id from the start of an
    /// asynchronous load to its callback or timeout handler.
    /// </summary>
    public class MapManProfileServiceAsyncState
    {
        public SqlCommand cmd;
        public string AsyncGmdConnectionString;
        public Guid XemlId;
    }
}
