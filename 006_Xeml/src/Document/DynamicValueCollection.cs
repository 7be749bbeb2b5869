using System;
using Caldaza.Common.Collections;

namespace Xeml.Document
{
    /// <summary>
    /// Values keyed by their time. Several values share a time when they belong to different
    /// contexts.
    /// </summary>
    public class DynamicValueCollection : ObservableIdCollectionBase<DynamicValueBase, TimeSpan>
    {
        protected override TimeSpan GetIdentifier(DynamicValueBase item)
        {
            return item.Time;
        }
    }
}
