/*
 * Builds a wide table with one row per chromatogram of a tag list. Each row holds the chromatogram
 * id and name, batch and sequence numbers parsed from the name, three normalisation values, one
 * text column per sample attribute and one numeric column per annotated analyte holding summed
 * intensities. Load runs a single SQL batch and consumes its five result sets in a fixed order,
 * each step adding columns and filling rows found through the chromatogram primary key.
 * _columnMapping carries the analyte columns from the analyte step to the intensity step, and
 * Serialise writes the finished table as tab-separated text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace braneVel.TagFileProfile {
    /// <summary>
    /// The instance itself is the result table; the loaders add columns and rows to it directly.
    /// </summary>
    public class MetaboliteJaLiAnnovaInput : Metabolite {
        /// <summary>
        /// Analyte id to the numeric column created for it in LoadAnalytes; LoadIntensities finds
        /// cells through it, so it is only usable after the fourth result set has been read.
        /// </summary>
        private Dictionary<Guid, System.Data.DataColumn> _columnMapping = new Dictionary<Guid, System.Data.DataColumn>();

        public MetaboliteJaLiAnnovaInput(Guid TagFileId, string AsyncAlmedorConnectionString) : base(typeof(MetaboliteRaw).Name, TagFileId, AsyncAlmedorConnectionString) {
        }

        /// <summary>
        /// Reads all data for TagFileId in one round trip; every loader after the first relies on
        /// rows and the key set earlier, so the NextResult calls must stay in this order.
        /// </summary>
        protected override void Load() {
            using (var cmd = new SqlCommand()) {
                using (cmd.Connection = new SqlConnection(_ConnectionString)) {
                    // Five result sets: distinct chromatograms with intensities for the tag list;
                    // per chromatogram Is (summed intensity of enabled quantitative standard MSTs
                    // divided by those standards' total MST count), Fw (the sample amount) and
                    // AvgAnnotated (summed intensity of non-standard annotated quantitative MSTs
                    // divided by their total MST count); sample attribute and value pairs;
                    // analytes with their favoured metabolite; and intensity sums per chromatogram
                    // and analyte. Example: standard MSTs summing to 600 with 3 standard MSTs in
                    // total give Is = 200.
                    cmd.CommandText =
@"--DECLARE @taglist uniqueidentifier; set @taglist = 'F9E514ED-83C9-4568-8587-25262482950F'
--chromatograms
SELECT  distinct      GC_Chromatogram.id, GC_Chromatogram.name
FROM            tf.IntensityValue INNER JOIN
                         GC_Chromatogram ON tf.IntensityValue.FK_chromatogram = GC_Chromatogram.id
WHERE        (tf.IntensityValue.FK_TagList = @taglist)

--Normalisation
DECLARE @c TABLE(id uniqueidentifier PRIMARY KEY NOT NULL);
INSERT @c(id)
	select distinct FK_chromatogram from tf.IntensityValue i where i.FK_TagList = @taglist

DECLARE @TotalMstIntensityIntermediate TABLE(chromatogram uniqueidentifier PRIMARY KEY NOT NULL, value float);
INSERT @TotalMstIntensityIntermediate(chromatogram, value)
	select i.FK_chromatogram as chromatogram, sum(i.value) as value
		from tf.IntensityValue i 
			--inner join @c c on i.FK_chromatogram = c.id
		where i.FK_TagList = @taglist
		group by i.FK_chromatogram

--Wie viele MSTs gibt es insgesamt in diesem Experiment
DECLARE @MstPerAnalyteCount TABLE(analyte uniqueidentifier PRIMARY KEY NOT NULL, Msts int);
INSERT @MstPerAnalyteCount (analyte, Msts)
	select FK_Analyte, count(distinct fk_mst) as Anzahl
		from tf.MSTAnnotation a
		where FK_TagList = @taglist 
			and [Is Quantitative Cluster] = 1
			and FK_Analyte is not null
		group by FK_Analyte

DECLARE @MST_AnzahlKorrekt float;
select @MST_AnzahlKorrekt = sum(Msts) from @MstPerAnalyteCount where analyte not in (select FK_Analyte from tf.InternalStandards where FK_TagList = @taglist and enabled = 1)

DECLARE @FW TABLE(chromatogram uniqueidentifier PRIMARY KEY NOT NULL, value float);
INSERT @FW(chromatogram, value)
	SELECT        v.FK_chromatogram as chromatogram, cast(s.amount_value as float) as value
	FROM          @c c
		INNER JOIN (select distinct FK_chromatogram, FK_sample from Vial) v ON c.id = v.FK_chromatogram
		INNER JOIN Sample s on v.FK_sample = s.id

DECLARE @IS TABLE(chromatogram uniqueidentifier PRIMARY KEY NOT NULL, value float);
INSERT @IS(chromatogram, value)
	select i.FK_chromatogram, SUM(i.value) / (
		Select SUM(msts)
			from @MstPerAnalyteCount c 
				inner join tf.InternalStandards s on c.analyte = s.FK_Analyte
			where s.QISTD = 1 
				and s.enabled = 1 
				and s.FK_TagList = @taglist)
		from tf.IntensityValue i 
			inner join tf.MSTAnnotation a on i.FK_TagList = a.FK_TagList and i.FK_MST = a.FK_MST
			inner join tf.InternalStandards s on i.FK_TagList = s.FK_TagList and a.FK_Analyte = s.FK_Analyte
		where a.FK_TagList = @taglist
			and s.QISTD = 1
			and s.enabled = 1
			and a.[Is Quantitative Cluster] = 1
		group by i.FK_chromatogram

DECLARE @AvgAnnotated TABLE(chromatogram uniqueidentifier PRIMARY KEY NOT NULL, value float);
INSERT @AvgAnnotated(chromatogram, value)
	select i.FK_chromatogram as chromatogram, SUM(i.value) / @MST_AnzahlKorrekt as avgValue 
	from tf.IntensityValue i
	    inner join tf.MSTAnnotation a on i.FK_MST = a.FK_MST and i.FK_TagList = a.FK_TagList
	where a.FK_Analyte not in (Select FK_Analyte from tf.InternalStandards where FK_TagList = @taglist and enabled = 1)
		AND a.FK_Analyte IS NOT NULL
		AND a.FK_TagList = @taglist
		AND a.[Is Quantitative Cluster] = 1
	group by i.FK_chromatogram

SELECT c.id as chromatogram
    , [Is].value as [Is]
	, [Fw].value as [Fw]
	, a.value as [AvgAnnotated]
	FROM @c AS c  
		LEFT OUTER JOIN @Is as [is] ON c.id = [Is].chromatogram
		LEFT OUTER JOIN @Fw as fw ON c.id = [Fw].chromatogram
		LEFT OUTER JOIN @AvgAnnotated as a ON c.id = a.chromatogram

--SampeInfo
SELECT DISTINCT v.FK_chromatogram, s.attribute, s.value
FROM            tf.SampleInfo s INNER JOIN
                         Vial v ON s.FK_Sample = v.FK_sample 
WHERE        v.FK_chromatogram in (SELECT DISTINCT FK_chromatogram from tf.IntensityValue WHERE (FK_TagList = @taglist))

--Analytes
SELECT DISTINCT a.id as [a id], a.name as [a name], a.MPIMP_ID as [a MPIMP], m.id AS [m id], m.name AS [m name], m.MPIMP_ID AS [m MPIMP]
FROM            Metabolite m INNER JOIN
                         FavouredAnalyteMetaboliteMapping f ON m.id = f.Metabolite RIGHT OUTER JOIN
                         tf.MSTAnnotation AS t INNER JOIN
                         Analyte a ON t.FK_Analyte = a.id ON f.Analyte = a.id
WHERE        (t.[Is Quantitative Cluster] = 1) AND (t.FK_TagList = @taglist)

--IntensityValues
SELECT        i.FK_chromatogram AS chromatogram, a.FK_Analyte as analyte, SUM(i.value) AS value
FROM            tf.IntensityValue AS i INNER JOIN
                         tf.MSTAnnotation AS a ON i.FK_MST = a.FK_MST AND i.FK_TagList = a.FK_TagList 
WHERE        (i.FK_TagList = @taglist) AND (a.[Is Quantitative Cluster] = 1) AND (a.FK_Analyte IS NOT NULL)
GROUP BY i.FK_chromatogram, a.FK_Analyte
";
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.Parameters.AddWithValue("@taglist", TagFileId);
                    try {
                        cmd.Connection.Open();
                        // A command must have its Transaction set when its connection has a
                        // pending transaction; ReadUncommitted lets the read see rows other
                        // sessions have not yet committed.
                        cmd.Transaction = cmd.Connection.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted);
                        // SequentialAccess requires each row's columns to be read in ascending
                        // index order, which every loader does; CloseConnection closes the
                        // connection when the reader is disposed.
                        using (var reader = cmd.ExecuteReader(System.Data.CommandBehavior.SequentialAccess | System.Data.CommandBehavior.CloseConnection)) {
                            // Must come first, as it sets the chromatogram id primary key that the
                            // later loaders use with Rows.Find.
                            LoadChromatograms(reader);
                            reader.NextResult();
                            LoadNormalisation(reader);
                            reader.NextResult();
                            LoadSampleInfo(reader);
                            reader.NextResult();
                            // Must precede LoadIntensities, which needs the analyte columns
                            // registered in _columnMapping.
                            LoadAnalytes(reader);
                            reader.NextResult();
                            LoadIntensities(reader);

                        }
                    } finally {
                        cmd.Connection.Close();
                    }
                }
            }
        }

        private void LoadChromatograms(SqlDataReader reader) {
            var chromidCol = this.Columns.Add("chromatogram id", typeof(Guid));
            // Rows.Find in the later loaders depends on this key.
            this.PrimaryKey = new System.Data.DataColumn[] { chromidCol };
            var chromnameCol = this.Columns.Add("chromatogram name", typeof(string));
            var batchCol = this.Columns.Add("batch", typeof(int));
            var sequenceCol = this.Columns.Add("sequence", typeof(int));
            while (reader.Read()) {
                var row = NewRow();
                row.SetField(chromidCol, reader.GetGuid(0));
                var chromName = reader.GetString(1);
                row.SetField(chromnameCol, chromName);
                // Batch is the three characters from index 2 and sequence is the text after the
                // last underscore: a name "AB012_x_17" gives batch 12 and sequence 17. A name
                // without an underscore is parsed whole, and a name that is too short or has
                // non-digits there throws.
                row.SetField(batchCol, int.Parse(chromName.Substring(2, 3)));
                row.SetField(sequenceCol, int.Parse(chromName.Substring(chromName.LastIndexOf("_") + 1)));
                Rows.Add(row);
            }
        }

        private void LoadNormalisation(SqlDataReader reader) {
            var nIsCol = Columns.Add("Is", typeof(double));
            var nFwCol = Columns.Add("Fw", typeof(double));
            var navgCol = Columns.Add("AvgAnnotated", typeof(double));

            while (reader.Read()) {
                // Expects each chromatogram here to already have a row from the first result set;
                // Find returns null otherwise and SetField below would throw.
                var row = Rows.Find(reader.GetGuid(0));

                // NULL values, such as Is when no enabled quantitative standard exists and the
                // divisor is NULL, leave the cell as DBNull rather than zero.
                if (!reader.IsDBNull(1))
                    row.SetField(nIsCol, reader.GetDouble(1));
                if (!reader.IsDBNull(2))
                    row.SetField(nFwCol, reader.GetDouble(2));
                if (!reader.IsDBNull(3))
                    row.SetField(navgCol, reader.GetDouble(3));
            }
        }

        /// <summary>
        /// Adds one string column per distinct attribute name the first time it appears;
        /// chromatograms without that attribute keep DBNull in it.
        /// </summary>
        private void LoadSampleInfo(SqlDataReader reader) {
            var dict = new Dictionary<string, System.Data.DataColumn>();
            while (reader.Read()) {
                var row = Rows.Find(reader.GetGuid(0));
                var attr = reader.GetString(1);
                System.Data.DataColumn col;
                // dict stops a column being added twice for the same attribute; an attribute named
                // like an existing column, such as "batch", would make Columns.Add throw.
                if (!dict.TryGetValue(attr, out col)) {
                    col = Columns.Add(attr, typeof(string));
                    dict.Add(attr, col);
                }
                // A second value for the same chromatogram and attribute overwrites the first.
                row.SetField(col, reader.GetString(2));
            }
        }

        /// <summary>
        /// Creates one double column per analyte row, named "name - [id]" from the analyte name and
        /// MPIMP_ID; the metabolite columns of the result are not read. Each analyte id may appear
        /// only once, as Dictionary.Add throws on a repeated key.
        /// </summary>
        private void LoadAnalytes(SqlDataReader reader) {
            while (reader.Read()) {
                this._columnMapping.Add(reader.GetGuid(0), this.Columns.Add(string.Format("{0} - [{1}]", reader.GetString(1), reader.GetString(2)), typeof(double)));
            }
        }

        /// <summary>
        /// Each value is already summed over all quantitative MSTs of the analyte in that
        /// chromatogram, so MSTs with 100 and 50 give 150; an analyte id missing from
        /// _columnMapping throws KeyNotFoundException.
        /// </summary>
        private void LoadIntensities(SqlDataReader reader) {
            while (reader.Read()) {
                var row = Rows.Find(reader.GetGuid(0));
                row.SetField(this._columnMapping[reader.GetGuid(1)], reader.GetDouble(2));
            }
        }

        /// <summary>
        /// Writes the column names tab-separated as a header, then one line per row in row order
        /// using each cell's ToString, so DBNull cells become empty fields and numbers follow the
        /// current culture's format.
        /// </summary>
        public string Serialise() {
            var sb = new StringBuilder();
            sb.AppendLine(string.Join("\t", this.Columns.Cast<System.Data.DataColumn>().Select(x => x.ColumnName).ToList()));
            foreach (System.Data.DataRow row in this.Rows) {
                sb.AppendLine(string.Join("\t", row.ItemArray.Select(c => c.ToString())));
            }
            return sb.ToString();
        }
    }
}
