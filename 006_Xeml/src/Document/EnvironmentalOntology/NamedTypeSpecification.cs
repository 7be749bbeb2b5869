/*
 * Adds a read-write name to TypeSpecification; the setter stores any string, including null,
 * without checks.
 */
using System;

namespace Xeml.Document.EnvironmentalOntology
{
    public class NamedTypeSpecification : TypeSpecification
    {
        private String _name;

        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }
}
