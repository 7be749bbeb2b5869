using System;

namespace Xeml.Document
{
    /// <summary>
    /// A free text annotation marked with a tag, e.g. "def" for a term's definition.
    /// </summary>
    public class TaggedAnnotation
    {
        public String Tag { get; set; }
        public String Annotation { get; set; }

        public TaggedAnnotation(String tag, String annotation)
        {
            this.Tag = tag;
            this.Annotation = annotation;
        }
    }
}
