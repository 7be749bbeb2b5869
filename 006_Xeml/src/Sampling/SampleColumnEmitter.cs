/*
 * Builds the fixed set of sample columns for a document. Emit clears the inherited _columns table
 * and adds a SampleColumn for each sample property it exposes, setting its name, data type,
 * enabled flag and Target. Row values are later produced by each column's ExtractRowValue, which
 * switches on the Target chosen here. After the fixed columns it adds a disabled container column,
 * filled with one ObPointAnnotationColumn per annotation tag found on the observation points of
 * every story.
 */
using System;
using System.Collections.Generic;
using Xeml.Sampling;
using Xeml.Document;
using Xeml.Document.Contracts;
using Caldaza.Common.Collections;

namespace Xeml.Sampling
{
    /// <summary>
    /// Extract sample data; creates Column objecs and fills it with Sample data
    /// </summary>
    public class SampleColumnEmitter : ColumnEmitter
    {
        public override void Emit(IDocument xemlDoc)
        {
            // Clearing is required because Dictionary.Add throws on a duplicate key, so a second
            // Emit would otherwise fail on "Experiment".
            _columns.Clear();

            SampleColumn col = new SampleColumn();
            col.DataType = typeof(string);
            // The document name is copied now; renaming the document later leaves this column
            // unchanged until Emit runs again.
            col.ExperimentName = xemlDoc.Name;
            col.Name = "Experiment";
            col.Enabled = true;
            col.Target = SamplePropertyTarget.ExperimentName;
            _columns.Add(col.Name, col);

            col = new SampleColumn();
            col.DataType = typeof(int);
            col.Name = "SampleId";
            col.Enabled = true;
            col.Target = SamplePropertyTarget.Id;
            _columns.Add(col.Name, col);

            // Backed by ExtractReplicaGroup, whose value is the sample's hash code, so the column
            // is typed int.
            col = new SampleColumn();
            col.DataType = typeof(int);
            col.Name = "HashCode";
            col.Enabled = true;
            col.Target = SamplePropertyTarget.ReplicaGroup;
            _columns.Add(col.Name, col);

            col = new SampleColumn();
            col.DataType = typeof(TimeSpan);
            col.Name = "Time";
            col.Enabled = true;
            col.Target = SamplePropertyTarget.Time;
            _columns.Add(col.Name, col);

            col = new SampleColumn();
            col.DataType = typeof(DateTime);
            col.Name = "Real time";
            col.Enabled = true;
            col.Target = SamplePropertyTarget.RealTime;
            _columns.Add(col.Name, col);

            col = new SampleColumn();
            col.DataType = typeof(string);
            col.Name = "StoryLabel";
            col.Enabled = true;
            col.Target = SamplePropertyTarget.StoryLabel;
            _columns.Add(col.Name, col);

            col = new SampleColumn();
            col.DataType = typeof(string);
            col.Name = "GermPlasm";
            col.Enabled = true;
            col.Target = SamplePropertyTarget.GermPlasm;
            _columns.Add(col.Name, col);

            col = new SampleColumn();
            col.DataType = typeof(string);
            col.Name = "DevelopmentalStage";
            col.Enabled = true;
            col.Target = SamplePropertyTarget.DevelopmentalStage;
            _columns.Add(col.Name, col);

            col = new SampleColumn();
            col.DataType = typeof(string);
            col.Name = "Material";
            col.Enabled = true;
            col.Target = SamplePropertyTarget.Material;
            _columns.Add(col.Name, col);

            col = new SampleColumn();
            col.DataType = typeof(int);
            col.Name = "IndividualCount";
            col.Enabled = true;
            col.Target = SamplePropertyTarget.IndividualCount;
            _columns.Add(col.Name, col);

            col = new SampleColumn();
            col.DataType = typeof(string);
            col.Name = "Individuals";
            // Created disabled, unlike the columns above it.
            col.Enabled = false;
            col.Target = SamplePropertyTarget.Individuals;
            _columns.Add(col.Name, col);
           

            #region Observation point annotation attributes
            col = new SampleColumn();
            // The container is disabled and reuses the Individuals target; its annotation
            // sub-columns are collected below.
            col.IsContainerColumn = true;
            col.DataType = typeof(string);
            col.Name = "ObservationPoint Annotations";
            col.Enabled = false;
            col.Target = SamplePropertyTarget.Individuals;
            _columns.Add(col.Name, col);            

            foreach (TreeNode<StoryBase> story in xemlDoc.StoryBoard)
            {
                foreach (ObservationPoint op in story.Content.ObservationPoints)
                {
                    foreach (TaggedAnnotation tagann in op.Annotations)
                    {
                        // A tag already present as a key among the container's sub-columns is
                        // skipped.
                        if(!col.SubColumns.ContainsKey(tagann.Tag))
                        {
                            ObPointAnnotationColumn obptCol = new ObPointAnnotationColumn();
                            obptCol.DataType = typeof(string);
                            obptCol.Tag = tagann.Tag;

                            col.SubColumns.Add(obptCol.Name, obptCol);    
                        }
                    }
                }
            }
            #endregion ObservationPoint annotation attribute
        }

        #region Constructors
        public SampleColumnEmitter()
        {
            // Creates the table Emit clears and fills, and sets the inherited name to "Sample".
            _columns = new Dictionary<string, Column>();
            name = "Sample";
        }
        #endregion Constructors
    }
}
