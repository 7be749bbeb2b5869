/*
 * Holds one observation point's observations keyed by Id, with that point as owner. SetOwner and
 * RemoveOwner set and clear each observation's Collection back reference.
 */
using Caldaza.Common.Collections;

namespace Xeml.Document
{
    /// <summary>
    /// The observations of an observation point, keyed by their Id.
    /// </summary>
    public class ObservationCollection : ObservableIdCollectionBase<Observation, int>
    {
        private ObservationPoint _observationPoint;

        /// <summary>
        /// Partition.GetSample goes from an observation's Collection to this ObservationPoint and
        /// on to the story's samples. If this is null, GetSample returns null.
        /// </summary>
        public ObservationPoint ObservationPoint
        {
            get { return _observationPoint; }
        }

        public ObservationCollection(ObservationPoint owner)
        {
            _observationPoint = owner;
        }

        protected override int GetIdentifier(Observation item)
        {
            return item.Id;
        }

        protected override void SetOwner(Observation item)
        {
            item.Collection = this;
        }

        protected override void RemoveOwner(Observation item)
        {
            item.Collection = null;
        }
    }
}
