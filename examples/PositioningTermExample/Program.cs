using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EvveRen.ParameterEditCtrls;
using Xeml.Document;
using Xeml.Document.Contracts;
using Xeml.Document.Ontology;

namespace PositioningTermExample
{
    /// <summary>
    /// Does the caller's part for the positioning term dialog, which nothing in the designer
    /// opens: loads a positioning ontology, takes one of its terms, opens VariableTermEditFrm on
    /// a new VariableTerm for it and prints the values entered.
    /// Usage: PositioningTermExample [ontology file] [term id]; by default the positioning.xml
    /// beside the program and its first term.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            string file = args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "positioning.xml");
            XemlDocument doc = new XemlDocument();
            OntologyHandlerResource ohr = doc.DocumentResources.Add(PositioningOntologyHandler.URI, "XPO", file, false);
            ohr.LoadOntology();
            IVariableOntologyHandler handler = ohr.Handler as IVariableOntologyHandler;
            if (handler == null || ohr.Handler.OntologyLoadState != OntologyLoadState.Loaded)
            {
                Console.Error.WriteLine("The positioning ontology could not be loaded from " + file);
                return 1;
            }
            IVariableOntologyTerm ot = args.Length > 1 ? handler.Terms.FirstOrDefault(t => t.TermId == args[1]) : handler.Terms.FirstOrDefault();
            if (ot == null)
            {
                Console.Error.WriteLine("No such term in " + file);
                return 1;
            }

            VariableTerm term = new VariableTerm(ot.TermId) { Name = ot.Name, NameSpaceAlias = ot.NameSpaceAlias };
            Application.EnableVisualStyles();
            using (VariableTermEditFrm frm = new VariableTermEditFrm())
            {
                frm.Setup(term, ot);
                frm.ShowDialog();
            }
            foreach (Value v in term.Values)
                Console.WriteLine("{0}:{1} {2} = {3} {4}", term.NameSpaceAlias, term.TermId, v.Context, v.Val, v.Unit);
            return 0;
        }
    }
}
