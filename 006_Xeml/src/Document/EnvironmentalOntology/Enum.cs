namespace Xeml.Document.EnvironmentalOntology
{
    /// <summary>
    /// One allowed value of an enumerated context.
    /// </summary>
    public class Enum : TypeSpecifics
    {
        public Enum()
        {
        }

        public Enum(string textVal)
        {
            TextVal = textVal;
        }
    }
}
