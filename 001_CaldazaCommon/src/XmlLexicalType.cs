using System.Text.RegularExpressions;

namespace Caldaza.Common
{
    public static class XmlLexicalType
    {
        /// <summary>
        /// Drops tabs and line breaks outright, so "a\nb" becomes "ab" rather than "a b", then
        /// trims the ends and collapses runs of spaces to one.
        /// </summary>
        public static string ConvertToToken(string str)
        {
            // Null and empty strings are returned unchanged.
            if (string.IsNullOrEmpty(str)) return str;

            string cStr = str;
        
            // Remove escape sequences
            cStr = cStr.Replace("\t", "");
            cStr = cStr.Replace("\r", "");
            cStr = cStr.Replace("\n", "");

            // Remove double spaces       
            cStr = cStr.Replace("  ", " "); // two spaces - 1st level
            cStr = cStr.Trim();
           Regex spaces = new Regex("\\ {2,}");
            cStr=spaces.Replace(cStr, " "); // n spaces - n. level

           return cStr;
        }
    }
}
