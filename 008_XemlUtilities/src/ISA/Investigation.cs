/*
 * Builds the investigation part of an ISA-Tab export as a tab-separated text file in memory and
 * returns it as a stream. Each block starts with a section header row, followed by rows made of a
 * label and one or more quoted cells. Values come from three places: the single Document row of
 * the XemlDataSet, the ontologies registered through OntologyBase, and the protocols listed by
 * ProtocolBase. The study and assay file names come from Study.GetFileName and Assay.GetFileName,
 * so this file points to the files that sit beside it. The OBI terms must be registered before the
 * ontology rows are written, because those rows list only the ontologies known at that moment.
 */
using System;
using System.IO;
using XemlUtilities.DataSet;
using System.Linq;
using System.Collections.Generic;
using XemlUtilities.ISA.Protocol.Growth;
using XemlUtilities.ISA.Ontology;
using XemlUtilities.ISA.Protocol;

namespace XemlUtilities.ISA
{
    class Investigation
    {
        /// <summary>
        /// Calls xds.Document.Single() many times, so it throws unless the Document table holds
        /// exactly one row. The StreamWriter is never disposed, because disposing it would also
        /// close the MemoryStream that is returned. The caller owns the stream and must dispose it.
        /// </summary>
        public static MemoryStream GetStream(XemlDataSet xds, Guid xemlId, String connectionString)
        {
            MemoryStream ms = new MemoryStream();
            StreamWriter sw = new StreamWriter(ms);

            // Getting or creating these terms here also registers the OBI ontology. That ensures
            // the ontology source reference rows below include it, and gives the assay and design
            // rows their term names and URIs.
            OntologyBase ontology = OntologyBase.GetOrCreateOntology("OBI");
            Term obi_measurement_metabolite_profiling = OntologyBase.GetOrCreateTermName("OBI", "metabolite profiling");
            obi_measurement_metabolite_profiling.AccessionNr = "OBI_0000366";
            Term obi_technology_mass_spectrometer = OntologyBase.GetOrCreateTermName("OBI", "mass spectrometry");
            obi_technology_mass_spectrometer.AccessionNr = "OBI_0000470";
            Term obi_environmental_intervention_design = OntologyBase.GetOrCreateTermName("OBI", "intervention design");
            obi_environmental_intervention_design.AccessionNr = "OBI_0000115";
            Term obi_environmental_stimulus_or_stress_design = OntologyBase.GetOrCreateTermName("OBI", "stimulus or stress design");
            obi_environmental_stimulus_or_stress_design.AccessionNr = "OBI_0001396";

            sw.WriteLine("ONTOLOGY SOURCE REFERENCE");
            // Each of the four source reference rows enumerates GetOntologies() on its own. The
            // columns line up only if that enumeration returns the ontologies in the same order
            // every time. For example, with two ontologies registered, each row holds the label
            // plus two quoted cells.
            sw.WriteLine(String.Join("\t", new[] { "Term Source Name" }.Concat(IsaExporter.Encapsulate("\"", OntologyBase.GetOntologies().Select(x => x.Acronym).ToArray()))));
            sw.WriteLine(String.Join("\t", new[] { "Term Source File" }.Concat(IsaExporter.Encapsulate("\"", OntologyBase.GetOntologies().Select(x => x.OntologyURL).ToArray()))));
            sw.WriteLine(String.Join("\t", new[] { "Term Source Version" }.Concat(IsaExporter.Encapsulate("\"", OntologyBase.GetOntologies().Select(x => x.Version).ToArray()))));
            sw.WriteLine(String.Join("\t", new[] { "Term Source Description" }.Concat(IsaExporter.Encapsulate("\"", OntologyBase.GetOntologies().Select(x => x.Name).ToArray()))));
            sw.WriteLine("INVESTIGATION");
            // Unknown investigation fields are written as a pair of double quotes, so the cell is
            // still present rather than missing from the row.
            sw.WriteLine("Investigation Identifier\t{0}", QuotedEmptyString());
            sw.WriteLine("Investigation Title\t{0}", QuotedEmptyString());
            sw.WriteLine("Investigation Description\t{0}", QuotedEmptyString());
            sw.WriteLine("Investigation Submission Date\t{0}", QuotedEmptyString());
            sw.WriteLine("Investigation Public Release Date\t{0}", QuotedEmptyString());
            sw.WriteLine("INVESTIGATION PUBLICATIONS");
            sw.WriteLine("Investigation PubMed ID\t{0}", QuotedEmptyString());
            sw.WriteLine("Investigation Publication DOI\t{0}", QuotedEmptyString());
            sw.WriteLine("Investigation Publication Author List\t{0}", QuotedEmptyString());
            sw.WriteLine("Investigation Publication Title\t{0}", QuotedEmptyString());
            sw.WriteLine("Investigation Publication Status\t{0}", QuotedEmptyString());
            sw.WriteLine("Investigation Publication Status Term Accession Number\t{0}", QuotedEmptyString());
            sw.WriteLine("Investigation Publication Status Term Source REF\t{0}", QuotedEmptyString());
            sw.WriteLine("INVESTIGATION CONTACTS");
            sw.WriteLine("Investigation Person Last Name\t{0}", QuotedEmptyString());
            sw.WriteLine("Investigation Person First Name\t{0}", QuotedEmptyString());
            sw.WriteLine("Investigation Person Mid Initials\t{0}", QuotedEmptyString());
            sw.WriteLine("Investigation Person Email\t{0}", QuotedEmptyString());
            sw.WriteLine("Investigation Person Phone\t{0}", QuotedEmptyString());
            sw.WriteLine("Investigation Person Fax\t{0}", QuotedEmptyString());
            sw.WriteLine("Investigation Person Address\t{0}", QuotedEmptyString());
            sw.WriteLine("Investigation Person Affiliation\t{0}", QuotedEmptyString());
            sw.WriteLine("Investigation Person Roles\t{0}", QuotedEmptyString());
            sw.WriteLine("Investigation Person Roles Term Accession Number\t{0}", QuotedEmptyString());
            sw.WriteLine("Investigation Person Roles Term Source REF\t{0}", QuotedEmptyString());

            sw.WriteLine("STUDY");
            sw.WriteLine("Study Identifier\t{0}", IsaExporter.Encapsulate(xds.Document.Single().XemlId.ToString()));
            sw.WriteLine("Study Title\t{0}", IsaExporter.Encapsulate(xds.Document.Single().Name));
            // Line breaks would split the row in the tab-separated output, so each "\r\n", and
            // each lone "\r" or "\n" as XML loading leaves them, becomes a space.
            sw.WriteLine("Study Description\t{0}", IsaExporter.Encapsulate(xds.Document.Single().IsDescriptionNull() ? String.Empty : xds.Document.Single().Description.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ')));
            // The yyyy-MM-dd format with the invariant culture keeps the date text the same
            // whatever the machine's regional settings are.
            sw.WriteLine("Study Submission Date\t{0}", IsaExporter.Encapsulate(xds.Document.Single().StartDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)));
            // The release date is the time of export, so two exports of the same document can
            // differ in this row.
            sw.WriteLine("Study Public Release Date\t{0}", IsaExporter.Encapsulate(DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)));
            sw.WriteLine("Study File Name\t{0}", IsaExporter.Encapsulate(Study.GetFileName(xds)));
            sw.WriteLine("STUDY DESIGN DESCRIPTORS");
            sw.WriteLine("Study Design Type\t" + String.Join("\t", IsaExporter.Encapsulate(new[] { obi_environmental_intervention_design.Name, obi_environmental_stimulus_or_stress_design.Name })));
            sw.WriteLine("Study Design Type Term Accession Number\t" + String.Join("\t", IsaExporter.Encapsulate(new[] { obi_environmental_intervention_design.URI, obi_environmental_stimulus_or_stress_design.URI })));
            sw.WriteLine("Study Design Type Term Source REF\t" + String.Join("\t", IsaExporter.Encapsulate(new[] { obi_environmental_intervention_design.Ontology.Acronym, obi_environmental_stimulus_or_stress_design.Ontology.Acronym })));
            sw.WriteLine("STUDY PUBLICATIONS");
            sw.WriteLine("Study PubMed ID\t{0}", QuotedEmptyString());
            // Experiment keywords that start with "doi:" are taken as publication DOIs, and each
            // one becomes its own quoted cell. With two such keywords, the row gets two cells and
            // the status below is "published". With none, the row gets a single empty quoted cell
            // and the status is "unpublished".
            String[] _StudyPublicationDOI = IsaExporter.Encapsulate(xds.ExperimentKeywords.Where(x => x.Keyword.StartsWith("doi:")).Select(x => x.Keyword).ToArray());
            sw.WriteLine("Study Publication DOI\t{0}", _StudyPublicationDOI.Count() == 0 ? IsaExporter.Encapsulate(String.Empty) : String.Join("\t", _StudyPublicationDOI));
            sw.WriteLine("Study Publication Author List\t{0}", QuotedEmptyString());
            sw.WriteLine("Study Publication Title\t{0}", QuotedEmptyString());
            sw.WriteLine("Study Publication Status\t{0}", _StudyPublicationDOI.Count() == 0 ? IsaExporter.Encapsulate("unpublished") : IsaExporter.Encapsulate("published"));
            sw.WriteLine("Study Publication Status Term Accession Number\t{0}", QuotedEmptyString());
            sw.WriteLine("Study Publication Status Term Source REF\t{0}", QuotedEmptyString());

            List<ProtocolBase> protocols = ProtocolBase.GetProtocols().ToList();
            // Throws unless exactly one protocol is a Growth. Distinct removes duplicate growth
            // steps using the GrowthStep type's own equality. Each remaining step becomes one
            // study factor column, in the same order across the four factor rows.
            List<GrowthStep> growthSteps = (protocols.Single(x => x is Growth) as Growth).GetGrowthSteps().Distinct().ToList();

            sw.WriteLine("STUDY FACTORS");
            sw.WriteLine("Study Factor Name\t{0}", String.Join("\t", (from x in growthSteps select IsaExporter.Encapsulate(x.ToString())).ToList()));
            sw.WriteLine("Study Factor Type\t{0}", String.Join("\t", (from x in growthSteps select IsaExporter.Encapsulate(x.Context)).ToList()));
            sw.WriteLine("Study Factor Type Term Accession Number\t{0}", String.Join("\t", (from x in growthSteps select IsaExporter.Encapsulate(x.term.URI)).ToList()));
            sw.WriteLine("Study Factor Type Term Source REF\t{0}", String.Join("\t", IsaExporter.Encapsulate((from x in growthSteps select x.term.Ontology.Acronym).ToList())));

            sw.WriteLine("STUDY ASSAYS");
            sw.WriteLine("Study Assay File Name\t{0}", IsaExporter.Encapsulate(Assay.GetFileName(xds)));
            sw.WriteLine("Study Assay Measurement Type\t{0}", IsaExporter.Encapsulate(obi_measurement_metabolite_profiling.Name));
            sw.WriteLine("Study Assay Measurement Type Term Accession Number\t{0}", IsaExporter.Encapsulate(obi_measurement_metabolite_profiling.URI));
            sw.WriteLine("Study Assay Measurement Type Term Source REF\t{0}", IsaExporter.Encapsulate(ontology.Acronym));
            sw.WriteLine("Study Assay Technology Type\t{0}", IsaExporter.Encapsulate(obi_technology_mass_spectrometer.Name));
            sw.WriteLine("Study Assay Technology Type Term Accession Number\t{0}", IsaExporter.Encapsulate(obi_technology_mass_spectrometer.URI));
            sw.WriteLine("Study Assay Technology Type Term Source REF\t{0}", IsaExporter.Encapsulate(ontology.Acronym));
            sw.WriteLine("Study Assay Technology Platform\t{0}", IsaExporter.Encapsulate("GC-MS"));

            // Holds each protocol's accession term in protocol order, and an entry may be null.
            // The two rows that read this list write an empty cell for a null entry, so their
            // columns still line up with the protocol names.
            List<Term> oboProtocolType = (from x in protocols select x.AccessionNr).ToList();

            sw.WriteLine("STUDY PROTOCOLS");
            // Every protocol row lists one cell per protocol, in the order GetProtocols() returned
            // them. Changing that order in one row but not the others would pair names with the
            // wrong types.
            sw.WriteLine("Study Protocol Name\t{0}", String.Join("\t", IsaExporter.Encapsulate((from x in protocols select x.Name).ToList())));
            sw.WriteLine("Study Protocol Type\t{0}", String.Join("\t", IsaExporter.Encapsulate((from x in protocols select x.Type).ToList())));
            sw.WriteLine("Study Protocol Type Term Accession Number\t{0}", String.Join("\t", IsaExporter.Encapsulate((from x in oboProtocolType select x != null ? x.URI : String.Empty).ToList())));
            sw.WriteLine("Study Protocol Type Term Source REF\t{0}", String.Join("\t", IsaExporter.Encapsulate((from x in oboProtocolType select x != null ? x.Ontology.Acronym : String.Empty).ToList())));
            sw.WriteLine("Study Protocol Description\t{0}", String.Join("\t", IsaExporter.Encapsulate((from x in protocols select x.Description).ToList())));
            // Each protocol gets the same URI, built by filling UriTemplate with xemlId rather
            // than with anything from the protocol itself.
            sw.WriteLine("Study Protocol URI\t{0}", String.Join("\t", IsaExporter.Encapsulate((from x in protocols select String.Format(XemlDataSet.DocumentDataTable.UriTemplate, xemlId)).ToList())));
            // Writes one empty quoted cell per protocol, so this row is as wide as the protocol
            // name row.
            sw.WriteLine("Study Protocol Version\t{0}", EmptyProtocolPlaceholder(protocols));
            sw.WriteLine("Study Protocol Parameters Name\t{0}", String.Join("\t", IsaExporter.Encapsulate((from x in protocols select String.Join(";", from y in x.GetParameters() select y.Name)).ToList())));
            sw.WriteLine("Study Protocol Parameters Name Term Accession Number\t{0}", String.Join("\t", IsaExporter.Encapsulate((from x in protocols select String.Join(";", from y in x.GetParameters() select y.AccessionNr != null ? String.Empty : String.Empty)).ToList())));
            sw.WriteLine("Study Protocol Parameters Name Term Source REF\t{0}", String.Join("\t", IsaExporter.Encapsulate((from x in protocols select String.Join(";", from y in x.GetParameters() select y.AccessionNr != null ? String.Empty : String.Empty)).ToList())));
            sw.WriteLine("Study Protocol Components Name\t{0}", EmptyProtocolPlaceholder(protocols));
            sw.WriteLine("Study Protocol Components Type\t{0}", EmptyProtocolPlaceholder(protocols));
            sw.WriteLine("Study Protocol Components Type Term Accession Number\t{0}", EmptyProtocolPlaceholder(protocols));
            sw.WriteLine("Study Protocol Components Type Term Source REF\t{0}", EmptyProtocolPlaceholder(protocols));

            sw.WriteLine("STUDY CONTACTS");
            // The typed row's Is...Null checks come first because reading a DBNull column through
            // the strongly typed property throws. A missing name therefore becomes an empty quoted
            // cell.
            sw.WriteLine("Study Person Last Name\t{0}", IsaExporter.Encapsulate(xds.Document.Single().IsExperimenterLastNameNull() ? String.Empty : xds.Document.Single().ExperimenterLastName));
            sw.WriteLine("Study Person First Name\t{0}", IsaExporter.Encapsulate(xds.Document.Single().IsExperimenterFirstNameNull() ? String.Empty : xds.Document.Single().ExperimenterFirstName));
            sw.WriteLine("Study Person Mid Initials\t{0}", QuotedEmptyString());
            sw.WriteLine("Study Person Email\t{0}", IsaExporter.Encapsulate(xds.Document.Single().IsExperimenterEmailNull() ? String.Empty : xds.Document.Single().ExperimenterEmail));
            sw.WriteLine("Study Person Phone\t{0}", QuotedEmptyString());
            sw.WriteLine("Study Person Fax\t{0}", QuotedEmptyString());
            sw.WriteLine("Study Person Address\t{0}", QuotedEmptyString());
            sw.WriteLine("Study Person Affiliation\t{0}", IsaExporter.Encapsulate(xds.Document.Single().IsOrganisationNull() ? String.Empty : xds.Document.Single().Organisation));
            // The single study contact is always given the fixed role text "Experimenter".
            sw.WriteLine("Study Person Roles\t{0}", IsaExporter.Encapsulate("Experimenter"));
            sw.WriteLine("Study Person Roles Term Accession Number\t{0}", QuotedEmptyString());
            sw.WriteLine("Study Person Roles Term Source REF\t{0}", QuotedEmptyString());

            // This comment row is written as plain text, without the quoting used for the other
            // cells.
            sw.WriteLine("Comment[ISA generated by]\tGolm Metabolome Database via XEML");

            // Flush pushes the writer's buffered text into the MemoryStream. Without it, the
            // stream could be empty or cut short. The seek then rewinds the stream so the caller
            // reads from the first byte.
            sw.Flush();
            ms.Seek(0, SeekOrigin.Begin);
            return ms;
        }

        /// <summary>
        /// Builds one pair of double quotes per protocol, joined by tabs. Three protocols give
        /// ""&lt;tab&gt;""&lt;tab&gt;"". With no protocols it returns an empty string, so the row
        /// is just the label and a trailing tab.
        /// </summary>
        private static string EmptyProtocolPlaceholder(List<ProtocolBase> protocols)
        {
            return string.Join("\t", Enumerable.Repeat("\"\"", protocols.Count));
        }

        /// <summary>
        /// Returns the two characters "", which is a quoted empty cell in the ISA-Tab output.
        /// </summary>
        private static string QuotedEmptyString()
        {
            return "\"" + "\"";
        }

        /// <summary>
        /// Names the file "i_" + PutativeFileName + ".txt", so a PutativeFileName of exp1 gives
        /// i_exp1.txt. Like the other methods, it throws unless Document holds exactly one row.
        /// </summary>
        public static string GetFileName(XemlDataSet xds)
        {
            return String.Format("i_{0}.txt", xds.Document.Single().PutativeFileName);
        }
    }
}
