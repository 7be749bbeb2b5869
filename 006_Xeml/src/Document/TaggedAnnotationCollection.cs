using Caldaza.Common.Collections;

namespace Xeml.Document
{
    /// <summary>
    /// Annotations keyed by their tag.
    /// </summary>
    public class TaggedAnnotationCollection : ObservableIdCollectionBase<TaggedAnnotation, string>
    {
        protected override string GetIdentifiere(TaggedAnnotation item)
        {
            return item.Tag;
        }
    }
}
