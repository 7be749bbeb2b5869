using System.Collections.Generic;

namespace Xeml.Document.EnvironmentalOntology
{
    /// <summary>
    /// The data type of a context and the restrictions (enumerated values, bounds, exclusions) on
    /// its values.
    /// </summary>
    public class TypeSpecification
    {
        private VariableDataTypes _baseType;
        private List<TypeSpecifics> _typeSpecifica = new List<TypeSpecifics>();

        public VariableDataTypes BaseType
        {
            get { return _baseType; }
            set { _baseType = value; }
        }

        public List<TypeSpecifics> TypeSpecifica
        {
            get { return _typeSpecifica; }
        }
    }
}
