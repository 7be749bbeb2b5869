using System;

namespace Xeml.Document
{
    /// <summary>
    /// Thrown when a component (ontology handler, data provider) cannot be created for its uri.
    /// </summary>
    public class XemlComponentLoadFailedException : Exception
    {
        /// <summary>
        /// The uri of the component that failed.
        /// </summary>
        public string Uri { get; private set; }

        public XemlComponentLoadFailedException(string uri, string message)
            : base(message)
        {
            this.Uri = uri;
        }

        public XemlComponentLoadFailedException(string uri, string message, Exception inner)
            : base(message, inner)
        {
            this.Uri = uri;
        }
    }
}
