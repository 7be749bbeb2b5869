/*
 * Builds the assay table of an ISA export as a DataTable with one row per chromatogram sample,
 * then writes it out tab-separated. The constructor appends columns left to right in the order
 * they appear in the file: sample name, the metabolite extraction protocol and its parameters,
 * extract name, the GC/MS protocol with parameters and ontology terms, then assay and data-file
 * columns. Each Add helper from the base class fills every row the base constructor already
 * created, so rows exist before any column is added. GetStream runs the constructor and serializes
 * the result into a rewound memory stream.
 */
using System;
using System.Linq;
using System.Data;
using System.IO;
using XemlUtilities.DataSet;
using XemlUtilities.ISA.Protocol;

namespace XemlUtilities.ISA
{
    class Assay : IsaTable
    {
        private Assay(XemlDataSet xds, Guid xemlId, string connectionString)
            : base(xds)
        {
            var sampleName = new DataColumn("Sample Name", typeof(string));
            sampleName.AllowDBNull = false;
            this.Columns.Add(sampleName);
            foreach (DataRow item in this.Rows)
            {
                // Single throws unless exactly one mapping for this sample has SubKey
                // "Chromatogram", so a sample with none or with two stops the whole export.
                item[sampleName] = xds.SampleMapping.Single(x => x.FK_Sample == GetSampleId(item) && x.SubKey == "Chromatogram").Value;
            }

            // Metabolite Extraction column
            var protocolParameters = ProtocolBase.GetProtocols().Where(x => x.GetType() == typeof(MetaboliteExtraction));
            foreach (MetaboliteExtraction mextraction in protocolParameters)
            {
                // Each protocol contributes one Protocol REF column holding its name in every row,
                // followed by one Parameter Value column per named parameter; a parameter without
                // a name adds nothing.
                this.AddProtocolRefColumn(mextraction.Name);
                foreach (Parameter parameter in mextraction.GetParameters())
                {
                    if (parameter.Name != null)
                    {
                        AddParameterValueColumn(parameter.Name, parameter.Value);
                    }
                }
            }

            var extractName = new DataColumn("Extract Name", typeof(string));
            extractName.AllowDBNull = false;
            this.Columns.Add(extractName);
            foreach (DataRow item in this.Rows)
            {
                // Extract Name takes the same chromatogram value as Sample Name, under the same
                // single-match rule.
                item[extractName] = xds.SampleMapping.Single(x => x.FK_Sample == GetSampleId(item) && x.SubKey == "Chromatogram").Value;
            }

            // GS/MS Experiment
            protocolParameters = ProtocolBase.GetProtocols().Where(x => x.GetType() == typeof(GcMs));
            foreach (GcMs gcms in protocolParameters)
            {
                AddProtocolRefColumn(gcms.Name);
                foreach (Parameter parameter in gcms.GetParameters())
                {
                    if (parameter.Name != null)
                    {
                        AddParameterValueColumn(parameter.Name, parameter.Value);
                    }
                    // Every GC/MS parameter gets a Term Source REF and Term Accession Number pair
                    // so the columns line up; without an accession the pair is added empty, its
                    // cells stay DBNull and are written as empty text.
                    if (parameter.AccessionNr != null)
                    {
                        AddTermSourceREFColumn(parameter.AccessionNr.Ontology.Acronym);
                        AddTermAccessionNumberColumn(parameter.AccessionNr.AccessionNr);
                    }
                    else
                    {
                        AddTermSourceREFColumn(string.Empty);
                        AddTermAccessionNumberColumn(string.Empty);
                    }
                }
            }

            AddColumn("Labeled Extract Name", string.Empty);
            var msassayname = new DataColumn("MS Assay Name", typeof(string));
            msassayname.AllowDBNull = false;
            this.Columns.Add(msassayname);
            foreach (DataRow item in this.Rows)
            {
                // MS Assay Name repeats the chromatogram value already stored as Sample Name.
                item[msassayname] = item[sampleName];
            }


            // Only the protocol name is needed, so the instance is disposed right after its
            // Protocol REF column is added.
            using (MetaboliteIdentification mi = new MetaboliteIdentification())
            {
                AddProtocolRefColumn(mi.Name);
            }


            AddColumn("Normalization Name", string.Empty);
            AddColumn("Data Transformation Name", string.Empty);
            AddColumn("Metabolite Assignment File", MetaboliteProfile.GetFileName(xds));
        }

        public static MemoryStream GetStream(XemlDataSet xds, Guid xemlId, string connectionstring)
        {
            // The table is disposed on return but the memory stream is not, and it is rewound to
            // position 0 so the caller reads from the first header byte.
            using(Assay table = new Assay(xds, xemlId, connectionstring))
            {
                MemoryStream ms = new MemoryStream();
                table.Write(ms);
                ms.Seek(0, SeekOrigin.Begin);
                return ms;
            }
        }

        public static string GetFileName(XemlDataSet xds)
        {
            // Single requires exactly one document row; a putative file name of exp1 gives
            // a_exp1.txt.
            return string.Format("a_{0}.txt", xds.Document.Single().PutativeFileName);
        }

        public string GetSampleName(int id)
        {
            return string.Format("sample_{0}", id);
        }

        private string truncate(string s)
        {
            // Keeps at most the first 250 characters: a 300-character string is cut to 250, a
            // shorter one comes back whole.
            return s.Substring(0, Math.Min(s.Length, 250));
        }

        /// <summary>
        /// Both column events pass the proposed value through escape, turning each "=&gt;" into
        /// "&gt;".
        /// </summary>
        protected override void OnColumnChanged(DataColumnChangeEventArgs e)
        {
            base.OnColumnChanged(e);
            e.ProposedValue = escape(e.ProposedValue.ToString());
        }

        protected override void OnColumnChanging(DataColumnChangeEventArgs e)
        {
            base.OnColumnChanging(e);
            e.ProposedValue = escape(e.ProposedValue.ToString());
        }
    }
}
