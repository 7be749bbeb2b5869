using System;
using System.Diagnostics;

namespace Xeml.Document.CoreObjects
{
    /// <summary>
    /// A status message of a component and its level.
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        public string Message { get; private set; }
        public EventLogEntryType EntryType { get; private set; }

        public MessageEventArgs(string message, EventLogEntryType type)
        {
            this.Message = message;
            this.EntryType = type;
        }
    }
}
