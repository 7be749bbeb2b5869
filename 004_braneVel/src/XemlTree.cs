/*
 * Turns the stories and observation points of one experiment document into a flat list of XemlTree
 * nodes. It also starts asynchronous reads for that tree and for the observation point of a
 * replica group. Each Begin method opens its connection and starts BeginExecuteReader with the
 * command as async state and CloseConnection; it closes the connection itself only if starting
 * fails. The completion side ends the read on that command, and tree rows map to nodes through the
 * reader constructor, whose column order matches the tree query.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using System.Text;

namespace braneVel
{
    [DataContract]
    public class XemlTree
    {
        public XemlTree() { }
        public XemlTree(SqlDataReader reader)
        {
            // The query's columns are BranchId, ObservationPointId, ParentStoryId, Label and
            // TimeOfSet. Columns 0, 1 and 2 are read as smallint and column 4 as float; GetInt16
            // and GetDouble throw on any other SQL type. A story row has no observation point and
            // a top-level story no parent, so those two stay null.
            Id = reader.GetInt16(0);
            AnnotationId = reader.IsDBNull(1) ? (short?)null : reader.GetInt16(1);
            ParentStoryId = reader.IsDBNull(2) ? (short?)null : reader.GetInt16(2);
            Label = reader.GetString(3);
            TimePoint = reader.GetDouble(4);
        }
        [DataMember]
        public short Id { get; private set; }

        [DataMember]
        public short? ParentStoryId { get; private set; }

        [DataMember]
        public string Label { get; private set; }

        [DataMember]
        public double TimePoint { get; private set; }

        [DataMember]
        public short? AnnotationId { get; private set; }


        #region DataSelect
        static private SqlCommand GetXemlTreeSelectCommand(Guid XemlId)
        {
            SqlCommand cmd = new SqlCommand();

            cmd.CommandText =
@"declare @maxStory smallint;
SELECT       @maxStory =  max(s.id)
                                FROM            xeml.Story s WITH(NOLOCK) INNER JOIN
                                                         xeml.[Document] d WITH(NOLOCK) ON s.FK_Document = d.Id
                                WHERE        (d.XemlId = @XemlId);
SELECT       @maxStory+ o.Id as BranchId, o.Id as ObservationPointId , o.FK_Story as ParentStoryId, 'OP ' + cast(o.Id as varchar(255)) as Label, o.TargetTime as TimeOfSet
                                FROM            xeml.ObservationPoint o WITH(NOLOCK) INNER JOIN
                                                         xeml.[Document] d WITH(NOLOCK) ON o.FK_Document = d.Id
                                WHERE        (d.XemlId = @XemlId)
UNION ALL
SELECT       s.Id as BranchId, null as ObservationPointId, s.FK_ParentStoryId as ParentStoryId, s.Label, s.TimePoint as TimeOfSet
                                FROM            xeml.Story s WITH(NOLOCK) INNER JOIN
                                                         xeml.[Document] d WITH(NOLOCK) ON s.FK_Document = d.Id
                                WHERE        (d.XemlId = @XemlId);";

            cmd.CommandType = System.Data.CommandType.Text;
            // The one parameter serves all three statements, so every row comes from the same
            // document.
            cmd.Parameters.AddWithValue("@XemlId", XemlId);

            return cmd;
        }

        #endregion 

        #region Async

        /// <summary>
        /// GetXemlTreeAsync unboxes its state into this struct and reads only XemlId and
        /// AsyncGmdConnectionString. Any other state type throws InvalidCastException, and null
        /// throws NullReferenceException.
        /// </summary>
        public struct GetXemlStoriesAsyncParam
        {
            public string AsyncGmdConnectionString;
            public Guid XemlId;
            public SqlCommand cmd;
        }
        static public IAsyncResult GetXemlTreeAsync(object sender, EventArgs e, AsyncCallback callback, object state)
        {
            GetXemlStoriesAsyncParam param = (GetXemlStoriesAsyncParam)state;

            SqlCommand cmd = GetXemlTreeSelectCommand(param.XemlId);

            cmd.Connection = new SqlConnection(param.AsyncGmdConnectionString);

            try
            {
                cmd.Connection.Open();
                cmd.Transaction = cmd.Connection.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted);
                // The SELECT that assigns @maxStory returns no result set, so the single result
                // read is the UNION of observation points and stories. Passing the command as
                // state lets the completion callback call EndExecuteReader on it.
                return cmd.BeginExecuteReader(callback, cmd, CommandBehavior.SingleResult | CommandBehavior.CloseConnection);
            }
            catch (Exception)
            {
                // Only an opened connection needs closing here; the original exception is then
                // rethrown unchanged.
                if (cmd.Connection.State == ConnectionState.Open)
                {
                    cmd.Connection.Close();
                    cmd.Connection.Dispose();
                    cmd.Connection = null;
                }

                throw;
            }
        }

        /// <summary>
        /// State must be a Tuple of experiment XemlId, replica group id and connection string. The
        /// as cast gives null for anything else, and reading param.Item1 then throws
        /// NullReferenceException.
        /// </summary>
        static public IAsyncResult GetObservationPointAsync(object sender, EventArgs e, AsyncCallback callback, object state)
        {
            Tuple<Guid, int, string> param = state as Tuple<Guid, int, string>;

            SqlCommand cmd = new SqlCommand();

            // Walks from observation point through observation, partition, sample and
            // replica-group mapping to the replica group. It keeps distinct observation point ids
            // where both the document and the replica group id match.
            cmd.CommandText =
@"SELECT DISTINCT xeml.ObservationPoint.Id as [Observation Point]
FROM            xeml.ObservationPoint INNER JOIN
                         xeml.Observation ON xeml.ObservationPoint.FK_Document = xeml.Observation.FK_Document AND 
                         xeml.ObservationPoint.FK_Story = xeml.Observation.FK_Story AND xeml.ObservationPoint.Id = xeml.Observation.FK_ObservationPoint INNER JOIN
                         xeml.Partition ON xeml.Observation.FK_Document = xeml.Partition.FK_Document AND xeml.Observation.Id = xeml.Partition.FK_Observation INNER JOIN
                         xeml.Sample ON xeml.Partition.FK_Document = xeml.Sample.FK_Document AND xeml.Partition.FK_Story = xeml.Sample.FK_Story AND 
                         xeml.Partition.FK_Sample = xeml.Sample.Id AND xeml.Partition.FK_Document = xeml.Sample.FK_Document AND 
                         xeml.Partition.FK_Story = xeml.Sample.FK_Story AND xeml.Partition.FK_Sample = xeml.Sample.Id INNER JOIN
                         xeml.ReplicaGroupMapping ON xeml.Sample.FK_Document = xeml.ReplicaGroupMapping.FK_Document AND 
                         xeml.Sample.FK_Story = xeml.ReplicaGroupMapping.FK_Story AND xeml.Sample.Id = xeml.ReplicaGroupMapping.FK_Sample INNER JOIN
                         xeml.ReplicaGroup ON xeml.ReplicaGroupMapping.FK_Document = xeml.ReplicaGroup.FK_Document AND 
                         xeml.ReplicaGroupMapping.FK_HashCode = xeml.ReplicaGroup.HashCode INNER JOIN
                         xeml.[Document] ON xeml.ReplicaGroup.FK_Document = xeml.[Document].Id
WHERE        (xeml.[Document].XemlId = @XemlId) AND (xeml.ReplicaGroup.Id = @RG)";
            
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.Parameters.AddWithValue("@XemlId", param.Item1);
            cmd.Parameters.AddWithValue("@RG", param.Item2);

            cmd.Connection = new SqlConnection(param.Item3);

            try
            {
                cmd.Connection.Open();
                cmd.Transaction = cmd.Connection.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted);
                return cmd.BeginExecuteReader(callback, cmd, CommandBehavior.SingleResult | CommandBehavior.SingleRow | CommandBehavior.SequentialAccess | CommandBehavior.CloseConnection);
            }
            catch (Exception)
            {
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
