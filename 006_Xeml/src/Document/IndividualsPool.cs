using System;

namespace Xeml.Document
{
    /// <summary>
    /// The individuals of one germ plasm (genotype) a story observes.
    /// </summary>
    public class IndividualsPool : XemlAnnotatableObject
    {
        private IndividualsCollection _individuals;

        /// <summary>
        /// Alias of the genotype ontology the germ plasm comes from.
        /// </summary>
        public String NameSpaceAlias { get; set; }

        /// <summary>
        /// The id of the germ plasm.
        /// </summary>
        public String GermPlasm { get; set; }

        /// <summary>
        /// The germ plasm qualified by its namespace alias, "alias:germplasm".
        /// </summary>
        public String FqName
        {
            get
            {
                if (String.IsNullOrEmpty(NameSpaceAlias))
                    return GermPlasm;
                return NameSpaceAlias + ":" + GermPlasm;
            }
        }

        public IndividualsCollection Individuals
        {
            get { return _individuals; }
        }

        public IndividualsPoolCollection Collection { get; set; }

        public IndividualsPool()
        {
            _individuals = new IndividualsCollection();
        }
    }
}
