using System;
using System.Collections.Generic;
using System.Linq;
using Caldaza.Common.Collections;
using Xeml.Document.Contracts;

namespace Xeml.Document
{
    /// <summary>
    /// Finds samples in a document and describes them by what they were taken from.
    /// </summary>
    public static class DocumentHelper
    {
        /// <summary>
        /// The samples of all stories, story by story.
        /// </summary>
        public static IEnumerable<Sample> ExtractSamples(IDocument doc)
        {
            List<Sample> samples = new List<Sample>();
            foreach (TreeNode<StoryBase> node in doc.StoryBoard)
            {
                samples.AddRange(node.Content.Samples);
            }
            return samples;
        }

        /// <summary>
        /// The sample with the given id; null if there is none.
        /// </summary>
        public static Sample GetSample(IDocument doc, int sampleId)
        {
            return ExtractSamples(doc).FirstOrDefault(s => s.Id == sampleId);
        }

        /// <summary>
        /// The germ plasms of the pools the sample's observations were made on.
        /// </summary>
        public static string GetGermDescription(Sample s)
        {
            return Join(Observations(s).Where(o => o.IndividualsPool != null).Select(o => o.IndividualsPool.FqName));
        }

        /// <summary>
        /// The material terms of the sample's partitions.
        /// </summary>
        public static string GetMaterialDescription(Sample s)
        {
            return Join(s.Partitions.SelectMany(p => p.Material).Select(TermName));
        }

        /// <summary>
        /// The developmental stages of the sample's observations.
        /// </summary>
        public static string GetDevelopmentalStageDescription(Sample s)
        {
            return Join(Observations(s).SelectMany(o => o.DevelopmentalStages).Select(TermName));
        }

        private static IEnumerable<Observation> Observations(Sample s)
        {
            return s.Partitions.Where(p => p.Collection != null).Select(p => p.Collection.Observation);
        }

        private static string TermName(Term t)
        {
            return t.Name ?? t.TermId;
        }

        /// <summary>
        /// The texts, each once, separated by commas.
        /// </summary>
        private static string Join(IEnumerable<string> texts)
        {
            return String.Join(", ", texts.Distinct().ToArray());
        }
    }
}
