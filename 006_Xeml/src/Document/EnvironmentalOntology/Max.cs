namespace Xeml.Document.EnvironmentalOntology
{
    /// <summary>
    /// The upper bound of a numeric context.
    /// </summary>
    public class Max : TypeSpecifics
    {
        public Max()
        {
        }

        public Max(decimal numberVal)
        {
            NumberVal = numberVal;
        }
    }
}
