/*
 * Holds the database connection settings (server, database name, Windows login flag) and raises
 * PropertyChanged when a setter changes a value. Assigning the current value raises nothing.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System;

namespace EnzymeLib {
    public class Config : INotifyPropertyChanged {
        private String _server = "dbserver.institute.example";
        public String Server {
            get { return _server; }
            set {
                // The comparison skips the notification for a no-op assignment, so handlers run
                // only on real changes.
                if (value != _server) {
                    _server = value;
                    OnPropertyChanged("Server");
                }
            }
        }

        private String _db = "enzymelabordb";
        public String Database {
            get { return _db; }
            set {
                if (value != _db) {
                    _db = value;
                    OnPropertyChanged("Database");
                }
            }
        }

        /// <summary>
        /// When true, the provider's connections use integrated security and no user name or
        /// password is requested.
        /// </summary>
        private Boolean _winauth = false;
        public Boolean WinAuthentication {
            get { return _winauth; }
            set {
                if (value != _winauth) {
                    _winauth = value;
                    OnPropertyChanged("WinAuthentication");
                }
            }
        }

        /// <summary>
        /// Backing delegate for PropertyChanged; it stays null until a handler is added, which
        /// OnPropertyChanged checks.
        /// </summary>
        private PropertyChangedEventHandler _propChanged;
        protected virtual void OnPropertyChanged(String propName) {
            if (_propChanged != null)
                _propChanged(this, new PropertyChangedEventArgs(propName));
        }

        public event PropertyChangedEventHandler PropertyChanged {
            // Synchronized accessors lock on the instance, so concurrent subscribe and unsubscribe
            // calls don't lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _propChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _propChanged -= value; }
        }

    }
}
