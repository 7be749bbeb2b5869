/*
 * Holds one protocol parameter's name, optional ontology term and value.
 */
using System;
using XemlUtilities.ISA.Ontology;

namespace XemlUtilities.ISA.Protocol
{
    public class Parameter
    {
        public String Name;
        public Ontology.Term AccessionNr;
        public String Value;
    }
}
