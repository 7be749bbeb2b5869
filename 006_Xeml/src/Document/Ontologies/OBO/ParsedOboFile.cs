/*
 * Splits OBO text into stanzas and records the document header values. The constructor takes text
 * from a StringReader. GetOboEntries walks it line by line, hands header lines to
 * AddDocumentHeaderTag and yields one in-memory stream per stanza, and each stream becomes an
 * OboStanza. Stanzas left empty are then removed, and GetValidTags filters out obsolete ones for
 * later processing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Linq;

namespace Xeml.Document.Ontologies.OBO
{
    public class ParsedOboFile : List<OboStanza>
    {
        /// <summary>
        /// Captures the value after default-namespace: or data-version:; AddDocumentHeaderTag reads
        /// the two named groups.
        /// </summary>
        static Regex _rxDocumentHeaderTag = new Regex(@"^(default-namespace:\s*(?<defaultnamespace>.+))|(data-version:\s*(?<dataversion>.+))$", RegexOptions.Compiled);
        public string DataVersion { get; private set; }
        public string DefaultNamespace { get; private set; }
        internal ParsedOboFile() : base() { }
        internal ParsedOboFile(StringReader reader)
            : this()
        {
            // The stream sequence is lazy, so the header properties are filled while stanzas are
            // read; because the query is unordered, stanza order in the list is not guaranteed.
            this.Add(GetOboEntries(reader, AddDocumentHeaderTag).AsParallel().AsUnordered());

            // remove empty stanzas
            for (int counter = this.Count - 1; counter >= 0; counter--)
                if (this[counter].Count == 0)
                    this.RemoveAt(counter);
        }

        /// <summary>
        /// Yields only non-obsolete stanzas, and the filter is evaluated afresh on each
        /// enumeration.
        /// </summary>
        internal IEnumerable<OboStanza> GetValidTags()
        {
            return this.Where(x => x.isObsolete == false);
        }

        void Add(IEnumerable<Stream> source)
        {
            this.AddRange(source.Select(x => new OboStanza(x)));
        }

        /// <summary>
        /// Lines matching neither header tag leave both properties unchanged; default-namespace is
        /// checked first.
        /// </summary>
        void AddDocumentHeaderTag(string headerInfo)
        {
            var matchingGroups = _rxDocumentHeaderTag.Match(headerInfo).Groups;

            if (matchingGroups["defaultnamespace"].Success)
                DefaultNamespace = matchingGroups["defaultnamespace"].Value;
            else if (matchingGroups["dataversion"].Success)
                DataVersion = matchingGroups["dataversion"].Value;
        }

        /// <summary>
        /// A stanza's stream is yielded when the next stanza-type line appears. Before that, its
        /// buffer is flushed and rewound to position 0, and afterwards the writer is replaced for
        /// the next stanza. Blank lines and lines starting with ! are skipped.
        /// </summary>
        IEnumerable<Stream> GetOboEntries(StringReader textreader, Action<string> callbackDocumentHeaderTag)
        {
            bool foundDefinitionOfTag = false;
            bool createStream = false;
            StreamWriter wrtr = new StreamWriter(new MemoryStream());
            
            string line = string.Empty;
            while (textreader.Peek() != -1)
            {
                line = textreader.ReadLine().Trim();
                var mtch = OboStanza.rxOboStanzaTypes.Match(line);

                // Header lines before the first stanza line go into the same buffer but never
                // trigger a yield on their own, so they lead the first yielded stream.
                if (mtch.Success && createStream)
                {
                    if (foundDefinitionOfTag)
                    {
                        wrtr.Flush();
                        wrtr.BaseStream.Position = 0;
                        yield return wrtr.BaseStream;   
                        wrtr = new StreamWriter(new MemoryStream());
                        createStream = false;
                    }
                }

                if (line.Length > 0 && !line.StartsWith("!"))
                {
                    if (mtch.Success)
                        foundDefinitionOfTag = true;
                    else if (!foundDefinitionOfTag)
                        callbackDocumentHeaderTag(line);

                    wrtr.WriteLine(line);
                    createStream = true;
                }


            }


            // Emits the last stanza, which has no following stanza line to trigger it; empty input
            // yields nothing.
            if (createStream)
            {
                wrtr.Flush();
                wrtr.BaseStream.Position = 0;
                yield return wrtr.BaseStream;
                

            }
        }

        /// <summary>
        /// just for demonstration purposes on how to reset a reader
        /// </summary>
        [Obsolete("just for demonstration purposes on how to reset a reader", false)]
        void ResetReader(TextReader reader)
        {
            (reader as StreamReader).BaseStream.Seek(0, SeekOrigin.Begin);
            (reader as StreamReader).DiscardBufferedData();
        }
    }


}
