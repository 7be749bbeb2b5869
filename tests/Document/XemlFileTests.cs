/*
 * Builds a document touching most parts of the model, writes it to XEML text and reads it back. It
 * checks that stories, splits, cyclic values, observations, samples, events and provider mappings
 * come back with their references resolved to shared instances. It also checks that the copy
 * writes identical text. Each round trip calls RefreshXeml before reading Xeml. Further tests
 * check which malformed inputs LoadXeml refuses, with which XmlException message. The last test
 * checks that ontology locations saved to a file are written relative to the file's folder and
 * resolved again on load.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Caldaza.Common.Collections;
using Xeml.Document;
using Xeml.Document.Ontologies.OBO;
using Xunit;

namespace Xeml.Tests.Document
{
    public class XemlFileTests
    {
        private static DynamicValue Value(string context, TimeSpan time, string val)
        {
            return new DynamicValue() { Context = context, Time = time, Val = val };
        }

        /// <summary>
        /// A story with a split, values, a cycle, an observation point with one observation of
        /// two partitions, a sample, an event and a mapping of the sample.
        /// </summary>
        private static XemlDocument Sample()
        {
            // The twenty-day observation time is checked again on the copy.
            XemlDocument doc = new XemlDocument() { Name = "Test", ObservationTime = TimeSpan.FromDays(20) };
            doc.ExperimentHeader.Experimenter.LastName = "Example";
            doc.ExperimentHeader.Keywords.Add("drought");

            Story story = new Story() { Label = "Control" };
            IndividualsPool pool = new IndividualsPool() { GermPlasm = "Col-0" };
            pool.Individuals.Add(new Individual() { Id = 7 });
            story.Pools.Add(pool);
            DynamicTerm temp = new DynamicTerm("XEO:0000101") { Name = "air temperature", NameSpaceAlias = "XEO" };
            temp.Values.Add(Value("Temperature", TimeSpan.Zero, "22"));
            temp.Values.Add(Value("Temperature", TimeSpan.FromDays(3), "18"));
            // The cycle has its own context, not the term's "Temperature", yet it is added as one
            // more value of the temperature term; after the reload it is found by that context.
            Cycle light = new Cycle() { Context = "Photon flux density" };
            light.Values.Add(Value("Photon flux density", TimeSpan.FromHours(16), "150"));
            // The two entry times, 16 h and 8 h, add up to the one-day Length checked after
            // reading back.
            light.Values.Add(Value("Photon flux density", TimeSpan.FromHours(8), "0"));
            temp.Values.Add(light);
            story.Variables.Add(temp);

            ObservationPoint op = new ObservationPoint() { Id = 1, TimePoint = TimeSpan.FromDays(5) };
            // The observation refers to the pool and its individual by object, and the reload must
            // restore the very same individual instance.
            Observation obs = new Observation() { Id = 3, Duration = TimeSpan.FromMinutes(10), IndividualsPool = pool, Individual = pool.Individuals[0] };
            obs.Partitions.Add(new Partition() { Id = 1 });
            obs.Partitions.Add(new Partition() { Id = 2 });
            // Only partition 2 gets a material, and that is the partition the sample takes, giving
            // its "leaf" description.
            obs.Partitions[1].Material.Add(new Term("PS:0000004") { Name = "leaf" });
            op.Observations.Add(obs);
            story.ObservationPoints.Add(op);
            Sample sample = new Sample() { Id = 9 };
            // The sample holds the observation's partition object itself; after the reload both
            // must again be one instance.
            sample.Partitions.Add(obs.Partitions[1]);
            story.Samples.Add(sample);
            Event ev = new Event() { TimePoint = TimeSpan.FromDays(2) };
            ev.Annotations.Add(new TaggedAnnotation("description", "spray"));
            story.Events.Add(ev);

            // The story goes on the board only after it is filled, and the split is placed under
            // the node this call returns.
            TreeNode<StoryBase> node = doc.StoryBoard.Add(story);
            StorySplit split = new StorySplit() { Label = "Drought", TimePoint = TimeSpan.FromDays(4) };
            doc.StoryBoard.Add(node, split);

            DataMappings mappings = new DataMappings();
            // The mapping is stored under the provider key "GMD" and is read back by that key and
            // sample id 9.
            mappings.Add(new SidMapping(9) { ForeignKeyMap = "Experiment=E1;Chromatogram=C9" });
            doc.ProviderDataMappings.Add("GMD", mappings);
            return doc;
        }

        [Fact]
        public void WrittenDocumentReadsBackAsTheSameDocument()
        {
            XemlDocument doc = Sample();
            doc.RefreshXeml();
            // The copy is parsed from the freshly written text, with null as the second argument.
            XemlDocument copy = XemlDocument.LoadXeml(doc.Xeml, null);

            Assert.Equal(doc.Id, copy.Id);
            Assert.Equal(TimeSpan.FromDays(20), copy.ObservationTime);
            Assert.Equal(new[] { "drought" }, copy.ExperimentHeader.Keywords);
            // The virtual root must have the story as its single child, and the story must have
            // the split as its single child.
            TreeNode<StoryBase> node = copy.StoryBoard.VirtualRoot.SubNodes(false).Single();
            Story story = (Story)node.Content;
            StorySplit split = (StorySplit)node.SubNodes(false).Single().Content;
            Assert.Equal("Control", story.Label);
            Assert.Equal(TimeSpan.FromDays(4), split.TimePoint);
            // The reread split is attached to the copy's board, not left detached.
            Assert.Same(copy.StoryBoard, split.StoryBoard);

            // The split inherits the parent's values up to its time point.
            Assert.Equal(new[] { "22", "18" }, split.HistoryValues("XEO:0000101", "Temperature").Values.Select(v => ((DynamicValue)v).Val));
            // The cycle is fetched from the temperature term's values through its own context.
            Cycle light = (Cycle)((DynamicTerm)story.Variables.Single()).ValueBy("Photon flux density").Single();
            Assert.Equal(TimeSpan.FromDays(1), light.Length);
            // Entries read back inside a cycle are marked as cycle values.
            Assert.All(light.Values, v => Assert.True(((DynamicValue)v).IsCycleValue));

            Observation obs = story.ObservationPoints.Find(TimeSpan.FromDays(5)).Observations.Single();
            Assert.Equal(TimeSpan.FromMinutes(10), obs.Duration);
            Assert.Same(story.Pools.Single().Individuals.Single(), obs.Individual);
            Sample sample = story.Samples.Single();
            Assert.Same(obs.Partitions.Find(2), sample.Partitions.Single());
            // The sample was never given a time point; it gets five days from the observation
            // point of its partition.
            Assert.Equal(TimeSpan.FromDays(5), sample.TimePoint);
            Assert.Equal("leaf", DocumentHelper.GetMaterialDescription(sample));
            Assert.Equal("spray", story.Events.Single().Annotations.Find("description").Annotation);
            Assert.Equal("Experiment=E1;Chromatogram=C9", (string)copy.ProviderDataMappings["GMD"].Find(9).ForeignKeyMap);

            // Nothing is lost or added: the copy writes the same text.
            copy.RefreshXeml();
            Assert.Equal(doc.Xeml, copy.Xeml);
        }

        /// <summary>
        /// Each case must fail with an XmlException containing its message. The cases are: text
        /// that is no XML, a Document root outside the XEML namespace, a missing Id, an Id that is
        /// not a valid document id, and a partition whose ObservationId matches no observation.
        /// </summary>
        [Theory]
        [InlineData("no xml at all", "")]
        [InlineData("<Document Id='3f2c9a4e-5b7d-4c1e-9a0b-2d6e8f1a7c35' StartDate='2024-03-04' />", "the root element must be Document")]
        [InlineData("<Document xmlns='http://www.pelvilin-golm.mpg.de/2007/XEML/Document' StartDate='2024-03-04' />", "the element Document lacks the attribute Id")]
        [InlineData("<Document xmlns='http://www.pelvilin-golm.mpg.de/2007/XEML/Document' Id='x' StartDate='2024-03-04' />", "Not a XEML document")]
        [InlineData("<Document xmlns='http://www.pelvilin-golm.mpg.de/2007/XEML/Document' Id='3f2c9a4e-5b7d-4c1e-9a0b-2d6e8f1a7c35' StartDate='2024-03-04'>"
            + "<StoryBoard><Story><Sample Id='1'><Partition ObservationId='4' Id='1' /></Sample></Story></StoryBoard></Document>",
            "the attribute ObservationId of the element Partition refers to nothing")]
        public void TextThatIsNoDocumentIsRefusedWithAMessage(string text, string message)
        {
            // Every refusal, even of text that is no XML at all, surfaces as XmlException.
            XmlException e = Assert.Throws<XmlException>(() => XemlDocument.LoadXeml(text, null));
            Assert.Contains(message, e.Message);
        }

        [Fact]
        public void OntologyLocationsAreKeptRelativeToTheDocumentsFolder()
        {
            // The file goes into a "saved" folder beside the "stubs" folder, so the relative
            // location written is "..", then stubs/ontologies.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "saved", "relative.xeml");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            XemlDocument doc = new XemlDocument();
            doc.DocumentResources.Add(XeoHandler.URI, "XEO", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "stubs", "ontologies", "environment.obo"), false);
            doc.Save(file);
            // Path.Combine uses the platform's separator, so the expected attribute text matches
            // how Save writes it on any system.
            Assert.Contains("Location=\"" + Path.Combine("..", "stubs", "ontologies", "environment.obo") + "\"", File.ReadAllText(file));
            // A file that cannot be written leaves the document its file name.
            Assert.Throws<DirectoryNotFoundException>(() => doc.Save(Path.Combine(Path.GetDirectoryName(file), "missing", "relative.xeml")));
            Assert.Equal(file, doc.FileName);

            // Loading resolves the relative location against the file's folder, so the ontology
            // loads and has terms.
            OntologyHandlerResource ohr = XemlDocument.Load(file).DocumentResources.EnvironmentOntologyHandler.Single();
            // The original holds the absolute path it was given, and the reloaded location equals
            // it, so the relative path was turned back into the full one.
            Assert.Equal(doc.DocumentResources.EnvironmentOntologyHandler.Single().Location, ohr.Location);
            Assert.NotEmpty(((Xeml.Document.Contracts.IDynamicOntologyHandler)ohr.Handler).Terms);
        }
    }
}
