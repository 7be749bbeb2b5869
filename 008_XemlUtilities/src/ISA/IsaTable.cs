/*
 * Provides the base DataTable for ISA tab-separated tables: a hidden integer id column keyed to
 * the sample, one row per chromatogram sample mapping, and helpers that append ISA-style columns
 * holding one value in every row. ISA headers such as Protocol REF or Term Source REF repeat, but
 * DataTable column names must be unique, so most helpers name a column as its caption plus the
 * count of columns already carrying that caption and keep the header in Caption. Write emits
 * captions and row values tab-joined, leaving out the id column. Column helpers fill only rows
 * that already exist, so the constructor loads rows first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using XemlUtilities.DataSet;
using System.IO;

namespace XemlUtilities.ISA
{
    public abstract class IsaTable : DataTable
    {
        private const string TermSourceREF = "Term Source REF";
        private const string TermAccessionNumber = "Term Accession Number";
        private const string Unit = "Unit";
        private const string ProtocolREF = "Protocol REF";
        private const string ParameterValueColumnTemplate = "Parameter Value[{0}]";

        /// <summary>
        /// Primary key column holding the sample id; the constructor adds it first, which is why
        /// Write skips one column.
        /// </summary>
        protected DataColumn sampleIdCol;

        public IsaTable(XemlDataSet xds)
        {
            sampleIdCol = new DataColumn("id", typeof(int));
            sampleIdCol.AllowDBNull = false;
            Columns.Add(sampleIdCol);
            PrimaryKey = new DataColumn[] { sampleIdCol };
            
            // Rows follow the parent sample's Id order; because id is the primary key, two
            // chromatogram mappings with the same FK_Sample make Rows.Add throw.
            foreach (DataSet.XemlDataSet.SampleMappingRow samplemappingrow in xds.SampleMapping.GetChromatograms().OrderBy(x => x.SampleRowParent.Id))
            {
                Rows.Add(new object[] { samplemappingrow.FK_Sample });
            }
        }


        public IEnumerable<DataColumn> GetColumns()
        {
            return this.Columns.Cast<DataColumn>();
        }


        public void Write(Stream s)
        {
            StreamWriter writer = new StreamWriter(s);

            // The header line uses Caption, so repeated ISA headers such as Term Source REF print
            // under their shared name rather than the numbered column name.
            writer.WriteLine(string.Join("\t", IsaExporter.Encapsulate(this.Columns.Cast<DataColumn>().Skip(1).Select(x => x.Caption).Select(c => c.ToString()).ToList()))); // skip the primary key id column, some identifier fields are null in exception situations

            int msid;
            
            foreach (DataRow row in this.Rows)
            {
                msid = this.GetSampleId(row);
                

                // DBNull cells left by the column helpers turn into empty text through ToString.
                writer.WriteLine(string.Join("\t", IsaExporter.Encapsulate(row.ItemArray.Skip(1).Select(c => c.ToString()).ToList()))); // skip the primary key id column, some identifier fields are null in exception situations
            }

            // Flushed but not disposed, so the stream stays open for the caller to rewind and
            // read.
            writer.Flush();
        }

        internal DataColumn CreateTermSourceREF()
        {
            // Example: with two Term Source REF columns present, the new column is named Term
            // Source REF2 while its caption stays Term Source REF.
            return new DataColumn(TermSourceREF + this.GetColumns().Count(x => x.Caption == TermSourceREF), typeof(string))
            {
                Caption = TermSourceREF
            };
        }

        internal DataColumn CreateTermAccessionNumber()
        {
            return new DataColumn(TermAccessionNumber + this.GetColumns().Count(x => x.Caption == TermAccessionNumber), typeof(string))
            {
                Caption = TermAccessionNumber
            };
        }


        internal DataColumn CreateUnit()
        {
            return new DataColumn(Unit + this.GetColumns().Count(x => x.Caption == Unit), typeof(string))
            {
                Caption = Unit
            };
        }


        private DataColumn AddProtocolRefColumn()
        {
            return new DataColumn(ProtocolREF + this.GetColumns().Count(x => x.Caption == ProtocolREF), typeof(string))
            {
                Caption = ProtocolREF
            };
        }


        internal DataColumn AddProtocolRefColumn(string value)
        {
            // Writes the value into every row without the empty check the other helpers make.
            var dc = base.Columns.Add(ProtocolREF + this.GetColumns().Count(x => x.Caption == ProtocolREF), typeof(string));
            dc.Caption = ProtocolREF;

            foreach (DataRow row in base.Rows)
            {
                row[dc] = value;
            }

            return dc;
        }


        protected DataColumn AddParameterValueColumn(string header, string value)
        {
            // A header of Temperature gives the caption Parameter Value[Temperature]; the first
            // such column is named Parameter Value[Temperature]0, the next Parameter
            // Value[Temperature]1.
            var caption = String.Format(ParameterValueColumnTemplate, header);
            header = caption + this.GetColumns().Count(x => x.Caption == caption);
            var dc = base.Columns.Add(header, typeof(string));
            dc.Caption = caption;

            // A null or empty value leaves every cell DBNull, which Write prints as empty text.
            if (!String.IsNullOrEmpty(value))
            {
                foreach (DataRow row in base.Rows)
                {
                    row[dc] = value;
                }
            }

            return dc;
        }


        protected DataColumn AddTermSourceREFColumn(string value)
        {
            var dc = base.Columns.Add(TermSourceREF + this.GetColumns().Count(x => x.Caption == TermSourceREF), typeof(string));
            dc.Caption = TermSourceREF;

            if (!String.IsNullOrEmpty(value))
            {
                foreach (DataRow row in base.Rows)
                {
                    row[dc] = value;
                }
            }

            return dc;
        }


        protected DataColumn AddTermAccessionNumberColumn(string value)
        {
            var dc = base.Columns.Add(TermAccessionNumber + this.GetColumns().Count(x => x.Caption == TermAccessionNumber), typeof(string));
            dc.Caption = TermAccessionNumber;

            if (!String.IsNullOrEmpty(value))
            {
                foreach (DataRow row in base.Rows)
                {
                    row[dc] = value;
                }
            }

            return dc;
        }


        protected DataColumn AddColumn(string header, string value)
        {
            // No caption is set, so it defaults to the column name; a header repeated here throws
            // a DuplicateNameException since no counter is appended.
            var dc = base.Columns.Add(header, typeof(string));

            if (!String.IsNullOrEmpty(value))
            {
                foreach (DataRow row in base.Rows)
                {
                    row[dc] = value;
                }
            }

            return dc;
        }

        internal int GetSampleId(DataRow samplerow)
        {
            // The id column disallows nulls, so Field<int> always has a value to read.
            return samplerow.Field<int>(this.sampleIdCol);
        }

        public string escape(string input)
        {
            // Example: "a=>b" becomes "a>b"; text without "=>" is returned unchanged.
            return input.Replace("=>", ">");
        }
    }
}
