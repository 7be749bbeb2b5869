/*
 * Builds the study sheet of an ISA-Tab export from a XEML data set and returns it as a text
 * stream. The constructor adds column groups in a fixed order, filling each group for every row
 * before adding the next. The groups are: source name, organism part with its ontology references,
 * organism with NCBI taxon accessions, a constant protocol reference, one factor value group per
 * growth step, and the chromatogram sample name. Each lookup goes from a row through GetSampleId
 * into the data set's sample, partition, material, term, observation, annotation and value tables.
 * GetStream and GetFileName are the only entry points.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data.SqlClient;
using XemlUtilities.DataSet;
using XemlUtilities.ISA.Ontology;
using XemlUtilities.ISA.Protocol;
using XemlUtilities.ISA.Assay;
using System.Text.RegularExpressions;

namespace XemlUtilities.ISA
{
    class Study : IsaTable
    {
        private static Regex rxNCBITaxon = new Regex("(NCBITaxon:\\d+)", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        private Study(XemlDataSet xds)
            : base(xds)
        {
            var sampleIdColumn = new DataColumn("Source Name", System.Type.GetType("System.String"));
            sampleIdColumn.AllowDBNull = false;
            Columns.Add(sampleIdColumn);

            foreach (DataRow row in Rows)
            {
                var sampleId = GetSampleId(row);
                // Single throws unless all mappings of the sample share exactly one replicate
                // description, so a sample with no mapping also fails here.
                row[sampleIdColumn] = xds.SampleMapping.Where(x => x.FK_Sample == sampleId).Select(x => x.GetReplicateDescription()).Distinct().Single();
            }

            var sampleOrganismpartColumn = new DataColumn("Characteristics[organism part]", System.Type.GetType("System.String"));
            var termSourceRefColumn = CreateTermSourceREF();
            var accessionNumberColumn = CreateTermAccessionNumber();
            Columns.AddRange(new DataColumn[] { sampleOrganismpartColumn, termSourceRefColumn, accessionNumberColumn });

            foreach (DataRow row in Rows)
            {
                var sampleId = GetSampleId(row);
                var sampleRow = xds.Sample.Single(x => x.Id == sampleId);
                // Materials are reached through the sample's partitions, and their terms give the
                // organism part cell.
                var materials = 
                    xds.Partition.Where(p => p.FK_Sample == sampleRow.Id)
                    .Join(xds.Material, p => p.Id, m => m.FK_Partition, (p, m) => m);
                var terms =
                    materials.Join(xds.Term, m => m.FK_Term, t => t.Id, (m, t) => t);
                var usedOntologies = new List<OntologyBase>();
                // Each term is resolved to its ontology's namespace alias, so a sample with three
                // terms from one ontology yields one alias.
                foreach (var ontologyString in terms.Select(x => (x.Table.DataSet as XemlDataSet).Ontology.Single(y => y.Id == x.FK_Ontology).GetProperNameSpaceAlias()).Distinct().ToList())
                {
                    var ontology = OntologyBase.GetOrCreateOntology(ontologyString);
                    // The Contains check keeps the acronym list free of repeated ontology objects.
                    if (!usedOntologies.Contains(ontology))
                    {
                        usedOntologies.Add(ontology);
                    }
                }

                // Several terms share one cell, separated by semicolons, so terms named "leaf" and
                // "stem" become "leaf;stem".
                row[sampleOrganismpartColumn] = string.Join(";", terms.Select(x=>x.Name).Distinct());
                row[termSourceRefColumn] = string.Join(";", usedOntologies.Select(x=>x.Acronym).ToList());
                row[accessionNumberColumn] = string.Join(";", terms.Select(x => x.TermId).Distinct())
;
            }

            var sampleOrganismColumn = new DataColumn("Characteristics[Organism]", System.Type.GetType("System.String"));
            // Each characteristic gets its own term source and accession columns, so these
            // variables now point at a second pair.
            termSourceRefColumn = CreateTermSourceREF();
            accessionNumberColumn = CreateTermAccessionNumber();
            Columns.AddRange(new DataColumn[] { sampleOrganismColumn, termSourceRefColumn, accessionNumberColumn });

            var efo = OntologyBase.GetOrCreateOntology("EFO");

            foreach (DataRow row in Rows)
            {
                var sampleId = GetSampleId(row);
                var sampleRow = xds.Sample.Single(x => x.Id == sampleId);
                var observations = sampleRow.GetObservations().Distinct().ToList();
                // Only pools with an annotation id are used. Single throws unless that id matches
                // exactly one annotation tagged NcbiTaxonomyId. Values are deduplicated, sorted
                // and prefixed, so "123" becomes "NCBITaxon:123".
                var annotations = observations.Select(x=>x.IndividualsPoolRowParent).Where(x => !x.IsAnnotationIdNull())
                    .Select(x => xds.Annotation.Single(y => y.Id == x.AnnotationId && y.Tag == "NcbiTaxonomyId"))
                    .Select(x => x.Annotation).Distinct().OrderBy(x => x).Select(x => "NCBITaxon:" + x);

                row[sampleOrganismColumn] = string.Join(";", observations.Select(x => x.IndividualsPoolRowParent.GermPlasm).Distinct());
                // The term source is EFO for every row, whatever the taxon accessions hold.
                row[termSourceRefColumn] = efo.Acronym;
                row[accessionNumberColumn] = string.Join(";", annotations);
            }

            var usedProtocol = new DataColumn("Protocol REF", System.Type.GetType("System.String"));
            Columns.Add(usedProtocol);

            foreach (DataRow row in Rows)
            {
                row[usedProtocol] = "growth protocol";
            }

            var growthProtocol = new Growth(xds);
            var growthSteps = growthProtocol.GetGrowthSteps();

            foreach (var growthStep in growthProtocol.GetGrowthSteps())
            {
                string factorValueCaption = string.Format("Factor Value [{0}]", growthStep);
                // The count of existing columns with this caption keeps column names unique. A
                // second step with caption "Factor Value [x]" is named "Factor Value [x]1" and
                // also reads index 1 of the value list.
                var duplicateNumber = GetColumns().Count(x => x.Caption == factorValueCaption);
                var factorValueColumnName = factorValueCaption + duplicateNumber;
                var factorValueColumn = new DataColumn(factorValueColumnName, System.Type.GetType("System.String"));
                factorValueColumn.Caption = factorValueCaption;

                var unitColumn = CreateUnit();
                var accessionColumn = CreateTermAccessionNumber();
                var termSourceColumn = CreateTermSourceREF();
                this.Columns.AddRange(new DataColumn[] { factorValueColumn, unitColumn, termSourceColumn, accessionColumn });

                foreach (DataRow row in this.Rows)
                {
                    var sampleId = GetSampleId(row);
                    // Values are looked up by the sample's story, the step id and the step time. A
                    // null entry leaves all four cells of the group empty.
                    var factorValue = xds.Value.GetLatestValues(xds.Sample.Single(x => x.Id == sampleId).FK_Story, growthStep.id, growthStep.time.Value)[duplicateNumber];
                    if (factorValue != null)
                    {
                        row[factorValueColumn] = factorValue.Value;
                        if (!factorValue.IsUnitNull())
                        {
                            // Double quotes are stripped from the unit text before it is stored.
                            row[unitColumn] = factorValue.Unit.Replace("\"", string.Empty); ;
                        }
                        row[accessionColumn] = growthStep.term.AccessionNr;
                        row[termSourceColumn] = growthStep.term.Ontology.Acronym;
                    }
                }
            }

            var missingSampleNameColumn = new DataColumn("smallmolecule_abundance_std_error_sub");
            var sampleNameColumn = new DataColumn("Sample Name");
            Columns.Add(sampleNameColumn);
            foreach (DataRow row in Rows)
            {
                var sampleId = GetSampleId(row);
                // A sample without a Chromatogram mapping keeps an empty Sample Name. More than
                // one such mapping makes SingleOrDefault throw.
                var sampleNameRow = xds.SampleMapping.SingleOrDefault(x => x.FK_Sample == sampleId && x.SubKey == "Chromatogram");
                if (sampleNameRow != null)
                {
                    row[sampleNameColumn] = sampleNameRow.Value;
                }
            }
        }

        /// <summary>
        /// The Study table is disposed once it is written. The returned stream is rewound to
        /// position 0 and belongs to the caller.
        /// </summary>
        public static MemoryStream GetStream(XemlDataSet xds)
        {
            using (var isa = new Study(xds))
            {
                var ms = new MemoryStream();
                isa.Write(ms);
                ms.Seek(0, SeekOrigin.Begin);
                return ms;
            }
        }

        public static string GetFileName(XemlDataSet xds)
        {
            // The data set must hold exactly one document row, or Single throws.
            return string.Format("s_{0}.txt", xds.Document.Single().PutativeFileName);
        }

    }
}
