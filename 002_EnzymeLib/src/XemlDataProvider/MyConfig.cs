/*
 * Holds the server name, database name and Windows-authentication flag from which the provider
 * builds its connections. Each setter stores a new value and raises PropertyChanged with that
 * property's name only when the value actually differs, so assigning an equal value raises
 * nothing.
 */
using System.ComponentModel;

namespace XemlDataProvider
{
    public class MyConfig : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members
        private string _server;
        private string _db;
        private bool _winauth;

        public string Server
        {
            get { return _server; }
            set {
                if (_server != value) {
                    _server = value; OnPropertyChanged("Server");
                }
            }
        }

        public string Database
        {
            get { return _db; }
            set
            {
                if (_db != value)
                {
                    _db = value; OnPropertyChanged("Database"); 
                }
            }
        }

        public bool UseWinAuthentication
        {
            get { return _winauth; }
            set
            {
                if (_winauth != value)
                {
                    _winauth = value; OnPropertyChanged("UseWinAuthentication");
                }
            }
        }

        /// <summary>
        /// Copying the delegate to a local avoids a race with a handler being removed between the
        /// null check and the call.
        /// </summary>
        private void OnPropertyChanged(string prop) {
            var h = PropertyChanged;
            if (h != null) {
                h(this, new PropertyChangedEventArgs(prop));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
