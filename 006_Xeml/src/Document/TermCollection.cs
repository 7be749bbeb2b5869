using System.Collections.Generic;
using System.Linq;
using Caldaza.Common.Collections;

namespace Xeml.Document
{
    /// <summary>
    /// Terms keyed by their TermId; each added term gets this collection as its Collection.
    /// </summary>
    public class TermCollection : ObservableIdCollectionBase<Term, string>
    {
        /// <summary>
        /// The TermIds of the terms in their order, a repeated id as often as it occurs.
        /// </summary>
        public IEnumerable<string> ListIdentifiers()
        {
            return this.Select(t => t.TermId).ToList();
        }

        protected override string GetIdentifier(Term item)
        {
            return item.TermId;
        }

        protected override void SetOwner(Term item)
        {
            item.Collection = this;
        }

        protected override void RemoveOwner(Term item)
        {
            item.Collection = null;
        }
    }
}
