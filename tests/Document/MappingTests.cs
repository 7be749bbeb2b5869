/*
 * Checks that a ForeignKeyMap converts to and from its semicolon-separated key=value text. It also
 * checks that SidMapping equality, hashing and DataMappings.Contains go by that key map and not by
 * the sample id. A second test pins down which malformed key texts are skipped and which are
 * refused.
 */
using System;
using System.Collections.Generic;
using Xeml.Document;
using Xunit;

namespace Xeml.Tests.Document
{
    public class MappingTests
    {
        [Fact]
        public void ForeignKeyMapTextRoundTripsAndMappingsCompareByTheirKeys()
        {
            // The implicit conversion from string parses the text and drops the space after the
            // semicolon, so converting back yields the entries without it.
            ForeignKeyMap map = "Experiment=E12; Chromatogram=C7";

            Assert.Equal("E12", map["Experiment"]);
            Assert.Equal("Experiment=E12;Chromatogram=C7", (string)map);

            SidMapping a = new SidMapping(1) { ForeignKeyMap = (string)map };
            // The keys come in the other order and the sample id differs, yet the mapping equals
            // a, so neither key order nor sample id counts.
            SidMapping b = new SidMapping(2) { ForeignKeyMap = "Chromatogram=C7;Experiment=E12" };
            SidMapping c = new SidMapping(1) { ForeignKeyMap = "Experiment=E12" };
            Assert.Equal(a, b);
            Assert.NotEqual(a, c);
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
            Assert.Single(new HashSet<SidMapping> { a, b });

            DataMappings mappings = new DataMappings();
            mappings.Add(a);
            Assert.Same(mappings, a.Collection);
            // Contains goes by the same equality, so a new mapping built from the same keys is
            // found.
            Assert.True(mappings.Contains(new SidMapping(1) { ForeignKeyMap = "Experiment=E12;Chromatogram=C7" }));
            Assert.False(mappings.Contains(c));
        }

        [Fact]
        public void MalformedKeyTextIsSkippedOrRefused()
        {
            // The empty entry and 'b=2=3' are dropped, '=x' becomes key x with an empty value, and
            // the bare 'c' is kept as a key.
            ForeignKeyMap map = "a=1;;b=2=3;=x;c";

            Assert.Equal(new[] { "a", "x", "c" }, map.Keys);
            Assert.Equal("", map["x"]);
            // Null text yields an empty map rather than an exception.
            Assert.Empty((ForeignKeyMap)(string)null);
            // A repeated key is refused, and so is a lookup of an absent key; neither returns
            // null.
            Assert.Throws<ArgumentException>(() => { ForeignKeyMap m = "a=1;a=2"; });
            Assert.Throws<ArgumentException>(() => map["missing"]);
        }
    }
}
