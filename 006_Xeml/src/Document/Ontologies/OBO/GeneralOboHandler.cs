/*
 * Labels which terms of a parsed OBO file are environment variables, for a handler that accepts
 * any OBO file. DoTagTypeAnnotation first marks as roots the valid header-type terms that are
 * absent from the is_a child list. It then keeps marking every header-type term still unclassified
 * whose is_a parent is already marked, so the subtree below each root becomes environment
 * variables. Marked ids are kept in a sorted list searched with BinarySearch. The other members
 * report fixed component metadata, and Copy carries over only InstanceLocation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xeml.Document.Contracts;
using Xeml.Document.EnvironmentalOntology;

namespace Xeml.Document.Ontologies.OBO
{
    class GeneralOboHandler : ContextLessHandler,IDynamicOntologyHandler
    {
        public GeneralOboHandler()
        { }
        public GeneralOboHandler(GeneralOboHandler other)
        {
            this.InstanceLocation = other.InstanceLocation;
        }

        #region IDynamicOntologyHandler Members

        public string Publisher
        {
            get { return "Example Research Lab, Exampletown"; }
        }

        Version _version = new Version(1, 0, 0, 0);
        public Version Version
        {
            get { return _version; }
        }

        public string ComponentName
        {
            get { return "General Ontology Handler"; }
        }

        public string Author
        {
            get { return "Jane Example"; }
        }

        public string Description
        {
            get { return "Read in any obo file."; }
        }

        /// <summary>
        /// Uri mirrors InstanceLocation rather than returning a fixed string like the other
        /// metadata.
        /// </summary>
        public string Uri
        {
            get { return InstanceLocation; }
        }

        public IXemlComponent Copy()
        {
            return new GeneralOboHandler(this);
        }
        #endregion


        protected override void DoTagTypeAnnotation(ParsedOboFile collection)
        {
            List<string> XeoOntologyTerms = new List<string>();
            var allTargetedTerms = collection.SelectMany(x => x.Where(y =>y.Item1 == OboTags.is_a).Select(z=>new {child = x.Id,is_a = z.Item2})).OrderBy(x=>x.is_a).ToList();
            // Ids of valid stanzas that pass the Any(OboTags.is_a) check, de-duplicated and sorted
            // so the BinarySearch in the next query works; a negative result means the id is
            // absent.
            var validChildTerms = collection.GetValidTags().Where(x => x.Any(OboTags.is_a)).Select(z=>z.Id).Distinct().OrderBy(x=>x).ToList();
            // Valid header-type terms missing from that list are the roots; each is marked and
            // recorded.
            foreach (var currentSpecialCasedTag in collection.GetValidTags().Where(x=>validChildTerms.BinarySearch(x.Id) <0 ).Where(x=>x.isHeaderTypeTerm))
            {
                XeoOntologyTerms.Insert(0,currentSpecialCasedTag.Id);
                currentSpecialCasedTag.HeaderClass = OboTermClass.EnvironmentVariable;
            }
            // Sorted, as the BinarySearch below needs, whatever order the roots came in.
            XeoOntologyTerms.Sort();

            int indexPos = 0;
            bool redo = true;
            // A pass only finds children of terms already marked, so the loop repeats until a pass
            // finds no unclassified term with a marked parent. Example: root A, B is_a A, C is_a
            // B; if C is seen before B in the first pass, only B is marked, the second pass marks
            // C, and the third marks nothing and ends.
            while (redo)
            {
                redo = false;
                foreach (var currentTag in collection.AsParallel().AsUnordered().Where(x => x.isHeaderTypeTerm && x.isNoneTerm))
                {
                    foreach (var parentTag in currentTag.Where(x => x.Item1 == OboTags.is_a))
                    {
                        indexPos = XeoOntologyTerms.BinarySearch(parentTag.Item2);
                        if (indexPos >= 0)
                        {
                            // ~indexPos is the insertion point that BinarySearch encodes for a
                            // missing id, so inserting there keeps the list sorted for later
                            // searches.
                            indexPos = XeoOntologyTerms.BinarySearch(currentTag.Id);
                            if (indexPos < 0)
                            {
                                currentTag.HeaderClass = OboTermClass.EnvironmentVariable;
                                XeoOntologyTerms.Insert(~indexPos,currentTag.Id);
                            }
                            redo = true;
                        }
                    }
                }
            } 
        }    
    }
}
