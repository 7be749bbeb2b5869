using System;
using System.IO;

namespace Caldaza.Common
{
    /// <summary>
    /// Reads the text of an OBO file line by line. A stanza header such as "[Term]" raises
    /// NewStanza; each "tag: value" line, the header tags before the first stanza included, raises
    /// NewTagValuePair. Blank lines and lines starting with "!" are skipped.
    /// </summary>
    public class SimpleOboReader
    {
        public event EventHandler<NewStanzaEventArgs> NewStanza;

        public event EventHandler<NewAttributeEventArgs> NewTagValuePair;

        public void Read(string oboText)
        {
            StringReader reader = new StringReader(oboText);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("!"))
                    continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    OnNewStanza(ParseStanzaType(line.Substring(1, line.Length - 2).Trim()));
                    continue;
                }
                int colon = line.IndexOf(':');
                if (colon > 0)
                    OnNewTagValuePair(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim());
            }
        }

        private static StanzaType ParseStanzaType(string name)
        {
            if (string.Equals(name, "Term", StringComparison.OrdinalIgnoreCase))
                return StanzaType.Term;
            else if (string.Equals(name, "Typedef", StringComparison.OrdinalIgnoreCase))
                return StanzaType.TypeDef;
            else
                return StanzaType.Unknown;
        }

        protected virtual void OnNewStanza(StanzaType stanzaType)
        {
            if (NewStanza != null)
                NewStanza(this, new NewStanzaEventArgs(stanzaType));
        }

        protected virtual void OnNewTagValuePair(string attribute, string value)
        {
            if (NewTagValuePair != null)
                NewTagValuePair(this, new NewAttributeEventArgs(attribute, value));
        }
    }

    /// <summary>
    /// Event data for the start of a stanza.
    /// </summary>
    public class NewStanzaEventArgs : EventArgs
    {
        private StanzaType _stanzaType;

        public StanzaType StanzaType
        {
            get { return _stanzaType; }
        }

        public NewStanzaEventArgs(StanzaType stanzaType)
        {
            _stanzaType = stanzaType;
        }
    }

    /// <summary>
    /// Event data for one tag/value pair.
    /// </summary>
    public class NewAttributeEventArgs : EventArgs
    {
        private string _attribute;
        private string _attributeValue;

        public string Attribute
        {
            get { return _attribute; }
        }

        public string AttributeValue
        {
            get { return _attributeValue; }
        }

        public NewAttributeEventArgs(string attribute, string attributeValue)
        {
            _attribute = attribute;
            _attributeValue = attributeValue;
        }
    }
}
