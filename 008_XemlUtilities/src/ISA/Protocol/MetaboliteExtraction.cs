/*
 * Builds extraction protocols from the GC method details of the chromatograms that a XEML document
 * maps to its samples. InitProtocols reads the query rows in attribute order. It keeps only the
 * rows whose attribute is a key in mappings and renames each one. Each run of rows with the same
 * mapped name becomes one MetaboliteExtraction, and each row adds a parameter to it. The method
 * returns nothing, and every protocol it creates passes through the constructor's Register call.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System;

namespace XemlUtilities.ISA.Protocol
{
    internal class MetaboliteExtraction : ProtocolBase
    {
        /// <summary>
        /// Keys are the raw attribute values from the query; rows with any other attribute are
        /// skipped. Values become the protocol names.
        /// </summary>
        public static Dictionary<string, string> mappings = new Dictionary<string,string>
        {
            {"metabolic inactivation", "metabolic inactivation"},
            {"extraction", "extraction solvent" },
            {"derivatization","derivatization" }
        };

        public MetaboliteExtraction()
        {
            this.Name = "extraction";
            this.Type = "metabolite extraction";
            this.Description = "The protocoll of extracting metabolites from the sampled (plant) material.";

            this.Register();
        }
        public static void InitProtocols(Guid xemlId, String connectionString)
        {
            using (SqlCommand cmd = new SqlCommand())
            using (cmd.Connection = new SqlConnection(connectionString))
            {
                // DISTINCT stops samples that share a method from repeating its details. ORDER BY
                // attribute keeps each attribute's rows together, which the grouping below needs.
                cmd.CommandText = @"
                    SELECT distinct GC_Method_details.FK_Method_repository AS attribute, GC_Method_details.text, GC_Method_details.details
					FROM GC_Chromatogram 
					INNER JOIN GC_Method_details ON GC_Chromatogram.FK_Method = GC_Method_details.FK_Method
					INNER JOIN xeml.Document AS [document]
					INNER JOIN xeml.SampleMapping AS s on document.Id = s.FK_Document on GC_Chromatogram.name = s.Value
					WHERE document.XemlId = @xemlId
					and s.SubKey = 'Chromatogram'
					ORDER BY attribute;
    			";
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.AddWithValue("@xemlId", xemlId);

                try
                {
                    cmd.Connection.Open();
                    // The transaction must be set on the command, because SqlCommand refuses to
                    // execute on a connection with a pending transaction that the command does not
                    // carry.
                    cmd.Transaction = cmd.Connection.BeginTransaction(IsolationLevel.ReadUncommitted);

                    MetaboliteExtraction combinedProtocol = null;
                    // SequentialAccess requires the columns to be read in order 0, 1, 2, as the
                    // loop does. CloseConnection closes the connection when the reader is
                    // disposed.
                    using (SqlDataReader rdr = cmd.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.SequentialAccess | CommandBehavior.CloseConnection))
                    {
                        while (rdr.Read())
                        {
                            String attribute = rdr.GetString(0);
                            if (MetaboliteExtraction.mappings.ContainsKey(attribute))
                            {
                                attribute = MetaboliteExtraction.mappings[attribute];
                                // A new protocol starts whenever the mapped name changes; the
                                // query orders the rows by attribute, so each attribute's rows
                                // come in one run and give one protocol.
                                if (combinedProtocol == null || combinedProtocol.Name != attribute)
                                {
                                    // Name is set after the constructor, replacing "extraction".
                                    // For example, rows "extraction", "extraction",
                                    // "derivatization" give "extraction solvent" with two
                                    // parameters and "derivatization" with one.
                                    combinedProtocol = new MetaboliteExtraction();
                                    combinedProtocol.Name = attribute;
                                }
                                // The detail text becomes the parameter name and its details the
                                // value; AccessionNr is left unset.
                                Parameter p = new Parameter();
                                p.Name = rdr.GetString(1);
                                p.Value = rdr.GetString(2);
                                combinedProtocol.AddParameter(p);
                            }

                        }
                    }
                }
                finally
                {
                    // Closes the connection even when the query throws. Closing again after the
                    // reader has closed it has no effect.
                    cmd.Connection.Close();
                }
            }
        }
    }
}
