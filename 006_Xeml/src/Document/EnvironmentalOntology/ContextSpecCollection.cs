/*
 * Keeps VariableContextSpec items keyed by their Name, and links each item to the collection
 * through its Collection property while it is a member.
 */
using System.Xml.XPath;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Caldaza.Common.Collections;



namespace Xeml.Document.EnvironmentalOntology
{
    public class ContextSpecCollection : ObservableIdCollectionBase<VariableContextSpec, string>
    {
        #region Overrided Methods #####################################################

        protected override string GetIdentifier(VariableContextSpec item)
        {
            return item.Name;
        }
        
        /// <summary>
        /// Gives the spec a back-reference to this collection; RemoveOwner sets it back to null, so
        /// a removed spec no longer points here.
        /// </summary>
        protected override void SetOwner(VariableContextSpec item)
        {
            item.Collection = this;
        }

        protected override void RemoveOwner(VariableContextSpec item)
        {
            item.Collection = null;
        }

        #endregion 
    }
}
