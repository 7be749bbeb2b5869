/*
 * Loads the distinct metabolites mapped from one tag list's annotations, keeping only annotations
 * flagged as quantitative clusters and of good analyte quality. GetMetabolites streams rows
 * lazily, and the private reader constructor takes the id from column 0 and the name from column
 * 1.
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
    public class Metabolite
    {
        [DataMember]
        public Guid id { get; set; }

        [DataMember]
        public string name { get; set; }

        public Metabolite()
        {
        }

        /// <summary>
        /// Column 1 must not be DB null, since GetString throws on it.
        /// </summary>
        Metabolite(SqlDataReader reader)
        {
            this.id = reader.GetGuid(0);
            this.name = reader.GetString(1);
        }

        /// <summary>
        /// The connection opens on the first MoveNext and closes when enumeration ends or the
        /// enumerator is disposed.
        /// </summary>
        static public IEnumerable<Metabolite> GetMetabolites(Guid TagList, string ConnectionString)
        {
            using (SqlCommand cmd = new SqlCommand())
            {
                using (cmd.Connection = new SqlConnection(ConnectionString))
                {
                    // DISTINCT collapses a compound reached through more than one annotation or
                    // analyte into a single row.
                    cmd.CommandText = @"--declare @taglist uniqueidentifier; set @taglist = 'C9F70A44-64AC-4B19-910A-766A53E5975B';
SELECT DISTINCT c.id as id, c.name as name
	FROM tf.MSTAnnotation a
	INNER JOIN FavouredAnalyteMetaboliteMapping f on a.FK_Analyte=f.Analyte
	INNER JOIN Compound c ON f.Metabolite = c.id
	WHERE (a.FK_TagList = @taglist) and a.[Is Quantitative Cluster]=1 and a.[analyte quality]=1
";
                    cmd.CommandType = System.Data.CommandType.Text;
                    // Passing a Guid value makes the parameter a uniqueidentifier.
                    cmd.Parameters.AddWithValue("@taglist", TagList);

                    try
                    {
                        cmd.Connection.Open();
                        cmd.Transaction = cmd.Connection.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted);
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                yield return new Metabolite(reader);
                            }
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
