using System;
using System.ComponentModel;

namespace Xeml.Document
{
    /// <summary>
    /// Base of the document objects that carry tagged annotations.
    /// </summary>
    public abstract class XemlAnnotatableObject : INotifyPropertyChanged
    {
        private TaggedAnnotationCollection _annotations;

        public TaggedAnnotationCollection Annotations
        {
            get { return _annotations; }
        }

        public XemlAnnotatableObject()
        {
            _annotations = new TaggedAnnotationCollection();
            // A change of the annotations is reported as a change of the property Annotations.
            _annotations.CollectionChanged += delegate
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Annotations"));
            };
        }

        /// <summary>
        /// Copies the annotations of the given object into new annotations.
        /// </summary>
        public XemlAnnotatableObject(XemlAnnotatableObject copy)
            : this()
        {
            foreach (TaggedAnnotation ta in copy.Annotations)
            {
                _annotations.Add(new TaggedAnnotation(ta.Tag, ta.Annotation));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
