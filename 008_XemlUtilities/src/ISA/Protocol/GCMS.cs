/*
 * Loads the GC-MS protocols for one XEML document from SQL Server and builds a GcMs object, with
 * its parameters, for each protocol found. InitProtocols runs a single query and walks the rows in
 * protocol-id order. It starts a new protocol whenever the protocol name differs from the previous
 * row's and attaches each row's parameter to the current protocol. Ontology terms are resolved
 * through OntologyBase.GetOrCreateTerm, and a term that is missing is left unset.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using XemlUtilities.ISA.FileHandling;
using CommonLibrary;
using Region = XemlUtilities.ISA.Investigation.Region;

namespace XemlUtilities.ISA.Protocol
{
    class GcMs : ProtocolBase
    {
        public GcMs() : base() { }

        /// <summary>
        /// The given name is used as both Name and Type, and base.Register() is called only after
        /// both are set.
        /// </summary>
        public GcMs(string Name)
            : base()
        {
            this.Name = Name;
            this.Type = Name;
            base.Register();
        }

        /// <summary>
        /// Instantiate protocol information from the Database
        /// </summary>
        /// <param name="xemlId">The id of the XEML document</param>
        /// <param name="connectionString">The connection string for the database</param>
        public static void InitProtocols(Guid xemlId, string connectionString)
        {
            using (SqlCommand command = new SqlCommand())
            using (command.Connection = new SqlConnection(connectionString))
            {
                // The inner joins on chromatogram, sample mapping and document keep only parameter
                // descriptions whose method matches a chromatogram mapped under SubKey
                // 'Chromatogram' to this document.
                command.CommandText = @"
--declare @xemlId uniqueidentifier;
--set @xemlId = '10b38aaf-b977-4950-85b8-f4775f66658d';

select distinct
ISNULL(isaP.alt_name, gcP.name) as protocol, pTerm.termId as protocol_accession, pOntology.acronym as protocol_ontology,
ISNULL(isaParam.alt_name, tTerm.name) as parameter, isaParam.id, tTerm.termId parameter_accession, tOntology.acronym parameter_ontology,
ISNULL(vTerm.name, pd.[value freetext]) AS value, vTerm.termId value_accession, vOntology.acronym value_ontology,
isaP.id

FROM ISA.Protocol AS isaP
LEFT JOIN gc.Protocol AS gcP on gcP.id = isaP.gcprotocol_id
LEFT JOIN obo.Term AS pTerm ON pTerm.id = gcP.FK_Term
LEFT JOIN obo.Ontology pOntology ON pOntology.id = pTerm.FK_Ontology
LEFT JOIN ISA.Parameter AS isaParam ON isaParam.protocol_id = isaP.id
LEFT JOIN gc.ProtocolDescription pd ON isaParam.gcprotocoldescription_id = pd.id
LEFT JOIN obo.Term AS vTerm ON vTerm.id = pd.FK_Value
LEFT JOIN obo.Ontology vOntology ON vOntology.id = vTerm.FK_Ontology
LEFT JOIN obo.Term AS tTerm ON tTerm.id = pd.FK_Term
LEFT JOIN obo.Ontology tOntology ON tOntology.id = tTerm.FK_Ontology

JOIN GC_Chromatogram AS chromatogram ON chromatogram.FK_Method = pd.FK_Method
JOIN xeml.SampleMapping AS sm ON sm.Value = chromatogram.name
JOIN xeml.Document AS document ON document.Id = sm.FK_Document

WHERE document.XemlId = @xemlId
AND sm.SubKey = 'Chromatogram'
ORDER BY isaP.id";
                command.CommandType = CommandType.Text;
                command.Parameters.AddWithValue("@xemlId", xemlId);

                try
                {
                    command.Connection.Open();
                    // SqlCommand requires its Transaction to be set when its connection has a
                    // pending local transaction, so the new read-uncommitted transaction is
                    // assigned to the command before it executes.
                    command.Transaction = command.Connection.BeginTransaction(IsolationLevel.ReadUncommitted);

                    // Holds the protocol being filled across loop iterations.
                    ProtocolBase protocol = null;
                    // CloseConnection closes the connection when the reader is disposed; the
                    // finally block below covers failures before the reader exists.
                    using (var reader = command.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.CloseConnection))
                    {
                        while (reader.Read())
                        {
                            // If both alt_name and the gc name are null, the column is DBNull and
                            // this cast throws, which is not caught here.
                            string protocolName = (string)reader["protocol"];

                            // Grouping compares names of adjacent rows, so for rows named A, A, B,
                            // A the loop creates three GcMs objects: A, B, then A again.
                            if (protocol == null || protocol.Name != protocolName)
                            {
                                protocol = new GcMs(protocolName);
                                // The protocol's accession is read from the protocol columns of
                                // its first row; a DBNull in any of them makes the cast fail and
                                // the term is left unset.
                                try { protocol.AccessionNr = XemlUtilities.ISA.Ontology.OntologyBase.GetOrCreateTerm((string)reader["protocol_ontology"], (string)reader["protocol_accession"]); }
                                catch (System.Data.SqlTypes.SqlNullValueException) { }
                                catch (System.InvalidCastException) { }
                            }

                            Parameter parameter = new Parameter();
                            // A DBNull parameter or value makes these casts throw, which ends the
                            // load.
                            parameter.Name = (string)reader["parameter"];
                            parameter.Value = (string)reader["value"];
                            // The parameter's term comes from the value ontology and value
                            // accession columns.
                            try { parameter.AccessionNr = XemlUtilities.ISA.Ontology.OntologyBase.GetOrCreateTerm((string)reader["value_ontology"], (string)reader["value_accession"]); }
                            catch (System.Data.SqlTypes.SqlNullValueException) { }
                            catch (System.InvalidCastException) { }

                            protocol.AddParameter(parameter);
                        }
                    }
                }
                finally
                {
                    command.Connection.Close();
                }
            }
        }
    }
}
