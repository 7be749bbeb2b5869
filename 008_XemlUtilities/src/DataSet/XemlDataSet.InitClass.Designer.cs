namespace XemlUtilities.DataSet {
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    [global::System.Serializable()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedDataSetSchema")]
    [global::System.Xml.Serialization.XmlRootAttribute("XemlDataSet")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.DataSet")]
    public partial class XemlDataSet : global::System.Data.DataSet {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private void InitClass() {
            this.DataSetName = "XemlDataSet";
            this.Prefix = "";
            this.Namespace = "http://tempuri.org/XemlDataSet.xsd";
            this.EnforceConstraints = true;
            this.SchemaSerializationMode = global::System.Data.SchemaSerializationMode.IncludeSchema;
            this.tableAnnotation = new AnnotationDataTable();
            base.Tables.Add(this.tableAnnotation);
            this.tableDocument = new DocumentDataTable();
            base.Tables.Add(this.tableDocument);
            this.tableEvent = new EventDataTable();
            base.Tables.Add(this.tableEvent);
            this.tableExperimentKeywords = new ExperimentKeywordsDataTable();
            base.Tables.Add(this.tableExperimentKeywords);
            this.tableIndividual = new IndividualDataTable();
            base.Tables.Add(this.tableIndividual);
            this.tableIndividualsPool = new IndividualsPoolDataTable();
            base.Tables.Add(this.tableIndividualsPool);
            this.tableObservation = new ObservationDataTable();
            base.Tables.Add(this.tableObservation);
            this.tableObservationPoint = new ObservationPointDataTable();
            base.Tables.Add(this.tableObservationPoint);
            this.tablePartition = new PartitionDataTable();
            base.Tables.Add(this.tablePartition);
            this.tableSample = new SampleDataTable();
            base.Tables.Add(this.tableSample);
            this.tableStory = new StoryDataTable();
            base.Tables.Add(this.tableStory);
            this.tableTerm = new TermDataTable();
            base.Tables.Add(this.tableTerm);
            this.tableOntologyHandler = new OntologyHandlerDataTable();
            base.Tables.Add(this.tableOntologyHandler);
            this.tableOntology = new OntologyDataTable();
            base.Tables.Add(this.tableOntology);
            this.tableMaterial = new MaterialDataTable();
            base.Tables.Add(this.tableMaterial);
            this.tableDevelopmentalStage = new DevelopmentalStageDataTable();
            base.Tables.Add(this.tableDevelopmentalStage);
            this.tableValue = new ValueDataTable();
            base.Tables.Add(this.tableValue);
            this.tableSampleMapping = new SampleMappingDataTable();
            base.Tables.Add(this.tableSampleMapping);
            this.tableDataProvider = new DataProviderDataTable();
            base.Tables.Add(this.tableDataProvider);
            this.tableReplicaGroup = new ReplicaGroupDataTable();
            base.Tables.Add(this.tableReplicaGroup);
            this.tableReplicaGroupMapping = new ReplicaGroupMappingDataTable();
            base.Tables.Add(this.tableReplicaGroupMapping);
            this.tableExperimenter = new ExperimenterDataTable();
            base.Tables.Add(this.tableExperimenter);
            System.Data.ForeignKeyConstraint fkc;
            fkc = new global::System.Data.ForeignKeyConstraint("FK_Annotation_Document", new global::System.Data.DataColumn[] {
                        this.tableDocument.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableAnnotation.FK_DocumentColumn});
            this.tableAnnotation.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.Cascade;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("FK_Experimenter_Document", new global::System.Data.DataColumn[] {
                        this.tableExperimenter.EmailColumn}, new global::System.Data.DataColumn[] {
                        this.tableDocument.ExperimenterEmailColumn});
            this.tableDocument.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.None;
            fkc.UpdateRule = global::System.Data.Rule.None;
            fkc = new global::System.Data.ForeignKeyConstraint("FK_Event_Story", new global::System.Data.DataColumn[] {
                        this.tableStory.FK_DocumentColumn,
                        this.tableStory.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableEvent.FK_DocumentColumn,
                        this.tableEvent.FK_StoryColumn});
            this.tableEvent.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.Cascade;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("FK_ExperimentKeywords_Experiment", new global::System.Data.DataColumn[] {
                        this.tableDocument.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableExperimentKeywords.FK_DocumentColumn});
            this.tableExperimentKeywords.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.Cascade;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("FK_Individual_IndividualsPool", new global::System.Data.DataColumn[] {
                        this.tableIndividualsPool.FK_DocumentColumn,
                        this.tableIndividualsPool.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableIndividual.FK_DocumentColumn,
                        this.tableIndividual.FK_IndividualsPoolColumn});
            this.tableIndividual.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.Cascade;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("FK_Story_IndividualsPool", new global::System.Data.DataColumn[] {
                        this.tableStory.FK_DocumentColumn,
                        this.tableStory.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableIndividualsPool.FK_DocumentColumn,
                        this.tableIndividualsPool.FK_BaseStoryColumn});
            this.tableIndividualsPool.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.Cascade;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("FK_Observation_ObservationPoint", new global::System.Data.DataColumn[] {
                        this.tableObservationPoint.FK_DocumentColumn,
                        this.tableObservationPoint.FK_StoryColumn,
                        this.tableObservationPoint.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableObservation.FK_DocumentColumn,
                        this.tableObservation.FK_StoryColumn,
                        this.tableObservation.FK_ObservationPointColumn});
            this.tableObservation.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.Cascade;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("FK_ObservationPoint_Story", new global::System.Data.DataColumn[] {
                        this.tableStory.FK_DocumentColumn,
                        this.tableStory.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableObservationPoint.FK_DocumentColumn,
                        this.tableObservationPoint.FK_StoryColumn});
            this.tableObservationPoint.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.Cascade;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("FK_Partition_Sample", new global::System.Data.DataColumn[] {
                        this.tableSample.FK_DocumentColumn,
                        this.tableSample.FK_StoryColumn,
                        this.tableSample.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tablePartition.FK_DocumentColumn,
                        this.tablePartition.FK_StoryColumn,
                        this.tablePartition.FK_SampleColumn});
            this.tablePartition.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.Cascade;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("FK_Sample_Story", new global::System.Data.DataColumn[] {
                        this.tableStory.FK_DocumentColumn,
                        this.tableStory.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableSample.FK_DocumentColumn,
                        this.tableSample.FK_StoryColumn});
            this.tableSample.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.Cascade;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("FK_Story_Experiment", new global::System.Data.DataColumn[] {
                        this.tableDocument.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableStory.FK_DocumentColumn});
            this.tableStory.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.Cascade;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("FK_Ontology_Term", new global::System.Data.DataColumn[] {
                        this.tableOntology.FK_DocumentColumn,
                        this.tableOntology.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableTerm.FK_DocumentColumn,
                        this.tableTerm.FK_OntologyColumn});
            this.tableTerm.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.Cascade;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("FK_OntologyHandler_Ontology", new global::System.Data.DataColumn[] {
                        this.tableOntologyHandler.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableOntology.FK_OntologyHandlerColumn});
            this.tableOntology.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.Cascade;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("FK_Document_Ontology", new global::System.Data.DataColumn[] {
                        this.tableDocument.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableOntology.FK_DocumentColumn});
            this.tableOntology.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.Cascade;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("FK_Partition_Material", new global::System.Data.DataColumn[] {
                        this.tablePartition.FK_DocumentColumn,
                        this.tablePartition.FK_StoryColumn,
                        this.tablePartition.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableMaterial.FK_DocumentColumn,
                        this.tableMaterial.FK_StoryColumn,
                        this.tableMaterial.FK_PartitionColumn});
            this.tableMaterial.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.Cascade;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("FK_Observation_DevelopmentalStage", new global::System.Data.DataColumn[] {
                        this.tableObservation.FK_DocumentColumn,
                        this.tableObservation.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableDevelopmentalStage.FK_DocumentColumn,
                        this.tableDevelopmentalStage.FK_ObservationColumn});
            this.tableDevelopmentalStage.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.Cascade;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("FK_Story_Value", new global::System.Data.DataColumn[] {
                        this.tableStory.FK_DocumentColumn,
                        this.tableStory.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableValue.FK_DocumentColumn,
                        this.tableValue.FK_StoryColumn});
            this.tableValue.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.Cascade;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("FK_Sample_SampleMapping", new global::System.Data.DataColumn[] {
                        this.tableSample.FK_DocumentColumn,
                        this.tableSample.FK_StoryColumn,
                        this.tableSample.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableSampleMapping.FK_DocumentColumn,
                        this.tableSampleMapping.FK_StoryColumn,
                        this.tableSampleMapping.FK_SampleColumn});
            this.tableSampleMapping.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.Cascade;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("FK_Document_DataProvider", new global::System.Data.DataColumn[] {
                        this.tableDocument.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableDataProvider.FK_DocumentColumn});
            this.tableDataProvider.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.Cascade;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("Document_ReplicatGroup", new global::System.Data.DataColumn[] {
                        this.tableDocument.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableReplicaGroup.FK_DocumentColumn});
            this.tableReplicaGroup.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.Cascade;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("Sample_ReplicatGroupMapping", new global::System.Data.DataColumn[] {
                        this.tableSample.FK_DocumentColumn,
                        this.tableSample.FK_StoryColumn,
                        this.tableSample.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableReplicaGroupMapping.FK_DocumentColumn,
                        this.tableReplicaGroupMapping.FK_StoryColumn,
                        this.tableReplicaGroupMapping.FK_SampleColumn});
            this.tableReplicaGroupMapping.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.Cascade;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            this.relationFK_Annotation_Document = new global::System.Data.DataRelation("FK_Annotation_Document", new global::System.Data.DataColumn[] {
                        this.tableDocument.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableAnnotation.FK_DocumentColumn}, false);
            this.Relations.Add(this.relationFK_Annotation_Document);
            this.relationFK_Event_Story = new global::System.Data.DataRelation("FK_Event_Story", new global::System.Data.DataColumn[] {
                        this.tableStory.FK_DocumentColumn,
                        this.tableStory.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableEvent.FK_DocumentColumn,
                        this.tableEvent.FK_StoryColumn}, false);
            this.Relations.Add(this.relationFK_Event_Story);
            this.relationFK_ExperimentKeywords_Experiment = new global::System.Data.DataRelation("FK_ExperimentKeywords_Experiment", new global::System.Data.DataColumn[] {
                        this.tableDocument.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableExperimentKeywords.FK_DocumentColumn}, false);
            this.Relations.Add(this.relationFK_ExperimentKeywords_Experiment);
            this.relationFK_Individual_IndividualsPool = new global::System.Data.DataRelation("FK_Individual_IndividualsPool", new global::System.Data.DataColumn[] {
                        this.tableIndividualsPool.FK_DocumentColumn,
                        this.tableIndividualsPool.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableIndividual.FK_DocumentColumn,
                        this.tableIndividual.FK_IndividualsPoolColumn}, false);
            this.Relations.Add(this.relationFK_Individual_IndividualsPool);
            this.relationFK_Story_IndividualsPool = new global::System.Data.DataRelation("FK_Story_IndividualsPool", new global::System.Data.DataColumn[] {
                        this.tableStory.FK_DocumentColumn,
                        this.tableStory.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableIndividualsPool.FK_DocumentColumn,
                        this.tableIndividualsPool.FK_BaseStoryColumn}, false);
            this.Relations.Add(this.relationFK_Story_IndividualsPool);
            this.relationFK_Observation_ObservationPoint = new global::System.Data.DataRelation("FK_Observation_ObservationPoint", new global::System.Data.DataColumn[] {
                        this.tableObservationPoint.FK_DocumentColumn,
                        this.tableObservationPoint.FK_StoryColumn,
                        this.tableObservationPoint.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableObservation.FK_DocumentColumn,
                        this.tableObservation.FK_StoryColumn,
                        this.tableObservation.FK_ObservationPointColumn}, false);
            this.Relations.Add(this.relationFK_Observation_ObservationPoint);
            this.relationFK_ObservationPoint_Story = new global::System.Data.DataRelation("FK_ObservationPoint_Story", new global::System.Data.DataColumn[] {
                        this.tableStory.FK_DocumentColumn,
                        this.tableStory.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableObservationPoint.FK_DocumentColumn,
                        this.tableObservationPoint.FK_StoryColumn}, false);
            this.Relations.Add(this.relationFK_ObservationPoint_Story);
            this.relationFK_Partition_Sample = new global::System.Data.DataRelation("FK_Partition_Sample", new global::System.Data.DataColumn[] {
                        this.tableSample.FK_DocumentColumn,
                        this.tableSample.FK_StoryColumn,
                        this.tableSample.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tablePartition.FK_DocumentColumn,
                        this.tablePartition.FK_StoryColumn,
                        this.tablePartition.FK_SampleColumn}, false);
            this.Relations.Add(this.relationFK_Partition_Sample);
            this.relationFK_Sample_Story = new global::System.Data.DataRelation("FK_Sample_Story", new global::System.Data.DataColumn[] {
                        this.tableStory.FK_DocumentColumn,
                        this.tableStory.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableSample.FK_DocumentColumn,
                        this.tableSample.FK_StoryColumn}, false);
            this.Relations.Add(this.relationFK_Sample_Story);
            this.relationFK_Story_Experiment = new global::System.Data.DataRelation("FK_Story_Experiment", new global::System.Data.DataColumn[] {
                        this.tableDocument.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableStory.FK_DocumentColumn}, false);
            this.Relations.Add(this.relationFK_Story_Experiment);
            this.relationFK_Ontology_Term = new global::System.Data.DataRelation("FK_Ontology_Term", new global::System.Data.DataColumn[] {
                        this.tableOntology.FK_DocumentColumn,
                        this.tableOntology.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableTerm.FK_DocumentColumn,
                        this.tableTerm.FK_OntologyColumn}, false);
            this.Relations.Add(this.relationFK_Ontology_Term);
            this.relationFK_OntologyHandler_Ontology = new global::System.Data.DataRelation("FK_OntologyHandler_Ontology", new global::System.Data.DataColumn[] {
                        this.tableOntologyHandler.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableOntology.FK_OntologyHandlerColumn}, false);
            this.Relations.Add(this.relationFK_OntologyHandler_Ontology);
            this.relationFK_Document_Ontology = new global::System.Data.DataRelation("FK_Document_Ontology", new global::System.Data.DataColumn[] {
                        this.tableDocument.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableOntology.FK_DocumentColumn}, false);
            this.Relations.Add(this.relationFK_Document_Ontology);
            this.relationFK_Partition_Material = new global::System.Data.DataRelation("FK_Partition_Material", new global::System.Data.DataColumn[] {
                        this.tablePartition.FK_DocumentColumn,
                        this.tablePartition.FK_StoryColumn,
                        this.tablePartition.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableMaterial.FK_DocumentColumn,
                        this.tableMaterial.FK_StoryColumn,
                        this.tableMaterial.FK_PartitionColumn}, false);
            this.Relations.Add(this.relationFK_Partition_Material);
            this.relationFK_Observation_DevelopmentalStage = new global::System.Data.DataRelation("FK_Observation_DevelopmentalStage", new global::System.Data.DataColumn[] {
                        this.tableObservation.FK_DocumentColumn,
                        this.tableObservation.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableDevelopmentalStage.FK_DocumentColumn,
                        this.tableDevelopmentalStage.FK_ObservationColumn}, false);
            this.Relations.Add(this.relationFK_Observation_DevelopmentalStage);
            this.relationFK_Story_Value = new global::System.Data.DataRelation("FK_Story_Value", new global::System.Data.DataColumn[] {
                        this.tableStory.FK_DocumentColumn,
                        this.tableStory.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableValue.FK_DocumentColumn,
                        this.tableValue.FK_StoryColumn}, false);
            this.Relations.Add(this.relationFK_Story_Value);
            this.relationFK_Sample_SampleMapping = new global::System.Data.DataRelation("FK_Sample_SampleMapping", new global::System.Data.DataColumn[] {
                        this.tableSample.FK_DocumentColumn,
                        this.tableSample.FK_StoryColumn,
                        this.tableSample.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableSampleMapping.FK_DocumentColumn,
                        this.tableSampleMapping.FK_StoryColumn,
                        this.tableSampleMapping.FK_SampleColumn}, false);
            this.Relations.Add(this.relationFK_Sample_SampleMapping);
            this.relationFK_Document_DataProvider = new global::System.Data.DataRelation("FK_Document_DataProvider", new global::System.Data.DataColumn[] {
                        this.tableDocument.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableDataProvider.FK_DocumentColumn}, false);
            this.Relations.Add(this.relationFK_Document_DataProvider);
            this.relationDocument_ReplicatGroup = new global::System.Data.DataRelation("Document_ReplicatGroup", new global::System.Data.DataColumn[] {
                        this.tableDocument.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableReplicaGroup.FK_DocumentColumn}, false);
            this.Relations.Add(this.relationDocument_ReplicatGroup);
            this.relationSample_ReplicatGroupMapping = new global::System.Data.DataRelation("Sample_ReplicatGroupMapping", new global::System.Data.DataColumn[] {
                        this.tableSample.FK_DocumentColumn,
                        this.tableSample.FK_StoryColumn,
                        this.tableSample.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableReplicaGroupMapping.FK_DocumentColumn,
                        this.tableReplicaGroupMapping.FK_StoryColumn,
                        this.tableReplicaGroupMapping.FK_SampleColumn}, false);
            this.Relations.Add(this.relationSample_ReplicatGroupMapping);
            this.relationFK_Observation_IndividualsPool = new global::System.Data.DataRelation("FK_Observation_IndividualsPool", new global::System.Data.DataColumn[] {
                        this.tableIndividualsPool.FK_DocumentColumn,
                        this.tableIndividualsPool.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableObservation.FK_DocumentColumn,
                        this.tableObservation.FK_IndividualsPoolColumn}, false);
            this.Relations.Add(this.relationFK_Observation_IndividualsPool);
            this.relationFK_Observation_Individual = new global::System.Data.DataRelation("FK_Observation_Individual", new global::System.Data.DataColumn[] {
                        this.tableIndividual.FK_DocumentColumn,
                        this.tableIndividual.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableObservation.FK_DocumentColumn,
                        this.tableObservation.FK_IndividualColumn}, false);
            this.Relations.Add(this.relationFK_Observation_Individual);
            this.relationFK_Partition_Observation = new global::System.Data.DataRelation("FK_Partition_Observation", new global::System.Data.DataColumn[] {
                        this.tableObservation.FK_DocumentColumn,
                        this.tableObservation.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tablePartition.FK_DocumentColumn,
                        this.tablePartition.FK_ObservationColumn}, false);
            this.Relations.Add(this.relationFK_Partition_Observation);
            this.relationFK_Term_Material = new global::System.Data.DataRelation("FK_Term_Material", new global::System.Data.DataColumn[] {
                        this.tableTerm.FK_DocumentColumn,
                        this.tableTerm.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableMaterial.FK_DocumentColumn,
                        this.tableMaterial.FK_TermColumn}, false);
            this.Relations.Add(this.relationFK_Term_Material);
            this.relationFK_Term_DevelopmentalStage = new global::System.Data.DataRelation("FK_Term_DevelopmentalStage", new global::System.Data.DataColumn[] {
                        this.tableTerm.FK_DocumentColumn,
                        this.tableTerm.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableDevelopmentalStage.FK_DocumentColumn,
                        this.tableDevelopmentalStage.FK_TermColumn}, false);
            this.Relations.Add(this.relationFK_Term_DevelopmentalStage);
            this.relationFK_Partition_Value = new global::System.Data.DataRelation("FK_Partition_Value", new global::System.Data.DataColumn[] {
                        this.tablePartition.FK_DocumentColumn,
                        this.tablePartition.FK_StoryColumn,
                        this.tablePartition.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableValue.FK_DocumentColumn,
                        this.tableValue.FK_StoryColumn,
                        this.tableValue.FK_PartitionColumn}, false);
            this.Relations.Add(this.relationFK_Partition_Value);
            this.relationFK_Story_Story = new global::System.Data.DataRelation("FK_Story_Story", new global::System.Data.DataColumn[] {
                        this.tableStory.FK_DocumentColumn,
                        this.tableStory.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableStory.FK_DocumentColumn,
                        this.tableStory.FK_ParentStoryIdColumn}, false);
            this.Relations.Add(this.relationFK_Story_Story);
            this.relationFK_Term_Value = new global::System.Data.DataRelation("FK_Term_Value", new global::System.Data.DataColumn[] {
                        this.tableTerm.FK_DocumentColumn,
                        this.tableTerm.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableValue.FK_DocumentColumn,
                        this.tableValue.FK_TermColumn}, false);
            this.Relations.Add(this.relationFK_Term_Value);
            this.relationFK_DataProvider_SampleMapping = new global::System.Data.DataRelation("FK_DataProvider_SampleMapping", new global::System.Data.DataColumn[] {
                        this.tableDataProvider.FK_DocumentColumn,
                        this.tableDataProvider.IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableSampleMapping.FK_DocumentColumn,
                        this.tableSampleMapping.FK_DataProviderColumn}, false);
            this.Relations.Add(this.relationFK_DataProvider_SampleMapping);
            this.relationReplicaGroup_ReplicaGroupMapping = new global::System.Data.DataRelation("ReplicaGroup_ReplicaGroupMapping", new global::System.Data.DataColumn[] {
                        this.tableReplicaGroup.HashCodeColumn,
                        this.tableReplicaGroup.FK_DocumentColumn}, new global::System.Data.DataColumn[] {
                        this.tableReplicaGroupMapping.FK_HashCodeColumn,
                        this.tableReplicaGroupMapping.FK_DocumentColumn}, false);
            this.Relations.Add(this.relationReplicaGroup_ReplicaGroupMapping);
        }
    }
}
