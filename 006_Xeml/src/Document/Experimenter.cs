/*
 * Holds one experimenter's first name, last name, e-mail and organisation as four strings. Each
 * setter raises PropertyChanged only when its value really changes, so bound views can follow
 * edits. Clear resets all four fields, and IsEmpty reports whether none of them is filled in.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.Contracts;

namespace Xeml.Document
{
    public class Experimenter: INotifyPropertyChanged
    {
        private String _firstName;
        private String _lastName;
        private String _email;
        private String _organisation;
        #region Properties
        public String FirstName
        {
            get { return _firstName; }
            // Strings compare by value here, so assigning equal text raises no event.
            set { if (_firstName != value) { _firstName = value; OnPropertyChanged("FirstName"); } }
        }

        public String LastName
        {
            get { return _lastName; }
            set { if (_lastName != value) { _lastName = value; OnPropertyChanged("LastName"); } }
        }

        public String Email
        {
            get { return _email; }
            set { if (_email != value) { _email = value; OnPropertyChanged("Email"); } }
        }

        public String Organisation
        {
            get { return _organisation; }
            set { if (_organisation != value) { _organisation = value; OnPropertyChanged("Organisation"); } }
        }
        #endregion

        public void Clear()
        {
            // Going through the setters raises one event per field that changes; a null field also
            // fires, since null differs from the empty string.
            FirstName = "";
            LastName = "";
            Email = "";
            Organisation = "";
        }

        public Boolean IsEmpty()
        {
            // Null and empty count the same, so this is true right after Clear.
            return String.IsNullOrEmpty(_firstName) && String.IsNullOrEmpty(_lastName) && String.IsNullOrEmpty(_email) && String.IsNullOrEmpty(_organisation);
        }

        #region OnPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string prop)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }
        #endregion
    }

}
