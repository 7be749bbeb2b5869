namespace Xeml.Document.EnvironmentalOntology
{
    /// <summary>
    /// The lower bound of a numeric context.
    /// </summary>
    public class Min : TypeSpecifics
    {
        public Min()
        {
        }

        public Min(decimal numberVal)
        {
            NumberVal = numberVal;
        }
    }
}
