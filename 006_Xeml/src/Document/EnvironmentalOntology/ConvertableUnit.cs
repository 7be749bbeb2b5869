namespace Xeml.Document.EnvironmentalOntology
{
    /// <summary>
    /// A further unit of a unit set, with the conversion from the set's default unit.
    /// </summary>
    public class ConvertableUnit : Unit
    {
        public string ConversionString { get; set; }

        public Unit DefaultUnit { get; set; }
    }
}
