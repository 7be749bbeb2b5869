using System;
using System.Collections.Generic;
using System.Linq;
using XemlUtilities.DataSet;

using XemlUtilities.ISA.Protocol;
using XemlUtilities.ISA.Ontology;

namespace XemlUtilities.ISA.Protocol
{
    /// <summary>
    /// A protocol is an example of a scientific procedure that is used in the performance of a study:
    /// a detailed description of the methods used in a study. It is meant not to contain a results 
    /// section of an experiment, but its raw data have to remain available. Protocols exist for 
    /// sample collection, growth, nucleic acid extraction, etc. Protocols can be specific to a 
    /// technology or measurement type, or they can be generic. For example a sample collection 
    /// protocol could exist for each of the -omics, or a single protocol could be used for both 
    /// transcriptomics and metabolomics. 
    /// </summary>
    public class ProtocolBase : IDisposable
    {
        /// <summary>
        /// Set once by Init and shared by all protocols.
        /// </summary>
        static XemlDataSet xds;
        static Guid xemlId;
        static string connectionString;

        public string Name { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public Term AccessionNr { get; set; }


        private List<Parameter> Parameters { get; set; }
        
        private static IDictionary<string, ProtocolBase> Protocols { get; set; }

        protected ProtocolBase()
        {
            this.Parameters = new List<Parameter>();
        }

        /// <summary>
        /// Keyed by Name, so a protocol with the same name replaces the earlier one, and a null
        /// Name throws.
        /// </summary>
        public void Register() 
        {
            ProtocolBase.Protocols[this.Name] = this;
        }

        static ProtocolBase()
        {
            ProtocolBase.Protocols = new Dictionary<string, ProtocolBase>();
        }

        /// <summary>
        /// Runs only on the first call with a non-null data set. Later calls are ignored, even with
        /// other arguments. The static fields are assigned before the protocol objects are built
        /// and GcMs.InitProtocols runs.
        /// </summary>
        public static void Init(XemlDataSet xds, Guid xemlId, string connectionString) {
            if (ProtocolBase.xds == null) {
                ProtocolBase.xds = xds;
                ProtocolBase.xemlId = xemlId;
                ProtocolBase.connectionString = connectionString;
                Growth g = new Growth(xds);
                MetaboliteExtraction me = new MetaboliteExtraction();
                MetaboliteIdentification mi = new MetaboliteIdentification();
                GcMs.InitProtocols(xemlId, connectionString);
            }
         }
        
        public static IEnumerable<ProtocolBase> GetProtocols()
        {
            return ProtocolBase.Protocols.Select(x => x.Value).ToList();
        }

        /// <summary>
        /// Maps each ontology acronym to the accession numbers of the protocols using it. Protocols
        /// without a term are skipped and duplicates are kept. For example, two protocols with "PO"
        /// terms give {"PO": [nr1, nr2]}.
        /// </summary>
        public static IDictionary<string, List<string>> GetOntologies()
        {
            return ProtocolBase.GetProtocols()
                .Where(x => x.AccessionNr != null)
                .GroupBy(x => x.AccessionNr.Ontology.Acronym)
                .ToDictionary(x => x.Key, z => z.Select(y => y.AccessionNr.AccessionNr).ToList());
        }

        public virtual IEnumerable<Parameter> GetParameters()
        {
            return this.Parameters;
        }

        public virtual void AddParameter(Parameter param)
        {
            this.Parameters.Add(param);
        }

        public void  Dispose() 
        { 

        }
    }
}
