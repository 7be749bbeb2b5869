#pragma warning disable 1591

namespace XemlUtilities.DataSet {
	public partial class XemlDataSet : global::System.Data.DataSet {
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
		internal void InitVars(bool initTable) {
			this.tableAnnotation = ((AnnotationDataTable)(base.Tables["Annotation"]));
			if ((initTable == true)) {
				if ((this.tableAnnotation != null)) {
					this.tableAnnotation.InitVars();
				}
			}
			this.tableDocument = ((DocumentDataTable)(base.Tables["Document"]));
			if ((initTable == true)) {
				if ((this.tableDocument != null)) {
					this.tableDocument.InitVars();
				}
			}
			this.tableEvent = ((EventDataTable)(base.Tables["Event"]));
			if ((initTable == true)) {
				if ((this.tableEvent != null)) {
					this.tableEvent.InitVars();
				}
			}
			this.tableExperimentKeywords = ((ExperimentKeywordsDataTable)(base.Tables["ExperimentKeywords"]));
			if ((initTable == true)) {
				if ((this.tableExperimentKeywords != null)) {
					this.tableExperimentKeywords.InitVars();
				}
			}
			this.tableIndividual = ((IndividualDataTable)(base.Tables["Individual"]));
			if ((initTable == true)) {
				if ((this.tableIndividual != null)) {
					this.tableIndividual.InitVars();
				}
			}
			this.tableIndividualsPool = ((IndividualsPoolDataTable)(base.Tables["IndividualsPool"]));
			if ((initTable == true)) {
				if ((this.tableIndividualsPool != null)) {
					this.tableIndividualsPool.InitVars();
				}
			}
			this.tableObservation = ((ObservationDataTable)(base.Tables["Observation"]));
			if ((initTable == true)) {
				if ((this.tableObservation != null)) {
					this.tableObservation.InitVars();
				}
			}
			this.tableObservationPoint = ((ObservationPointDataTable)(base.Tables["ObservationPoint"]));
			if ((initTable == true)) {
				if ((this.tableObservationPoint != null)) {
					this.tableObservationPoint.InitVars();
				}
			}
			this.tablePartition = ((PartitionDataTable)(base.Tables["Partition"]));
			if ((initTable == true)) {
				if ((this.tablePartition != null)) {
					this.tablePartition.InitVars();
				}
			}
			this.tableSample = ((SampleDataTable)(base.Tables["Sample"]));
			if ((initTable == true)) {
				if ((this.tableSample != null)) {
					this.tableSample.InitVars();
				}
			}
			this.tableStory = ((StoryDataTable)(base.Tables["Story"]));
			if ((initTable == true)) {
				if ((this.tableStory != null)) {
					this.tableStory.InitVars();
				}
			}
			this.tableTerm = ((TermDataTable)(base.Tables["Term"]));
			if ((initTable == true)) {
				if ((this.tableTerm != null)) {
					this.tableTerm.InitVars();
				}
			}
			this.tableOntologyHandler = ((OntologyHandlerDataTable)(base.Tables["OntologyHandler"]));
			if ((initTable == true)) {
				if ((this.tableOntologyHandler != null)) {
					this.tableOntologyHandler.InitVars();
				}
			}
			this.tableOntology = ((OntologyDataTable)(base.Tables["Ontology"]));
			if ((initTable == true)) {
				if ((this.tableOntology != null)) {
					this.tableOntology.InitVars();
				}
			}
			this.tableMaterial = ((MaterialDataTable)(base.Tables["Material"]));
			if ((initTable == true)) {
				if ((this.tableMaterial != null)) {
					this.tableMaterial.InitVars();
				}
			}
			this.tableDevelopmentalStage = ((DevelopmentalStageDataTable)(base.Tables["DevelopmentalStage"]));
			if ((initTable == true)) {
				if ((this.tableDevelopmentalStage != null)) {
					this.tableDevelopmentalStage.InitVars();
				}
			}
			this.tableValue = ((ValueDataTable)(base.Tables["Value"]));
			if ((initTable == true)) {
				if ((this.tableValue != null)) {
					this.tableValue.InitVars();
				}
			}
			this.tableSampleMapping = ((SampleMappingDataTable)(base.Tables["SampleMapping"]));
			if ((initTable == true)) {
				if ((this.tableSampleMapping != null)) {
					this.tableSampleMapping.InitVars();
				}
			}
			this.tableDataProvider = ((DataProviderDataTable)(base.Tables["DataProvider"]));
			if ((initTable == true)) {
				if ((this.tableDataProvider != null)) {
					this.tableDataProvider.InitVars();
				}
			}
			this.tableReplicaGroup = ((ReplicaGroupDataTable)(base.Tables["ReplicaGroup"]));
			if ((initTable == true)) {
				if ((this.tableReplicaGroup != null)) {
					this.tableReplicaGroup.InitVars();
				}
			}
			this.tableReplicaGroupMapping = ((ReplicaGroupMappingDataTable)(base.Tables["ReplicaGroupMapping"]));
			if ((initTable == true)) {
				if ((this.tableReplicaGroupMapping != null)) {
					this.tableReplicaGroupMapping.InitVars();
				}
			}
			this.tableExperimenter = ((ExperimenterDataTable)(base.Tables["Experimenter"]));
			if ((initTable == true)) {
				if ((this.tableExperimenter != null)) {
					this.tableExperimenter.InitVars();
				}
			}
			this.relationFK_Annotation_Document = this.Relations["FK_Annotation_Document"];
			this.relationFK_Event_Story = this.Relations["FK_Event_Story"];
			this.relationFK_ExperimentKeywords_Experiment = this.Relations["FK_ExperimentKeywords_Experiment"];
			this.relationFK_Individual_IndividualsPool = this.Relations["FK_Individual_IndividualsPool"];
			this.relationFK_Story_IndividualsPool = this.Relations["FK_Story_IndividualsPool"];
			this.relationFK_Observation_ObservationPoint = this.Relations["FK_Observation_ObservationPoint"];
			this.relationFK_ObservationPoint_Story = this.Relations["FK_ObservationPoint_Story"];
			this.relationFK_Partition_Sample = this.Relations["FK_Partition_Sample"];
			this.relationFK_Sample_Story = this.Relations["FK_Sample_Story"];
			this.relationFK_Story_Experiment = this.Relations["FK_Story_Experiment"];
			this.relationFK_Ontology_Term = this.Relations["FK_Ontology_Term"];
			this.relationFK_OntologyHandler_Ontology = this.Relations["FK_OntologyHandler_Ontology"];
			this.relationFK_Document_Ontology = this.Relations["FK_Document_Ontology"];
			this.relationFK_Partition_Material = this.Relations["FK_Partition_Material"];
			this.relationFK_Observation_DevelopmentalStage = this.Relations["FK_Observation_DevelopmentalStage"];
			this.relationFK_Story_Value = this.Relations["FK_Story_Value"];
			this.relationFK_Sample_SampleMapping = this.Relations["FK_Sample_SampleMapping"];
			this.relationFK_Document_DataProvider = this.Relations["FK_Document_DataProvider"];
			this.relationDocument_ReplicatGroup = this.Relations["Document_ReplicatGroup"];
			this.relationSample_ReplicatGroupMapping = this.Relations["Sample_ReplicatGroupMapping"];
			this.relationFK_Observation_IndividualsPool = this.Relations["FK_Observation_IndividualsPool"];
			this.relationFK_Observation_Individual = this.Relations["FK_Observation_Individual"];
			this.relationFK_Partition_Observation = this.Relations["FK_Partition_Observation"];
			this.relationFK_Term_Material = this.Relations["FK_Term_Material"];
			this.relationFK_Term_DevelopmentalStage = this.Relations["FK_Term_DevelopmentalStage"];
			this.relationFK_Partition_Value = this.Relations["FK_Partition_Value"];
			this.relationFK_Story_Story = this.Relations["FK_Story_Story"];
			this.relationFK_Term_Value = this.Relations["FK_Term_Value"];
			this.relationFK_DataProvider_SampleMapping = this.Relations["FK_DataProvider_SampleMapping"];
			this.relationReplicaGroup_ReplicaGroupMapping = this.Relations["ReplicaGroup_ReplicaGroupMapping"];
		}
	}
}

#pragma warning restore 1591
