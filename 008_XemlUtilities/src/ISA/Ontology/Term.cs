/*
 * Holds an ontology term; URI uses the owning ontology's URL as a format string, with AccessionNr
 * substituted for {0}.
 */
using System;

namespace XemlUtilities.ISA.Ontology
{
    public class Term
    {
        public Term(OntologyBase ontology)
        {
            this.Ontology = ontology;
        }

        
        public string Name { get; set; }
        public OntologyBase Ontology { get; set; }
        public string AccessionNr { get; set; }

        public string URI
        {
            get
            {
                return String.Format(this.Ontology.URL, AccessionNr);
            }
        }
    }
}
