/*
 * Converts the document model to XEML text and back. RefreshXeml builds one XElement tree from the
 * header, the resources, the story tree and the data mappings, and caches its text in _xeml;
 * WriteStory recurses through splits. Save writes that text to disk. Load and LoadXeml parse text,
 * and Read rebuilds the model in the same order; ReadStory recurses through nested StorySplit
 * elements. Need requires an attribute and Known requires a resolved reference. FileName is shared
 * state and must be set before reading or writing, because ontology locations are resolved against
 * its folder and written relative to it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Caldaza.Common.Collections;
using Xeml.SQLDataProviders;

namespace Xeml.Document
{
    /// <summary>
    /// The XML text of a document: one element per model object, its properties as attributes,
    /// all in the namespace XemlNameSpace.
    /// </summary>
    public partial class XemlDocument
    {
        /// <summary>
        /// Every element name on both sides is built from this namespace, so written names and
        /// looked-up names match.
        /// </summary>
        private static readonly XNamespace ns = XemlNameSpace;
        /// <summary>
        /// Set by RefreshXeml and LoadXeml. Model edits do not change it, so it can lag behind the
        /// model until RefreshXeml runs again.
        /// </summary>
        private string _xeml;

        /// <summary>
        /// The XML text of the document as RefreshXeml wrote it last, or as it was loaded from.
        /// </summary>
        public string Xeml
        {
            get { return _xeml; }
        }

        /// <summary>
        /// The file the document was loaded from or saved to; null for a new document. Relative
        /// ontology locations are taken from and written for the folder of this file.
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// Writes the document's XML text (Xeml) from the model.
        /// </summary>
        public void RefreshXeml()
        {
            // XAttribute rejects a null value with ArgumentNullException, hence Name ?? "". The
            // DateTime and TimeSpan values are formatted the XmlConvert way; for example, an
            // ObservationTime of 1 day 2 hours is written as "P1DT2H", and Read's casts parse that
            // form back.
            XElement root = new XElement(ns + "Document",
                new XAttribute("Version", Version),
                new XAttribute("Id", Id),
                new XAttribute("Name", Name ?? ""),
                new XAttribute("StartDate", StartDate),
                new XAttribute("ObservationTime", ObservationTime));

            XElement header = new XElement(ns + "ExperimentHeader");
            // SetAttributeValue with null writes no attribute, and Read's string casts give null
            // for a missing attribute, so null header fields round-trip as null.
            header.SetAttributeValue("Description", ExperimentHeader.Description);
            Experimenter ex = ExperimentHeader.Experimenter;
            XElement experimenter = new XElement(ns + "Experimenter");
            experimenter.SetAttributeValue("FirstName", ex.FirstName);
            experimenter.SetAttributeValue("LastName", ex.LastName);
            experimenter.SetAttributeValue("Email", ex.Email);
            experimenter.SetAttributeValue("Organisation", ex.Organisation);
            header.Add(experimenter);
            // Each keyword becomes element content, kept in list order.
            foreach (string keyword in ExperimentHeader.Keywords)
                header.Add(new XElement(ns + "Keyword", keyword));
            root.Add(header);

            XElement resources = new XElement(ns + "DocumentResources");
            DocumentResources dr = DocumentResources;
            // The five handler groups are flattened into one run of OntologyHandlerResource
            // elements. No attribute records which group a handler came from.
            foreach (OntologyHandlerResource ohr in dr.EnvironmentOntologyHandler.Concat(dr.GermPlasmOntologyHandler)
                .Concat(dr.OrganismStructureOntologyHandler).Concat(dr.DevelopmentalOntologyHandler).Concat(dr.PositioningOntologyHandler))
            {
                // Uri goes through the XAttribute constructor, so it must not be null. The
                // optional fields use SetAttributeValue and are simply left out when null.
                XElement e = new XElement(ns + "OntologyHandlerResource", new XAttribute("Uri", ohr.Uri));
                e.SetAttributeValue("NameSpaceAlias", ohr.NameSpaceAlias);
                // The location is written relative to the document's folder when FileName is
                // known; see RelativeLocation.
                e.SetAttributeValue("Location", RelativeLocation(ohr.Location));
                resources.Add(e);
            }
            foreach (DataProviderResource dpr in dr.DataProvider)
            {
                // Only FriendlyName and Uri are written. On reading, the FriendlyName decides
                // whether a saved configuration or the Uri loads the provider.
                XElement e = new XElement(ns + "DataProviderResource", new XAttribute("FriendlyName", dpr.FriendlyName));
                e.SetAttributeValue("Uri", dpr.Uri);
                resources.Add(e);
            }
            root.Add(resources);

            XElement board = new XElement(ns + "StoryBoard");
            // Only the top-level stories are taken here. WriteStory nests each split inside its
            // parent element, so the XML nesting mirrors the tree.
            foreach (TreeNode<StoryBase> node in StoryBoard.VirtualRoot.SubNodes(false))
                board.Add(WriteStory(node));
            root.Add(board);

            // Each provider key gets one DataMappings element. A null foreign key value is written
            // as "" and therefore reads back as "", not as null.
            foreach (KeyValuePair<string, DataMappings> dm in ProviderDataMappings)
            {
                XElement mappings = new XElement(ns + "DataMappings", new XAttribute("Provider", dm.Key));
                foreach (SidMapping sm in dm.Value)
                {
                    XElement e = Annotated(new XElement(ns + "SidMapping", new XAttribute("SampleId", sm.SampleId)), sm);
                    foreach (ForeignKeyValue fkv in sm.ForeignKeyMap)
                        e.Add(new XElement(ns + "ForeignKeyValue", new XAttribute("Key", fkv.Key), new XAttribute("Value", fkv.Value ?? "")));
                    mappings.Add(e);
                }
                root.Add(mappings);
            }

            // XElement.ToString omits the declaration, so the declaration text is prepended by
            // hand. The result starts with <?xml version="1.0" encoding="utf-8"?> followed by the
            // indented element text.
            _xeml = new XDeclaration("1.0", "utf-8", null).ToString() + Environment.NewLine + root.ToString();
        }

        /// <summary>
        /// Writes the document's XML text to the file, which becomes the document's FileName;
        /// a file that cannot be written leaves the FileName it had.
        /// </summary>
        public void Save(string fileName)
        {
            string previous = FileName;
            // GetFullPath runs before anything else changes, so an invalid path throws while the
            // document is still untouched.
            FileName = Path.GetFullPath(fileName);
            // This must run after FileName is updated, because RelativeLocation computes ontology
            // locations from the new file's folder.
            RefreshXeml();
            try
            {
                File.WriteAllText(FileName, _xeml);
            }
            catch
            {
                FileName = previous;
                // Regenerating restores Xeml to locations relative to the previous folder. The
                // bare throw keeps the original exception and stack.
                RefreshXeml();
                throw;
            }
        }

        /// <summary>
        /// Reads a document from its file.
        /// </summary>
        /// <exception cref="XmlException">The file holds no document.</exception>
        public static XemlDocument Load(string fileName)
        {
            // The full path is passed so relative ontology locations resolve against an absolute
            // folder. A missing or unreadable file throws from ReadAllText before LoadXeml runs,
            // so that exception is never wrapped.
            return LoadXeml(File.ReadAllText(fileName), Path.GetFullPath(fileName));
        }

        /// <summary>
        /// Builds a document from its XML text. The file name (may be null) becomes the new
        /// document's FileName; relative ontology locations are taken from its folder.
        /// </summary>
        /// <exception cref="XmlException">The text is no document; the message tells why.</exception>
        public static XemlDocument LoadXeml(string xeml, string fileName)
        {
            XemlDocument doc = new XemlDocument();
            // FileName must be set before Read, because AbsoluteLocation uses it while resources
            // are read.
            doc.FileName = fileName;
            try
            {
                // Malformed XML throws XmlException from Parse, which passes through unwrapped, as
                // do the XmlExceptions thrown by Need and Known. On any failure the half-built doc
                // is dropped and never returned.
                doc.Read(XDocument.Parse(xeml).Root);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException)
            {
                // Bad values (FormatException, OverflowException) and refused objects, e.g. a
                // repeated ontology alias (ArgumentException).
                throw new XmlException("Not a XEML document: " + e.Message, e);
            }
            // Xeml keeps the loaded text exactly as given, not a regenerated form, until the next
            // RefreshXeml.
            doc._xeml = xeml;
            return doc;
        }

        #region Writing
        /// <summary>
        /// Children are written in this order: annotations, pools, variables, observation points,
        /// samples, events, then splits. Each split element is nested inside its parent, e.g. a
        /// split at 10 days becomes &lt;StorySplit TimePoint="P10D"&gt; inside its &lt;Story&gt;.
        /// </summary>
        private XElement WriteStory(TreeNode<StoryBase> node)
        {
            StoryBase story = node.Content;
            // Any StoryBase that is not a StorySplit is written under the name Story.
            XElement e = new XElement(ns + (story is StorySplit ? "StorySplit" : "Story"));
            e.SetAttributeValue("Label", story.Label);
            if (story is StorySplit)
                e.SetAttributeValue("TimePoint", ((StorySplit)story).TimePoint);
            // Annotated adds the annotation elements to e in place, so its return value is not
            // needed here.
            Annotated(e, story);

            // Only a Story carries pools. Splits refer to the pools of their root story.
            Story s = story as Story;
            if (s != null)
            {
                foreach (IndividualsPool pool in s.Pools)
                {
                    XElement pe = Annotated(new XElement(ns + "IndividualsPool"), pool);
                    pe.SetAttributeValue("NameSpaceAlias", pool.NameSpaceAlias);
                    pe.SetAttributeValue("GermPlasm", pool.GermPlasm);
                    foreach (Individual ind in pool.Individuals)
                        pe.Add(Annotated(new XElement(ns + "Individual", new XAttribute("Id", ind.Id)), ind));
                    e.Add(pe);
                }
            }
            // The foreach casts each variable to DynamicTerm, so any variable of another type
            // throws InvalidCastException here.
            foreach (DynamicTerm term in story.Variables)
            {
                XElement te = WriteTerm("Variable", term);
                foreach (DynamicValueBase v in term.Values)
                    te.Add(WriteValue(v));
                e.Add(te);
            }
            foreach (ObservationPoint op in story.ObservationPoints)
            {
                // Id and TimePoint are always written. On reading, Id is optional and defaults to
                // 0, while TimePoint is required.
                XElement ope = Annotated(new XElement(ns + "ObservationPoint", new XAttribute("Id", op.Id), new XAttribute("TimePoint", op.TimePoint)), op);
                foreach (Observation o in op.Observations)
                {
                    XElement oe = Annotated(new XElement(ns + "Observation", new XAttribute("Id", o.Id), new XAttribute("Duration", o.Duration)), o);
                    if (o.IndividualsPool != null)
                        oe.SetAttributeValue("IndividualsPool", o.IndividualsPool.FqName);
                    if (o.Individual != null)
                        oe.SetAttributeValue("Individual", o.Individual.Id);
                    foreach (Term t in o.DevelopmentalStages)
                        oe.Add(WriteTerm("DevelopmentalStage", t));
                    foreach (Partition p in o.Partitions)
                    {
                        XElement pe = Annotated(new XElement(ns + "Partition", new XAttribute("Id", p.Id)), p);
                        foreach (Term t in p.Material)
                            pe.Add(WriteTerm("Material", t));
                        // Positions are VariableTerms, and their fixed values are written as Value
                        // elements through WriteValue.
                        foreach (VariableTerm t in p.Positions)
                        {
                            XElement te = WriteTerm("Position", t);
                            foreach (Value v in t.Values)
                                te.Add(WriteValue(v));
                            pe.Add(te);
                        }
                        oe.Add(pe);
                    }
                    ope.Add(oe);
                }
                e.Add(ope);
            }
            foreach (Sample sample in story.Samples)
            {
                XElement se = Annotated(new XElement(ns + "Sample", new XAttribute("Id", sample.Id)), sample);
                // Only partitions that belong to an observation are written, and each as a
                // reference made of ObservationId and partition Id. A partition with no Collection
                // is dropped from the text.
                foreach (Partition p in sample.Partitions.Where(x => x.Collection != null))
                    se.Add(new XElement(ns + "Partition", new XAttribute("ObservationId", p.Collection.Observation.Id), new XAttribute("Id", p.Id)));
                e.Add(se);
            }
            foreach (Event ev in story.Events)
                e.Add(Annotated(new XElement(ns + "Event", new XAttribute("TimePoint", ev.TimePoint)), ev));
            // Splits come last and recurse, so deeper splits end up nested further inside this
            // element.
            foreach (TreeNode<StoryBase> sub in node.SubNodes(false))
                e.Add(WriteStory(sub));
            return e;
        }

        private static XElement WriteTerm(string name, Term t)
        {
            // TermId is mandatory because it is passed to the XAttribute constructor. Null Name,
            // NameSpaceAlias or NameSpace attributes are omitted.
            XElement e = Annotated(new XElement(ns + name, new XAttribute("TermId", t.TermId)), t);
            e.SetAttributeValue("Name", t.Name);
            e.SetAttributeValue("NameSpaceAlias", t.NameSpaceAlias);
            e.SetAttributeValue("NameSpace", t.NameSpace);
            return e;
        }

        /// <summary>
        /// A DynamicValue, a Cycle with its values, or the Value of a position.
        /// </summary>
        private static XElement WriteValue(ValueBase v)
        {
            // Cycle is tested before the DynamicValueBase checks below, and any other ValueBase is
            // written as DynamicValue. Both Cycle and DynamicValue get a Time, and a Cycle's
            // members are written recursively as children.
            XElement e = new XElement(ns + (v is Cycle ? "Cycle" : v is Value ? "Value" : "DynamicValue"));
            e.SetAttributeValue("Context", v.Context);
            e.SetAttributeValue("Unit", v.Unit);
            e.SetAttributeValue("Label", v.Label);
            if (v is DynamicValueBase)
                e.SetAttributeValue("Time", ((DynamicValueBase)v).Time);
            if (v is DynamicValue)
                e.SetAttributeValue("Val", ((DynamicValue)v).Val);
            if (v is Value)
                e.SetAttributeValue("Val", ((Value)v).Val);
            if (v is Cycle)
            {
                foreach (DynamicValueBase cv in ((Cycle)v).Values)
                    e.Add(WriteValue(cv));
            }
            return e;
        }

        private static XElement Annotated(XElement e, XemlAnnotatableObject o)
        {
            // The tag becomes an attribute and the text becomes element content. A null annotation
            // text gives an empty element, which reads back as "".
            foreach (TaggedAnnotation ta in o.Annotations)
                e.Add(new XElement(ns + "Annotation", new XAttribute("Tag", ta.Tag), ta.Annotation));
            return e;
        }

        /// <summary>
        /// A file location as seen from the document's folder; other locations unchanged.
        /// </summary>
        private string RelativeLocation(string location)
        {
            // The location is returned unchanged for a new document, for an empty location, or for
            // one that is already relative.
            if (FileName == null || String.IsNullOrEmpty(location) || !Path.IsPathRooted(location))
                return location;
            // The trailing separator makes Uri treat the folder as a directory. For example, with
            // FileName C:\exp\doc.xeml and location C:\exp\onto\a.obo the result is onto\a.obo;
            // without the separator it would be exp/onto/a.obo.
            Uri folder = new Uri(Path.GetDirectoryName(FileName) + Path.DirectorySeparatorChar);
            // Uri escapes characters such as spaces as %20, and UnescapeDataString turns them back
            // before the slashes are swapped.
            string relative = Uri.UnescapeDataString(folder.MakeRelativeUri(new Uri(location)).ToString());
            return relative.Replace('/', Path.DirectorySeparatorChar);
        }
        #endregion Writing

        #region Reading
        private void Read(XElement root)
        {
            // The check compares the full name, so a Document element in another namespace is
            // refused as well.
            if (root.Name != ns + "Document")
                throw new XmlException("Not a XEML document: the root element must be Document in the namespace " + XemlNameSpace + ".");
            // Id and StartDate are required. Their casts use XmlConvert, so bad text throws
            // FormatException, which LoadXeml wraps.
            Id = (Guid)Need(root, "Id");
            Name = (string)root.Attribute("Name") ?? "";
            StartDate = (DateTime)Need(root, "StartDate");
            // The nullable cast gives null for a missing attribute, so the ?? default applies. A
            // present but malformed value still throws.
            ObservationTime = (TimeSpan?)root.Attribute("ObservationTime") ?? TimeSpan.Zero;

            XElement header = root.Element(ns + "ExperimentHeader");
            if (header != null)
            {
                ExperimentHeader.Description = (string)header.Attribute("Description");
                XElement ex = header.Element(ns + "Experimenter");
                if (ex != null)
                {
                    ExperimentHeader.Experimenter.FirstName = (string)ex.Attribute("FirstName");
                    ExperimentHeader.Experimenter.LastName = (string)ex.Attribute("LastName");
                    ExperimentHeader.Experimenter.Email = (string)ex.Attribute("Email");
                    ExperimentHeader.Experimenter.Organisation = (string)ex.Attribute("Organisation");
                }
                // Keywords are appended in document order.
                foreach (XElement k in header.Elements(ns + "Keyword"))
                    ExperimentHeader.Keywords.Add(k.Value);
            }

            foreach (XElement e in root.Elements(ns + "DocumentResources").Elements(ns + "OntologyHandlerResource"))
                DocumentResources.Add((string)Need(e, "Uri"), (string)e.Attribute("NameSpaceAlias"), AbsoluteLocation((string)e.Attribute("Location")), false);
            foreach (XElement e in root.Elements(ns + "DocumentResources").Elements(ns + "DataProviderResource"))
            {
                DataProviderResource dpr = new DataProviderResource();
                dpr.FriendlyName = (string)Need(e, "FriendlyName");
                // The friendly name is the name of the provider's saved configuration; without
                // one the provider is loaded by its uri.
                if (Configuration.GetConfiguration(dpr.FriendlyName) != null || e.Attribute("Uri") == null)
                    dpr.LoadConfiguredComponent(dpr.FriendlyName);
                else
                    dpr.LoadComponent((string)e.Attribute("Uri"));
                // The resource is added only after its component has been loaded; an exception
                // from either load method is not in LoadXeml's filter unless it is an
                // ArgumentException, FormatException or OverflowException.
                DocumentResources.DataProvider.Add(dpr);
            }

            foreach (XElement e in root.Elements(ns + "StoryBoard").Elements(ns + "Story"))
                ReadStory(e, StoryBoard.VirtualRoot, null);

            foreach (XElement e in root.Elements(ns + "DataMappings"))
            {
                DataMappings mappings = new DataMappings();
                foreach (XElement me in e.Elements(ns + "SidMapping"))
                {
                    // SampleId must be an int. A missing foreign key Value reads as null.
                    SidMapping sm = ReadAnnotations(me, new SidMapping((int)Need(me, "SampleId")));
                    foreach (XElement ke in me.Elements(ns + "ForeignKeyValue"))
                        sm.ForeignKeyMap.Add((string)Need(ke, "Key"), (string)ke.Attribute("Value"));
                    mappings.Add(sm);
                }
                ProviderDataMappings.Add((string)Need(e, "Provider"), mappings);
            }
        }

        /// <summary>
        /// Reads a story or split with its splits below the parent node; the pools of the root
        /// story serve the observations of its splits.
        /// </summary>
        private void ReadStory(XElement e, TreeNode<StoryBase> parent, Story root)
        {
            StoryBase story;
            // A null root marks a top-level element, which becomes the Story that its whole
            // subtree shares. Every nested element becomes a StorySplit with a required TimePoint.
            if (root == null)
                story = root = new Story();
            else
                story = new StorySplit() { TimePoint = (TimeSpan)Need(e, "TimePoint") };
            story.Label = (string)e.Attribute("Label");
            ReadAnnotations(e, story);
            // The story is added to the board before its contents are read, so the board's
            // NodeAdded handler sets its StoryBoard first. The returned node is the parent for
            // this story's splits.
            TreeNode<StoryBase> node = StoryBoard.Add(parent, story);

            // Pools are read only for the root story, so splits resolve their pool references
            // against the root's pools.
            if (story == root)
            {
                foreach (XElement pe in e.Elements(ns + "IndividualsPool"))
                {
                    IndividualsPool pool = ReadAnnotations(pe, new IndividualsPool());
                    pool.NameSpaceAlias = (string)pe.Attribute("NameSpaceAlias");
                    pool.GermPlasm = (string)pe.Attribute("GermPlasm");
                    foreach (XElement ie in pe.Elements(ns + "Individual"))
                        pool.Individuals.Add(ReadAnnotations(ie, new Individual() { Id = (int)Need(ie, "Id") }));
                    root.Pools.Add(pool);
                }
            }
            foreach (XElement te in e.Elements(ns + "Variable"))
            {
                DynamicTerm term = ReadTerm(te, new DynamicTerm((string)Need(te, "TermId")));
                foreach (XElement ve in te.Elements())
                {
                    // Only DynamicValue and Cycle children become values; Annotation children were
                    // already read by ReadTerm.
                    if (ve.Name == ns + "DynamicValue" || ve.Name == ns + "Cycle")
                        term.Values.Add(ReadDynamicValue(ve));
                }
                story.Variables.Add(term);
            }
            foreach (XElement ope in e.Elements(ns + "ObservationPoint"))
            {
                ObservationPoint op = ReadAnnotations(ope, new ObservationPoint());
                // Id is optional and defaults to 0, while TimePoint is required.
                op.Id = (int?)ope.Attribute("Id") ?? 0;
                op.TimePoint = (TimeSpan)Need(ope, "TimePoint");
                foreach (XElement oe in ope.Elements(ns + "Observation"))
                {
                    Observation o = ReadAnnotations(oe, new Observation());
                    o.Id = (int)Need(oe, "Id");
                    o.Duration = (TimeSpan?)oe.Attribute("Duration") ?? TimeSpan.Zero;
                    if (oe.Attribute("IndividualsPool") != null)
                        o.IndividualsPool = Known(root.Pools.Find((string)oe.Attribute("IndividualsPool")), oe, "IndividualsPool");
                    if (oe.Attribute("Individual") != null)
                        o.Individual = Known(Known(o.IndividualsPool, oe, "IndividualsPool").Individuals.Find((int)oe.Attribute("Individual")), oe, "Individual");
                    foreach (XElement te in oe.Elements(ns + "DevelopmentalStage"))
                        o.DevelopmentalStages.Add(ReadTerm(te, new Term((string)Need(te, "TermId"))));
                    foreach (XElement pe in oe.Elements(ns + "Partition"))
                    {
                        Partition p = ReadAnnotations(pe, new Partition() { Id = (int)Need(pe, "Id") });
                        foreach (XElement te in pe.Elements(ns + "Material"))
                            p.Material.Add(ReadTerm(te, new Term((string)Need(te, "TermId"))));
                        foreach (XElement te in pe.Elements(ns + "Position"))
                        {
                            VariableTerm vt = ReadTerm(te, new VariableTerm((string)Need(te, "TermId")));
                            // Any missing Context, Unit, Label or Val attribute becomes null.
                            foreach (XElement ve in te.Elements(ns + "Value"))
                                vt.Values.Add(new Value((string)ve.Attribute("Context")) { Unit = (string)ve.Attribute("Unit"), Label = (string)ve.Attribute("Label"), Val = (string)ve.Attribute("Val") });
                            p.Positions.Add(vt);
                        }
                        o.Partitions.Add(p);
                    }
                    op.Observations.Add(o);
                }
                story.ObservationPoints.Add(op);
            }
            // Samples are read after the observation points, because their partition references
            // resolve against those observations.
            foreach (XElement se in e.Elements(ns + "Sample"))
            {
                Sample sample = ReadAnnotations(se, new Sample() { Id = (int)Need(se, "Id") });
                foreach (XElement pe in se.Elements(ns + "Partition"))
                {
                    int oid = (int)Need(pe, "ObservationId");
                    // Only observations of this same story are searched, and the first one with a
                    // matching Id is taken.
                    Observation o = Known(story.ObservationPoints.SelectMany(x => x.Observations).FirstOrDefault(x => x.Id == oid), pe, "ObservationId");
                    // The sample receives the observation's own Partition object, so the same
                    // partition appears in both places.
                    sample.Partitions.Add(Known(o.Partitions.Find((int)Need(pe, "Id")), pe, "Id"));
                }
                story.Samples.Add(sample);
            }
            foreach (XElement ee in e.Elements(ns + "Event"))
                story.Events.Add(ReadAnnotations(ee, new Event() { TimePoint = (TimeSpan)Need(ee, "TimePoint") }));
            foreach (XElement se in e.Elements(ns + "StorySplit"))
                ReadStory(se, node, root);
        }

        /// <summary>
        /// The generic type returns the caller's exact subtype, so a DynamicTerm or VariableTerm
        /// needs no cast.
        /// </summary>
        private static T ReadTerm<T>(XElement e, T t) where T : Term
        {
            t.Name = (string)e.Attribute("Name");
            t.NameSpaceAlias = (string)e.Attribute("NameSpaceAlias");
            t.NameSpace = (string)e.Attribute("NameSpace");
            return ReadAnnotations(e, t);
        }

        private static DynamicValueBase ReadDynamicValue(XElement e)
        {
            DynamicValueBase v;
            // A Cycle reads only its DynamicValue children as members, recursively. Like a plain
            // value, it still requires its own Time.
            if (e.Name == ns + "Cycle")
            {
                Cycle c = new Cycle();
                foreach (XElement ve in e.Elements(ns + "DynamicValue"))
                    c.Values.Add(ReadDynamicValue(ve));
                v = c;
            }
            else
                v = new DynamicValue() { Val = (string)e.Attribute("Val") };
            v.Context = (string)e.Attribute("Context");
            v.Unit = (string)e.Attribute("Unit");
            v.Label = (string)e.Attribute("Label");
            v.Time = (TimeSpan)Need(e, "Time");
            return v;
        }

        private static T ReadAnnotations<T>(XElement e, T o) where T : XemlAnnotatableObject
        {
            // Tag is required and the element content is the annotation text. With no Annotation
            // children the object is returned unchanged.
            foreach (XElement ae in e.Elements(ns + "Annotation"))
                o.Annotations.Add(new TaggedAnnotation((string)Need(ae, "Tag"), ae.Value));
            return o;
        }

        private static XAttribute Need(XElement e, string name)
        {
            XAttribute a = e.Attribute(name);
            // For example, a Sample element without Id gives "Not a XEML document: the element
            // Sample lacks the attribute Id."
            if (a == null)
                throw new XmlException(String.Format("Not a XEML document: the element {0} lacks the attribute {1}.", e.Name.LocalName, name));
            return a;
        }

        /// <summary>
        /// The object an attribute refers to; an attribute that refers to nothing is refused.
        /// </summary>
        private static T Known<T>(T item, XElement e, string name) where T : class
        {
            // In the format, {1} is the attribute and {0} the element. For example, an unmatched
            // pool reference gives "the attribute IndividualsPool of the element Observation
            // refers to nothing."
            if (item == null)
                throw new XmlException(String.Format("Not a XEML document: the attribute {1} of the element {0} refers to nothing.", e.Name.LocalName, name));
            return item;
        }

        /// <summary>
        /// A relative file location taken from the document's folder; other locations unchanged.
        /// </summary>
        private string AbsoluteLocation(string location)
        {
            // The location is returned unchanged when there is no FileName, when it is empty, when
            // it is rooted, or when it is an absolute uri.
            if (FileName == null || String.IsNullOrEmpty(location) || Path.IsPathRooted(location) || Uri.IsWellFormedUriString(location, UriKind.Absolute))
                return location;
            // GetFullPath also normalises dot segments. For example, with FileName
            // C:\exp\doc.xeml, onto\a.obo becomes C:\exp\onto\a.obo and ..\b.obo becomes C:\b.obo,
            // which reverses RelativeLocation.
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(FileName), location));
        }
        #endregion Reading
    }
}
