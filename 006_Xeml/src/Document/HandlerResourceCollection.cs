/*
 * Holds one ontology type's handler resources keyed by namespace alias, along with the
 * DocumentResources that owns them. SetOwner and RemoveOwner set and clear each resource's
 * Collection back reference, so a resource can reach this collection and its owner.
 */
using Caldaza.Common.Collections;

namespace Xeml.Document
{
    /// <summary>
    /// The ontology handler resources of one ontology type of a document, keyed by their
    /// namespace alias.
    /// </summary>
    public class HandlerResourceCollection : ObservableIdCollectionBase<OntologyHandlerResource, string>
    {
        private DocumentResources _documentResources;

        public DocumentResources DocumentResources
        {
            get { return _documentResources; }
        }

        public HandlerResourceCollection(DocumentResources owner)
        {
            _documentResources = owner;
        }

        /// <summary>
        /// The key is the alias as it stands, so a resource with alias "xeo" is keyed "xeo".
        /// </summary>
        protected override string GetIdentifier(OntologyHandlerResource item)
        {
            return item.NameSpaceAlias;
        }

        protected override void SetOwner(OntologyHandlerResource item)
        {
            item.Collection = this;
        }

        protected override void RemoveOwner(OntologyHandlerResource item)
        {
            item.Collection = null;
        }
    }
}
