/*
 * Holds a document's data provider resources, keyed by FriendlyName, and keeps the
 * DocumentResources given at construction. The owner hooks point each resource's Collection back
 * at this collection and reset it to null.
 */
using Caldaza.Common.Collections;

namespace Xeml.Document
{
    /// <summary>
    /// The data provider resources of a document, keyed by their friendly name.
    /// </summary>
    public class ProviderResourceCollection : ObservableIdCollectionBase<DataProviderResource, string>
    {
        private DocumentResources _documentResources;

        public DocumentResources DocumentResources
        {
            get { return _documentResources; }
        }

        public ProviderResourceCollection(DocumentResources owner)
        {
            _documentResources = owner;
        }

        /// <summary>
        /// The key is read from the resource, so two resources with equal FriendlyName share a key.
        /// </summary>
        protected override string GetIdentifier(DataProviderResource item)
        {
            return item.FriendlyName;
        }

        protected override void SetOwner(DataProviderResource item)
        {
            item.Collection = this;
        }

        protected override void RemoveOwner(DataProviderResource item)
        {
            item.Collection = null;
        }
    }
}
