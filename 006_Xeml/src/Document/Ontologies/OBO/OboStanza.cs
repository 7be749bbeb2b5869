using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xeml.Document.Contracts;
using Xeml.Document.EnvironmentalOntology;

namespace Xeml.Document.Ontologies.OBO
{
    /// <summary>
    /// One stanza of an OBO file: its tags and their values in file order. Values are kept
    /// without "! comment" text and "{...}" qualifiers, and quoted values without their quotes and
    /// references, so they compare directly with stanza ids. A relation written as
    /// "relationship: has_context XEO:1" or "property_value: has_symbol "K" xsd:string" is kept
    /// under the tag of the relation. Tags the handlers do not read are kept as XXX_unknown with
    /// the whole line as value.
    /// </summary>
    public class OboStanza : List<Tuple<OboTags, string>>
    {
        /// <summary>
        /// Matches the line that opens a stanza and names its type.
        /// </summary>
        public static readonly Regex rxOboStanzaTypes = new Regex(@"^\[(?<type>Term|Typedef|Instance)\]$", RegexOptions.Compiled);

        /// <summary>
        /// The term built from this stanza by GetTerm; null before.
        /// </summary>
        public XeoTerm term;

        /// <summary>
        /// The context specs a handler linked to this stanza's term.
        /// </summary>
        public ContextSpecCollection contextCollection = new ContextSpecCollection();

        /// <summary>
        /// Reads the lines of one stanza. Lines before the stanza-type line are file header
        /// lines and are not part of the stanza.
        /// </summary>
        public OboStanza(Stream stanzaText)
        {
            bool inStanza = false;
            using (StreamReader reader = new StreamReader(stanzaText))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    Match mtch = rxOboStanzaTypes.Match(line);
                    if (mtch.Success)
                    {
                        StanzaType = (OboStanzaTypes)System.Enum.Parse(typeof(OboStanzaTypes), mtch.Groups["type"].Value);
                        inStanza = true;
                    }
                    else if (inStanza)
                    {
                        AddTagLine(line);
                    }
                }
            }
        }

        public string Id { get; private set; }

        public string Name { get; private set; }

        public OboStanzaTypes StanzaType { get; private set; }

        /// <summary>
        /// The class a handler gave this stanza; None until then.
        /// </summary>
        public OboTermClass HeaderClass { get; set; }

        public bool isEnvironmentVariableTerm
        {
            get { return HeaderClass == OboTermClass.EnvironmentVariable; }
        }

        /// <summary>
        /// True for a "[Term]" stanza.
        /// </summary>
        public bool isHeaderTypeTerm
        {
            get { return StanzaType == OboStanzaTypes.Term; }
        }

        public bool isNoneTerm
        {
            get { return HeaderClass == OboTermClass.None; }
        }

        public bool isObsolete
        {
            get { return this.Exists(x => x.Item1 == OboTags.is_obsolete && x.Item2 == "true"); }
        }

        /// <summary>
        /// Whether the stanza carries the tag at least once.
        /// </summary>
        public bool Any(OboTags tag)
        {
            return this.Exists(x => x.Item1 == tag);
        }

        /// <summary>
        /// The term of this stanza, created on the first call with the stanza's id. Tags the
        /// handlers do not read, such as a custom "RecommendationLevel: 2", become attributes of
        /// the term.
        /// </summary>
        public XeoTerm GetTerm(string nameSpace, string alias)
        {
            if (term == null)
            {
                term = new XeoTerm(Id, nameSpace, alias);
                foreach (var tag in this.FindAll(x => x.Item1 == OboTags.XXX_unknown))
                {
                    int colon = tag.Item2.IndexOf(':');
                    if (colon > 0)
                        term.Attributes.Add(new TermAttribute(tag.Item2.Substring(0, colon).Trim(), CleanValue(tag.Item2.Substring(colon + 1).Trim())));
                }
            }
            return term;
        }

        private void AddTagLine(string line)
        {
            int colon = line.IndexOf(':');
            string tagName = colon > 0 ? line.Substring(0, colon).Trim() : line;
            string value = colon > 0 ? line.Substring(colon + 1).Trim() : "";
            OboTags tag;

            if (tagName == "relationship" || tagName == "property_value")
            {
                // The first word names the relation, the next its target or value.
                string[] parts = value.Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 2 && TryParseTag(parts[0], out tag))
                {
                    string target = CleanValue(parts[1]);
                    if (!parts[1].StartsWith("\""))
                        target = target.Split(' ')[0];
                    this.Add(Tuple.Create(tag, target));
                    return;
                }
            }
            else if (TryParseTag(tagName, out tag))
            {
                value = CleanValue(value);
                if (tag == OboTags.id)
                    Id = value;
                else if (tag == OboTags.name)
                    Name = value;
                this.Add(Tuple.Create(tag, value));
                return;
            }
            this.Add(Tuple.Create(OboTags.XXX_unknown, line));
        }

        private static bool TryParseTag(string tagName, out OboTags tag)
        {
            return System.Enum.TryParse(tagName, out tag) && tag != OboTags.XXX_unknown && !char.IsDigit(tagName[0]);
        }

        /// <summary>
        /// The text of a quoted value, or an unquoted value up to a "!" comment or "{" qualifier.
        /// </summary>
        private static string CleanValue(string value)
        {
            if (value.StartsWith("\""))
            {
                int end = 1;
                while (end < value.Length && (value[end] != '"' || value[end - 1] == '\\'))
                    end++;
                return value.Substring(1, end - 1).Replace("\\\"", "\"");
            }
            int cut = value.IndexOfAny(new char[] { '!', '{' });
            return (cut >= 0 ? value.Substring(0, cut) : value).Trim();
        }
    }
}
