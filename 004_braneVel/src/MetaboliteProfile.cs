/*
 * Wraps the stored procedure profile.GetMetaboliteProfile. For a tag list and a metabolite id it
 * yields one MetaboliteProfile per returned row, holding the tag list, chromatogram, analyte,
 * optional metabolite and a value. Rows are streamed lazily while the reader is open, and the
 * connection is closed when enumeration finishes or is abandoned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.Serialization;

namespace braneVel
{
    [DataContract]
    public class MetaboliteProfile
    {
        [DataMember]
        public Guid TagList { get; set; }
        [DataMember]
        public Guid Chromatogram { get; set; }

        [DataMember]
        public Guid Analyte { get; set; }

        /// <summary>
        /// Nullable because column 3 may be DB null; in that case it stays null.
        /// </summary>
        [DataMember]
        public Guid? Metabolite { get; set; }

        [DataMember]
        public double value { get; set; }

        public MetaboliteProfile()
        {
        }

        /// <summary>
        /// Columns 0, 1, 2 and 4 are read without a null check, so a DB null in any of them throws.
        /// </summary>
        MetaboliteProfile(SqlDataReader reader)
        {
            this.TagList = reader.GetGuid(0);
            this.Chromatogram = reader.GetGuid(1);
            this.Analyte = reader.GetGuid(2);
            if (!reader.IsDBNull(3))
                this.Metabolite = reader.GetGuid(3);
            this.value = reader.GetDouble(4);
        }
        static public IEnumerable<MetaboliteProfile> GetMetaboliteProfile(Guid TagList, Guid metabolite, string ConnectionString)
        {
            using (SqlCommand cmd = new SqlCommand())
            {
                using (cmd.Connection = new SqlConnection(ConnectionString))
                {
                    cmd.CommandText = "[profile].[GetMetaboliteProfile]";
                    // In a stored procedure call, parameters bind by name, so @TagList and
                    // @metabolite must match the procedure's parameter names.
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@TagList", TagList);
                    cmd.Parameters.AddWithValue("@metabolite", metabolite);

                    try
                    {
                        cmd.Connection.Open();
                        cmd.Transaction = cmd.Connection.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted);
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                                yield return new MetaboliteProfile(reader);
                        }
                    }
                    finally
                    {
                        cmd.Connection.Close();
                    }
                }
            }
        }
    }
}
