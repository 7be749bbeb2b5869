using Caldaza.Common.Collections;

namespace Xeml.Document
{
    /// <summary>
    /// Annotations keyed by their tag.
    /// </summary>
    public class TaggedAnnotationCollection : ObservableIdCollectionBase<TaggedAnnotation, string>
    {
        protected override string GetIdentifier(TaggedAnnotation item)
        {
            return item.Tag;
        }
    }
}
