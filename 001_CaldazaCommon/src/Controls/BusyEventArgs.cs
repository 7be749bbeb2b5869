using System;

namespace Caldaza.Common.Controls
{
    /// <summary>
    /// Event data for the start of background work, with a message that tells what is done.
    /// </summary>
    public class BusyEventArgs : EventArgs
    {
        private string _message;

        public string Message
        {
            get { return _message; }
        }

        public BusyEventArgs(string message)
        {
            _message = message;
        }
    }
}
