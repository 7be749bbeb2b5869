namespace Xeml.Document.Contracts
{
    /// <summary>
    /// A named value of an ontology term, e.g. a relation ("is_a") and its target id.
    /// </summary>
    public class TermAttribute
    {
        public string Name { get; set; }
        public string Value { get; set; }

        public TermAttribute(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }
    }
}
