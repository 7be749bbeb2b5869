using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using Caldaza.Common.Collections;
using Xeml.Document;
using Xeml.Sampling.Contracts;

namespace XemlUtilities.DataSet
{
    /// <summary>
    /// encapsulates a Xeml document in relational structure 
    /// </summary>
    [Serializable]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.ToolboxItem(true)]
    [System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedDataSetSchema")]
    [System.Xml.Serialization.XmlRootAttribute("XemlDataSet")]
    [System.ComponentModel.Design.HelpKeywordAttribute("vs.data.DataSet")]
    public partial class XemlDataSet : System.Data.DataSet
    {
        /// <summary>
        /// batch size used for bulk copy
        /// </summary>
        protected const int BulkCopyBatchSize = 1000;
        /// <summary>
        /// timeout after which BSC-command is terminated
        /// </summary>
        protected const int BulkCopyTimeout = 60;
        /// <summary>
        /// name of Sql-Schema used for all xeml elements
        /// </summary>
        protected const string xemlSchemaName = "xeml";

        /// <summary>
        /// connection to data repository where dataset is generated or stored to or read from
        /// </summary>
        protected IDataProvider _dataProvider;

        private AnnotationDataTable tableAnnotation;
        private DocumentDataTable tableDocument;
        private EventDataTable tableEvent;
        private ExperimentKeywordsDataTable tableExperimentKeywords;
        private IndividualDataTable tableIndividual;
        private IndividualsPoolDataTable tableIndividualsPool;
        private ObservationDataTable tableObservation;
        private ObservationPointDataTable tableObservationPoint;
        private PartitionDataTable tablePartition;
        private SampleDataTable tableSample;
        private StoryDataTable tableStory;
        private TermDataTable tableTerm;
        private OntologyHandlerDataTable tableOntologyHandler;
        private OntologyDataTable tableOntology;
        private MaterialDataTable tableMaterial;
        private DevelopmentalStageDataTable tableDevelopmentalStage;
        private ValueDataTable tableValue;
        private SampleMappingDataTable tableSampleMapping;
        private global::XemlUtilities.DataSet.XemlDataSet.DataProviderDataTable tableDataProvider;
        private global::XemlUtilities.DataSet.XemlDataSet.ReplicaGroupDataTable tableReplicaGroup;
        private global::XemlUtilities.DataSet.XemlDataSet.ReplicaGroupMappingDataTable tableReplicaGroupMapping;
        private ExperimenterDataTable tableExperimenter;
        private DataRelation relationFK_Annotation_Document;
        private DataRelation relationFK_Event_Story;
        private DataRelation relationFK_ExperimentKeywords_Experiment;
        private DataRelation relationFK_Individual_IndividualsPool;
        private DataRelation relationFK_Story_IndividualsPool;
        private DataRelation relationFK_Observation_ObservationPoint;
        private DataRelation relationFK_ObservationPoint_Story;
        private DataRelation relationFK_Partition_Sample;
        private DataRelation relationFK_Sample_Story;
        private DataRelation relationFK_Story_Experiment;
        private DataRelation relationFK_Ontology_Term;
        private DataRelation relationFK_OntologyHandler_Ontology;
        private DataRelation relationFK_Document_Ontology;
        private DataRelation relationFK_Partition_Material;
        private DataRelation relationFK_Observation_DevelopmentalStage;
        private DataRelation relationFK_Story_Value;
        private DataRelation relationFK_Sample_SampleMapping;
        private DataRelation relationFK_Document_DataProvider;
        private DataRelation relationDocument_ReplicatGroup;
        private DataRelation relationSample_ReplicatGroupMapping;
        private DataRelation relationFK_Observation_IndividualsPool;
        private DataRelation relationFK_Observation_Individual;
        private DataRelation relationFK_Partition_Observation;
        private DataRelation relationFK_Term_Material;
        private DataRelation relationFK_Term_DevelopmentalStage;
        private DataRelation relationFK_Partition_Value;
        private DataRelation relationFK_Story_Story;
        private DataRelation relationFK_Term_Value;
        private DataRelation relationFK_DataProvider_SampleMapping;
        private DataRelation relationReplicaGroup_ReplicaGroupMapping;

        /// <summary>
        /// gets the name of the current user (empty unless overridden by a derived class)
        /// </summary>
        /// <returns></returns>
        public virtual string GetUserNameFunction()
        {
            // Without an override the user name is always empty.
            return string.Empty;
        }

        /// <summary>
        /// copy dataTable to backend system (to be overriden byKI provider specific derived class)
        /// </summary>
        /// <param name="dataTable">name of table to be copied</param>
        /// <param name="con">connection which which to BulkCopyTable to</param>
        /// <param name="trans">transaction in which to BulkCopyTable</param>
        public virtual void BulkCopyTable(DataTable dataTable, IDbConnection con, IDbTransaction trans, bool throwOnDuplicate = true)
        {
        }

        /// <summary>
        /// checks whether experimenter with email exists in backend system
        /// </summary>
        /// <param name="email">email address of experimenter</param>
        /// <param name="connection">connection to backend system</param>
        /// <param name="transaction">transaction</param>
        /// <returns>true iff experimenter exists in Xeml repository</returns>
        public virtual bool ExperimenterExists(string email, IDbConnection connection, IDbTransaction transaction)
        {
            // Only provider-specific derived classes can answer this. The base class always
            // throws.
            throw new NotImplementedException("not to be vcalled from user code");
        }

        /// <summary>
        /// get IDbCommand for filling dataset (to be overridden by KI provider specific derived class
        /// </summary>
        /// <param name="XemlId"></param>
        /// <param name="connection">connection to data repository (points to db)</param>
        /// <returns>IDbCommand including connection</returns>
        protected virtual IDbCommand GetFillCommand(Guid XemlId, IDbConnection connection)
        {
            // Derived classes must return a command whose connection is set and which takes the
            // XemlId as a parameter.
            throw new NotImplementedException("not to be vcalled from user code");
        }

        /// <summary>
        /// Gets XemlDataSet instance (factory method)
        /// </summary>
        /// <param name="XemlId">filter all nonmatghing records form db</param>
        /// <param name="dataProvider">connection to supplying db</param>
        /// <returns>actual XemlDataSet instance</returns>
        public static XemlDataSet GetInstance(System.Guid XemlId, IDataProvider dataProvider)
        {
            XemlDataSet xemlDataSet = null;
            // The provider is chosen by the connection's full type name, so no reference to the
            // MySQL assembly is needed. Any other connection type falls back to the MS SQL
            // variant.
            using (IDbConnection typeProbe = dataProvider.BuildConnection())
            switch (typeProbe.GetType().FullName)
            {
                case "System.Data.SqlClient.SqlConnection":
                    xemlDataSet = new MSSQLXemlDataSet(dataProvider);
                    break;
                case "MySql.Data.MySqlClient.MySqlConnection":
                    xemlDataSet = new MySQLXemlDataSet(dataProvider);
                    break;
                default:
                    xemlDataSet = new MSSQLXemlDataSet(dataProvider);
                    break;
            }
            // load dataset from xeml repository
            xemlDataSet.Fill(XemlId);
            return xemlDataSet;
        }

        /// <summary>
        /// Save XemlDataset in backend system (factory method)
        /// </summary>
        /// <param name="xemlDocument">Xeml document generated from Xml stream</param>
        /// <param name="dataProvider">data provider (specialized for db)</param>
        /// <returns>Xeml data set to be published on db backend</returns>
        public static XemlDataSet GetInstance(XemlDocument xemlDocument, IDataProvider dataProvider)
        {
            XemlDataSet xemlDataSet = null;
            using (IDbConnection typeProbe = dataProvider.BuildConnection())
            switch (typeProbe.GetType().FullName)
            {
                case "System.Data.SqlClient.SqlConnection":
                    xemlDataSet = new MSSQLXemlDataSet(xemlDocument, dataProvider);
                    break;
                case "MySql.Data.MySqlClient.MySqlConnection":
                    xemlDataSet = new MySQLXemlDataSet(xemlDocument, dataProvider);
                    break;
                default:
                    xemlDataSet = new MSSQLXemlDataSet(xemlDocument, dataProvider);
                    break;
            }
            return xemlDataSet;
        }

        /// <summary>
        /// construct dataset as in memory representation of xeml document
        /// </summary>
        /// <param name="xemlDocument">xeml document to be converted to a Xeml Dataset</param>
        /// <param name="dataProvider">connection to the underlying xeml document</param>
        public XemlDataSet(XemlDocument xemlDocument, IDataProvider dataProvider)
            : this(dataProvider)
        {
            // Suspends notifications, index maintenance and constraints on all tables while the
            // document is copied in. EndLoadData below turns them back on.
            BeginLoadData();

            xemlDocument.RefreshXeml();

            Experimenter.Add(
                xemlDocument.ExperimentHeader.Experimenter.Email,
                xemlDocument.ExperimentHeader.Experimenter.FirstName,
                xemlDocument.ExperimentHeader.Experimenter.LastName,
                xemlDocument.ExperimentHeader.Experimenter.Organisation);

            // The internal id returned here is the key that every child row added below is
            // attached to.
            short internalDocId = Document.Add(xemlDocument);

            // Loads the handlers already stored through the data provider first, so the loop below
            // adds only Uris that are new.
            OntologyHandler.LoadFromDataProvider(dataProvider);

            var ontologyHandlers = new List<ReadOnlyCollection<Xeml.Document.OntologyHandlerResource>>
                                       {
                                           xemlDocument.DocumentResources.EnvironmentOntologyHandler,
                                           xemlDocument.
                                               DocumentResources.
                                               GermPlasmOntologyHandler,
                                           xemlDocument.
                                               DocumentResources
                                               .
                                               OrganismStructureOntologyHandler,
                                           xemlDocument.
                                               DocumentResources.
                                               DevelopmentalOntologyHandler,
                                           xemlDocument.
                                               DocumentResources.
                                               PositioningOntologyHandler
                                       };
            foreach (var ontologyHandler in ontologyHandlers)
            {
                foreach (var t in ontologyHandler)
                {
                    // Handlers are keyed by Uri. A Uri that is already known, from the data
                    // provider or from an earlier resource list, is added only once.
                    if (!OntologyHandler.Select(x => x.Uri).Contains(t.Uri)) OntologyHandler.Add(t.Uri);
                }

                // Called once for each of the five resource lists, including lists with no
                // entries.
                Ontology.Add(internalDocId, ontologyHandler);
            }

            DataProvider.Add(internalDocId, xemlDocument.DocumentResources.DataProvider);

            ExperimentKeywords.Add(internalDocId, xemlDocument.ExperimentHeader.Keywords);

            Story.Add(internalDocId, xemlDocument.StoryBoard.VirtualRoot.SubNodes(false));

            foreach (var mapping in xemlDocument.ProviderDataMappings.Keys)
            {
                foreach (var sid in xemlDocument.ProviderDataMappings[mapping].ListDistinctIdentifiers())
                {
                    // why not choose more efficient story method? because it's also conceivavble to have one record with multiple stories (yet! this is future)
                    StoryBase s = DocumentHelper.GetStoryBySampleId(xemlDocument, sid);
                    // The story's internal id is the index of its node in the storyboard tree.
                    // Convert.ToInt16 throws OverflowException for an index above 32767.
                    short storyInternalId = Convert.ToInt16(s.StoryBoard.VirtualRoot.FindNode(s, true).Index);

                    SampleMapping.Add(internalDocId, storyInternalId, sid, mapping, xemlDocument.ProviderDataMappings);
                }
            }

            // Constraints suspended by BeginLoadData are checked again here. Rows that break a key
            // or relation raise a ConstraintException at this point, not when they were added.
            EndLoadData();

            // if required -> replicate/group the dataset plugging in sampling method

            var hashCodes = new List<int>();
            // One list is created for every Description value before the parallel loop, so the
            // loop only appends to existing lists and never adds dictionary keys.
            var groupDescriptions = new Dictionary<Description, List<int>>();

            foreach (Description description in Enum.GetValues(typeof(Description)))
            {
                groupDescriptions[description] = new List<int>();
            }

            // The whole body runs under one lock, so samples are handled one at a time in an order
            // set by the scheduler. Only the set of distinct keys per description is read below,
            // so neither that order nor how often a key is added changes the result.
            Parallel.ForEach(
                Sample,
                s =>
                    {
                        lock (hashCodes)
                        {
                            hashCodes.Add(s.GetReplicaGroupHashCode());
                            foreach (int rgHashCode in hashCodes)
                            {
                                if (rgHashCode == s.GetReplicaGroupHashCode())
                                {
                                    foreach (object o in Enum.GetValues(typeof(Description)))
                                    {
                                        Description d = (Description)o;
                                        groupDescriptions[d].Add(s.GetXemlDescription(d).Key.GetHashCode());
                                    }
                                }
                            }
                        }
                    });

            var descriptionsForGroupLabel = new List<Description>();

            // create a list of descriptions that can be user for grouping sample or mappings rows
            foreach (object o in Enum.GetValues(typeof(Description)))
            {
                Description d = (Description)o;
                // compare if all previously created description keys are the same
                if (groupDescriptions[d].Distinct().Count() > 1)
                {
                    descriptionsForGroupLabel.Add(d);
                }
            }

            // Each label is looked up by the group's current Id together with Xeml_Id and
            // Internal_Id. Labels are therefore assigned before the ids are renumbered below.
            // First throws InvalidOperationException if a group has no matching mapping row.
            foreach (ReplicaGroupRow rg in ReplicaGroup)
            {
                rg.Label =
                    ReplicaGroupMapping
                        .First(x => x.Id == rg.Id && x.Xeml_Id == rg.Xeml_Id && x.Internal_Id == rg.Internal_Id)
                        .SampleRowParent.GetXemlDescription(descriptionsForGroupLabel);
            }

            // set id by ordering
            short i = 1;
            // Groups get ids 1, 2, 3 and so on in ReplicaComparer order. The ids depend on that
            // order, not on the order in which groups were added.
            var list = ReplicaGroup.Rows.Cast<ReplicaGroupRow>().ToList();
            list.Sort(new ReplicaComparer());
            foreach (ReplicaGroupRow rg in list)
            {
                rg.Id = i++;
            }

            // make this set as a origonal state
            Experimenter.AcceptChanges();
            Ontology.AcceptChanges();
            DataProvider.AcceptChanges();
            ExperimentKeywords.AcceptChanges();
            Story.AcceptChanges();
            SampleMapping.AcceptChanges();
            ReplicaGroup.AcceptChanges();
            ReplicaGroupMapping.AcceptChanges();
            Document.AcceptChanges();


        }

        /// <summary>
        /// Load xeml dataset with given Id from data repository
        /// </summary>
        /// <param name="XemlId">maps to  Xeml.Document.XemlDocument.Id</param>
        /// <param name="dataProvider">data repository containing xeml dataset</param>
        public XemlDataSet(System.Guid XemlId, IDataProvider dataProvider)
            : this(dataProvider)
        {
            Fill(XemlId);
        }

        /// <summary>
        /// xeml dataset factory - loads xeml from persistence
        /// </summary>
        public XemlDataSet(System.Data.SqlClient.SqlDataReader reader)
            : this()
        {
            // This overload sets no data provider, so _dataProvider stays null for this instance.
            Fill((System.Data.Common.DbDataReader)reader);
        }

        /// <summary>
        /// construct a Xeml dataset
        /// </summary>
        /// <param name="dataProvider">connection to underlying xeml repository (could be MS-Sql MySql etc</param>
        public XemlDataSet(IDataProvider dataProvider)
            : this()
        {
            _dataProvider = dataProvider;
        }

        /// <summary>
        /// starts loading xeml dataset in memory/persistence
        /// </summary>
        void BeginLoadData()
        {
            foreach (DataTable t in Tables)
            {
                t.BeginLoadData();
            }
        }

        /// <summary>
        /// stops loading xeml dataset in memory/persistence
        /// </summary>
        void EndLoadData()
        {
            foreach (DataTable t in Tables)
            {
                t.EndLoadData();
            }
        }
        /// <summary> create dataset and save xeml to database </summary>
        public static bool Save(
            XemlDocument xemlDocument,
            IDataProvider dataProvider,
            Func<string, Guid, bool> feedback)
        {
            // The dataset is fully built from the document before any connection is opened, so a
            // failure while building touches no database.
            using (var xemlDataSet = XemlDataSet.GetInstance(xemlDocument, dataProvider))
            {
                using (IDbConnection conn = dataProvider.BuildConnection())
                {
                    try
                    {
                        conn.Open();
                        // Every write of the publish runs in this one transaction. Commit also
                        // runs when BulkCopy returns false after the user declines. By then only
                        // the experimenter row may have been written.
                        using (IDbTransaction trans = conn.BeginTransaction())
                        {
                            try
                            {
                                bool result = xemlDataSet.BulkCopy(
                                    xemlDocument.Id,
                                    conn,
                                    trans,
                                    feedback);

                                trans.Commit();

                                return result;
                            }
                            catch (DbException exc)
                            {
                                RollbackTransaction(trans, exc);
                                throw new Exception(
                                    string.Format(
                                        System.Globalization.CultureInfo.InvariantCulture,
                                        "caught database Exception while publishing to {0} (transaction rolled back, no changes were made)",
                                        conn.Database),
                                    exc);
                            }
                            catch (Exception exc)
                            {
                                RollbackTransaction(trans, exc);
                                throw new Exception(
                                    string.Format(
                                        System.Globalization.CultureInfo.InvariantCulture,
                                        "caught general Exception while publishing to {0} (transaction rolled back, no changes were made)",
                                        conn.Database),
                                    exc);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                    finally
                    {
                        conn.Close();
                    }

                }
            }
        }

        /// <summary>
        /// rollback database operation carried on in context of <paramref name="trans"/> in case of exception <paramref name="ex"/>
        /// </summary>
        /// <param name="trans">transaction to be rolled back</param>
        /// <param name="ex">exception causing rollback</param>
        private static void RollbackTransaction(IDbTransaction trans, Exception ex)
        {
            try
            {
                trans.Rollback();
            }
            catch (Exception exc)
            {
                // If the rollback itself fails, the rollback exception is reported only by its
                // type name. The exception that caused the rollback is kept as inner.
                throw new Exception(string.Format("Rollback Exception Type: {0}", exc.GetType()), ex);
            }
        }

        /// <summary>
        /// inserts dataset to database specified with connection to by passing a transaction. this method is typically used to generate a small, yet manageable number of datasets
        /// </summary>
        /// <param name="xemlId">Xemldocument.Id</param>
        /// <param name="connection">database connection to be used</param>
        /// <param name="transaction">transaction to wich to rolled back on failure</param>
        /// <param name="feedback">callback on user interaction when executing insert statements</param>
        /// <returns>true iff success</returns>
        /// <remarks>be aware of validating experimenter and ungrouping before inserting because this may take some extra time</remarks>
        public bool BulkCopy(Guid xemlId, IDbConnection connection, IDbTransaction transaction, Func<string, Guid, bool> feedback)
        {
            // Single throws unless the Document table holds exactly one row.
            DocumentRow dataSetRow = Document.Single();
            // The experimenter is inserted only when no row with this email exists yet, so one
            // experimenter can be shared by several documents.
            if (!
                Experimenter.Exists(this, dataSetRow.ExperimenterEmail, connection, transaction))
            {
                Experimenter.BulkCopy(
                    this,
                    connection,
                    transaction,
                    false);
            }

            // check if document with same id can be found in persistence, if found that one will be purged (not to be confused with DocumentDataTable.ChangeRow() -> user has the choice to purge or abandon database changes see below)
            short? relatedId = Document.GetInternalId(xemlId, connection, transaction);

            // compare if exists
            if (relatedId.HasValue)
            {
                // The callback receives the document name and XemlId. Returning true purges the
                // stored details and overwrites the stored document. Returning false ends the
                // publish with false and writes no document data.
                if (feedback(Document.Single().Name, Document.Single().XemlId))
                {
                    // Experimenter, Document, OntologyHandler, Sample, Event and Value are not in
                    // this list. The Document row itself is kept and updated, so its internal id
                    // stays the same.
                    var tables = new List<DataTable>
                                     {
                                         Annotation,
                                         ExperimentKeywords,
                                         SampleMapping,
                                         Material,
                                         DevelopmentalStage,
                                         ReplicaGroupMapping,
                                         ReplicaGroup,
                                         Partition,
                                         Observation,
                                         ObservationPoint,
                                         Individual,
                                         IndividualsPool,
                                         Story,
                                         Term,
                                         DataProvider,
                                         Ontology

                                     };
                    DocumentDataTable.PurgeDetails(tables, connection, transaction, relatedId.Value);

                    DocumentRow row = Document.Single(x => x.XemlId == xemlId);
                    // Reusing the stored internal id keeps the existing Document row as the parent
                    // of everything written below.
                    row.Id = relatedId.Value;
                    Document.Update(row, connection, transaction, relatedId.Value);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                relatedId = Document.Insert(
                    Document.Single(x => x.XemlId == xemlId),
                    connection,
                    transaction);
                // From here on the row carries the internal id assigned by the database.
                Document.Single(x => x.XemlId == xemlId).Id = relatedId.Value;
            }

            // experimenter already published

            Story.BulkCopy(
                this,
                connection,
                transaction,
                true);
            ExperimentKeywords.BulkCopy(
                this,
                connection,
                transaction);
            // Handlers loaded from the data provider already exist in the database, so only rows
            // added for this document are inserted.
            OntologyHandler.InsertNewRowsToDb(connection, transaction);

            Ontology.BulkCopy(
                this,
                connection,
                transaction);
            IndividualsPool.BulkCopy(
                this,
                connection,
                transaction);
            Individual.BulkCopy(
                this,
                connection,
                transaction);
            ObservationPoint.BulkCopy(
                this,
                connection,
                transaction);

            Observation.BulkCopy(
                this,
                connection,
                transaction);
            Sample.BulkCopy(
                this,
                connection,
                transaction);
            Partition.BulkCopy(
                this,
                connection,
                transaction);

            Event.BulkCopy(
                this,
                connection,
                transaction);
            Annotation.BulkCopy(
                this,
                connection,
                transaction);
            Term.BulkCopy(
                this,
                connection,
                transaction);
            Value.BulkCopy(
                this,
                connection,
                transaction);
            DataProvider.BulkCopy(
                this,
                connection,
                transaction);
            Material.BulkCopy(
                this,
                connection,
                transaction);
            DevelopmentalStage.BulkCopy(
                this,
                connection,
                transaction);
            SampleMapping.BulkCopy(
                this,
                connection,
                transaction);
            ReplicaGroup.BulkCopy(
                this,
                connection,
                transaction);
            ReplicaGroupMapping.BulkCopy(
                this,
                connection,
                transaction);



            return true;
        }

        /// <summary>
        /// fill dataset with xeml (to be implemented by KI specific provider)
        /// </summary>
        /// <param name="XemlId">load xeml dataset with given Id from data repository</param>
        /// <remarks>override this method with something like 'Fill(GetFillCommand(XemlId), XemlId)' -> has to provide teh XemlId as command parameter </remarks>
        public virtual void Fill(System.Guid XemlId)
        {
            // Both GetInstance overloads create a derived type, and the derived types are expected
            // to override this.
            throw new NotImplementedException("you are not supposed to instantiate this class");
        }

        /// <summary>
        /// fill dataset with xeml from data repository
        /// </summary>
        /// <param name="reader">reader bound to command with sql-statement retriving xeml from data source</param>
        protected void Fill(System.Data.Common.DbDataReader reader)
        {
            // DataTable.Load consumes one result set and moves the reader to the next. The order
            // of these calls must match the order of the result sets returned by the fill command.
            Experimenter.Load(reader);
            Document.Load(reader);
            Story.Load(reader);
            ExperimentKeywords.Load(reader);
            OntologyHandler.Load(reader);
            Ontology.Load(reader);
            IndividualsPool.Load(reader);
            Individual.Load(reader);
            ObservationPoint.Load(reader);
            Observation.Load(reader);
            Sample.Load(reader);
            Partition.Load(reader);
            Event.Load(reader);
            Annotation.Load(reader);
            Term.Load(reader);
            Value.Load(reader);
            DataProvider.Load(reader);
            Material.Load(reader);
            DevelopmentalStage.Load(reader);
            SampleMapping.Load(reader);
            ReplicaGroup.Load(reader);
            ReplicaGroupMapping.Load(reader);

            EndLoadData();
        }

        /// <summary>
        /// loads raw xeml, used heavily by unit-test (refactored generic to prevent dependencies between them). Could be reused by other applications
        /// </summary>
        /// <param name="xemlId">Xeml.Document.XemlDocument.Id</param>
        /// <param name="connectionString">connection to underlying Sql database</param>
        /// <returns>string containig xeml xml stream</returns>
        public static string LoadXeml(Guid xemlId, string connectionString)
        {
            using (var cmd = new System.Data.SqlClient.SqlCommand())
            {
                using (cmd.Connection = new System.Data.SqlClient.SqlConnection(connectionString))
                {
                    // This uses MS SQL bracket syntax and a SqlConnection, whatever the configured
                    // provider. If no row matches, ExecuteScalar returns null and null is
                    // returned. A NULL column value makes the string cast throw
                    // InvalidCastException.
                    cmd.CommandText = "SELECT XEML FROM xeml.[Document] WHERE XemlId = @xemlId";
                    cmd.CommandType = CommandType.Text;
                    cmd.Parameters.AddWithValue("@xemlId", xemlId);

                    try
                    {
                        cmd.Connection.Open();

                        return (string)cmd.ExecuteScalar();
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                    finally
                    {
                        cmd.Connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// called by publishing methods to check wheter xeml with given XemlId and hash already exists in database
        /// </summary>
        /// <param name="XemlId">xeml <see >Xeml.Document.XemlDocument.Id</see></param>
        /// <param name="dataProvider">database connection</param>
        /// <returns>-1 if not found, Document.Id otherwise</returns>
        public static short GetInternalId(Guid XemlId, IDataProvider dataProvider)
        {
            using (IDbConnection conn = dataProvider.BuildConnection())
            {

                using (IDbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = String.Format("SELECT id FROM {0}.Document WHERE XemlId = @XemlId;",
                        xemlSchemaName);

                    IDataParameter p = cmd.CreateParameter();
                    p.ParameterName = "@XemlId";
                    p.Value = XemlId;
                    cmd.Parameters.Add(p);

                    try
                    {
                        cmd.Connection.Open();
                        object id = cmd.ExecuteScalar();
                        // Returns -1 when no row matches or the id is NULL. The unboxing cast
                        // needs the column to come back as a 16-bit integer, otherwise it throws
                        // InvalidCastException.
                        if (id == null || id == DBNull.Value)
                        {
                            return -1;
                        }
                        return (short)id;
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                    finally
                    {
                        cmd.Connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// purge tables by deleting all records in context of a xemlDocument
        /// </summary>
        /// <param name="table">table to be purged</param>
        /// <param name="connection">database connection</param>
        /// <param name="trans">transaction in context of which to purge records</param>
        /// <param name="DocumentId">DataTable  contains both Document.Xeml_Id and  Document.Internal_Id, so pass Document.Xeml_Id here</param>
        public static void PurgeTable(System.Data.DataTable table, IDbConnection connection, IDbTransaction trans, short DocumentId)
        {
            PurgeTable(table.TableName, connection, trans, DocumentId);
        }

        /// <summary>
        /// purge tables by deleting all records in context of a xemlDocument
        /// </summary>
        /// <param name="tableName">table name to be purged</param>
        /// <param name="connection">database connection</param>
        /// <param name="trans">transaction in context of which to purge records</param>
        /// <param name="DocumentId">Document.Xeml_Id</param>
        public static void PurgeTable(string tableName, IDbConnection connection, IDbTransaction trans, short DocumentId)
        {
            using (IDbCommand cmd = connection.CreateCommand())
            {
                cmd.Transaction = trans;
                // The table name is placed into the SQL text, while the document id is bound as a
                // parameter. Every table purged this way needs an FK_Document column in the xeml
                // schema.
                cmd.CommandText =
                    String.Concat("DELETE FROM ",
                                  xemlSchemaName,
                                  ".",
                                  tableName,
                                  " WHERE FK_Document = @FK_Document;");
                cmd.CommandType = CommandType.Text;

                IDataParameter p = cmd.CreateParameter();
                p.ParameterName = "@FK_Document";
                p.Value = DocumentId;
                cmd.Parameters.Add(p);

                try
                {
                    cmd.ExecuteNonQuery();
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// enumerates all descriptions
        /// </summary>
        /// <returns></returns>
        IEnumerable<Description> EnumerateDescriptions()
        {
            foreach (object o in Enum.GetValues(typeof(Description)))
            {
                yield return (Description)o;
            }
        }

        /// <summary>
        /// returns permutation of experiment with different target times specified by sample table
        /// </summary>
        /// <returns></returns>
        internal IEnumerable<double> GetTargetTimes()
        {
            List<double> TargetTimes = new List<double>();

            // Samples without a target time are skipped. Duplicate times are kept, and the order
            // of the result depends on thread scheduling.
            Parallel.ForEach(
                Sample,
                sr => { if (sr.IsTargetTimeNull()) { return; } else { lock (TargetTimes) { TargetTimes.Add(sr.TargetTime); } } });

            return TargetTimes;
        }

        /// <summary>
        /// By default the schema is written together with the data when the set is serialized.
        /// </summary>
        private System.Data.SchemaSerializationMode _schemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;

        /// <summary>
        /// construct an empty Xeml dataset
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public XemlDataSet()
        {
            // Tables and relations are created between BeginInit and EndInit. The handler is
            // attached afterwards, so it only sees later changes to the Tables and Relations
            // collections.
            BeginInit();
            InitClass();
            CollectionChangeEventHandler schemaChangedHandler = new CollectionChangeEventHandler(SchemaChanged);
            base.Tables.CollectionChanged += schemaChangedHandler;
            base.Relations.CollectionChanged += schemaChangedHandler;
            EndInit();
        }
    }
}
