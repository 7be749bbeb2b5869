/*
 * Wraps the stored procedure profile.GetReplicaGroupProfile. For each returned row it yields a
 * replica group, its level, and the mean, variance and standard deviation supplied by the
 * procedure. The reader constructor chains to the parameterless one, so any field whose column is
 * DB null keeps its default. Loading streams rows lazily, like the other loaders.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using System.Text;

namespace braneVel
{
    [DataContract]
    public class ReplicaGroupProfile
    {
        [DataMember]
        public string ReplicaGroup { get; set; }

        [DataMember]
        public string ReplicaGroupLevel { get; set; }

        [DataMember]
        public double NumericLevel { get; set; }

        [DataMember]
        public string LevelUnit { get; set; }

        /// <summary>
        /// A DB null leaves avg, var and stdev at 0, so a zero here can mean either no value or an
        /// actual zero.
        /// </summary>
        [DataMember]
        public double avg { get; set; }

        [DataMember]
        public double var { get; set; }

        [DataMember]
        public double stdev { get; set; }

        public ReplicaGroupProfile()
        {
            // NaN rather than 0 marks a level with no numeric value: a row whose column 2 is null
            // keeps NaN, while 0.0 remains a real level.
            NumericLevel = double.NaN;
        }

        ReplicaGroupProfile(SqlDataReader reader)
            : this()
        {
            // Columns 0 and 1 must not be DB null, since GetString throws on it.
            ReplicaGroup = reader.GetString(0);
            ReplicaGroupLevel = reader.GetString(1);
            if (!reader.IsDBNull(2))
                NumericLevel = reader.GetDouble(2);
            if (!reader.IsDBNull(3))
                LevelUnit = reader.GetString(3);
            if (!reader.IsDBNull(4))
                avg = reader.GetDouble(4);
            if (!reader.IsDBNull(5))
                var = reader.GetDouble(5);
            if (!reader.IsDBNull(6))
                stdev = reader.GetDouble(6);
        }

        static public IEnumerable<ReplicaGroupProfile> GetReplicaGroupProfile(Guid TagList, Guid metabolite, string ConnectionString)
        {
            using (SqlCommand cmd = new SqlCommand())
            {
                using (cmd.Connection = new SqlConnection(ConnectionString))
                {
                    cmd.CommandText = "[profile].[GetReplicaGroupProfile]";
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    // Parameters bind by name to the procedure's @TagList and @metabolite.
                    cmd.Parameters.AddWithValue("@TagList", TagList);
                    cmd.Parameters.AddWithValue("@metabolite", metabolite);

                    try
                    {
                        cmd.Connection.Open();
                        cmd.Transaction = cmd.Connection.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted);
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                                yield return new ReplicaGroupProfile(reader);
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
