using System;

namespace Xeml.Document
{
    /// <summary>
    /// What is observed at an observation point: an individual or a pool of individuals, the
    /// partitions (material) taken from it and its developmental stages.
    /// </summary>
    public class Observation : XemlAnnotatableObject
    {
        private PartitionCollection _partitions;
        private TermCollection _developmentalStages = new TermCollection();

        /// <summary>
        /// The unique ID of this observation within its document.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// How long the observation takes.
        /// </summary>
        public TimeSpan Duration { get; set; }

        public Individual Individual { get; set; }
        public IndividualsPool IndividualsPool { get; set; }

        public PartitionCollection Partitions
        {
            get { return _partitions; }
        }

        public TermCollection DevelopmentalStages
        {
            get { return _developmentalStages; }
        }

        /// <summary>
        /// The collection of the observation point holding this observation.
        /// </summary>
        public ObservationCollection Collection { get; set; }

        public Observation()
        {
            _partitions = new PartitionCollection(this);
        }
    }
}
