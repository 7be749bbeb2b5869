namespace Xeml.Document.EnvironmentalOntology
{
    /// <summary>
    /// A unit of measure, named and with its symbol.
    /// </summary>
    public class Unit
    {
        public string Name { get; set; }

        public string Symbol { get; set; }
    }
}
