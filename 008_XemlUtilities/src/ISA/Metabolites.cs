/*
 * Builds the metabolite table of an ISA export as a DataTable, one output row per row of heat-map
 * data loaded from the database for an experiment, and writes it tab-separated. The constructor
 * first fixes twenty metabolite columns, then appends every source column after the first five as
 * a sample column with the same name and type. Each row takes its identifier, chemical formula and
 * InChI from the source, empty text for the other fixed columns, and copies the sample values
 * across unchanged. GetStream runs the constructor and serializes the table into a rewound memory
 * stream; GetFileName gives the matching file name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using braneVel.XemlProfile;
using System.Data;
using System.IO;
using XemlUtilities.DataSet;

namespace XemlUtilities.ISA
{
    public class Metabolites : DataTable
    {
        XemlDataSet xds;
        Guid xemlId;
        string connectionString;

        public Metabolites(Guid xemlId, string connectionString)
        {
            // The source table lives only for the constructor; everything needed is copied into
            // this table before it is disposed.
            using (IsaExportDataTable dt = new IsaExportDataTable(xemlId))
            {
                // Loads the heat-map rows the fill loop reads; Field calls below need columns
                // named identifier, chemical_formula and comment[inchi] in the result.
                dt.GetXemlExperimentHeatMapData(connectionString);

                #region column definitions
                DataColumn databaseIdentifierColumn = new DataColumn("database_identifier", typeof(string));
                // The identifier column disallows nulls, so a source row without an identifier
                // makes Rows.Add fail.
                databaseIdentifierColumn.AllowDBNull = false;
                this.Columns.Add(databaseIdentifierColumn);

                DataColumn chemicalFormulaColumn = new DataColumn("chemical_formula", typeof(string));
                this.Columns.Add(chemicalFormulaColumn);

                DataColumn smilesColumn = new DataColumn("smiles", typeof(string));
                this.Columns.Add(smilesColumn);

                DataColumn inchiColumn = new DataColumn("inchi", typeof(string));
                this.Columns.Add(inchiColumn);

                DataColumn metaboliteIdentificationColumn = new DataColumn("metabolite_identification", typeof(string));
                this.Columns.Add(metaboliteIdentificationColumn);

                DataColumn massToChargeColumn = new DataColumn("mass_to_charge", typeof(string));
                this.Columns.Add(massToChargeColumn);

                DataColumn fragmentationColumn = new DataColumn("fragmentation", typeof(string));
                this.Columns.Add(fragmentationColumn);

                DataColumn modificationsColumn = new DataColumn("modifications", typeof(string));
                this.Columns.Add(modificationsColumn);

                DataColumn chargeColumn = new DataColumn("charge", typeof(string));
                this.Columns.Add(chargeColumn);

                DataColumn retentionTimeColumn = new DataColumn("retention_time", typeof(string));
                this.Columns.Add(retentionTimeColumn);

                DataColumn taxidColumn = new DataColumn("taxid", typeof(string));
                this.Columns.Add(taxidColumn);

                DataColumn speciesColumn = new DataColumn("species", typeof(string));
                this.Columns.Add(speciesColumn);

                DataColumn databaseColumn = new DataColumn("database", typeof(string));
                this.Columns.Add(databaseColumn);

                DataColumn databaseVersionColumn = new DataColumn("database_version", typeof(string));
                this.Columns.Add(databaseVersionColumn);

                DataColumn reliabilityColumn = new DataColumn("reliability", typeof(string));
                this.Columns.Add(reliabilityColumn);

                DataColumn uriColumn = new DataColumn("uri", typeof(string));
                this.Columns.Add(uriColumn);

                DataColumn searchEngineColumn = new DataColumn("search_engine", typeof(string));
                this.Columns.Add(searchEngineColumn);

                DataColumn searchEngineScoreColumn = new DataColumn("search_engine_score", typeof(string));
                this.Columns.Add(searchEngineScoreColumn);

                DataColumn smallMoleculeAbundanceSubColumn = new DataColumn("smallmolecule_abundance_sub", typeof(string));
                this.Columns.Add(smallMoleculeAbundanceSubColumn);

                DataColumn smallMoleculeAbundanceStdevSubColumn = new DataColumn("smallmolecule_abundance_stdev_sub", typeof(string));
                this.Columns.Add(smallMoleculeAbundanceStdevSubColumn);
                #endregion column definitions

                #region sample columns
                // The first five source columns are left out; each later one keeps its name and
                // type, so a source name equal to one of the twenty fixed names throws a
                // DuplicateNameException.
                foreach (DataColumn dc in dt.Columns.Cast<DataColumn>().Skip(5))
                {
                    this.Columns.Add(dc.ColumnName, dc.DataType);
                }
                #endregion sample columns

                #region fill data
                // The culture set here stays on the current thread after the constructor returns,
                // so later ToString calls in Write also format numeric values under en-US, for
                // example 1.5 rather than 1,5.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                // i advances once per pass of the foreach, so dt.Rows[i] is the same row as row.
                int i = 0;
                foreach (DataRow row in dt.Rows)
                {
                    var newrow = this.NewRow();

                    #region metabolites
                    // Only identifier, chemical formula and InChI are taken from the source; the
                    // other fixed columns are set to empty text.
                    newrow[databaseIdentifierColumn] = row.Field<String>("identifier");
                    newrow[chemicalFormulaColumn] = row.Field<String>("chemical_formula");
                    newrow[smilesColumn] = string.Empty;
                    newrow[inchiColumn] = row.Field<String>("comment[inchi]");
                    newrow[metaboliteIdentificationColumn] = string.Empty;
                    newrow[massToChargeColumn] = string.Empty;
                    newrow[fragmentationColumn] = string.Empty;
                    newrow[modificationsColumn] = string.Empty;
                    newrow[chargeColumn] = string.Empty;
                    newrow[retentionTimeColumn] = string.Empty;
                    newrow[taxidColumn] = string.Empty;
                    newrow[speciesColumn] = string.Empty;
                    newrow[databaseColumn] = string.Empty;
                    newrow[databaseVersionColumn] = string.Empty;
                    newrow[reliabilityColumn] = string.Empty;
                    newrow[uriColumn] = string.Empty;
                    newrow[searchEngineColumn] = string.Empty;
                    newrow[smallMoleculeAbundanceSubColumn] = string.Empty;
                    newrow[smallMoleculeAbundanceStdevSubColumn] = string.Empty;
                    #endregion metabolites

                    #region sample columns
                    // Copies by column name, which matches because the sample columns above were
                    // created with the source names.
                    foreach (DataColumn dc in dt.Columns.Cast<DataColumn>().Skip(5))
                    {
                        newrow[dc.ColumnName] = dt.Rows[i][dc.ColumnName];
                    }
                    #endregion sample columns

                    this.Rows.Add(newrow);

                    i++;
                }
                #endregion fill data
            }

        }

        /// <summary>
        /// Exposes the columns as a typed sequence so LINQ can select their captions in Write.
        /// </summary>
        public IEnumerable<DataColumn> GetColumns()
        {
            return this.Columns.Cast<DataColumn>();
        }

        public void Write(Stream s)
        {
            StreamWriter writer = new StreamWriter(s);

            // No column is skipped here and no caption was set, so the header is exactly the
            // column names.
            writer.WriteLine(string.Join("\t", IsaExporter.Encapsulate(this.GetColumns().Select(x => x.Caption).Select(c => c.ToString()).ToList())));

            foreach (DataRow row in this.Rows)
            {
                // DBNull values become empty text through ToString; numbers format under the
                // thread culture set in the constructor.
                writer.WriteLine(string.Join("\t", IsaExporter.Encapsulate(row.ItemArray.Select(c => c.ToString()).ToList())));
            }

            // Flushed but left open so GetStream can rewind the memory stream.
            writer.Flush();
        }

        public static MemoryStream GetStream(Guid xemlId, string connectionstring)
        {
            using (Metabolites table = new Metabolites(xemlId, connectionstring))
            {
                MemoryStream ms = new MemoryStream();
                table.Write(ms);
                ms.Seek(0, SeekOrigin.Begin);
                // Position 0 lets the caller read from the header line; disposing the table does
                // not close the stream.
                return ms;
            }
        }

        public static string GetFileName(XemlDataSet xds)
        {
            // Single requires exactly one document row; a putative file name of exp1 gives
            // m_exp1.tsv.
            return string.Format("m_{0}.tsv", xds.Document.Single().PutativeFileName);
        }
    }
}
