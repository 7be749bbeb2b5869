/*
 * Keeps one shared registry of ontologies keyed by acronym, where each ontology owns a list of
 * terms. Registering an ontology fills in any unset name, acronym, URL, ontology URL or version
 * from a SQL Server metadata table. That table is read once and then cached for the process. The
 * static GetOrCreate methods go through GetOrCreateOntology, which builds and registers an
 * ontology only when its key is absent. ConnectionString must be set before the first
 * registration, because that is when the table is queried.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;

namespace XemlUtilities.ISA.Ontology
{
    public class OntologyBase
    {
        public string Name { get; set; }
        public string URL { get; set; }
        public string OntologyURL { get; set; }
        private string _acronym;

        /// <summary>
        /// The getter reports "XEO_Positioning" as "XPO" while the setter stores the raw value, so
        /// every read sees "XPO", including the registry key and the metadata matches.
        /// </summary>
        public string Acronym
        {
            get { 
                if(_acronym == "XEO_Positioning")
                {
                    return "XPO";
                }
                else
                {
                    return _acronym;
                }
            }
            set
            {
                _acronym = value;
            }
        }
        public string Version { get; set; }
        
        private List<Term> Terms { get; set; }
        /// <summary>
        /// Created in the static constructor and shared by all instances; registering a second
        /// ontology under the same acronym replaces the first.
        /// </summary>
        private static Dictionary<string, OntologyBase> Ontologies { get; set; }
        public static string ConnectionString { get; set; }
        

        private struct MetaDataStruct
        {
            public string Name;
            public int BioPortalId;
            public string Version;
            public string URL;
            public string OntologyURL;
            public string Acronym;
        }

        /// <summary>
        /// Null until GetMetaData first succeeds; after that the same list is returned and never
        /// reloaded.
        /// </summary>
        private static List<MetaDataStruct> OntologyMetadata { get; set; }

        public OntologyBase()
        {
            this.Terms = new List<Term>();
        }

        /// <summary>
        /// Registering here means construction queries the metadata table on first use and can
        /// throw.
        /// </summary>
        public OntologyBase(string acronym) : this()
        {
            this.Acronym = acronym;
            this.Register();
        }

        static OntologyBase()
        {
            OntologyBase.Ontologies = new Dictionary<string, OntologyBase>();
        }

        public void Register()
        {
            // Filling comes first so that the acronym used as the key is known; if filling throws,
            // nothing is stored.
            this.FillMissingData();
            OntologyBase.Ontologies[this.Acronym] = this;
        }

        public void FillMissingData()
        {
            List<MetaDataStruct> ontologies = GetMetaData();
            // Single throws unless exactly one row matches, so a name or acronym that is absent
            // from the table or repeated in it makes registration fail.
            if (this.Acronym == null) this.Acronym = ontologies.Where(x => x.Name == this.Name).Select(x=>x.Acronym).Single().ToString();
            // The acronym goes through the getter, so an ontology set to "XEO_Positioning" is
            // matched against a row whose acronym is "XPO".
            if (this.Name == null) this.Name = ontologies.Where(x => x.Acronym == this.Acronym).Select(x=>x.Name).Single().ToString();
            // These lookups accept a row that matches either the acronym or the name; if the two
            // identify different rows, Single throws.
            if (this.URL == null) this.URL = ontologies.Where(x => x.Acronym == this.Acronym || x.Name == this.Name).Select(x => x.URL).Single().ToString();
            if (this.OntologyURL == null) this.OntologyURL = ontologies.Where(x => x.Acronym == this.Acronym || x.Name == this.Name).Select(x => x.OntologyURL).Single().ToString();
            if (this.Version == null) this.Version = ontologies.Where(x => x.Acronym == this.Acronym || x.Name == this.Name).Select(x => x.Version).Single().ToString();
            return;
        }
        
        private static List<MetaDataStruct> GetMetaData()
        {
            if (OntologyMetadata != null)
            {
                return OntologyMetadata;
            }
            else
            {
                List<MetaDataStruct> metadata = new List<MetaDataStruct>();

                using (var command = new SqlCommand())
                {
                    using (command.Connection = new SqlConnection(OntologyBase.ConnectionString))
                    {
                        command.CommandType = CommandType.Text;
                        command.CommandText = "SELECT [name], [bioportalId], [version], [url], [acronym], [ontology_url] "
                            + "FROM [GMD].[obo].[Ontology]";

                        command.Connection.Open();
                        // Read-uncommitted lets the query run without waiting on writers' locks,
                        // but it may see rows that are not yet committed.
                        command.Transaction = command.Connection.BeginTransaction(IsolationLevel.ReadUncommitted);
                        // SequentialAccess requires columns to be read in ascending ordinal order,
                        // which the reads below keep from 0 to 5; CloseConnection closes the
                        // connection when the reader is disposed.
                        using (var reader = command.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.SequentialAccess | CommandBehavior.CloseConnection))
                        {
                            while (reader.Read())
                            {
                                MetaDataStruct item;
                                item.Name = reader.GetString(0);
                                item.BioPortalId = reader.GetInt32(1);
                                item.Version = reader.GetString(2);
                                item.URL = reader.GetString(3);
                                item.Acronym = reader.GetString(4);
                                item.OntologyURL = reader.SafeGetString(5); // column can be NULL
                                metadata.Add(item);
                            }
                        }
                        command.Connection.Close();
                    }
                }
                // The cache is set only after every row is read, so a failed query leaves it null
                // and the next call queries again.
                OntologyMetadata = metadata;
                return metadata;
            }
        }
        public static OntologyBase GetOrCreateOntology(string acronym)
        {
            // The registry holds "XEO_Positioning" under "XPO", so that is the key looked for.
            if (!OntologyBase.Ontologies.ContainsKey(acronym == "XEO_Positioning" ? "XPO" : acronym))
            {
                // The raw acronym is stored; the key checked above and the key used by Register
                // both map "XEO_Positioning" to "XPO".
                var ontology = new OntologyBase() { Acronym = acronym };

                ontology.Register();
            }
            if (acronym == "XEO_Positioning")
            {
                return OntologyBase.Ontologies["XPO"];
            }
            else
            {
                return OntologyBase.Ontologies[acronym];
            }
        }
        public static OntologyBase GetOrCreateOntology(string acronym, string termName)
        {
            // Each call appends a new term even when one with this name already exists, and
            // returns the ontology rather than the term.
            OntologyBase ontology = OntologyBase.GetOrCreateOntology(acronym);

            Term term = new Term(ontology);
            term.Name = termName;
            ontology.AddTerm(term);
            return ontology;

        }
        /// <summary>
        /// Returns the ontology's term with this accession number; only when there is none is a
        /// new term built and appended, so repeated calls add no duplicates.
        /// </summary>
        public static Term GetOrCreateTerm(string ontologyAcronym, string termAccessionNr)
        {
            OntologyBase ontology = OntologyBase.GetOrCreateOntology(ontologyAcronym);
            Term term = ontology.GetTerms().FirstOrDefault(x => x.AccessionNr == termAccessionNr);
            if (term == null)
            {
                term = new Term(ontology);
                term.AccessionNr = termAccessionNr;

                ontology.AddTerm(term);
            }
            return term;

        }

        public static Term GetOrCreateTerm(string ontologyAcronym, string termAccessionNr, string termName)
        {
            Term returnTerm = OntologyBase.GetOrCreateTerm(ontologyAcronym, termAccessionNr);
            // The name is overwritten whether the term was found or just created.
            returnTerm.Name = termName;
            return returnTerm;
        }

        public static Term GetOrCreateTermName(string acronym, string termName)
        {
            // Like the two-argument GetOrCreateOntology, this always appends a new term, but it
            // returns that term.
            OntologyBase ontology = OntologyBase.GetOrCreateOntology(acronym);
            
            Term term = new Term(ontology);
            term.Name = termName;
            ontology.AddTerm(term);
            return term;
        }
        public static IEnumerable<OntologyBase> GetOntologies()
        {
            // Returns a copy, so ontologies registered later do not appear in it.
            return OntologyBase.Ontologies.Select(x => x.Value).ToList();
        }

        public virtual IEnumerable<Term> GetTerms() {
            return this.Terms;
        }

        public virtual void AddTerm(Term term) {
            this.Terms.Add(term);
        }
    }
}
