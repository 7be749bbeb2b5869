using System;
using System.Collections.Generic;
using System.Linq;
using Xeml.Document;
using Xeml.Document.Contracts;
using Xeml.Document.Ontologies.OBO;

namespace Xeml.Manager
{
    /// <summary>
    /// Singleton that knows the ontology handlers of this assembly by their Uri and hands out a
    /// new handler for a uri. A uri no handler claims is read as a plain OBO file by the general
    /// OBO handler.
    /// </summary>
    public sealed class OntologyManager
    {
        private static readonly OntologyManager instance = new OntologyManager();

        // stores the mapping URI->prototype handler for all known handlers
        private Dictionary<string, IOntologyHandler> handlerComponents = new Dictionary<string, IOntologyHandler>();

        private OntologyManager()
        {
            var handlerTypes = from x in typeof(OntologyManager).Assembly.GetTypes()
                               where typeof(IOntologyHandler).IsAssignableFrom(x) && !x.IsInterface && !x.IsAbstract
                               select x;

            foreach (Type handlerType in handlerTypes)
            {
                IOntologyHandler handler = (IOntologyHandler)Activator.CreateInstance(handlerType);
                // The general OBO handler takes its Uri from its location, so it has none here.
                if (handler.Uri != null)
                    handlerComponents[handler.Uri] = handler;
            }
        }

        public static OntologyManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Check if there exists a handler with the given uri.
        /// </summary>
        public bool Contains(string uri)
        {
            return handlerComponents.ContainsKey(uri);
        }

        /// <summary>
        /// The registered handler of the uri; it serves only to read the handler's properties.
        /// </summary>
        public IOntologyHandler Get(string uri)
        {
            return handlerComponents[uri];
        }

        /// <summary>
        /// A new handler for the uri, reading the ontology at the given location.
        /// </summary>
        public IOntologyHandler CreateHandler(string uri, string instanceLocation)
        {
            IOntologyHandler result;
            if (Contains(uri))
            {
                try
                {
                    result = (IOntologyHandler)handlerComponents[uri].Copy();
                }
                catch (Exception e)
                {
                    throw new XemlComponentLoadFailedException(uri, "Ontology handler exist, but loading failed", e);
                }
            }
            else
            {
                result = new GeneralOboHandler();
            }
            result.InstanceLocation = instanceLocation;
            return result;
        }
    }
}
