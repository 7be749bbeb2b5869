/*
 * Represents one vocabulary entry with a fixed term id, a name, a namespace with its alias, and an
 * optional reference to the TermCollection holding it. Each setter raises this class's own
 * PropertyChanged only on a real change. Constructors write the fields directly, so building or
 * copying a term raises no event.
 */
using System;
using System.ComponentModel;

namespace Xeml.Document
{

    /// <summary>
    /// Term, an entry for vocabulary list
    /// </summary>
    public class Term : XemlAnnotatableObject, INotifyPropertyChanged
    {
        private String _nameSpaceAlias;
        private String _nameSpace;
        private String _name;

        private String _termId;

        private TermCollection _collection;
        /// <summary>
        /// Name of the term
        /// </summary>
        public String Name
        {
            get { return _name; }
            set { if (_name != value) { _name = value; OnPropertyChanged("Name"); } }
        }

        /// <summary>
        /// Alias that could be associated with the namespace
        /// </summary>
        public String NameSpaceAlias
        {
            get { return _nameSpaceAlias; }
            set
            {
                if (_nameSpaceAlias != value)
                {
                    _nameSpaceAlias = value;
                    OnPropertyChanged("NameSpaceAlias");
                }
            }
        }

        /// <summary>
        /// Namespace of the term
        /// </summary>
        public String NameSpace
        {
            get { return _nameSpace; }
            // Only code in the same assembly can change the namespace after construction.
            internal set
            {
                if (_nameSpace != value)
                {
                    _nameSpace = value;
                    OnPropertyChanged("NameSpace");
                }
            }
        }

        /// <summary>
        /// Name, namespace and alias stay null here until they are set.
        /// </summary>
        public Term(String termId) {
            _termId = termId;
        }

        public Term(String termId, String nameSpace, String nameSpaceAlias)
        {
            _termId = termId;
            _nameSpace = nameSpace;
            _nameSpaceAlias = nameSpaceAlias;
        }
        /// <summary>
        /// Copies name, namespace, alias and id, but not Collection, so the copy starts outside any
        /// collection; the base constructor copies the inherited part.
        /// </summary>
        public Term(Term m):base(m)
        {
            _nameSpaceAlias = m.NameSpaceAlias;
            _nameSpace = m.NameSpace;
            _name = m.Name;
            _termId = m.TermId;
        }

        public TermCollection Collection
        {
            get { return _collection; }
            set
            {
                // Compared by reference, so assigning another collection object notifies even if
                // its contents match.
                if (!ReferenceEquals(_collection, value))
                {
                    _collection = value;
                    OnPropertyChanged("Collection");
                }
            }
        }

        /// <summary>
        /// TermId, ie what would uniquely identify a term
        /// </summary>
        public String TermId
        {
            // There is no setter, so the id passed to a constructor stays fixed for the object's
            // life.
            get { return _termId; }
        }

        /// <summary>
        /// OnPropertyChanged implementation
        /// </summary>
        /// <param name="propName"></param>
        protected virtual void OnPropertyChanged(String propName)
        {
            // The event below is declared with new and hides the base member of that name.
            // Handlers added through a reference typed as XemlAnnotatableObject are not reached
            // from here.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        /// <summary>
        /// INotifyPropertyChanged implementation
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;
    }
}
