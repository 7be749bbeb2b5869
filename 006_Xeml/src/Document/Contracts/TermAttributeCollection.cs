/*
 * Pairs an attribute string with a relation value of any type, and keeps term attributes in an
 * observable collection that identifies each item by its Name.
 */
using Caldaza.Common.Collections;

namespace Xeml.Document.Contracts
{
    /// <summary>
    /// Associates a relation with an attribute.
    /// </summary>
    public class AttributedRelation<T>
    {
        public string Attribute { get; private set; }
        public T Relation { get; private set; }

        public AttributedRelation(string attr, T relation)
        {
            this.Attribute = attr;
            this.Relation = relation;
        }
    }

    public class TermAttributeCollection : ObservableIdCollectionBase<TermAttribute, string>
    {
        override protected string GetIdentifier(TermAttribute item)
        {
            return item.Name;
        }

        /// <summary>
        /// Both owner hooks are empty, so adding or removing an attribute never links it to or
        /// unlinks it from an owner.
        /// </summary>
        override protected void SetOwner(TermAttribute item)
        {
        }

        override protected void RemoveOwner(TermAttribute item)
        {
        }
    }
}
