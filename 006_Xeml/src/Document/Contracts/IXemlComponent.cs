using System;

namespace Xeml.Document.Contracts
{
    /// <summary>
    /// A pluggable component of a Xeml document, such as an ontology handler or a data provider.
    /// Components are registered by their Uri and handed out as copies of a prototype.
    /// </summary>
    public interface IXemlComponent
    {
        string Publisher { get; }
        Version Version { get; }
        string ComponentName { get; }
        string Author { get; }
        string Description { get; }

        /// <summary>
        /// The uri that identifies the component.
        /// </summary>
        string Uri { get; }

        /// <summary>
        /// Creates a fresh instance of the component.
        /// </summary>
        IXemlComponent Copy();
    }
}
