using System;
using Caldaza.Common.Collections;
using Xeml.Document;
using Xunit;

namespace Xeml.Tests.Document
{
    public class OwnershipTests
    {
        [Fact]
        public void ItemsAddedToAStoryKnowTheirStoryAndLoseItWhenRemoved()
        {
            XemlDocument doc = new XemlDocument();
            Story story = new Story();
            TreeNode<StoryBase> node = doc.StoryBoard.Add(story);
            Assert.Same(doc.StoryBoard, story.StoryBoard);
            Assert.Same(doc, story.StoryBoard.Owner);

            ObservationPoint op = new ObservationPoint { TimePoint = TimeSpan.FromHours(3) };
            story.ObservationPoints.Add(op);
            Observation obs = new Observation { Id = 1 };
            op.Observations.Add(obs);
            Partition part = new Partition { Id = 1 };
            obs.Partitions.Add(part);
            Sample sample = new Sample { Id = 42 };
            sample.Partitions.Add(part);
            story.Samples.Add(sample);
            DynamicTerm variable = new DynamicTerm("XEO:T");
            story.Variables.Add(variable);

            Assert.Same(story, op.Collection.Story);
            Assert.Same(story, sample.Collection.Story);
            Assert.Same(story.Variables, variable.Collection);
            Assert.Same(obs, part.Collection.Observation);
            Assert.Same(sample, part.GetSample());
            Assert.Equal(TimeSpan.FromHours(3), sample.TimePoint);
            Assert.Same(story, DocumentHelper.GetStoryBySampleId(doc, 42));

            story.Samples.Remove(sample);
            story.Variables.Remove("XEO:T");
            doc.StoryBoard.Remove(node);
            Assert.Null(sample.Collection);
            Assert.Null(variable.Collection);
            Assert.Null(part.GetSample());
            Assert.Null(story.StoryBoard);
        }

        [Fact]
        public void DocumentHelperDescribesASampleByItsObservations()
        {
            XemlDocument doc = new XemlDocument();
            Story story = new Story();
            doc.StoryBoard.Add(story);
            IndividualsPool pool = new IndividualsPool { NameSpaceAlias = "GT", GermPlasm = "Col-0" };
            story.Pools.Add(pool);
            ObservationPoint op = new ObservationPoint();
            story.ObservationPoints.Add(op);
            Observation obs = new Observation { IndividualsPool = pool };
            obs.DevelopmentalStages.Add(new Term("PO:1") { Name = "flowering" });
            op.Observations.Add(obs);
            Partition leaf = new Partition { Id = 1 }, root = new Partition { Id = 2 };
            leaf.Material.Add(new Term("PO:L") { Name = "leaf" });
            root.Material.Add(new Term("PO:R"));
            obs.Partitions.Add(leaf);
            obs.Partitions.Add(root);
            Sample sample = new Sample { Id = 7 };
            sample.Partitions.Add(leaf);
            sample.Partitions.Add(root);
            story.Samples.Add(sample);

            Assert.Same(sample, DocumentHelper.GetSample(doc, 7));
            Assert.Null(DocumentHelper.GetSample(doc, 8));
            Assert.Same(story.Pools, pool.Collection);
            Assert.Equal("GT:Col-0", DocumentHelper.GetGermDescription(sample));
            Assert.Equal("leaf, PO:R", DocumentHelper.GetMaterialDescription(sample));
            Assert.Equal("flowering", DocumentHelper.GetDevelopmentalStageDescription(sample));
        }
    }
}
