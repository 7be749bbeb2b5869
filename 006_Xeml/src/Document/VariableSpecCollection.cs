/*
 * Keeps XeoTerm items keyed by TermId and also enumerates them as IDynamicOntologyTerm. Unlike
 * ContextSpecCollection, its owner hooks are empty, so items get no back-reference.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.XPath; 
using System.Xml.Serialization;
using Caldaza.Common.Collections;
using Xeml.Document.Contracts;
using Xeml.Document.EnvironmentalOntology;



namespace Xeml.Document
{
    public class VariableSpecCollection : ObservableIdCollectionBase<XeoTerm, string>, IEnumerable<IDynamicOntologyTerm>
    {
        #region Overrided Methods #####################################################

        protected override string GetIdentifier(XeoTerm item)
        {
            return item.TermId;
        }
        
        protected override void SetOwner(XeoTerm item)
        {
        }

        protected override void RemoveOwner(XeoTerm item)
        {
        }

        /// <summary>
        /// The base enumerator of XeoTerm converts to IEnumerator&lt;IDynamicOntologyTerm&gt;
        /// through interface covariance, so items are yielded unchanged.
        /// </summary>
        public IEnumerator<IDynamicOntologyTerm> GetEnumerator()
        {
            return base.GetEnumerator();
        }

        #endregion 
    }
}
