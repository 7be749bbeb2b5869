using System;

namespace Xeml.Document.EnvironmentalOntology
{
    /// <summary>
    /// One restriction of a type specification. The value is kept as text and, depending on the
    /// base type, as number, date or boolean.
    /// </summary>
    public abstract class TypeSpecifics
    {
        public string TextVal { get; set; }

        public decimal NumberVal { get; set; }

        public DateTime DateVal { get; set; }

        public bool BooleanVal { get; set; }

        /// <summary>
        /// Orders restrictions by their text value.
        /// </summary>
        public static int CompareTypeSpecificsByName(TypeSpecifics x, TypeSpecifics y)
        {
            return string.Compare(x.TextVal, y.TextVal);
        }
    }
}
