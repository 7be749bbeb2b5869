/*
 * Loads the stub ontology files through DocumentResources.Add and checks how each handler reads
 * them. The environment OBO file yields folders, terms, contexts, units and enums, while the plant
 * structure and positioning files go into their own handler lists. An OBO file under an unknown
 * URI is read as a plain ontology, and missing or malformed files end as failed loads. In these
 * tests Add picks the handler by URI, loads it at once and files it under the list for its kind.
 * One test follows the supervision of a document term by its ontology term.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xeml.Document;
using Xeml.Document.Contracts;
using Xeml.Document.Ontologies.OBO;
using Xeml.Document.Ontology;
using Xeml.Document.PlantStructure;
using Xunit;

namespace Xeml.Tests.Ontology
{
    public class OntologyTests
    {
        /// <summary>
        /// Builds the path of a file under stubs/ontologies in the test assembly's base directory;
        /// other test classes use it too.
        /// </summary>
        internal static string OntologyFile(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "stubs", "ontologies", name);
        }

        /// <summary>
        /// Fails the test at once when the file does not load, so later asserts never run against
        /// an empty handler.
        /// </summary>
        private static IDynamicOntologyHandler LoadEnvironment(DocumentResources res)
        {
            OntologyHandlerResource ohr = res.Add(XeoHandler.URI, "XEO", OntologyFile("environment.obo"), false);
            Assert.Equal(OntologyLoadState.Loaded, ohr.Handler.OntologyLoadState);
            return (IDynamicOntologyHandler)ohr.Handler;
        }

        [Fact]
        public void EnvironmentOntologyLoadsThroughTheDocumentResources()
        {
            DocumentResources res = new DocumentResources();
            IDynamicOntologyHandler handler = LoadEnvironment(res);

            // The handler is filed under the environment list of the same resources that added it.
            Assert.Same(handler, res.EnvironmentOntologyHandler.Single().Handler);
            Assert.Equal("environment", handler.NameSpace);
            // Group terms become folders of the tree; only the variables below them are terms.
            Assert.Equal(new[] { "XEO:0000101", "XEO:0000102", "XEO:0000111", "XEO:0000121" },
                handler.Terms.Select(x => x.TermId).OrderBy(x => x));
            // The groups become nodes; sorting makes the check independent of file order.
            Assert.Equal(new[] { "Climate", "Light", "Watering" }, handler.Nodes.Select(x => x.Label).OrderBy(x => x));
            // A term's Path joins its group's label and its own name with a dot.
            Assert.Equal("Climate.air temperature", handler.FindNode("XEO:0000101").Path);
            // Every prototype carries the alias passed to Add.
            Assert.All(handler.Terms, t => Assert.Equal("XEO", t.Prototype.NameSpaceAlias));
        }

        [Fact]
        public void EnvironmentTermsCarryTheirOwnAndInheritedContextsWithUnitsAndEnums()
        {
            IDynamicOntologyHandler handler = LoadEnvironment(new DocumentResources());
            IDynamicOntologyTerm air = handler.Terms.Single(x => x.Name == "air temperature");
            IDynamicOntologyTerm watering = handler.Terms.Single(x => x.Name == "watering regime");

            // A custom tag of the stanza becomes an attribute of the term.
            Assert.Equal("3", air.Attributes.Find("RecommendationLevel").Value);
            // Note comes from the group Climate, Controlled from the root.
            Assert.Equal(new[] { "Controlled", "Note", "Temperature" }, air.Contexts.OrderBy(x => x));
            // Temperature is numeric with no lower bound, reported as decimal.MinValue, while Note
            // is text and has no minimum at all (null).
            Assert.Equal(VariableDataTypes.Number, air.GetDataType("Temperature"));
            Assert.Equal(VariableDataTypes.Text, air.GetDataType("Note"));
            Assert.Equal(decimal.MinValue, air.GetMin("Temperature"));
            Assert.Null(air.GetMin("Note"));
            // The default unit of Temperature is one of its two units; this test does not fix
            // which one.
            Assert.Contains(air.DefaultValue("Temperature", TimeSpan.Zero).Unit, new[] { "°C", "K" });

            // A context that is a kind of Bool offers True and False, False by default.
            Assert.Equal(VariableDataTypes.Bool, air.GetDataType("Controlled"));
            // The Bool enums are compared by key, True then False, whereas Watering level below is
            // compared by value.
            Assert.Equal(new[] { "True", "False" }, air.GetEnums("Controlled").Select(x => x.Key));
            Assert.Equal("False", ((DynamicValue)air.DefaultValue("Controlled", TimeSpan.Zero)).Val);

            // Enumerated values are sorted by name; the first is the default.
            Assert.Equal(new[] { "high", "low", "medium" }, watering.GetEnums("Watering level").Select(x => x.Value));
            // DefaultValue stamps the given time on the value, here two hours.
            DynamicValue dv = (DynamicValue)watering.DefaultValue("Watering level", TimeSpan.FromHours(2));
            Assert.Equal("high", dv.Val);
            Assert.Equal(TimeSpan.FromHours(2), dv.Time);
        }

        [Fact]
        public void UnitsOfAContextAreItsInstancesWithASymbol()
        {
            OntologyHandlerResource ohr = new DocumentResources().Add(XeoHandler.URI, "XEO", OntologyFile("environment.obo"), false);
            // The concrete XeoTerm is needed to reach ContextCollection and its UnitSet.
            var air = (Xeml.Document.EnvironmentalOntology.XeoTerm)((IDynamicOntologyHandler)ohr.Handler).Terms.Single(x => x.Name == "air temperature");
            var units = air.ContextCollection["Temperature"].UnitSet;

            // The first unit found is the default; the others convert from it.
            Assert.Equal(new[] { "K", "°C" }, new[] { units.DefaultUnit.Symbol }.Concat(units.ConvertableUnits.Select(x => x.Symbol)).OrderBy(x => x, StringComparer.Ordinal));
            // There is exactly one convertible unit, and it points back to the same default unit
            // object.
            Assert.Same(units.DefaultUnit, units.ConvertableUnits.Single().DefaultUnit);
        }

        [Fact]
        public void TermSupervisingADocumentTermValidatesAndPushesItsName()
        {
            IDynamicOntologyTerm air = LoadEnvironment(new DocumentResources()).Terms.Single(x => x.Name == "air temperature");
            List<ValidationMessage> messages = new List<ValidationMessage>();
            air.Validation += (s, e) => messages.Add(e);

            // EmitDefaultObject(true) returns a term already under supervision, with one context
            // per ontology context.
            DynamicTerm variable = (DynamicTerm)air.EmitDefaultObject(true);
            Assert.Equal("XEO", variable.NameSpaceAlias);
            Assert.Equal(air.ContextCount, variable.ContextList().Count());
            Assert.Contains(variable, air.SupervisedObjects);

            // Renaming away from the ontology name raises one Error that names the variable.
            variable.Name = "air temp";
            Assert.Equal(SeverityCode.Error, messages.Single().SeverityCode);
            Assert.Same(variable, messages.Single().RelatedObject);

            air.PushSupervisedProperties();
            Assert.Equal("air temperature", variable.Name);

            // The push before this added no message, and after RejectSupervision a rename raises
            // none either, so the single message remains.
            air.RejectSupervision(variable);
            variable.Name = "other";
            Assert.Single(messages);
        }

        [Fact]
        public void PlantStructureAndPositioningOntologiesLoad()
        {
            DocumentResources res = new DocumentResources();
            OntologyHandlerResource plant = res.Add(PlantStructureOntologyHandler.URI, "PS", OntologyFile("plant-structure.obo"), false);
            OntologyHandlerResource pos = res.Add(PositioningOntologyHandler.URI, "XPO", OntologyFile("positioning.xml"), false);

            // Plant structure lands in the organism structure list and positioning in its own
            // list.
            var plantHandler = (PlantStructureOntologyHandler)res.OrganismStructureOntologyHandler.Single().Handler;
            Assert.Equal(OntologyLoadState.Loaded, plantHandler.OntologyLoadState);
            Assert.Equal("plant_structure", plantHandler.NameSpace);
            // All six terms sit under a single root node.
            Assert.Equal(6, plantHandler.Terms.Count());
            Assert.Equal("plant structure", plantHandler.Nodes.Single().Label);
            Assert.Equal("lateral root", plantHandler.FindNode("PS:0000006").Label);

            var posHandler = (PositioningOntologyHandler)res.PositioningOntologyHandler.Single().Handler;
            Assert.Equal(OntologyLoadState.Loaded, posHandler.OntologyLoadState);
            Assert.Equal(new[] { "Greenhouse", "Growth chamber" }, posHandler.Nodes.Select(x => x.Label));
            Assert.Equal("Greenhouse.Table.table position", posHandler.FindNode("XPO:0000001").Path);
            IVariableOntologyTerm table = posHandler.Terms.First();
            // Contexts keep their file order, x then y, so they are compared unsorted.
            Assert.Equal(new[] { "x", "y" }, table.Contexts);
            Assert.Equal("XPO", table.NameSpaceAlias);

            // An alias other than the file's namespace is kept, and a load with it again keeps the terms.
            var posAlias = (PositioningOntologyHandler)new DocumentResources().Add(PositioningOntologyHandler.URI, "POS", OntologyFile("positioning.xml"), false).Handler;
            IVariableOntologyTerm first = posAlias.Terms.First();
            Assert.Equal("XPO", posAlias.NameSpace);
            Assert.Equal("POS", first.NameSpaceAlias);
            // Loading again under the same alias keeps the same term objects.
            posAlias.Load("POS");
            Assert.Same(first, posAlias.Terms.First());
        }

        [Fact]
        public void AnUnknownUriIsReadAsAPlainOboFileWithThreeContextsPerTerm()
        {
            string obo = Path.GetTempFileName();
            // Two terms, with drought a child of stress: the root becomes a folder and its child
            // the only term.
            File.WriteAllText(obo, "[Term]\nid: G:1\nname: stress\n\n[Term]\nid: G:2\nname: drought\nis_a: G:1\n");
            try
            {
                DocumentResources res = new DocumentResources();
                // An unknown URI still lands in the environment list.
                res.Add("http://unknown.example/ontology", "GEN", obo, false);
                var handler = (IDynamicOntologyHandler)res.EnvironmentOntologyHandler.Single().Handler;

                IDynamicOntologyTerm drought = handler.Terms.Single();
                Assert.Equal("drought", drought.Name);
                // Every term of a plain file gets these three contexts in this order.
                Assert.Equal(new[] { "Quantity", "ResponseRange", "FreeText" }, drought.Contexts);
                Assert.Equal("5", ((DynamicValue)drought.DefaultValue("ResponseRange", TimeSpan.Zero)).Val);
            }
            finally
            {
                // The temp file is removed even when an assert fails.
                File.Delete(obo);
            }
        }

        [Fact]
        public void EveryRootOfAPlainOboFileKeepsItsChildren()
        {
            string obo = Path.GetTempFileName();
            // Three roots with one child each: every root must become a node and every child a
            // term, not just the first root's.
            File.WriteAllText(obo, "[Term]\nid: G:1\nname: stress\n\n[Term]\nid: G:2\nname: drought\nis_a: G:1\n\n" +
                "[Term]\nid: G:3\nname: heat\n\n[Term]\nid: G:4\nname: hot day\nis_a: G:3\n\n" +
                "[Term]\nid: G:5\nname: cold\n\n[Term]\nid: G:6\nname: frost\nis_a: G:5\n");
            try
            {
                DocumentResources res = new DocumentResources();
                res.Add("http://unknown.example/ontology", "GEN", obo, false);
                var handler = (IDynamicOntologyHandler)res.EnvironmentOntologyHandler.Single().Handler;

                Assert.Equal(new[] { "drought", "frost", "hot day" }, handler.Terms.Select(x => x.Name).OrderBy(x => x));
                Assert.Equal(new[] { "cold", "heat", "stress" }, handler.Nodes.Select(x => x.Label).OrderBy(x => x));
            }
            finally
            {
                File.Delete(obo);
            }
        }

        [Fact]
        public void MissingOrMalformedFilesEndInAFailedLoadWithTheirMessage()
        {
            string malformed = Path.GetTempFileName();
            File.WriteAllText(malformed, "[Term]\nid: W:1\nname: Weather\n");
            try
            {
                DocumentResources res = new DocumentResources();
                // Add does not throw on a bad file; the failure is kept in the handler's state and
                // message. Each resource uses its own alias, XEO and XEO2.
                IOntologyHandler missing = res.Add(XeoHandler.URI, "XEO", OntologyFile("missing.obo"), false).Handler;
                IOntologyHandler wrongRoot = res.Add(XeoHandler.URI, "XEO2", malformed, false).Handler;
                IOntologyHandler missingPlant = res.Add(PlantStructureOntologyHandler.URI, "PS", OntologyFile("missing.obo"), false).Handler;

                Assert.Equal(OntologyLoadState.LoadFailed, missing.OntologyLoadState);
                Assert.Contains("missing.obo", missing.OntologyLoadMessage);
                Assert.Equal(OntologyLoadState.LoadFailed, wrongRoot.OntologyLoadState);
                // The single-stanza file given to the XEO handler fails with an
                // expected-root-element message.
                Assert.Contains("expected root element", wrongRoot.OntologyLoadMessage);
                Assert.Equal(OntologyLoadState.LoadFailed, missingPlant.OntologyLoadState);
                Assert.Contains("missing.obo", missingPlant.OntologyLoadMessage);
            }
            finally
            {
                File.Delete(malformed);
            }
        }
    }
}
