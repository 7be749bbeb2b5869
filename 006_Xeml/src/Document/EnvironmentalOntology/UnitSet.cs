using System.Collections.Generic;

namespace Xeml.Document.EnvironmentalOntology
{
    /// <summary>
    /// The units of a context: the default unit and those convertable from it.
    /// </summary>
    public class UnitSet
    {
        private List<ConvertableUnit> _convertableUnits = new List<ConvertableUnit>();

        public string Name { get; set; }

        public Unit DefaultUnit { get; set; }

        public List<ConvertableUnit> ConvertableUnits
        {
            get { return _convertableUnits; }
        }
    }
}
