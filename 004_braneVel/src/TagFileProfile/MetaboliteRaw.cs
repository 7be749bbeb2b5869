/*
 * Metabolite table variant that passes both normalisation flags to the base query as false.
 */
using System.Data.SqlClient;

namespace braneVel.TagFileProfile
{
    public class MetaboliteRaw : Metabolite
    {
        public MetaboliteRaw(System.Guid TagFileId, string AsyncAlmedorConnectionString) : base(typeof(MetaboliteRaw).Name, TagFileId, AsyncAlmedorConnectionString) {
        }

        /// <summary>
        /// Adds both flags as false to the command built by the base class.
        /// </summary>
        protected override SqlCommand GetSqlCmdData() {
            var cmd = base.GetSqlCmdData();
            cmd.Parameters.AddWithValue("@NormaliseFreshWeight", false);
            cmd.Parameters.AddWithValue("@NormaliseInternalStandards", false);
            return cmd;
        }
    }
}
