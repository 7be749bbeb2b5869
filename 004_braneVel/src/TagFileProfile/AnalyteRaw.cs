/*
 * Selects raw analyte values: it adds fresh-weight and internal-standard normalisation flags, both
 * false, to the analyte profile procedure's parameters, and leaves all loading to Analyte.
 */
using System;
using System.Data.SqlClient;

namespace braneVel.TagFileProfile
{
    public class AnalyteRaw : Analyte
    {
        public AnalyteRaw( Guid TagFileId, string AsyncGmdConnectionString)
            : base(typeof(AnalyteRaw).Name, TagFileId, AsyncGmdConnectionString)
        {

        }

                #region overrides

        protected override SqlCommand GetSqlCmdData()
        {
            SqlCommand cmd = base.GetSqlCmdData();

            cmd.Parameters.AddWithValue("@NormaliseFreshWeight", false);
            cmd.Parameters.AddWithValue("@NormaliseInternalStandards", false);
            
            return cmd;
        }
        #endregion
    }
}
