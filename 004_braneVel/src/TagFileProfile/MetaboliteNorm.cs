/*
 * Metabolite table variant that asks the base query to normalise by fresh weight and by internal
 * standards.
 */
using System.Data.SqlClient;

namespace braneVel.TagFileProfile
{
    public class MetaboliteNorm : Metabolite
    {
        public MetaboliteNorm(System.Guid TagFileId, string AsyncAlmedorConnectionString) : base(typeof(AnalyteNorm).Name, TagFileId, AsyncAlmedorConnectionString) {
        }

        /// <summary>
        /// Adds both normalisation flags as true to the command built by the base class.
        /// </summary>
        protected override SqlCommand GetSqlCmdData() {
            var cmd = base.GetSqlCmdData();
            cmd.Parameters.AddWithValue("@NormaliseFreshWeight", true);
            cmd.Parameters.AddWithValue("@NormaliseInternalStandards", true);
            return cmd;
        }
    }
}
