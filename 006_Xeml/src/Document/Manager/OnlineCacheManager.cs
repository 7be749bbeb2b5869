using System;
using System.IO;
using System.Net;

namespace Xeml.Document.Manager
{
    /// <summary>
    /// Fetches the text of ontology files. A location is a local file path, a file: URI or a
    /// web URL.
    /// </summary>
    public sealed class OnlineCacheManager
    {
        private static readonly OnlineCacheManager instance = new OnlineCacheManager();

        private OnlineCacheManager()
        {
        }

        public static OnlineCacheManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// A file: URI becomes its local path; any other location is returned unchanged.
        /// </summary>
        public string ResolveUri(string uri)
        {
            Uri parsed;
            if (uri != null && Uri.TryCreate(uri, UriKind.Absolute, out parsed) && parsed.IsFile)
                return parsed.LocalPath;
            return uri;
        }

        /// <summary>
        /// The whole text at the location: downloaded for a web URL, read for a file.
        /// </summary>
        public string DownloadContent(string location)
        {
            Uri parsed;
            if (location != null && Uri.TryCreate(location, UriKind.Absolute, out parsed) && !parsed.IsFile)
            {
                using (WebClient client = new WebClient())
                {
                    return client.DownloadString(parsed);
                }
            }
            return File.ReadAllText(ResolveUri(location));
        }
    }
}
