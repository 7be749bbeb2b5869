/*
 * Shows one parameter browser entry whose icon, color and font say whether it is a root, an
 * ontology term or an assigned variable, and whose label carries a populated/total count.
 * Assigning a Variable raises ParameterPopulated or ParameterDePopulated on the node. A parent
 * linked through Add listens to those events, adjusts its own count, relabels itself and re-raises
 * the event with the original sender, so the count climbs through every ancestor linked this way.
 * The IsRoot, VariableSupervisor and Variable setters all write the icon index, so whichever ran
 * last decides the icon.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Xeml.Document;
using Xeml.Document.Contracts;

namespace EvveRen.ParameterBrowserCtrls
{
    public class ParamTreeNode : TreeNode
    {
        private DynamicTerm _term;
        private IDynamicOntologyTerm _ontologyTerm;
        private bool isRoot;
        private string displayName;
        private string nsAlias;
        private string parentKey;

        /// <summary>
        /// The parent's Add sets this to the parent's Name; nothing in this class reads it.
        /// </summary>
        public string ParentKey
        {
            get { return parentKey; }
            set { parentKey = value; }
        }

        public string NsAlias
        {
            get { return nsAlias; }
            set { nsAlias = value; }
        }

        public string DisplayName
        {
            get { return displayName; }
            // Writes Text without the count suffix; the next SetLabel call replaces it with the
            // name plus counts.
            set { displayName = value; this.Text = value; }
        }

        public bool IsRoot {
		 get { return isRoot; } 
		 // Only true changes the icon, to index 2; setting false leaves the current icon as it is.
		 set {isRoot = value;SetupIsRoot();}
		}

        private void SetupIsRoot()
        {
            if (IsRoot)
            {
                this.ImageIndex = 2;
                this.SelectedImageIndex = 2;
            }
        }

        public IDynamicOntologyTerm VariableSupervisor
        {
            get { return _ontologyTerm; }
            set 
            {
                _ontologyTerm = value;
                // The appearance is refreshed before ParamSpecPopulated fires. The event fires for
                // every non-null assignment, including one that repeats the current term.
                SetupParamSpec();
                if (_ontologyTerm != null)
                {
                    if (_paramSpecPopulated != null) { _paramSpecPopulated(this, new EventArgs()); }
                }
            }
        }
        /// <summary>
        /// populatedParams counts the populated descendants reported by children linked with Add;
        /// allSpecs is the total shown after the slash.
        /// </summary>
        int populatedParams = 0;
        int allSpecs = 0;
        public ParamTreeNode()
        {

        }

        private void SetupParamSpec()
        {
            if (_ontologyTerm != null)
            {
                this.ImageIndex = 1;
                this.SelectedImageIndex = 1;
                // RecommendationLevel grows the font by log base 1.2 of its value: level 1 gives
                // 8.25pt, level 6 gives about 18.1pt. A level of 0 or below counts as level 1, since
                // its log would be infinite or NaN, which the Font constructor does not accept.
                if (_ontologyTerm.Attributes.Exists(x => x.Name == "RecommendationLevel"))
                {
                    int recVal;
                    TermAttribute ta = _ontologyTerm.Attributes.Find("RecommendationLevel");
                    if (int.TryParse(ta.Value, out recVal))
                    {
                        this.NodeFont = new Font("Segoe UI", 8.25f + (float)Math.Log(Math.Max(recVal, 1), 1.2));
                    }
                }
                this.ForeColor = Color.Silver;
                this.ToolTipText = _ontologyTerm.Definition;
            }
            else
            {
                // Without an ontology term the node returns to the plain look: icon 0, black 10pt
                // text and no tooltip.
                this.ImageIndex = 0;
                this.SelectedImageIndex = 0;
                this.NodeFont = new Font("Segoe UI", 10);
                this.ForeColor = Color.Black;
                this.ToolTipText = "";
            }
        }



        public DynamicTerm Variable
        {
            get { return _term; }
            set
            {
                // Assigning the same term again raises no event. A switch from one non-null term
                // to another raises ParameterPopulated again.
                if (_term != value)
                {
                    _term = value;
                    // SetupVariable runs before the event, so listeners already see the new icon
                    // and color.
                    SetupVariable();
                    if (_term != null)
                    {
                        if (_parameterPopulated != null) { _parameterPopulated(this, new EventArgs()); }
                    }
                    else
                    {                        
                        if (_parameterDePopulated != null) { _parameterDePopulated(this, new EventArgs()); }
                    }
                }
            }
        }


        private void SetupVariable()
        {
            if (_term != null)
            {
                this.ForeColor = Color.RoyalBlue;
                this.SelectedImageIndex = 3;
                this.ImageIndex = 3;
            }
            else
            {
                // Clearing the term falls back to the spec look: silver text and icon 1.
                this.ForeColor = Color.Silver;
                this.SelectedImageIndex = 1;
                this.ImageIndex = 1;
            }
        }

        /// <summary>
        /// Both fonts derive from the current NodeFont, so the font size set from the
        /// recommendation level is kept and only the weight changes. The fonts of the previous
        /// call are released once the node no longer shows them.
        /// </summary>
        private void SetLabel()
        {
            Font oldBold = _boldFont, oldRegular = _regularFont;
            _boldFont = new Font(this.NodeFont, FontStyle.Bold);
            _regularFont = new Font(this.NodeFont, FontStyle.Regular);
            if (populatedParams > 0) this.NodeFont = _boldFont; else this.NodeFont = _regularFont;
            if (oldBold != null) { oldBold.Dispose(); oldRegular.Dispose(); }
            // With displayName "Depth", 2 populated children and 5 specs, the label reads
            // Depth(2/5).
            this.Text = displayName + "(" + this.populatedParams.ToString() + "/" + this.allSpecs.ToString() + ")";
        }

        public void Add(ParamTreeNode ptn)
        {
            this.Nodes.Add(ptn);
            // ParentKey takes the parent's Name as it stands at this call; renaming the parent
            // later does not update it.
            ptn.ParentKey = this.Name;
            // Each ancestor subscribes to its direct child, so a change deep in the tree passes
            // through every level in turn.
            ptn.ParameterPopulated += new EventHandler(ptn_ParameterPopulated);
            ptn.ParameterDePopulated += new EventHandler(ptn_ParameterDePopulated);
        }

        void ptn_ParameterDePopulated(object sender, EventArgs e)
        {
            populatedParams--;
            SetLabel();
            if (_parameterDePopulated != null)
            {
                // Forwards the original sender rather than this node, so listeners higher up learn
                // which node changed.
                _parameterDePopulated(sender, e);
            }
        }

        void ptn_ParameterPopulated(object sender, EventArgs e)
        {
            populatedParams++;
            SetLabel();
            if (_parameterPopulated != null)
            {
                _parameterPopulated(sender, e);
            }
        }

        public int AllSpecs {
            get { return allSpecs; }
            set
            {
                // The label is rebuilt only on a real change, which avoids creating new fonts for
                // nothing.
                if (value != allSpecs)
                {
                    allSpecs = value;
                    SetLabel();
                }
            }
        }
        void ptn_Specpopulated(object sender, EventArgs e)
        {
            // Adds one to the total, relabels and forwards the spec event with the original
            // sender.
            allSpecs++;
            SetLabel();
            if (_paramSpecPopulated != null)
            {
                _paramSpecPopulated(sender, e);
            }
        }
        
        Font _boldFont;
        Font _regularFont;
        private EventHandler _paramSpecPopulated;
        public event EventHandler ParamSpecPopulated { add { _paramSpecPopulated += value; } remove { _paramSpecPopulated -= value; } }
        private EventHandler _parameterPopulated;
		internal event EventHandler ParameterPopulated  { add { _parameterPopulated += value; } remove { _parameterPopulated -= value; } }
        private EventHandler _parameterDePopulated;
		internal event EventHandler ParameterDePopulated  { add { _parameterDePopulated += value; } remove { _parameterDePopulated -= value; } }
	    internal void Remove(ParamTreeNode tn)
        {
            this.Nodes.Remove(tn);
            // Delegates compare equal by target and method, so a new delegate instance detaches
            // the handler that Add attached.
            tn.ParameterPopulated -= new EventHandler(ptn_ParameterPopulated);
            tn.ParameterDePopulated -= new EventHandler(ptn_ParameterDePopulated);
        }
    }
}
