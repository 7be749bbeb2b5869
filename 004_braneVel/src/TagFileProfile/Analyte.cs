/*
 * Builds an analyte-level profile table for one tag file: each row is an analyte from the tag
 * file's quantitative clusters, and one float column per chromatogram holds that analyte's values.
 * Load first adds the metabolite description columns and then loads the analyte rows. It keys the
 * table on analyte id, lets the base class add the chromatogram columns and values, and finally
 * copies each analyte's favoured metabolite description into its row. AnalyteRaw and AnalyteNorm
 * differ only in the normalisation flags they add to the data command. Every read opens its own
 * connection from the stored connection string and runs in a read-uncommitted transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;


namespace braneVel.TagFileProfile
{
    public abstract class Analyte : Metabolite
    {
        /// <summary>
        /// The base constructor calls Load, so the table is fully filled by the time this
        /// constructor returns.
        /// </summary>
        public Analyte(string TableLabel, Guid TagFileId,  string ConnectionString)
            : base(TableLabel, TagFileId, ConnectionString)
        {
        }

        /// <summary>
        /// Looked up by name on each access, so it is null until the analyte query's columns are in
        /// the table.
        /// </summary>
        public DataColumn AnalyteIdColumn { get { return Columns["GMD Analyte Id"]; } }
        #region events

        #endregion

        #region new methodss

        #region equal for all variations

        #region sql commands
        #endregion

        #region 

        /// <summary>
        /// Adds the metabolite query's columns and then the analyte query's columns as header
        /// columns, reading only the result schemas and no rows.
        /// </summary>
        protected override void Setup()
        {
            base.Setup();

            using (SqlCommand cmd = GetSqlCmdAnalytes())
            {
                this.Setup(cmd);
            }

        }

        /// <summary>
        /// Asks the analyte profile procedure for all analytes of the tag file, not only good ones.
        /// LoadProfile reads each result row as chromatogram id, analyte id and value, in that
        /// order, and subclasses add the normalisation flags.
        /// </summary>
        protected override SqlCommand GetSqlCmdData()
        {
            SqlCommand cmd = new SqlCommand();

            cmd.CommandText = "profile.GetTagFileAnalyteProfile";

            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@TagFile", this.TagFileId);
            cmd.Parameters.AddWithValue("@OnlyGoodAnalyte", false);

            return cmd;

        }
        #endregion

        #region loading

        /// <summary>
        /// Lists each distinct analyte in the tag file's quantitative clusters with its
        /// description, and the column aliases become the table's column names. A missing quality
        /// or standard flag becomes 0, and a missing equally-favoured count becomes 1.
        /// </summary>
        private SqlCommand GetSqlCmdAnalytes()
        {
            SqlCommand cmd = new SqlCommand();

            cmd.CommandText = @"
--declare @TagFile uniqueidentifier; set @TagFile = 'DC518389-F3D8-4640-A6E5-91387ABE2C6E';

SELECT DISTINCT 
                         a.id AS [GMD Analyte Id], a.name AS [Analyte name], a.PELVILIN_ID AS [PELVILIN Analyte], a.isotopomer AS [Analyte isotopomer], a.formula AS [Analyte formula], 
                         dbo.GetCAS(a.id) AS [Analyte CAS], 
						 isnull(m.[analyte quality], 0) as [analyte quality],
						 isnull(tf.InternalStandards.RISTD, 0) as [retention standard],
						 isnull(tf.InternalStandards.QISTD, 0) as [quantitative standard],
						 isnull(q.[equally favoured metabolites], 1) as [equally favoured metabolites]
FROM            tf.MSTAnnotation AS m
	INNER JOIN Analyte AS a ON m.FK_Analyte = a.id
	LEFT OUTER JOIN tf.InternalStandards ON m.FK_TagList = tf.InternalStandards.FK_TagList AND a.id = tf.InternalStandards.FK_Analyte
	LEFT OUTER JOIN EqualFavouredAnalyteMetaboliteMapping as q on a.id = q.analyte
WHERE        (m.FK_TagList = @TagFile) AND (m.[Is Quantitative Cluster] = 1)
";

            cmd.CommandType = System.Data.CommandType.Text;
            cmd.Parameters.AddWithValue("@TagFile", this.TagFileId);

            return cmd;
        }
        /// <summary>
        /// Keys the table on analyte id instead of metabolite id, and the base unset lets the
        /// metabolite id column hold nulls, as it does for analytes that Annotate cannot map.
        /// </summary>
        protected override void SetPrimaryKey()
        {
            base.UnsetPrimaryKey();
            this.PrimaryKey = new DataColumn[] { AnalyteIdColumn };
        }

        protected void UnsetPrimaryKey()
        {
            base.UnsetPrimaryKey();
            this.AnalyteIdColumn.AllowDBNull = true;
        }

        /// <summary>
        /// Loads the analyte-to-metabolite mapping and a keyed metabolite description table once,
        /// then fills the metabolite columns of every row. A row whose analyte has no mapping, or
        /// whose metabolite has no description, keeps its metabolite columns empty.
        /// </summary>
        protected virtual void Annotate()
        {
            SortedDictionary<Guid, Guid> AnalyteMetaboliteMapping = this.GetAnalyteMetaboliteMapping();
            using (DataTable metaboliteTable = GetMetaboliteTable())
            {
                foreach (DataRow r in this.Rows)
                {
                    Annotate(r, r.Field<Guid>(AnalyteIdColumn), metaboliteTable, AnalyteMetaboliteMapping);
                }
            }
        }

        /// <summary>
        /// Copies every column of the analyte's row in analyteTable into r by column name, then
        /// adds the metabolite description. Find returns null when analyteId is not in
        /// analyteTable, and the copy loop then throws.
        /// </summary>
        protected void Annotate(DataRow r, Guid analyteId, DataTable metaboliteTable, SortedDictionary<Guid, Guid> AMMapping, DataTable analyteTable)
        {
            DataRow arow = analyteTable.Rows.Find(analyteId);
            foreach (DataColumn acol in analyteTable.Columns)
            {
                r[acol.ColumnName] = arow[acol];
            }
            Annotate(r, r.Field<Guid>(AnalyteIdColumn), metaboliteTable, AMMapping);
        }
        protected override void Load()
        {
            // Adds the metabolite description columns first, already tagged as header, so that
            // Annotate can later write them by name and SetAllHeaderColumn leaves them unchanged.
            base.Setup(); 
            // Binds to this class's own LoadDescription, which appends the analyte columns and one
            // row per analyte.
            this.LoadDescription(this);
            SetAllHeaderColumn();
            // Must run before LoadProfile, because SetValue locates rows with Rows.Find, and that
            // needs a primary key.
            SetPrimaryKey();

            // Adds one data column per chromatogram after all the header columns, which keeps the
            // header columns first for Serialise.
            LoadMetaData();

            LoadProfile();
            Annotate();

        }

        /// <summary>
        /// Fills dt with the analyte query's rows and creates any columns dt lacks; unlike the base
        /// version, it sets no primary key.
        /// </summary>
        private void LoadDescription(DataTable dt)
        {

            using (SqlCommand cmd = GetSqlCmdAnalytes())
            {

                using (cmd.Connection = new SqlConnection(_ConnectionString))
                {
                    try
                    {
                        cmd.Connection.Open();
                        using (cmd.Transaction = cmd.Connection.BeginTransaction(IsolationLevel.ReadUncommitted))
                        using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection | CommandBehavior.SequentialAccess ))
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
        }

        /// <summary>
        /// Builds a separate table of analyte descriptions, keyed by column name on analyte id, for
        /// the Annotate overload that takes an analyte table.
        /// </summary>
        protected DataTable getAnalyteTable()
        {
            DataTable analyteTable = new DataTable();
            LoadDescription(analyteTable);
            analyteTable.PrimaryKey = new DataColumn[]{analyteTable.Columns[AnalyteIdColumn.ColumnName]};
            
 
            return analyteTable;
        }

        /// <summary>
        /// Maps each analyte of the tag file's quantitative clusters to its favoured metabolite. An
        /// analyte listed with two metabolites makes Add throw for the duplicate key.
        /// </summary>
        protected SortedDictionary<Guid, Guid> GetAnalyteMetaboliteMapping()
        {
            SortedDictionary<Guid, Guid> mapping = new SortedDictionary<Guid, Guid>();
            string SQL = @"SELECT DISTINCT f.Analyte, f.Metabolite
	FROM            FavouredAnalyteMetaboliteMapping AS f
		INNER JOIN tf.MSTAnnotation a ON f.Analyte = a.FK_Analyte
	WHERE        (a.FK_TagList = @TagFileId)
		AND a.[Is Quantitative Cluster] = 1
	ORDER BY f.Analyte";

            using (SqlCommand cmd = new SqlCommand(SQL))
            {


                using (cmd.Connection = new SqlConnection(_ConnectionString))
                {

                    cmd.CommandType = CommandType.Text;
                    cmd.Parameters.AddWithValue("@TagFileId", this.TagFileId);
                    try
                    {
                        cmd.Connection.Open();
                        using (cmd.Transaction = cmd.Connection.BeginTransaction(IsolationLevel.ReadUncommitted))
                        using (SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection | CommandBehavior.SequentialAccess ))
                        {
                            // Reads the columns in ordinal order, as SequentialAccess requires.
                            while (reader.Read())
                            {
                                mapping.Add(reader.GetGuid(0), reader.GetGuid(1));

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
            return mapping;
        }
        #endregion

        /// <summary>
        /// Writes the base table output, then an empty line and a title line after it.
        /// </summary>
        protected override void Serialise(System.IO.TextWriter txtw)
        {
            base.Serialise(txtw);
            txtw.WriteLine();
            txtw.WriteLine("Analyte to Metabolite mapping info");
      
        }

        #endregion

        #endregion

        #region properties

        #endregion

     #region methods


        #endregion
    }
}
