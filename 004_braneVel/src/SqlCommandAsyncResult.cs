using System;
using System.Threading;
using System.Data;
using System.Data.SqlClient;

namespace braneVel
{
    /// <summary>
    /// SqlAsyncResult classthat denotes the end of an async execution.
    /// contains the command and the original  state
    /// </summary>
    public class SqlCommandAsyncResult : IAsyncResult
    {
        /// <summary>
        /// SqlCommand passed in the constructor
        /// </summary>
        public SqlCommand cmd
        {
            // Set only in the constructor, then read by the end handler for EndExecuteReader.
            get;
            private set;
        }
        /// <summary>
        /// async result returned by the BeginExecuteReader of the command
        /// </summary>
        public IAsyncResult originalState
        {
            get;
            private set;
        }
        /// <summary>
        /// constructor that replaces the command.BeginExecuteReader
        /// </summary>
        /// <param name="cmd">Sql command to execute</param>
        /// <param name="callback">callback method to execute after completion of the command</param>
        /// <param name="state">creator's state, passed on as the async state</param>
        public SqlCommandAsyncResult(SqlCommand cmd, AsyncCallback callback, object state)
        {
            this.cmd = cmd;
            // Starts the query at once; SequentialAccess means columns must be read in increasing
            // order.
            this.originalState = cmd.BeginExecuteReader(callback, state, CommandBehavior.SequentialAccess | CommandBehavior.CloseConnection);
        }

        #region IAsyncResult Members

        /// <summary>
        /// Members forward to the wrapped result, so callers see the state passed to the
        /// constructor.
        /// </summary>
        public object AsyncState
        {
            get { return originalState.AsyncState; }
        }

        public WaitHandle AsyncWaitHandle
        {
            get { return originalState.AsyncWaitHandle; }
        }

        public bool CompletedSynchronously
        {
            get { return originalState.CompletedSynchronously; }
        }

        public bool IsCompleted
        {
            // Polls the wait handle without blocking.
            get { return AsyncWaitHandle.WaitOne(0); }
        }

        #endregion
    }
}
