using Caldaza.Common.Collections;

namespace Xeml.Document
{
    /// <summary>
    /// The values of a variable term, keyed by their context.
    /// </summary>
    public class ValueCollection : ObservableIdCollectionBase<Value, string>
    {
        protected override string GetIdentifier(Value item)
        {
            return item.Context;
        }
    }
}
