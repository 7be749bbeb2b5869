/*
 * Defines a column that takes its cell value from a Sample. ExtractRowValue switches on Target,
 * set by the emitter, and either reads a sample property directly or calls a private Extract
 * helper. The helpers walk the sample's partitions to their observations and collect distinct
 * names or ids, joined into one string in first-seen order. ExperimentName is not read from the
 * sample; it is whatever was stored on the column, so it must be set before rows are extracted.
 * SamplesAreEqual and FindEqualPartition compare two samples by story, time point, partition
 * materials and germplasm pools.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xeml.Sampling;
using Xeml.Document;

namespace Xeml.Sampling
{
    public class SampleColumn : Column
    {
        string expName;
        /// <summary>
        /// Chooses which branch of ExtractRowValue runs. It is internal, so only code in this
        /// assembly sets it.
        /// </summary>
        private SamplePropertyTarget target;

        #region properties

        internal SamplePropertyTarget Target
        {
            get { return target; }
            set { target = value; }
        }

        public string ExperimentName
        {
            get { return expName; }
            set { expName = value; }
        }
        #endregion properties

        #region Overrides
        public override object ExtractRowValue(object extract)
        {
            // The is-test is false for null, so a null argument also throws ArgumentException.
            if (!(extract is Sample))
                throw new ArgumentException("Argument type is not Sample");

            Sample sample = extract as Sample;

            // Targets are tested in turn; a target none of the branches matches yields the string
            // "-".
            if (target == SamplePropertyTarget.ExperimentName)
                return expName;

            else if (target == SamplePropertyTarget.Id)
                return sample.Id;

            else if (target == SamplePropertyTarget.Time)
                return sample.TimePoint;

            else if (target == SamplePropertyTarget.RealTime)
            {
                // Needs the full chain from sample to collection, story, storyboard and owning
                // document. For example, a document starting at midnight and a time point of 6
                // hours give 06:00 that day.
                StoryBase story = sample.Collection.Story;
                IDocument doc = story.StoryBoard.Owner;

                return doc.StartDate.Add(sample.TimePoint);
            }

            else if (target == SamplePropertyTarget.StoryLabel)
                return sample.Collection.Story.Label;

            else if (target == SamplePropertyTarget.GermPlasm)
                return ExtractGermPlasm(sample);

            else if (target == SamplePropertyTarget.Material)
                return ExtractMaterial(sample);

            else if (target == SamplePropertyTarget.DevelopmentalStage)
                return ExtractDevelopmentalStage(sample);

            else if (target == SamplePropertyTarget.IndividualCount)
                return ExtractIndividualCount(sample);

            else if (target == SamplePropertyTarget.Individuals)
                return ExtractIndividuals(sample);

            else if (target == SamplePropertyTarget.ReplicaGroup)
                return ExtractReplicaGroup(sample);
            else
                return "-";
        }

        private object ExtractReplicaGroup(Sample s)
        {
            // Returns whatever Sample.GetHashCode yields; the emitter labels this column HashCode.
            return s.GetHashCode();
        }

        private bool SamplesAreEqual(Sample sample, Sample sample_2)
        {
            // The checks run from cheapest to most expensive: same story object, same time point,
            // same partition count, then matching partitions.
            StoryBase story, story_2;
            story = sample.Collection.Story;
            story_2 = sample_2.Collection.Story;

            if (story != story_2)
                return false;
            
            if (sample.TimePoint != sample_2.TimePoint)
                return false;

            if (!(sample.Partitions.Count == sample_2.Partitions.Count))
                return false;

            // go through all partitions of sample and see 
            // if they are to be found in sample_2
            foreach (Partition p in sample.Partitions)
            {
                if (!FindEqualPartition(p, sample_2.Partitions))
                    return false;
            }

            // Finally, the distinct germplasm pool names (IndividualsPool.FqName) reached through
            // each sample's partitions must form the same set. Duplicates collapse, so the count
            // check compares distinct names.
            List<string> obs = new List<string>();

            foreach (Partition p in sample.Partitions)
            {
                Observation o = p.Collection.Observation;

                if (!obs.Contains(o.IndividualsPool.FqName))
                    obs.Add(o.IndividualsPool.FqName);
            }

            List<string> obs_2 = new List<string>();

            foreach (Partition p in sample_2.Partitions)
            {
                Observation o_2 = p.Collection.Observation;

                if (!obs_2.Contains(o_2.IndividualsPool.FqName))
                    obs_2.Add(o_2.IndividualsPool.FqName);
            }

            if (!(obs.Count == obs_2.Count))
                return false;

            foreach (string s in obs)
            {
                if(!obs_2.Contains(s))
                return false;
            }

            return true;
        }

        private bool FindEqualPartition(Partition item, IEnumerable<Partition> list)
        {
            // Returns true for an empty list because the loop never runs. Otherwise it stops at
            // the first candidate whose material term ids are all found in item.Material. For
            // example, item {A,B} against [{A,C},{B}] fails on C, then matches {B}. The test runs
            // one way, so a candidate with fewer materials still matches.
            bool rv =true;

            foreach (Partition part in list)
            {
                rv = true;
                foreach (Term term in part.Material)
                {
                    if (!(item.Material.Contains(term.TermId)))
                    {
                        rv = false;
                        break;
                    }
                }

                if (rv)
                {
                    break;
                }
            }

            return rv;
        }

        /// <summary>
        /// for each partition in the sample.Collection. put the individual in the individuals
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private object ExtractIndividuals(Sample s)
        {
            // Partitions with no observation add nothing. An observation without an Individual
            // adds 42 every time, without the duplicate check that ids get.
            List<int> indList = new List<int>();

            Observation obs;
            foreach (Partition p in s.Partitions)
            {
                obs = p.Collection.Observation;

                if (obs != null)
                {
                    if (obs.Individual == null)
                        indList.Add(42);
                    else
                        if (!(indList.Contains(obs.Individual.Id)))
                            indList.Add(obs.Individual.Id);
                }
            }

            StringBuilder sb = new StringBuilder();

            foreach (int i in indList)
            {
                sb.AppendFormat("{0}\r\n", i);
            }

            // Each id is written followed by CR LF, and the final pair is removed. For example,
            // ids 3 and 7 give "3\r\n7", a single id 5 gives "5", and no ids give an empty string.
            if (sb.Length > 1)
                sb.Remove(sb.Length - 2, 2);

            return sb.ToString();
        }

        /// <summary>
        /// for each partition in the sample.Collection. put the individual in the individuals and count them
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private object ExtractIndividualCount(Sample s)
        {
            // Uses the same rules as ExtractIndividuals but returns only the list size. For
            // example, two partitions with individual 4 and one with individual 9 give 2.
            List<int> indList = new List<int>();

            Observation obs;
            foreach (Partition p in s.Partitions)
            {
                obs = p.Collection.Observation;

                if (obs != null)
                {
                    if (obs.Individual == null)
                        indList.Add(42);
                    else
                        if (!(indList.Contains(obs.Individual.Id)))
                            indList.Add(obs.Individual.Id);
                }
            }

            return indList.Count;
        }

        /// <summary>
        /// Extracts the names of all the materials in applicable to the Sample, in terms of
        /// the samples partitions
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        /// <seealso cref="Partition.Material"/>
        private object ExtractMaterial(Sample s)
        {
            StringBuilder sb = new StringBuilder();
            // Reads each partition's own Material terms, so unlike the other helpers it does not
            // need an observation.
            List<string> matList = new List<string>();

            foreach (Partition p in s.Partitions)
            {
                foreach (Term term in p.Material)
                {
                    if (!matList.Contains(term.Name))
                        matList.Add(term.Name);
                }
            }

            foreach (string matname in matList)
            {
                sb.AppendFormat("{0},", matname);
            }

            // Drops the trailing comma, so "leaf,root," becomes "leaf,root" and no materials give
            // an empty string.
            if (!(sb.Length < 1))
            {
                sb.Remove(sb.Length - 1, 1);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Extracts the names of all the developmental stages applicable to the Sample
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        /// <seealso cref="Observation.DevelopmentalStages"/>
        private object ExtractDevelopmentalStage(Sample s)
        {
            StringBuilder sb = new StringBuilder();
            List<string> devList = new List<string>();

            foreach (Partition p in s.Partitions)
            {
                // Partitions with no observation add nothing, as in the germplasm and individual
                // extractors.
                if (p.Collection.Observation == null)
                    continue;
                // Stage names are collected across all observations the partitions reach, in
                // first-seen order.
                foreach (Term term in p.Collection.Observation.DevelopmentalStages)
                {
                    if (!devList.Contains(term.Name))
                        devList.Add(term.Name);
                }
            }

            foreach (string dev in devList)
            {
                sb.AppendFormat("{0},", dev);
            }

            if (!(sb.Length < 1))
            {
                sb.Remove(sb.Length - 1, 1);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Extracts the name of the Germplasm applicable to the Sample.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private string ExtractGermPlasm(Sample s)
        {
            StringBuilder sb = new StringBuilder();
            List<string> gpList = new List<string>();

            Observation obs;
            foreach (Partition p in s.Partitions)
            {
                obs = p.Collection.Observation;

                if (obs != null)
                {
                    // Germplasm is identified by the pool's FqName. Several partitions from the
                    // same pool give one entry, joined with commas like the materials.
                    if (!gpList.Contains(obs.IndividualsPool.FqName))
                        gpList.Add(obs.IndividualsPool.FqName);
                }
            }

            foreach (string gp in gpList)
            {
                sb.AppendFormat("{0},", gp);
            }

            if (!(sb.Length < 1))
            {
                sb.Remove(sb.Length - 1, 1);
            }

            return sb.ToString();
        }
        #endregion Overrides
    }
}
