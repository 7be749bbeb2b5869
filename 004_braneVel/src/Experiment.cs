/*
 * Maps rows of the experiment-description query into serializable Experiment objects,
 * synchronously or asynchronously. GetExperiments opens a connection, runs the query under
 * read-uncommitted and yields one object per row while the reader stays open. The async methods
 * split that work: a Begin method opens the connection and starts BeginExecuteReader, and
 * GetXemlExperimentsCallback ends the read and materialises the rows. Every route builds objects
 * through the reader constructor, which depends on the column order of that one query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace braneVel
{
    [DataContract]
    public class Experiment
    {
        public Experiment() { }
        /// <summary>
        /// Reads columns strictly by position, 0 through 12 in ascending order, as the
        /// SequentialAccess reader in GetExperiments requires. Columns 0, 1, 7, 8, 9, 11 and 12 are
        /// read without a null check, so a DB null in any of them throws; the optional strings stay
        /// null.
        /// </summary>
        public Experiment(SqlDataReader reader)
        {
            XemlId = reader.GetGuid(0);
            Name = reader.GetString(1);
            if (!reader.IsDBNull(2))
                Description = reader.GetString(2);
            if (!reader.IsDBNull(3))
                ExperimenterEmail = reader.GetString(3);
            if (!reader.IsDBNull(4))
                ExperimenterFirstName = reader.GetString(4);
            if (!reader.IsDBNull(5))
                ExperimenterLastName = reader.GetString(5);
            if (!reader.IsDBNull(6))
                Organisation = reader.GetString(6);
            StartDate = reader.GetDateTime(7);
            Saved = reader.GetDateTime(8);
            // Column 9 arrives as a double and is narrowed to float, which keeps about seven
            // significant digits: 1234.56789 becomes roughly 1234.568.
            ObservationTime = Convert.ToSingle(reader.GetDouble(9));
            if (!reader.IsDBNull(10))
                EnvironmentalStress = reader.GetString(10);
            ObservationPointsCount = reader.GetInt32(11);
            SamplesCount = reader.GetInt32(12);
        }
        [DataMember]
        public Guid XemlId { get; private set; }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public DateTime StartDate { get; private set; }

        [DataMember]
        public float ObservationTime { get; private set; }

        [DataMember]
        public DateTime Saved{ get; private set; }

        [DataMember]
        public string ExperimenterEmail { get; private set; }

        [DataMember]
        public string ExperimenterFirstName { get; private set; }

        [DataMember]
        public string ExperimenterLastName { get; private set; }

        [DataMember]
        public string Organisation { get; private set; }

        [DataMember]
        public string EnvironmentalStress { get; private set; }

        [DataMember]
        public int ObservationPointsCount { get; private set; }

        [DataMember]
        public int SamplesCount { get; private set; }

        /// <summary>
        /// Computed from XemlId on every read; the empty setter lets it be serialized and ignores incoming data.
        /// </summary>
        [DataMember]
        public string URL { get { return @"http://profiles.example/profile/default.aspx?XemlId=" + XemlId; } private set { } }

        /// <summary>
        /// Nothing runs until the caller starts enumerating. The connection then stays open while
        /// the caller consumes rows, and disposing the enumerator early still runs the finally
        /// block and closes it.
        /// </summary>
        static public IEnumerable<Experiment> GetExperiments( string ConnectionString)
        {
            using (SqlCommand cmd = GetExperimentsSelectCommand())
            {
                using (cmd.Connection = new SqlConnection(ConnectionString))
                {
                    try
                    {
                        cmd.Connection.Open();
                        cmd.Transaction = cmd.Connection.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted);
                        using (SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.SequentialAccess))
                        {
                            while (reader.Read())
                            {
                                yield return new Experiment(reader);
                            }
                            reader.Close();
                        }
                    }
                    finally
                    {
                        cmd.Connection.Close();
                    }
                }
            }
        }
        #region Select
        /// <summary>
        /// Returns a command with no connection or transaction; every caller attaches its own.
        /// </summary>
        static private SqlCommand GetExperimentsSelectCommand()
        {
            return new SqlCommand
            {
                CommandText = @"select * from xeml.GetExperimentDescriptions() ORDER BY StartDate, Name;",
                CommandType = System.Data.CommandType.Text
            };
        }
        #endregion

        #region Async
        /// <summary>
        /// Opens the connection synchronously, then lets SqlCommandAsyncResult start the reader
        /// with CloseConnection, so closing the reader later also closes the connection.
        /// GetXemlExperimentsCallback must receive the object returned here, because it reads the
        /// command from it.
        /// </summary>
        static public IAsyncResult GetXemlExperimentsAsync(AsyncCallback callback, object state, string AsyncGmdConnectionString)
        {
            var cmd = GetExperimentsSelectCommand();
            cmd.Connection = new SqlConnection(AsyncGmdConnectionString);
            cmd.Connection.Open();
            cmd.Transaction = cmd.Connection.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted);
            return new SqlCommandAsyncResult(cmd, callback, state);
        }
        static public List<Experiment> GetXemlExperimentsCallback(IAsyncResult result)
        {
            // For any other IAsyncResult the cast gives null, and the next line throws
            // NullReferenceException.
            var param = result as SqlCommandAsyncResult;
            using (var reader = param.cmd.EndExecuteReader(param.originalState))
            {
                try
                {
                    // ToList reads every row before the finally block closes the reader.
                    return GetXemlExperimentsCallback(reader).ToList();
                }
                catch (Exception excpt)
                {
                    throw excpt;
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                }
            }
        }
        /// <summary>
        /// Lazily turns each remaining row of a reader the caller already holds into an Experiment;
        /// the caller keeps ownership of the reader.
        /// </summary>
        static public IEnumerable<Experiment> GetXemlExperimentsCallback(SqlDataReader reader)
        {
            while (reader.Read())
            {
                yield return new Experiment(reader);
            }
        }


        /// <summary>
        /// The state argument is converted to a string and used as the connection string. The
        /// command itself goes out as the async state, so the completion handler can call
        /// EndExecuteReader on it.
        /// </summary>
        static public IAsyncResult GetXemlExperimentsAsync(object sender, EventArgs e, AsyncCallback callback, object state)
        {
            SqlCommand cmd = GetExperimentsSelectCommand();

            cmd.Connection = new SqlConnection(System.Convert.ToString(state));

            try
            {
                cmd.Connection.Open();
                cmd.Transaction = cmd.Connection.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted);
                return cmd.BeginExecuteReader(callback, cmd, CommandBehavior.SingleResult | CommandBehavior.CloseConnection);
            }
            catch (Exception)
            {
                // If starting fails, an opened connection is closed and detached before the
                // exception is rethrown with its stack intact.
                if (cmd.Connection.State == ConnectionState.Open)
                {
                    cmd.Connection.Close();
                    cmd.Connection.Dispose();
                    cmd.Connection = null;
                }

                throw;
            }
        }
        #endregion
    }
}
