/*
 * Holds one measured value of one metabolite in one chromatogram, either as read or as a log2
 * ratio against a normalisation factor.
 */
using System;

namespace braneVel.XemlProfile
{

    [Serializable]
    public class MetaboliteObservationValue
    {
        public Guid ChromatogramId;
        public Guid MetaboliteId;
        public double value;
        public MetaboliteObservationValue(Guid ChromatogramId,Guid MetaboliteId, double value)
        {
            this.ChromatogramId = ChromatogramId;
            this.MetaboliteId = MetaboliteId;
            this.value = value;
        }
        public MetaboliteObservationValue(MetaboliteObservationValue other)
        {
            this.ChromatogramId = other.ChromatogramId;
            this.MetaboliteId = other.MetaboliteId;
            this.value = other.value;
        }
        /// <summary>
        /// Example: value 8 with normFactor 2 gives log2(4) = 2. A ratio of zero gives negative
        /// infinity and a negative ratio gives NaN, with no exception.
        /// </summary>
        public MetaboliteObservationValue(MetaboliteObservationValue other,double normFactor)
        {
            this.ChromatogramId = other.ChromatogramId;
            this.MetaboliteId = other.MetaboliteId;
            this.value = Math.Log(other.value/normFactor,2);
        }
    }
}
