using System;

namespace Xeml.Document
{
    /// <summary>
    /// A sample of a story: the partitions of observations that were put together for a
    /// measurement.
    /// </summary>
    public class Sample : XemlAnnotatableObject
    {
        private PartitionCollection _partitions = new PartitionCollection();

        /// <summary>
        /// The unique ID of this sample within its document.
        /// </summary>
        public int Id { get; set; }

        public SampleCollection Collection { get; set; }

        public PartitionCollection Partitions
        {
            get { return _partitions; }
        }

        /// <summary>
        /// The time point of the observation point its first partition was taken at; zero when
        /// it has no placed partition.
        /// </summary>
        public TimeSpan TimePoint
        {
            get
            {
                foreach (Partition p in _partitions)
                {
                    if (p.Collection != null && p.Collection.Observation.Collection != null)
                        return p.Collection.Observation.Collection.ObservationPoint.TimePoint;
                }
                return TimeSpan.Zero;
            }
        }
    }
}
