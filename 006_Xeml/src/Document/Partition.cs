using System.Linq;

namespace Xeml.Document
{
    /// <summary>
    /// A part of the material of an observation, e.g. the leaves of a plant, which goes into a
    /// sample.
    /// </summary>
    public class Partition : XemlAnnotatableObject
    {
        private TermCollection _material = new TermCollection();
        private TermCollection _positions = new TermCollection();

        /// <summary>
        /// The unique ID of this partition within its observation.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// The partitions of the observation this partition was taken from.
        /// </summary>
        public PartitionCollection Collection { get; set; }

        /// <summary>
        /// The organism structure terms the partition consists of.
        /// </summary>
        public TermCollection Material
        {
            get { return _material; }
        }

        /// <summary>
        /// Where the partition was taken from, as variable terms of a positioning ontology.
        /// </summary>
        public TermCollection Positions
        {
            get { return _positions; }
        }

        /// <summary>
        /// The sample of the story this partition went into; null when it is in none or the
        /// partition is not placed in a story.
        /// </summary>
        public Sample GetSample()
        {
            if (Collection == null || Collection.Observation == null || Collection.Observation.Collection == null)
                return null;
            ObservationPoint op = Collection.Observation.Collection.ObservationPoint;
            if (op == null || op.Collection == null)
                return null;
            return op.Collection.Story.Samples.FirstOrDefault(s => s.Partitions.Contains(this));
        }
    }
}
