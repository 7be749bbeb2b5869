/*
 * Loads an MST table for one tag file, with one row per MST holding its tag and cluster fields,
 * two internal standard flags and per-chromatogram intensity columns found through _columnmapping.
 * Load runs a two-result command on one connection. It loads the first result into the table and
 * sets headers, the MST ID primary key and metadata. It then streams the second result into the
 * row cells in parallel. Annotate afterwards reads quantitative, quality-flagged MST annotations
 * over a separate connection and hands each matching row, its analyte id and the lookup tables to
 * the base annotation overload.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace braneVel.TagFileProfile
{
    public class Mst : Analyte
    {
        private const string MstIdColName = "MST ID";

        public Mst(System.Guid TagFileId, string AsyncAlmedorConnectionString) : base(typeof(Mst).Name, TagFileId, AsyncAlmedorConnectionString) {
        }

        /// <summary>
        /// Looks the column up by name on each call and returns null until a column named "MST ID"
        /// exists, so SetPrimaryKey must run after the MST info is loaded.
        /// </summary>
        public System.Data.DataColumn MstIdColumn {
            get {
                return this.Columns[MstIdColName];
            }
        }

        /// <summary>
        /// LoadProfile and Annotate both find rows by the key set in SetPrimaryKey, so the order of
        /// these steps matters. No NextResult call is made here, so LoadProfile reads from wherever
        /// base.Load(reader) leaves the reader.
        /// </summary>
        protected override void Load() {
            base.Setup();
            using (var cmd = this.GetSqlCmdData()) {
                using (cmd.Connection = new SqlConnection(_ConnectionString)) {
                    try {
                        cmd.Connection.Open();
                        using (var transaction = cmd.Connection.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted)) {
                            cmd.Transaction = transaction;
                            using (var reader = cmd.ExecuteReader(System.Data.CommandBehavior.SequentialAccess | System.Data.CommandBehavior.CloseConnection)) {
                                base.Load(reader);
                                this.SetAllHeaderColumn();
                                this.SetPrimaryKey();
                                LoadMetaData();
                                this.LoadProfile(reader);
                                this.Annotate();
                            }
                        }
                    } catch (Exception) {
                        throw;
                    } finally {
                        cmd.Connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Any previous key is removed first; setting the key throws if MST ID holds duplicate or
        /// null values.
        /// </summary>
        protected override void SetPrimaryKey() {
            this.UnsetPrimaryKey();
            base.PrimaryKey = new System.Data.DataColumn[] { this.MstIdColumn };
        }

        #region Annotate
        /// <summary>
        /// The lookup tables and the mapper are fetched once and reused for every annotation, while
        /// GetMstAnnotation streams its pairs from its own connection.
        /// </summary>
        protected override void Annotate() {
            using (var metaboliteTable = base.GetMetaboliteTable()) {
                using (var analyteTable = base.getAnalyteTable()) {
                    var mapper = base.GetAnalyteMetaboliteMapping();

                    foreach (var mstmapping in this.GetMstAnnotation()) {
                        // Find returns null for an MST not in the table, and that null is passed
                        // on to the overload.
                        var row = this.Rows.Find(mstmapping.Item1);
                        Annotate(row, mstmapping.Item2, metaboliteTable, mapper, analyteTable);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns a command without a connection, which the caller assigns. The first result lists
        /// the tag file's MSTs with retention and quantitative standard flags from enabled internal
        /// standards matched by cluster number, 0 when none matches. The second gives MST,
        /// chromatogram and intensity triples.
        /// </summary>
        protected override SqlCommand GetSqlCmdData() {
            var cmd = new SqlCommand();

            cmd.CommandText =
@"
--declare @TagFile uniqueidentifier; set @TagFile = 'DC518389-F3D8-4640-A6E5-91387ABE2C6E';
--mst info
with 
InStd as
(
select * from tf.InternalStandards where FK_TagList = @TagFile AND tf.InternalStandards.enabled = 1
)
SELECT        tf.MST.ID as [MST ID], tf.MST.Tag_Time_Index, tf.MST.Tag_Mass, tf.MST.Tag_ID, tf.MST.Tag_Fragment_Count, tf.MST.Tag_Sample_Count, tf.MST.Tag_Lo_Time, 
                         tf.MST.Tag_Hi_Time, tf.MST.Tag_Width, tf.MST.Time_Group, tf.MST.Cluster, tf.MST.Cluster_Score, tf.MST.Intensity_Rank, tf.MST.Cluster_Size, tf.MST.Cluster_Time, 
                         tf.MST.Tag_Intensity, tf.MST.Sample_Value_Count, tf.MST.Max_Sample_Value_Count_Groups, tf.MST.Avg_Intensity, isnull(InStd.RISTD, 0) as [MST retention standard],
                         isnull(InStd.QISTD,0) as [MST quantitative standard]
FROM            tf.MST LEFT OUTER JOIN
                         InStd ON tf.MST.FK_TagList = InStd.FK_TagList AND tf.MST.Cluster = InStd.FK_ClusterNummer
WHERE        (tf.MST.FK_TagList = @TagFile)

--mst profile
SELECT     FK_MST,  FK_chromatogram, i.value
    FROM            tf.IntensityValue i
    WHERE        FK_TagList = @TagFile
";

            cmd.CommandType = System.Data.CommandType.Text;
            cmd.Parameters.AddWithValue("@TagFile", this.TagFileId);
            return cmd;
        }

        /// <summary>
        /// Items are taken by several threads at once with load notifications suspended; the row
        /// edits are serialised by a lock on the table, which is not safe for concurrent writes.
        /// Each MST and chromatogram pair must appear only once and have a mapped column.
        /// </summary>
        private void LoadProfile(SqlDataReader reader) {
            base.BeginLoadData();
            System.Threading.Tasks.Parallel.ForEach<MstProfileItem>(GetProfileItems(reader), currentitem => {
                lock (this) {
                    var row = Rows.Find(currentitem.MST);
                    row[this._columnmapping[currentitem.chromatogram]] = currentitem.value;
                }
            });
            // An exception inside the loop surfaces from Parallel.ForEach as an
            // AggregateException, and this call is then skipped.
            base.EndLoadData();
        }

        /// <summary>
        /// Reads the profile rows lazily, columns in ascending order as SequentialAccess needs;
        /// Convert.ToUInt32 throws OverflowException for a negative MST id.
        /// </summary>
        private IEnumerable<MstProfileItem> GetProfileItems(SqlDataReader reader) {
            while (reader.Read()) {
                var item = new MstProfileItem();
                item.MST = Convert.ToUInt32(reader.GetInt32(0));
                item.chromatogram = reader.GetGuid(1);
                item.value = reader.GetDouble(2);
                yield return item;
            }
        }
        /// <summary>
        /// One profile cell: the MST row key, the chromatogram column key and the intensity.
        /// </summary>
        private struct MstProfileItem {
            public UInt32 MST;
            public Guid chromatogram;
            public double value;
        }

        /// <summary>
        /// The iterator opens its connection on the first MoveNext and closes it when enumeration
        /// ends or the enumerator is disposed, as foreach does. It yields (MST id, analyte id)
        /// pairs, and a NULL FK_Analyte would make GetGuid throw because the filter does not
        /// exclude it.
        /// </summary>
        protected IEnumerable<Tuple<int, Guid>> GetMstAnnotation() {
            using (var cmd = new SqlCommand("select FK_MST, FK_Analyte from tf.MSTAnnotation where FK_TagList = @TagFileId and [Is Quantitative Cluster]=1 and [analyte quality]=1")) {
                using (cmd.Connection = new SqlConnection(base._ConnectionString)) {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.Parameters.AddWithValue("@TagFileId", base.TagFileId);
                    try {
                        cmd.Connection.Open();
                        using (cmd.Transaction = cmd.Connection.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted)) {
                            using (var reader = cmd.ExecuteReader(System.Data.CommandBehavior.SequentialAccess | System.Data.CommandBehavior.CloseConnection)) {
                                while (reader.Read()) {
                                    yield return new Tuple<int, Guid>(reader.GetInt32(0), reader.GetGuid(1));
                                }
                            }
                        }
                    } finally {
                        cmd.Connection.Close();
                    }
                }
            }
        }
    }
}
