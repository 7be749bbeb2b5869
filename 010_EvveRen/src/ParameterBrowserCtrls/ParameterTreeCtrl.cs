/*
 * Shows the terms of the document's environment ontology handlers as a tree of folders built from
 * each term's dot-separated path, and marks the terms that the current story uses as variables.
 * Setup loads the ontologies and builds the tree; SetupStory then binds a story and attaches each
 * of its variables to the node whose Name is "alias:termId", so Setup has to come first. The
 * importance combo box detaches nodes below the chosen level into outSortedNodes and reattaches
 * them when the level drops. The context menu and double click add a default term to the story or
 * remove it, and the story's collection events keep each node's Variable in step.
 */
namespace EvveRen.ParameterBrowserCtrls
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using ComponentFactory.Krypton.Toolkit;
    using Caldaza.Common.Collections;
    using Xeml.Document;
    using Xeml.Document.Contracts;
    using Xeml.Document.CoreObjects;
    using System.ComponentModel;
    using System.Linq;

    public partial class ParameterTreeCtrl : UserControl
    {
        public delegate void MessageEmittedEventHandler(object sender, MessageEventArgs e);

        public event MessageEmittedEventHandler MessageEmitted;
        /// <summary>
        /// Raises MessageEmitted with an Information entry type; with no subscriber the message is
        /// dropped.
        /// </summary>
        public void StatusUpdate(string message)
        {
            if (MessageEmitted != null) MessageEmitted(this, new MessageEventArgs(message, EventLogEntryType.Information));
        }

        /// <summary>
        /// The combo index: 0 All, 1 Important, 2 MostImportant, or -1 with nothing selected. The
        /// filterLevel arguments of Setup and SetupStory are indexes of this kind, since they are
        /// assigned to SelectedIndex.
        /// </summary>
        public int FilterLevel { get => comboBoxImportanceFilter.SelectedIndex; }

        /// <summary>
        /// Ranges from 1 to 3 and is set from the combo text; terms whose RecommendationLevel is
        /// below it are detached from the tree.
        /// </summary>
        private int importanceLevel = 1;
        private DocumentResources _resources;
        private bool _allowNavigation = false;

        private StoryBase story = null;
        /// <summary>
        /// Nodes taken out by the filter, keyed by their Name ("alias:termId" for terms, the dotted
        /// path for folders), so that FilterInNode can put the same node objects back.
        /// </summary>
        private Dictionary<string, ParamTreeNode> outSortedNodes = new Dictionary<string, ParamTreeNode>();

        public bool AllowNavigation { get => _allowNavigation; set => _allowNavigation = value; }
        public StoryBase Story { get => story; }
        /// <summary>
        /// The cast holds because every node this control adds is a ParamTreeNode.
        /// </summary>
        public ParamTreeNode SelectedNode { get => (ParamTreeNode)treeView.SelectedNode; }



        public ParameterTreeCtrl()
        {
            InitializeComponent();

            // The handler is attached before SelectedIndex is set to 0, so it runs once here;
            // _resources is still null at this point, so nothing is filtered.
            comboBoxImportanceFilter.SelectedIndexChanged += new EventHandler(comboBoxImportanceFilter_SelectedIndexChanged);
            comboBoxImportanceFilter.SelectedIndex = 0;

            contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(contextMenuStrip1_Opening);
            expandAllToolStripMenuItem.Click += new EventHandler(OnExpandAllSubNodes);
            expandToolStripMenuItem.Click += new EventHandler(OnExpandNode);
            collapseAllToolStripMenuItem.Click += new EventHandler(OnCollapseAll);
            collapseToolStripMenuItem.Click += new EventHandler(OnCollapse);
            populateToolStripMenuItem.Click += new EventHandler(OnPopulateParameter);
            dropToolStripMenuItem.Click += new EventHandler(OnRemoveParameter);
            // Tracks selection changes; only term nodes update SelectedVariableNode.
            treeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
            // Mono opens the context menu before NodeMouseClick, so a right click selects its node
            // already on mouse down.
            treeView.MouseDown += (s, e) =>
            {
                TreeNode node = treeView.GetNodeAt(e.Location);
                if (e.Button == MouseButtons.Right && node != null) treeView.SelectedNode = node;
            };
        }

        /// <summary>
        /// Maps the selected text to a level and then refilters and recounts every environment
        /// ontology handler. Example: "Important" sets level 2, so a term with RecommendationLevel
        /// 1 is hidden and one with 2 or 3 is kept or put back. With no resources set, nothing
        /// happens.
        /// </summary>
        private void comboBoxImportanceFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_resources != null)
            {
                switch (comboBoxImportanceFilter.Text)
                {
                    case "All":
                        importanceLevel = 1;
                        break;
                    case "Important":
                        importanceLevel = 2;
                        break;
                    case "MostImportant":
                        importanceLevel = 3;
                        break;
                    default:
                        importanceLevel = 1;
                        break;
                }
                foreach (OntologyHandlerResource ohr in _resources.EnvironmentOntologyHandler)
                {
                    FilterOut(ohr);
                    SetLabels(ohr.NameSpaceAlias);
                }
            }
        }

        private void OnPopulateParameter(object sender, EventArgs e)
        {
            PopulateVariable(SelectedNode);
        }

        private void OnRemoveParameter(object sender, EventArgs e)
        {
            RemoveVariableFromCurrentNode();
        }

        /// <summary>
        /// Removing the term from the story raises ItemRemoved, which clears the node's Variable
        /// through OnParameterRemoved, so the term is kept first. Supervision of it is then rejected.
        /// </summary>
        private void RemoveVariableFromCurrentNode()
        {
            if (SelectedNode.Variable != null)
            {
                DynamicTerm term = SelectedNode.Variable;
                story.Variables.Remove(term.TermId);
                SelectedNode.VariableSupervisor.RejectSupervision(term);
                if (ParameterDePopulated != null) ParameterDePopulated(this, new EventArgs());
            }
        }

        /// <summary>
        /// Asks the node's supervisor for a default term and adds it to the story. When SetupStory
        /// has subscribed, the Add raises ItemAdded, and AddParameter then supervises the term on
        /// this same node. The Variable assignment afterwards marks the node directly. The node
        /// needs a supervisor and a story must be set.
        /// </summary>
        private void PopulateVariable(ParamTreeNode node)
        {
            var dyn = node.VariableSupervisor;
            DynamicTerm termToBeAdded = null;
            TimeSpan splitTime = TimeSpan.Zero;
            termToBeAdded = (DynamicTerm)dyn.EmitDefaultObject(true);
            // In a story split, every default value is moved to the split's time point. Example: a
            // TimePoint of 2 h gives each value a Time of 2 h. In a plain story the values keep
            // the times that EmitDefaultObject gave them.
            if (story is StorySplit)
            {
                splitTime = (story as StorySplit).TimePoint;
                foreach (DynamicValueBase val in termToBeAdded.Values)
                {
                    val.Time = splitTime;
                }
            }
            story.Variables.Add(termToBeAdded);
            node.Variable = termToBeAdded;
            if (ParameterPopulated != null) ParameterPopulated(this, new EventArgs());
        }

        /// <summary>
        /// Without a story, the "Select a story first" hint is shown in place of both actions, and
        /// Info only on a term node. On a term node,
        /// Initialise is bold and enabled only when the term is unused, and Remove is enabled only
        /// when it is used. On folders, both actions, Info and the separators are hidden.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            if (story == null)
            {
                selectAStoryFirstToolStripMenuItem.Visible = true;
                dropToolStripMenuItem.Visible = false;
                populateToolStripMenuItem.Visible = false;
                bool onTerm = SelectedNode != null && SelectedNode.VariableSupervisor != null;
                infoToolStripMenuItem.Visible = onTerm;
                toolStripSeparator2.Visible = onTerm;
            }
            else
            {
                if (treeView.SelectedNode != null)
                {
                    selectAStoryFirstToolStripMenuItem.Visible = false;

                    // Both actions are made visible in either branch; the supervisor check below
                    // hides them again on folder nodes.
                    if ((SelectedNode.Variable) != null)
                    {
                        dropToolStripMenuItem.Visible = true;
                        populateToolStripMenuItem.Visible = true;
                        toolStripSeparator1.Visible = true;

                        // A new Font is built from the current one on each opening, so the bold
                        // style always follows whether the term is used.
                        populateToolStripMenuItem.Font = new Font(populateToolStripMenuItem.Font, FontStyle.Regular);
                        dropToolStripMenuItem.Enabled = true;
                        populateToolStripMenuItem.Enabled = false;
                    }
                    else
                    {
                        dropToolStripMenuItem.Visible = true;
                        populateToolStripMenuItem.Visible = true;
                        toolStripSeparator1.Visible = true;
                        populateToolStripMenuItem.Font = new Font(populateToolStripMenuItem.Font, FontStyle.Bold);
                        dropToolStripMenuItem.Enabled = false;
                        populateToolStripMenuItem.Enabled = true;
                    }
                    if (SelectedNode.VariableSupervisor == null)
                    {
                        dropToolStripMenuItem.Visible = false;
                        populateToolStripMenuItem.Visible = false;
                        toolStripSeparator1.Visible = false;

                        infoToolStripMenuItem.Visible = false;
                        toolStripSeparator2.Visible = false;
                    }
                    else
                    {
                        toolStripSeparator2.Visible = true;
                        infoToolStripMenuItem.Visible = true;
                    }
                }
            }
        }

        private void OnCollapse(object sender, EventArgs e)
        {
            // Collapse(true) collapses only this node and leaves the expanded state of its
            // children as it was.
            if (SelectedNode != null) SelectedNode.Collapse(true);
        }

        private void OnCollapseAll(object sender, EventArgs e)
        {
            // Collapse(false) also collapses every descendant.
            if (SelectedNode != null) SelectedNode.Collapse(false);
        }

        private void OnExpandNode(object sender, EventArgs e)
        {
            if (SelectedNode != null) SelectedNode.Expand();
        }

        private void OnExpandAllSubNodes(object sender, EventArgs e)
        {
            if (SelectedNode != null) SelectedNode.ExpandAll();
        }

        /// <summary>
        /// Keeps the last selected term node; selecting a folder leaves it unchanged.
        /// </summary>
        private ParamTreeNode selectedVariableNode = null;
        public ParamTreeNode SelectedVariableNode
        {
            get => selectedVariableNode;
            private set => selectedVariableNode = value;
        }

        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Only a term node, which has a supervisor, becomes SelectedVariableNode and raises
            // SelectedParamTreeNodeChanged.
            if ((e.Node as ParamTreeNode).VariableSupervisor != null)
            {   
                SelectedVariableNode = e.Node as ParamTreeNode;
                if (SelectedParamTreeNodeChanged != null) SelectedParamTreeNodeChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Rebuilds the tree for a new set of resources. The tree and the detached nodes are
        /// cleared, and the three handler-list subscriptions move from the old resources to the new
        /// ones. A null argument leaves the tree empty. No story variables are marked here, so
        /// SetupStory has to run afterwards to mark them on the new nodes.
        /// </summary>
        public void Setup(DocumentResources res, int filterLevel)
        {
            outSortedNodes.Clear();
            treeView.Nodes.Clear();
            if (_resources != null)
            {
                _resources.HandlerResourceAdded -= envOntologyHandlers_ItemAdded;
                _resources.HandlerResourceRemoved -= envOntologyHandlers_ItemRemoved;
                _resources.HandlerResourcesCleared -= envOntologyHandlers_Cleared;
            }
            _resources = res;
            GC.Collect();
            GC.Collect();
            if (_resources != null)
            {
                _resources.HandlerResourceAdded += envOntologyHandlers_ItemAdded;
                _resources.HandlerResourceRemoved += envOntologyHandlers_ItemRemoved;
                _resources.HandlerResourcesCleared += envOntologyHandlers_Cleared;
                SetupParams(filterLevel);
            }
        }

        /// <summary>
        /// Loads every ontology in parallel and blocks until all are done. The tree is then built
        /// on the calling thread, and only from handlers that reached the Loaded state.
        /// </summary>
        private void SetupParams(int filterLevel)
        {
            this.treeView.SuspendLayout();
            Parallel.ForEach(_resources.EnvironmentOntologyHandler, ohr =>
            {
                ohr.LoadOntology();
            });
            // Top-level nodes are added, and so listed, in descending order of namespace alias.
            foreach (OntologyHandlerResource ohr in _resources.EnvironmentOntologyHandler.Where(x=>x.ComponentState==ComponentLoadState.Loaded).OrderByDescending(x=>x.NameSpaceAlias))
            {
                PopulateOntology(ohr, filterLevel);
            }
            // Expands only the namespace roots; deeper folders stay collapsed.
            foreach (TreeNode tn in treeView.Nodes) { tn.Expand(); }
            this.treeView.ResumeLayout();
        }

        /// <summary>
        /// Binds a story to the tree. The combo index is set first, which can refilter the tree.
        /// The old story's three collection events are then dropped, every node in the tree loses
        /// its Variable, and each variable of the new story is attached to its node. Passing null
        /// just unbinds the story and clears the marks.
        /// </summary>
        public void SetupStory(StoryBase st, int filterLevel)
        {
            comboBoxImportanceFilter.SelectedIndex = filterLevel;
            if (story != null)
            {
                story.Variables.ItemAdded -= OnParameterAdded;
                story.Variables.ItemRemoved -= OnParameterRemoved;
                story.Variables.Cleared -= OnParameterCleared;
            }
            story = st;

            treeView.SuspendLayout();
            // Clears the marks recursively from each root; only nodes in the tree are reached, so
            // detached nodes are not cleared.
            foreach (ParamTreeNode tn in treeView.Nodes) { ClearAllParameter(tn); }
            if (st != null)
            {
                story.Variables.ItemAdded += OnParameterAdded;
                story.Variables.ItemRemoved += OnParameterRemoved;
                story.Variables.Cleared += OnParameterCleared;
                foreach (DynamicTerm t in st.Variables)
                {
                    AddParameter(t);
                }
            }
            treeView.ResumeLayout();
        }

        private void OnParameterCleared(object sender, EventArgs e)
        {
            foreach (ParamTreeNode tn in treeView.Nodes) { ClearAllParameter(tn); }
        }

        private void OnParameterRemoved(object sender, ItemEventArgs<Term> e)
        {
            RemoveVariable(e.Item);
        }

        /// <summary>
        /// Looks up the node by "alias:termId", the same key PopulateOntology gives term nodes. A
        /// term that no loaded ontology lists, or whose node the filter has detached, is not found
        /// and is skipped.
        /// </summary>
        private void AddParameter(Term p)
        {
            ParamTreeNode pn = FindNode(treeView.Nodes, p.NameSpaceAlias + ":" + p.TermId);
            if (pn != null)
            {
                // The term is cast to DynamicTerm, so a story variable is expected to be one.
                pn.Variable = (DynamicTerm)p;
                pn.VariableSupervisor.Supervise(p);
                pn.VariableSupervisor.PushSupervisedProperties();
            }
        }

        private void RemoveVariable(Term variable)
        {
            ParamTreeNode pn = FindNode(treeView.Nodes, variable.NameSpaceAlias + ":" + variable.TermId);
            if (pn != null)
            {
                pn.Variable = null;
            }
        }

        private void OnParameterAdded(object sender, ItemEventArgs<Term> e)
        {
            AddParameter(e.Item);
        }

        /// <summary>
        /// Depth first: the node is cleared before its children, and folders are cleared as well,
        /// which has no further effect on them.
        /// </summary>
        private void ClearAllParameter(ParamTreeNode ptn)
        {
            ptn.Variable = null;
            foreach (ParamTreeNode pnt in ptn.Nodes)
            {
                ClearAllParameter(pnt);
            }
        }

        private ParamTreeNode FindNode(TreeNodeCollection treeNodeCollection, string key)
        {
            // Searches the whole subtree of the collection, and the first match wins.
            var nl = treeNodeCollection.Find(key, true);
            if (nl.Length > 0) return (ParamTreeNode)nl[0];
            else return null;
        }

        /// <summary>
        /// Builds the nodes of one ontology, but only when the handler offers a hierarchical view.
        /// The first pass finds or creates the folder chain for each term. The second pass adds one
        /// term node under each folder, named "alias:termId" from the prototype and holding the
        /// term as its supervisor. Counts are then refreshed and the combo index is set, which can
        /// start refiltering.
        /// </summary>
        private void PopulateOntology(OntologyHandlerResource ohr, int filterLevel)
        {
            var parentNodes = new Dictionary<IDynamicOntologyTerm, ParamTreeNode>();

            var dynamicOntologyHandler = ohr.Handler as IDynamicOntologyHandler;
            var hierarchical = ohr.Handler as IHierarchicalView;
            if (hierarchical != null)
            {
                foreach (var item in dynamicOntologyHandler.Terms)
                {
                    // GetFolderNode stops before the last path segment, so the folder it returns
                    // is the parent of the term's own entry.
                    parentNodes.Add(item, GetFolderNode(hierarchical.FindNode(item), ohr.NameSpaceAlias, ohr.Handler.NameSpace));
                }
                ParamTreeNode tn;
                foreach (KeyValuePair<IDynamicOntologyTerm, ParamTreeNode> item in parentNodes)
                {
                    tn = new ParamTreeNode();
                    tn.Name = item.Key.Prototype.NameSpaceAlias + ":" + item.Key.TermId;
                    tn.DisplayName = item.Key.Prototype.Name;
                    tn.NsAlias = item.Key.Prototype.NameSpaceAlias;
                    item.Value.Add(tn);
                    tn.VariableSupervisor = item.Key;
                }
                SetLabels(ohr.NameSpaceAlias);
                comboBoxImportanceFilter.SelectedIndex = filterLevel;
            }
        }

        /// <summary>
        /// Detaches the terms whose RecommendationLevel is below the chosen importance level and
        /// puts back those at or above it. A term without the attribute, or of a level of 0 or
        /// below, counts as level 1, so only "All" shows it. An ontology without a root node in
        /// the tree is skipped.
        /// </summary>
        private void FilterOut(OntologyHandlerResource ohr)
        {
            // The namespace root's Name is the plain alias, as GetFolderNode creates it from the
            // first list entry.
            ParamTreeNode pn = (ParamTreeNode)treeView.Nodes[ohr.NameSpaceAlias];
            var handler = ohr.Handler as IDynamicOntologyHandler;
            if (pn == null || handler == null) return;
            foreach (IDynamicOntologyTerm term in handler.Terms)
            {
                int level = 1;
                TermAttribute ta = term.Attributes.Find("RecommendationLevel");
                // TryParse yields 0 on unparsable text, and Math.Max below then raises it to 1.
                // Example: "3" with level 2 is kept, while "abc" becomes 1 and is detached.
                if (ta != null) int.TryParse(ta.Value, out level);
                string name = term.Prototype.NameSpaceAlias + ":" + term.TermId;
                if (Math.Max(level, 1) < importanceLevel)
                {
                    // Only this ontology's root is searched, so a term already detached is not
                    // found and nothing more happens.
                    ParamTreeNode tn = FindNode(pn.Nodes, name);
                    if (tn != null) FilterOutNode(tn, pn);
                }
                else
                {
                    FilterInNode(name, pn);
                }
            }
        }

        /// <summary>
        /// Puts a detached node back under its parent, which is identified by ParentKey. If that
        /// parent is the root or is still in the tree, the node is attached directly. Otherwise the
        /// parent is a folder that was itself detached, so the parent is first restored by
        /// recursion under its own key. A name that is not in outSortedNodes, such as a term that
        /// was never hidden, is left alone.
        /// </summary>
        private void FilterInNode(string specName, ParamTreeNode root)
        {
            if (outSortedNodes.ContainsKey(specName))
            {
                ParamTreeNode kidn = outSortedNodes[specName];
                ParamTreeNode parn = kidn.ParentKey == root.Name ? root : FindNode(root.Nodes, kidn.ParentKey);
                if (parn != null)
                {
                    parn.Add(kidn);
                    outSortedNodes.Remove(specName);
                }
                else
                {
                    FilterInNode(kidn.ParentKey, root);
                    parn = FindNode(root.Nodes, kidn.ParentKey);
                    parn.Add(kidn);
                    outSortedNodes.Remove(specName);
                }
            }
        }

        /// <summary>
        /// Detaches the node and records it, then walks upward, detaching each folder left empty,
        /// but never the namespace root. Example: hiding the only term in "ns.A.B" also detaches
        /// "ns.A.B", and then "ns.A" if that has nothing else.
        /// </summary>
        private void FilterOutNode(ParamTreeNode tn, ParamTreeNode root)
        {
            ParamTreeNode pnt = (ParamTreeNode)tn.Parent;
            pnt.Remove(tn);
            outSortedNodes.Add(tn.Name, tn);
            if (pnt != root && (pnt.Nodes.Count==0))
            {
                FilterOutNode(pnt, root);
            }
        }

        /// <summary>
        /// Labels the "folder-nodes" with a number indicating no ol children specifications, and no of child Parameter.
        /// </summary>
        /// <param name="rootNodeId">Key of the root node</param>
        private void SetLabels(string rootNodeId)
        {
            var tn = treeView.Nodes[rootNodeId];
            if (tn != null)
            {
                int st = 0;
                SetCountToLabel(tn as ParamTreeNode, ref st);
            }
        }

        /// <summary>
        /// Term nodes return 0 and add 1 to used when they hold a variable. Folders add their
        /// children's returned totals and then one for each direct term child, store the result in
        /// AllSpecs and return it. Example: a folder with 2 terms and a subfolder holding 3 terms
        /// gets 3 + 2 = 5.
        /// </summary>
        private int SetCountToLabel(ParamTreeNode tn, ref int used)
        {
            if (tn.VariableSupervisor != null)
            {
                if (tn.Variable != null) used = used + 1;
                return 0;
            }
            else
            {
                int total = 0;
                ParamTreeNode ptn;
                foreach (var item in tn.Nodes)
                {
                    ptn = (ParamTreeNode)item;
                    total += SetCountToLabel(ptn, ref used);
                }
                foreach (var item in tn.Nodes)
                {
                    ptn = (ParamTreeNode)item;
                    if (ptn.VariableSupervisor != null) total++;
                }
                tn.AllSpecs = total;
                return total;
            }
        }

        /// <summary>
        /// Builds the list [nsAlias, path segments...] and walks all of it except the last entry,
        /// reusing or creating one folder per step. Names are cumulative dotted prefixes. Example:
        /// alias "ns" with path "Env.Light.Lux" yields "ns", "ns.Env" and "ns.Env.Light", and
        /// returns the last of these, shown as "Light". A one-segment path returns the root, and an
        /// empty path returns null.
        /// </summary>
        private ParamTreeNode GetFolderNode(TermNode ps, string nsAlias, string ns)
        {
            ParamTreeNode tn = null;
            var kidns = new List<string>();
            kidns.Add(nsAlias);
            kidns.AddRange(ps.Path.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
            for (int i = 0; i < (kidns.Count - 1); i++)
            {
                string name = string.Join(".", kidns.Take(i + 1));
                if (tn == null)
                {
                    if (treeView.Nodes.ContainsKey(name))
                    {
                        tn = (ParamTreeNode)treeView.Nodes[name];
                    }
                    else
                    {
                        tn = new ParamTreeNode();
                        tn.Name = name;
                        tn.DisplayName = kidns[i];

                        treeView.Nodes.Add(tn);
                        // A node added straight to the tree is a namespace root, so it gets image
                        // 2 and the namespace as its tooltip; other folders show image 0 when
                        // selected.
                        if (tn.Level == 0)
                        {
                            tn.ImageIndex = 2;
                            tn.SelectedImageIndex = 2;
                            tn.ToolTipText = ns;
                        }
                        else
                        {
                            //Normal
                            tn.SelectedImageIndex = 0;
                        }
                        tn.NodeFont = new Font("Segoe UI", 10F);
                    }
                }
                else
                {
                    if (tn.Nodes.ContainsKey(name))
                    {
                        tn = (ParamTreeNode)tn.Nodes[name];
                    }
                    else
                    {
                        ParamTreeNode rn = new ParamTreeNode();
                        rn.Name = name;
                        rn.DisplayName = kidns[i];
                        tn.Add(rn);
                        tn = rn;
                        if (tn.Level == 0)
                        {
                            tn.ImageIndex = 2;
                            tn.SelectedImageIndex = 2;
                            tn.ToolTipText = ns;
                        }
                        else
                        {
                            //Normal
                            tn.SelectedImageIndex = 0;
                        }
                        tn.NodeFont = new Font("Segoe UI", 10F);
                    }
                }
            }
            return tn;
        }

        private void envOntologyHandlers_Cleared(object sender, EventArgs e)
        {
            // Empties the detached store together with the tree, so no node of a vanished ontology
            // can be filtered back in.
            treeView.SuspendLayout();
            outSortedNodes.Clear();
            treeView.Nodes.Clear();
            treeView.ResumeLayout();
        }

        private void envOntologyHandlers_ItemRemoved(object sender, ItemEventArgs<OntologyHandlerResource> e)
        {
            // Only loaded dynamic ontologies get a root node, so only they are removed, by their
            // alias key.
            if (e.Item.ComponentState == ComponentLoadState.Loaded && e.Item.Handler.OntologyType == OntologyType.Dynamic)
            {
                treeView.SuspendLayout();
                //Remove Exisiting
                treeView.Nodes.RemoveByKey(e.Item.NameSpaceAlias);
                treeView.ResumeLayout();
            }
        }

        private void envOntologyHandlers_ItemAdded(object sender, ItemEventArgs<OntologyHandlerResource> e)
        {
            if (e.Item.ComponentState == ComponentLoadState.Loaded && e.Item.Handler.OntologyType == OntologyType.Dynamic)
            {
                e.Item.LoadOntology();
                treeView.SuspendLayout();
                // Filter index 2 makes PopulateOntology switch the combo box to MostImportant
                // before FilterOut runs with the current importance level.
                PopulateOntology(e.Item, 2);
                TreeNode tn = treeView.Nodes[e.Item.NameSpaceAlias];
                if (tn != null)
                {
                    tn.Expand();
                }
                FilterOut(e.Item);
                SetLabels(e.Item.NameSpaceAlias);
                treeView.ResumeLayout();
            }
        }

        public void SelectFirst()
        {
        }

        public void SelectById(string fqName)
        {
            // fqName is matched against node Names: "alias:termId" for terms or a dotted path for
            // folders. An unknown name leaves the selection unchanged.
            var nl = treeView.Nodes.Find(fqName, true);
            if (nl.Length == 0) return;
            // Clearing the selection first makes the assignment below a real change, so
            // AfterSelect follows even when the node was already selected.
            treeView.SelectedNode = null;
            treeView.SelectedNode = nl[0];
            treeView.SelectedNode.EnsureVisible();
        }

        public event EventHandler SelectedParamTreeNodeChanged;

        public event EventHandler ParameterPopulated;

        public event EventHandler ParameterDePopulated;

        #region WinForm Managed

        private void treeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Selects the right-clicked node so that the context menu acts on it.
            if (e.Button == MouseButtons.Right) treeView.SelectedNode = e.Node;
        }

        private void treeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // A double click adds a default term only on an unused term node while a story is
            // bound; on folders or used terms it does nothing.
            if ((e.Node as ParamTreeNode).VariableSupervisor != null)
            {
                if (story != null)
                {
                    if ((e.Node as ParamTreeNode).Variable == null)
                    {
                        PopulateVariable(e.Node as ParamTreeNode);
                    }
                }
            }
        }

        private void infoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Starts a fixed web address followed by the selected term's TermId through the shell,
            // which normally opens it in the default browser.
            System.Diagnostics.Process.Start("http://purl.bioontology.org/ontology/XeO/"+SelectedNode.VariableSupervisor.TermId);
        }

        #endregion WinForm Managed
    }
}
