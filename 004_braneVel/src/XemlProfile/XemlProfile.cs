/*
 * Declares a byte-backed enum of reference choices for displayed values and a struct of metabolite
 * text fields.
 */
using System.Data.SqlClient;
using gmdTools;

namespace braneVel.XemlProfile
{
    public enum ShowingValuesRelativeToEnum : byte
    { None, Average, Median, ReplicaGroup }

    public struct MetaboliteDescription
    {
        public string MetaboliteName, MetaboliteFormula, MetaboliteClass, MapMan, InChI, KEGG, ChEBI;
    }
}
