/*
 * Turns each value row of a XEML data set into a growth step (ontology term, optional time in
 * seconds, context, cycle) and offers the steps in two forms. GetParameters yields every distinct
 * step as a parameter named by its text form. GetGrowthSteps yields only the timed steps. Both
 * rebuild the steps from xds.Value on each call, so the constructor must store xds before it
 * enumerates them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XemlUtilities.ISA.Ontology;
using XemlUtilities.DataSet;

namespace XemlUtilities.ISA.Protocol
{
    internal class Growth : ProtocolBase
    {
        public struct GrowthStep
        {
            public short id;
            public Ontology.Term term;
            public double? time;
            public string Context;
            public short cycleId;


            /// <summary>
            /// Single throws if the term, or its ontology, has no match or more than one match in
            /// the data set; the ontology's NameSpaceAlias then keys the term lookup.
            /// </summary>
            public GrowthStep(XemlUtilities.DataSet.XemlDataSet.ValueRow x)
            {
                var termRow = (x.Table.DataSet as XemlUtilities.DataSet.XemlDataSet).Term
                    .Single(t => t.Id == x.FK_Term);
                var ns = (x.Table.DataSet as XemlUtilities.DataSet.XemlDataSet).Ontology
                    .Single(o => o.Id == (x.Table.DataSet as XemlUtilities.DataSet.XemlDataSet).Term
                    .Single(t => t.Id == x.FK_Term).FK_Ontology).NameSpaceAlias;
                // Creates the ontology before the term is created under the same alias.
                OntologyBase.GetOrCreateOntology(ns);

                this.id = x.FK_Term;
                this.term = OntologyBase.GetOrCreateTerm(ns, termRow.TermId, termRow.Name);

                // A null Time column gives an untimed step, which GetGrowthSteps later drops.
                if (!x.IsTimeNull())
                    this.time = x.Time;
                else
                    this.time = null;

                this.Context = x.Context;
                this.cycleId = x.CycleId;
            }

            public override string ToString()
            {
                // The time in seconds is turned into a TimeSpan for the suffix, so 3600 becomes
                // one hour. Without a time, term "T" and context "c" give "T_c".
                if (time.HasValue)
                {
                    var ts = TimeSpan.FromSeconds(time.Value);
                    return string.Format("{0}_{1}_after_{2}", this.term.Name, this.Context, ts.StyleUpXemlFormat());
                }
                else
                    return string.Format("{0}_{1}", this.term.Name, this.Context);
            }
        }


        public override IEnumerable<Parameter> GetParameters()
        {
            // Distinct uses the struct's default field-by-field equality, so steps that differ
            // only in id or cycleId stay apart and can yield parameters with the same name.
            // OrderBy on the nullable time puts untimed steps first.
            foreach (var gs in xds.Value.Select(x => new GrowthStep(x)).Distinct().OrderBy(x => x.time).ThenBy(x => x.term.Name).ThenBy(x => x.Context).Select(x => x.ToString()))
                yield return new Parameter { Name = gs };
        }

        public XemlUtilities.DataSet.XemlDataSet xds { get; private set; }

        public IEnumerable<GrowthStep> GetGrowthSteps()
        {
            // The order is term name, then context, then time, which differs from the order
            // GetParameters uses.
            return xds.Value.Select(x => new GrowthStep(x)).Where(x => x.time.HasValue).Distinct().OrderBy(x => x.term.Name).ThenBy(x => x.Context).ThenBy(x => x.time);
        }

        public Growth(XemlUtilities.DataSet.XemlDataSet xds)
        {
            this.Name = "growth protocol";
            this.Type = "growth";
            this.Description = "The growth conditions are described using XEML (example <a href=\"http://gmd.pelvilin-golm.mpg.de/profile/\">http://gmd.pelvilin-golm.mpg.de/profile/</a>). The XEML framework (XEML interactive designer and xml schema) has been created to assist plant biologists in designing and documenting simple or sophisticated experiments in a machine readable format, to link this metadata with any type of data generated in the corresponding experiments, and ultimately, to make both metadata and data available for data mining.";
            this.xds = xds;

            this.Register();

            foreach (var p in this.GetGrowthSteps())
            {

            }
        }
    }
}
