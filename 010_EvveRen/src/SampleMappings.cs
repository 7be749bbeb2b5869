/*
 * Holds a sample's id and foreign key mapping, reading and writing them through an optional
 * SidMapping when one is set and through local fields otherwise; replacing the mapping resets the
 * lookup result to Keep.
 */
using System.Collections.Generic;
using Xeml.Document;
using Xeml.Sampling;
using Xeml.Sampling.Contracts;
namespace EvveRen
{
    public class SampleMapping
    {
        private string _keymapping;
        private SidMapping _sid = null;
        internal int _id = -1;
        private SidLookUpResult _lookup = SidLookUpResult.Keep;
        public SampleMapping(SidMapping sidMapping, SidLookUpResult lookUp)
        {
            // SidMapping is assigned first because its setter resets the lookup result to Keep, so
            // reversing these lines would discard lookUp.
            this.SidMapping = sidMapping;
            this.LookUp = lookUp;
        }
        public SampleMapping(SidMapping sid)
        {
            _sid = sid;
        }
        public int SampleId
        {
            get
            {
                // Without a SidMapping this returns the internal _id, which stays -1 until
                // assigned.
                return (_sid == null ? _id : _sid.SampleId);
            }
        }
        public string ForeignKeyMapping
        {
            get
            {
                return (_sid == null ? _keymapping : (string)_sid.ForeignKeyMap);
            }
            set
            {
                // When a SidMapping is present, the value is written into that object rather than
                // kept here.
                if (_sid == null) _keymapping = value; else _sid.ForeignKeyMap = value;
            }
        }
        public SidLookUpResult LookUp
        {
            get { return _lookup; }
            set { _lookup = value; }
        }
        public SidMapping SidMapping
        {
            get
            {
                return _sid;
            }
            set
            {
                _sid = value;
                _lookup = SidLookUpResult.Keep;
            }
        }
    }
    public class SampleMappings : List<SampleMapping>
    {
    }
}
