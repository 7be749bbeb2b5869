/*
 * Checks that DocumentResources keeps ontology handlers per ontology type and reports each change.
 * Changed is raised before the added or removed event. The handler's Collection is set while it
 * belongs and reset afterwards, and an alias already used for a type is refused.
 */
using System;
using System.Collections.Generic;
using Xeml.Document;
using Xeml.Document.Contracts;
using Xunit;

namespace Xeml.Tests.Document
{
    public class DocumentResourcesTests
    {
        [Fact]
        public void AddingAndRemovingAHandlerRaisesItsEvents()
        {
            DocumentResources resources = new XemlDocument().DocumentResources;
            List<string> log = new List<string>();
            resources.HandlerResourceAdded += (s, e) => log.Add("added " + e.Item.NameSpaceAlias);
            resources.HandlerResourceRemoved += (s, e) => log.Add("removed " + e.Item.NameSpaceAlias);
            resources.Changed += (s, e) => log.Add("changed");

            OntologyHandlerResource ohr = resources.Add("urn:test:env", "ENV", "no-such-file.obo", OntologyType.Environment, false);

            Assert.Equal(new[] { "changed", "added ENV" }, log);
            Assert.True(resources.Contains("ENV", OntologyType.Environment));
            // Aliases are looked up per type, so ENV as an environment handler does not count for
            // positioning.
            Assert.False(resources.Contains("ENV", OntologyType.Positioning));
            Assert.Same(ohr, resources.EnvironmentOntologyHandler[0]);
            Assert.NotNull(ohr.Collection);
            // A second ENV environment handler is refused even with another namespace and file.
            Assert.Throws<ArgumentException>(() => resources.Add("urn:test:other", "ENV", "x.obo", OntologyType.Environment, false));

            log.Clear();
            resources.Remove(ohr);

            Assert.Equal(new[] { "changed", "removed ENV" }, log);
            Assert.Empty(resources.EnvironmentOntologyHandler);
            // Removing the handler also clears its back-reference to the collection.
            Assert.Null(ohr.Collection);
        }
    }
}
