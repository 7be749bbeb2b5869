/***********************************************************************
 * Description: Provider-Design-Pattern-compliant Singleton to discover
 * and load sampling strategy contained in components. 
 **********************************************************************/

using System;
using System.Collections.Generic;
using System.Linq;

using Xeml.Sampling.Contracts;

using microkernel;

using Xeml.Document;


namespace Xeml.Manager
{
    /// <summary>
    /// The component manager simplifies the usage of UserInterface-Tool-
    /// Components. At your first use of the singleton, you have to 
    /// register single component references. Later, you can use the 
    /// component manager. If the 'uri-protocol' (e.g. rand:) is known,
    /// the component  will be loaded. Otherwise the user have to select
    /// a component first.</summary>
    public sealed class SpManager
    {
        /// <summary>
        /// Assigned once in the static constructor, so every caller of Instance sees the same
        /// manager, and discovery has already run before the first access returns.
        /// </summary>
        private static readonly SpManager instance;


        /// <summary>
        /// Maps each provider's Uri to one registered instance; when several load under the same
        /// Uri, only the one with the highest version is kept.
        /// </summary>
        private Dictionary<string, IDataProvider> providerComponents;

        private Dictionary<string, string> providers;

        /// <summary>
        /// This property delivers the current set of known tools</summary>
        public Dictionary<string, IDataProvider> ProviderComponents
        {
            get { return providerComponents; }
        }


        /// <summary>
        /// This property delivers the current set of 
        /// { key = component name, value = uri of the component's tool }</summary>
        public Dictionary<string, string> ComponentProviders
        {
            get
            {
                // Builds a fresh inverted map on every call, from ComponentName to Uri;
                // ToDictionary throws ArgumentException if two registered providers report the
                // same ComponentName.
                return providerComponents.ToDictionary(
                    x => x.Value.ComponentName, x => x.Key);
            }
        }
        private List<string> _messages;

        /// <summary>
        /// This property delivers possible configuration messages while the Main Tool
        /// initialized.</summary>
        public List<string> Messages
        {
            get { return _messages; }
        }

        //=============================================================================
        private SpManager()
        {
            // All three collections must exist before Init runs, because Init writes to
            // providerComponents and _messages.
            providerComponents = new Dictionary<string, IDataProvider>();
            providers = new Dictionary<string, string>();
            _messages = new List<string>();

            System.Diagnostics.Debug.WriteLine("SpManager:\t before init");

            // Discovery runs inside the private constructor, so it happens exactly once for the
            // life of the singleton.
            Init();
        }

        static SpManager()
        {
            instance = new SpManager();
        }
        //=============================================================================
        public static SpManager Instance
        {
            get { return instance; }
        }

//=============================================================================
        private void Init()
        {
            // i walks the type references and j counts instances per key type; both stay visible
            // to the catch block, which reports typeList[i].
            int i, j;

            List<TypeReference> typeList = new List<TypeReference>();

            // Candidates for both interfaces are appended to one list, so a type reported under
            // both contributes two entries.
            typeList.AddRange(ObjectFactory.TypeList(typeof(IDataProvider)));
            typeList.AddRange(ObjectFactory.TypeList(typeof(IWriteableProvider)));

            _messages.Add(
                string.Format("{0} type references to load",
                typeList.Count));

            System.Diagnostics.Debug.WriteLine(
                string.Format("{0} type references to load",
                typeList.Count));

            // A failure inside the try skips the remaining instances for the current reference
            // only; the outer loop continues with the next reference.
            for (i = 0; i < typeList.Count; i++)
            {
                try
                {
                    // The bound is the number of references that share this KeyTypeName. For
                    // example, with two references of the same key the bound is 2, so each of
                    // those two references creates instances 0 and 1. Duplicate Uris that result
                    // are resolved by the version check below.
                    for (j = 0; 
                        j < typeList.Where(x => x.KeyTypeName == typeList[i].KeyTypeName).Count(); 
                        j++)
                    {
                        _messages.Add(
                           string.Format("start loading provider {0} as {1}",
                           typeList[i].ImplementationTypeName,
                           typeList[i].KeyTypeName));

                        System.Diagnostics.Debug.WriteLine(
                           string.Format("start loading provider {0} as {1}",
                           typeList[i].ImplementationTypeName,
                           typeList[i].KeyTypeName));

                        // If the created object is not an IDataProvider, the cast throws
                        // InvalidCastException, which the catch below records as a load failure.
                        IDataProvider comp = 
                            (IDataProvider)ObjectFactory.CreateInstance(typeList[i].KeyTypeName, j);

                        if (providerComponents.ContainsKey(comp.Uri))
                        {
                            // Because the comparison is <=, an equal version also replaces the
                            // entry, so the last one loaded wins ties.
                            if (providerComponents[comp.Uri].Version <= comp.Version)
                            {
                                /* update to the higher version of the component */
                                providerComponents[comp.Uri] = comp;

                                _messages.Add(
                                    string.Format("provider {0} with higher version replaced",
                                    typeList[i].ImplementationTypeName ));

                                System.Diagnostics.Debug.WriteLine(
                                    string.Format("provider {0} with higher version replaced",
                                    typeList[i].ImplementationTypeName));
                            }
                        }
                        else
                        {
                            providerComponents.Add(comp.Uri, comp);

                            _messages.Add(
                                string.Format("provider {0} loaded", 
                                typeList[i].ImplementationTypeName ));

                            System.Diagnostics.Debug.WriteLine(
                                string.Format("provider {0} loaded",
                                typeList[i].ImplementationTypeName));                            
                        }
                    }
                }
                catch (Exception x)
                {
                    // The inner exception is reported when present, so a wrapped error shows its
                    // underlying type and message.
                    Exception cause = x.InnerException ?? x;

                    System.Diagnostics.Debug.WriteLine(
                                string.Format("provider {0} loading failed with exception '{1}'",
                                typeList[i].ImplementationTypeName, cause.GetType().FullName + ": " + cause.Message));

                    _messages.Add(
                                string.Format("provider {0} loading failed with exception '{1}'",
                                typeList[i].ImplementationTypeName, cause.GetType().FullName + ": " + cause.Message));
                }
            }
        }


        /// <summary>
        /// Hands out the result of Copy() on the registered provider for an exact Uri match.
        /// Failures in Copy or the cast are wrapped with the Uri, and an unknown Uri is also logged
        /// in Messages before it throws.
        /// </summary>
        public IDataProvider CreateProvider(string uri)
        {
            if (this.Contains(uri))
            {
                try
                {
                    return (IDataProvider)providerComponents[uri].Copy();
                }
                catch (Exception x)
                {
                    throw new XemlComponentLoadFailedException(
                    uri,
                    "Provider exist, but loading failed",
                    x);
                }
            }
            else
            {
                _messages.Add(string.Format("unknown provider {0}",uri));

                throw new XemlComponentLoadFailedException(
                    uri,
                    "UnknownSample sample provider.");
            }
        }

        /// <summary>
        /// This is an exact key lookup, using the dictionary's default string comparer.
        /// </summary>
        internal bool Contains(string uri)
        {
            return providerComponents.ContainsKey(uri);
        }
    }
}
