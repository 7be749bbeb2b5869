using Caldaza.Common.Collections;

namespace Xeml.Document
{
    /// <summary>
    /// Partitions keyed by their Id. The collection of an observation owns its partitions; the
    /// collection of a sample only refers to partitions owned by observations.
    /// </summary>
    public class PartitionCollection : ObservableIdCollectionBase<Partition, int>
    {
        private Observation _observation;

        /// <summary>
        /// The observation owning the partitions; null for the partitions of a sample.
        /// </summary>
        public Observation Observation
        {
            get { return _observation; }
        }

        public PartitionCollection()
        {
        }

        public PartitionCollection(Observation owner)
        {
            _observation = owner;
        }

        protected override int GetIdentifier(Partition item)
        {
            return item.Id;
        }

        protected override void SetOwner(Partition item)
        {
            if (_observation != null)
                item.Collection = this;
        }

        protected override void RemoveOwner(Partition item)
        {
            if (_observation != null)
                item.Collection = null;
        }
    }
}
