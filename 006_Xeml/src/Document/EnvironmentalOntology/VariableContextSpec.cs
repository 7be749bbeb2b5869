/*
 * Holds the description of one environmental context variable: its name, type definition, default
 * value and cycle, value labels, description, unit set, and the collection that owns it. Every
 * property reads and writes its backing field directly, with no checks or conversion, so callers
 * fill the object in any order after construction.
 */
using System.Collections.Generic;

namespace Xeml.Document.EnvironmentalOntology
{
    public class VariableContextSpec
    {
        private TypeSpecification typeDefine;
        private string defValue;
        private DefaultCycle defCycle;
        private string name;
        /// <summary>
        /// Maps string keys to string labels. It stays null until assigned, and the setter keeps
        /// the caller's dictionary itself, so later edits to that dictionary show through here.
        /// </summary>
        private Dictionary<string, string> valueLabels;
        private string description;
        private UnitSet unitSet;

        /// <summary>
        /// Points back to the owning collection and is written only through the Collection
        /// property.
        /// </summary>
        private ContextSpecCollection collection;

        #region Public Properties
        
        public UnitSet UnitSet
        {
            get
            {
                return unitSet;
            }
            set
            {
                unitSet = value;
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        public Dictionary<string, string> ValueLabels
        {
            get
            {
                return valueLabels;
            }
            set
            {
                valueLabels = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public TypeSpecification TypeDefine
        {
            get
            {
                return typeDefine;
            }
            set
            {
                typeDefine = value;
            }
        }

        public string DefaultValue
        {
            get
            {
                return defValue;
            }
            set
            {
                defValue = value;
            }
        }

        public DefaultCycle DefaultCycle
        {
            get
            {
                return defCycle;
            }
            set
            {
                defCycle = value;
            }
        }
        #endregion

        /// <summary>
        /// Every field keeps its default value until its property is set.
        /// </summary>
        public VariableContextSpec()
        {
        }

        public ContextSpecCollection Collection
        {
            get
            {
                return collection;
            }
            set
            {
                // Assigns only when a different instance is given. Passing the current collection
                // again, or null while already null, changes nothing.
                if (!object.ReferenceEquals(value, collection))
                {
                    collection = value;
                }
            }
        }
    }
}
