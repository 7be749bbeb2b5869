/*
 * Holds a tag file's profile as a DataTable, where header columns describe each row and one float
 * column per chromatogram holds the measured values. The constructor calls Load, which reads the
 * description rows and their columns, tags those columns as header and adds a data column per
 * chromatogram with its sample information. Load then writes each value from the data command into
 * the cell found by row key and chromatogram id. Derived classes change the data command, the key
 * column or the loading steps through the virtual members, and GetProfile picks the class for a
 * profile type. Serialise writes the table as tab-separated text, with sample information and run
 * details above the column names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using System.Data.SqlClient;
using gmdTools;
using gmdTools.SqliteCommands;
using gmdTools.Profile;
using System.Globalization;

namespace braneVel.TagFileProfile
{
    public abstract class Metabolite : DataTable
    {
        #region Enum

        /// <summary>
        /// Stored in each column's "type" extended property to tell description columns from
        /// per-chromatogram value columns.
        /// </summary>
        internal enum ColumnType : byte {Header, Data }

        /// <summary>
        /// Numbered from 1, so MetaboliteRaw is 1 and MstIntensities is 5.
        /// </summary>
        public enum TagFileProfileTypes : byte {
            MetaboliteRaw = 1,
            MetaboliteNorm,
            AnalyteRaw,
            AnalyteNorm,
            MstIntensities
            }

        #endregion

        /// <summary>
        /// Maps chromatogram id to its data column. LoadSampleNames fills it, and LoadSampleInfos
        /// and SetValue read it.
        /// </summary>
        protected Dictionary<Guid, ProfileColumn> _columnmapping;
        protected string _ConnectionString;
        
        #region public store/revert

        #endregion

        #region Constructors

        /// <summary>
        /// Stores the id, mapping and connection string before calling Load, because Load and every
        /// query use them. Load is virtual, so a derived override runs before the derived
        /// constructor's body.
        /// </summary>
        public Metabolite(string TableLabel, Guid TagFileId,  string AsyncGmdConnectionString)
            : base(TableLabel)
        {
            this.TagFileId = TagFileId;
            _columnmapping = new Dictionary<Guid, ProfileColumn>();
            _ConnectionString = AsyncGmdConnectionString;
            this.Load();

        }

         #endregion

        #region Properties

        public Guid TagFileId { get; private set; }



        #endregion

        #region Methods

        #region general
        /// <summary>
        /// True only when the column has a "type" property holding a ColumnType equal to
        /// columntype, so an untagged column counts as neither header nor data.
        /// </summary>
        private bool isColumnOfType(DataColumn col, ColumnType columntype)
        {
            return col.ExtendedProperties.ContainsKey("type") && col.ExtendedProperties["type"] is ColumnType && (ColumnType)col.ExtendedProperties["type"] == columntype;
        }

        public bool isHeaderColumn(DataColumn col) { return isColumnOfType(col, ColumnType.Header); }
        public bool isDataColumn(DataColumn col) { return isColumnOfType(col, ColumnType.Data); }
        
        #endregion
            
        #region add columns

        protected void AddHeaderColumn(string columnname, Type t) { AddColumn(new DataColumn(columnname, t), ColumnType.Header); }

        /// <summary>
        /// Creates a profile column, tags it as data and records its chromatogram id in its
        /// extended properties.
        /// </summary>
        private ProfileColumn AddDataColumn(string columnname, Type t, Guid chromatogramId)
        {
            ProfileColumn c = new ProfileColumn(columnname,t); 
            AddColumn(c, ColumnType.Data);
            c.ExtendedProperties.Add("chromatogramID", chromatogramId);
            return c;
        }

        /// <summary>
        /// Adds the column before tagging it, so a duplicate column name makes Columns.Add throw
        /// before any tag is set.
        /// </summary>
        private void AddColumn(DataColumn col, ColumnType ct)
        {
            Columns.Add(col);
            col.ExtendedProperties.Add("type", ct);
        }
        
        #endregion
        /// <summary>
        /// Null when the table has no column of this name.
        /// </summary>
        private DataColumn MetaboliteIdColumn { get { return Columns["GMD Metabolite Id"]; } }
        #region equal for all variations

        #region sql commands

        /// <summary>
        /// Lists each metabolite that the favoured mapping assigns to an analyte of the tag file
        /// with analyte quality 1 in a quantitative cluster. The column aliases become the header
        /// column names.
        /// </summary>
        private SqlCommand GetSqlCmdMetabolites()
        {
            SqlCommand cmd = new SqlCommand();

            cmd.CommandText = @"
--declare @TagFile uniqueidentifier; set @TagFile = '0E561839-CA2B-4CE8-9467-83E8C509540C'

SELECT DISTINCT m.id as [GMD Metabolite Id], m.name as [Metabolite name], m.class, m.pelvilin_id as [PELVILIN Metabolite], m.isotopomer as [Metabolite isotopomer], 
m.stereoisomer as [Metabolite stereoisomer], m.Formula as [Metabolite formula], m.InChI, dbo.GetCAS(m.id) as [Metabolite CAS], dbo.GetChEbiId(m.id) as ChEBI, dbo.GetKeggId(m.id) as KEGG, dbo.GetMapManId(m.id) as MapMan
	FROM FavouredAnalyteMetaboliteMapping f 
		INNER JOIN Metabolite AS m ON f.Metabolite = m.id
WHERE  f.Analyte in (
	SELECT DISTINCT FK_Analyte from tf.MSTAnnotation where (FK_TagList = @TagFile) AND ([analyte quality] = 1) AND ([Is Quantitative Cluster] = 1)
)";

            cmd.CommandType = System.Data.CommandType.Text;
            cmd.Parameters.AddWithValue("@TagFile", this.TagFileId);

            return cmd;
        }

        /// <summary>
        /// Subclasses may add parameters. LoadProfile reads each result row as chromatogram id, row
        /// id and value, in that order.
        /// </summary>
        protected virtual SqlCommand GetSqlCmdData()
        {
            SqlCommand cmd = new SqlCommand();

            cmd.CommandText = "profile.GetTagFileMetaboliteProfile";

            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@TagFile", this.TagFileId);

            return cmd;

        }

        /// <summary>
        /// Returns two result sets in a fixed order: chromatogram ids and names, then chromatogram,
        /// attribute and value rows. Both sets are limited to chromatograms that have intensity
        /// values for the tag file.
        /// </summary>
        private SqlCommand GetSqlCmdBaseSetting()
        {


            SqlCommand cmd = new SqlCommand();

            cmd.CommandText = @"
--chromatogramnames
SELECT  distinct      c.id AS ChromatogramId, c.name AS ChromatogramName
FROM            GC_Chromatogram AS c INNER JOIN
                         tf.IntensityValue AS i ON c.id = i.FK_chromatogram 
WHERE        (i.FK_TagList = @TagFile);

--SampleInfo
SELECT DISTINCT Vial.FK_chromatogram, tf.SampleInfo.attribute, tf.SampleInfo.value
FROM            Vial INNER JOIN
                         tf.SampleInfo ON Vial.FK_sample = tf.SampleInfo.FK_Sample
WHERE        Vial.FK_chromatogram in (Select distinct FK_chromatogram from tf.IntensityValue where FK_TagList = @TagFile)
";

            cmd.CommandType = System.Data.CommandType.Text;
            cmd.Parameters.AddWithValue("@TagFile", this.TagFileId);

            return cmd;
        }
        
        #endregion

        #region 
        /// <summary>
        /// Adds the metabolite query's result columns as header columns without loading any rows.
        /// </summary>
        protected virtual void Setup()
        {
            using (SqlCommand cmd = GetSqlCmdMetabolites())
            {
                this.Setup(cmd);
            }

        }

        /// <summary>
        /// Each schema row describes one result column of cmd, including its name and type.
        /// </summary>
        protected void Setup(SqlCommand cmd)
        {
            using (DataTable schemaTable = GetMetaboliteSchema(cmd))
            {
                foreach (DataRow drow in schemaTable.Rows)
                {
                    AddHeaderColumn(drow.Field<string>("ColumnName"), drow.Field<Type>("DataType"));
                }
            }
        }
        #endregion

        #region loading

        /// <summary>
        /// Order matters: columns are tagged as header before any data column exists, and rows are
        /// loaded and keyed before values are placed with Rows.Find.
        /// </summary>
        protected virtual void Load()
        {
            this.LoadDescription(this);
            SetAllHeaderColumn();
            LoadMetaData();
            LoadProfile();

        }

 
        /// <summary>
        /// Loads the metabolite query into dt, creating any columns dt lacks, and then applies this
        /// table's primary key, not dt's.
        /// </summary>
        private void LoadDescription(DataTable dt)
        {
            #region
            using (SqlCommand cmd = GetSqlCmdMetabolites())
            {

                using (cmd.Connection = new SqlConnection(_ConnectionString))
                {
                    try
                    {
                        cmd.Connection.Open();
                        // Read uncommitted means the query takes no shared locks and may see rows
                        // that other sessions have not committed.
                        using (cmd.Transaction = cmd.Connection.BeginTransaction(IsolationLevel.ReadUncommitted))
                        using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection | CommandBehavior.SequentialAccess))
                        {
                            dt.Load(dr);

                        }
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
            #endregion
            // In Load, this keys the freshly loaded rows for the later Rows.Find calls; when dt is
            // another table, this table's key is set again.
            SetPrimaryKey();
        }

        /// <summary>
        /// Copies every column of the mapped metabolite's row into r by column name, so r needs
        /// columns with those names. With no mapping for analyteId, or no row for the metabolite, r
        /// is left unchanged.
        /// </summary>
        protected void Annotate(DataRow r, Guid analyteId, DataTable metaboliteTable, SortedDictionary<Guid, Guid> AnalyteMetaboliteMapping)
        {
            Guid metaboliteId;
            if (AnalyteMetaboliteMapping.TryGetValue(analyteId, out metaboliteId))
            {
                DataRow mrow = metaboliteTable.Rows.Find(metaboliteId);
                if (mrow != null)
                {
                    foreach (DataColumn mcol in metaboliteTable.Columns)
                    {
                        r[mcol.ColumnName] = mrow[mcol];
                    }
                }
            }
        }

        /// <summary>
        /// Tags every untagged column as header. A column already tagged as data would make Add
        /// throw for the existing key, so this must run before LoadMetaData adds data columns.
        /// </summary>
        protected void SetAllHeaderColumn()
        {
            foreach (DataColumn col in Columns)
            {
                if (!isHeaderColumn(col))
                {
                    col.ExtendedProperties.Add("type", ColumnType.Header);
                }
            }
            
        }

        /// <summary>
        /// Rows.Find then looks rows up by metabolite id.
        /// </summary>
        protected virtual void SetPrimaryKey()
        {
            this.PrimaryKey = new DataColumn[] { MetaboliteIdColumn };
        }

        protected virtual void UnsetPrimaryKey()
        {
            MetaboliteIdColumn.AllowDBNull = true;
        }


        /// <summary>
        /// Reads the chromatogram set into data columns first, because the sample information that
        /// follows is attached to those columns through the mapping.
        /// </summary>
        protected void LoadMetaData()
        {
            using (SqlCommand cmd = GetSqlCmdBaseSetting())
            {

                using (cmd.Connection = new SqlConnection(_ConnectionString))
                {
                    try
                    {
                        cmd.Connection.Open();
                        using (cmd.Transaction = cmd.Connection.BeginTransaction(IsolationLevel.ReadUncommitted))
                        using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection | CommandBehavior.SequentialAccess))
                        {
                            this.LoadSampleNames(dr);
                            // Moves to the sample information set once LoadSampleNames has read
                            // the first set to its end.
                            dr.NextResult();
                            this.LoadSampleInfos(dr);
                        }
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
        /// Writes every value returned by the data command into this table, and the 300-second
        /// timeout allows for a long-running procedure.
        /// </summary>
        protected void LoadProfile()
        {
            using (SqlCommand cmd = GetSqlCmdData())
            {
                using (cmd.Connection = new SqlConnection(_ConnectionString))
                {
                    try
                    {

                        cmd.CommandTimeout = 300;

                        cmd.Connection.Open();
                        using (cmd.Transaction = cmd.Connection.BeginTransaction(IsolationLevel.ReadUncommitted))
                        using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection | CommandBehavior.SequentialAccess))
                        {
                            while (dr.Read())
                            {
                                // Reads the columns in ordinal order, as SequentialAccess
                                // requires.
                                this.SetValue(dr.GetGuid(0), dr.GetGuid(1), dr.GetDouble(2));
                            }
                        }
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
        /// Finds the row by primary key and the column by chromatogram id. An unknown row id leaves
        /// r null, and an unknown chromatogram id makes the dictionary lookup throw.
        /// </summary>
        protected virtual void SetValue(Guid ChromatogramColumnId, Guid AnalyteOrMetaboliteRowId, double value)
        {
            DataRow r = Rows.Find(AnalyteOrMetaboliteRowId);
            r[_columnmapping[ChromatogramColumnId]] = value;
        }
        /// <summary>
        /// Each chromatogram becomes a float data column named after it. A second chromatogram with
        /// the same name makes Columns.Add throw, and a repeated id makes the dictionary Add throw.
        /// </summary>
        private void LoadSampleNames(SqlDataReader reader)
        {
            while (reader.Read())
            {
                Guid chromatogramId = reader.GetGuid(0);
                _columnmapping.Add(chromatogramId, AddDataColumn(reader.GetString(1), typeof(float), chromatogramId));
            }
        }
        /// <summary>
        /// Attaches each attribute and value to its chromatogram's column, and a chromatogram id
        /// without a column makes the lookup throw.
        /// </summary>
        private void LoadSampleInfos(SqlDataReader reader)
        {
            while (reader.Read())
            {
                this._columnmapping[reader.GetGuid(0)].SampleInfo.Add(reader.GetString(1), reader.GetString(2));
            }
        }
        #endregion

        #region helper

        /// <summary>
        /// Runs cmd with SchemaOnly, so no rows are read, and returns one schema row per result
        /// column; the returned table stays usable after finally closes the connection.
        /// </summary>
        protected DataTable GetMetaboliteSchema(SqlCommand cmd)
        {

            using (cmd.Connection = new SqlConnection(_ConnectionString))
            {
                try
                {
                    cmd.Connection.Open();
                    using (cmd.Transaction = cmd.Connection.BeginTransaction(IsolationLevel.ReadUncommitted))
                    using (SqlDataReader sdr = cmd.ExecuteReader(CommandBehavior.SchemaOnly))
                    {
                        return sdr.GetSchemaTable();
                    }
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



        #region data loadin eregeion
        #endregion

        #endregion
        #region
        /// <summary>
        /// DataTable.EndLoadData is not virtual, so this runs only through a Metabolite-typed
        /// reference. It ends the edit on each row before the base method leaves load mode.
        /// </summary>
        public void EndLoadData()
        {
            foreach (DataRow r in this.Rows)
            {
                r.EndEdit();
            }
            base.EndLoadData();
        }

        /// <summary>
        /// Pairs with EndLoadData: it enters load mode, then opens an edit on every existing row.
        /// </summary>
        public void BeginLoadData()
        {
            base.BeginLoadData();
            foreach (DataRow r in this.Rows)
            {
                r.BeginEdit();
            }

        }
        #endregion
        /// <summary>
        /// Builds a separate table of metabolite descriptions, keyed by column name on metabolite
        /// id, so that Annotate can find rows with Rows.Find.
        /// </summary>
        protected DataTable GetMetaboliteTable()
        {
            DataTable metaboliteTable = new DataTable();
            this.LoadDescription(metaboliteTable);
            metaboliteTable.PrimaryKey = new DataColumn[] { metaboliteTable.Columns[MetaboliteIdColumn.ColumnName] };

            return metaboliteTable;
        }

        #region Serialisation

        /// <summary>
        /// Wraps the stream in a writer that uses the invariant culture, and disposes that writer
        /// when done.
        /// </summary>
        public void Serialise(Stream stream)
        {
            using (TextWriter txtw = new FormattingStreamWriter(stream, CultureInfo.InvariantCulture))
            {
                this.Serialise(txtw);
            }
        }

        /// <summary>
        /// Writes one line per sample-information attribute, then the column names, then one line
        /// per row, all tab-separated.
        /// </summary>
        protected virtual void Serialise(TextWriter txtw)
        {
            // With five header columns this is 4, so four tabs put the attribute name in the fifth
            // cell, under the last header column, and its values under the data columns.
            int numberofHeaderColumns = this.Columns.Cast<DataColumn>().Where(x => isColumnOfType(x, ColumnType.Header)).Count() - 1;
            // Collects the attribute names from all data columns, without repeats and sorted, so
            // that each becomes one line.
            List<string> SampleInfoHeaders = this.Columns.Cast<DataColumn>().Where(x => x is ProfileColumn).Cast<ProfileColumn>().SelectMany(x => x.SampleInfo.Keys).Distinct().ToList();
            SampleInfoHeaders.Sort();
            #region sampleheader
            // Run details are used up one per attribute line, so with two attributes only TagList
            // and user are written, and with none no run details appear.
            var headerinfos = GetHeaderInfo().GetEnumerator();
            bool headerInfoAvail = headerinfos.MoveNext();
            foreach (string s in SampleInfoHeaders)
            {
                if (headerInfoAvail)
                {
                    // The name and value fill two cells, so the tabs that follow are one fewer.
                    // Enumerable.Range throws for a negative count, so this branch needs at least
                    // two header columns.
                    txtw.Write(headerinfos.Current.Item1 + "\t" + headerinfos.Current.Item2);
                    //write tabs to next block     
                    txtw.Write(string.Join("",Enumerable.Range(1, numberofHeaderColumns - 1).Select(x => "\t").ToArray()));
                    headerInfoAvail = headerinfos.MoveNext();
                }
                else
                {
                    // Without run details, numberofHeaderColumns tabs reach the same cell as the
                    // branch above.
                    txtw.Write(string.Join("", Enumerable.Range(1, numberofHeaderColumns).Select(x => "\t").ToArray()));
                }
                txtw.Write(s + "\t");
                // GetSampleInfo supplies each data column's value for attribute s, in column
                // order.
                txtw.WriteLine(string.Join("\t", this.Columns.Cast<DataColumn>().Where(x => x is ProfileColumn).Cast<ProfileColumn>().Select(x => x.GetSampleInfo(s)).ToArray()));
            }
            #endregion

            //write column header
            // Header and sample column names, in the table's column order like the data below.
            txtw.WriteLine(string.Join("\t", this.Columns.Cast<DataColumn>().Select(x => x.ColumnName).ToArray()));

            //write data
            foreach (DataRow r in this.Rows)
            {
                // Values are written in the table's column order, formatted with the writer's
                // (invariant) culture.
                txtw.WriteLine(string.Join("\t", r.ItemArray.Select(x => Convert.ToString(x, txtw.FormatProvider)).ToArray()));
            }

            txtw.Flush();
 
        }

        /// <summary>
        /// Evaluated lazily, so the tag list name is read from the database only when the first
        /// item is requested. The date uses the current culture's format, not the writer's.
        /// </summary>
        IEnumerable<Tuple<string, string>> GetHeaderInfo()
        {
            yield return new Tuple<string,string>("TagList", gmdTools.TagFinder.TagList.GetName(this.TagFileId, _ConnectionString));
            yield return new Tuple<string,string>("user", Environment.UserName);
            yield return new Tuple<string,string>("date", DateTime.Now.ToString());
        }

        #endregion // serialisation


        #region static helper

        /// <summary>
        /// Creates the profile class for profiletype, and its constructor fully loads it. An
        /// undefined value such as 0 throws with an empty name in the message, since Enum.GetName
        /// returns null for it.
        /// </summary>
        public static Metabolite GetProfile(TagFileProfileTypes profiletype, Guid TagFileId, string AsyncGmdConnectionString)
        {
            switch (profiletype)
            {
                case TagFileProfileTypes.MetaboliteRaw: return new MetaboliteRaw(TagFileId, AsyncGmdConnectionString);
                case TagFileProfileTypes.MetaboliteNorm: return new MetaboliteNorm(TagFileId, AsyncGmdConnectionString);
                case TagFileProfileTypes.AnalyteRaw: return new AnalyteRaw(TagFileId, AsyncGmdConnectionString);
                case TagFileProfileTypes.AnalyteNorm: return new AnalyteNorm(TagFileId, AsyncGmdConnectionString);
                case TagFileProfileTypes.MstIntensities: return new Mst(TagFileId, AsyncGmdConnectionString);
                default:  throw new ArgumentOutOfRangeException("profiletype", string.Format("profiletype '{0}' is not supported", Enum.GetName(typeof(TagFileProfileTypes), profiletype)));
            }
            
        }
        #endregion // static helper
        #endregion
        #endregion // methods

    }
}
