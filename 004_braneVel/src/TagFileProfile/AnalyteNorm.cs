/*
 * Selects normalised analyte values: it adds fresh-weight and internal-standard normalisation
 * flags, both true, to the analyte profile procedure's parameters, and leaves all loading to
 * Analyte.
 */
using System;
using System.Data.SqlClient;

namespace braneVel.TagFileProfile
{
    public class AnalyteNorm : Analyte
    {

        public AnalyteNorm(Guid TagFileId, string AsyncGmdConnectionString) 
            : base(typeof(AnalyteNorm).Name, TagFileId, AsyncGmdConnectionString)
        {
        }
        #region overrides

        protected override SqlCommand GetSqlCmdData()
        {
            SqlCommand cmd = base.GetSqlCmdData();

            cmd.Parameters.AddWithValue("@NormaliseFreshWeight", true);
            cmd.Parameters.AddWithValue("@NormaliseInternalStandards", true);

            return cmd;
        }
        #endregion

    }
}
