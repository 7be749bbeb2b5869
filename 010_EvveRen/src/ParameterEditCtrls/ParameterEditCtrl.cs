/*
 * Shows and edits one dynamic term of a story, with one ContextEditCtrl per context of its
 * supervising ontology term, laid out side by side under a time-point stack. NavigateTo with a
 * story and term id hooks the story's variable collection and looks up the term. The two-argument
 * NavigateTo then fills the context controls and the time stack. Time-stack events fan out to the
 * context controls, and the controls' populate and depopulate events add the term to, or remove it
 * from, the story's variables. The story's ItemAdded, ItemRemoved and Cleared events feed back
 * into NavigateTo, so the view follows the term as it enters or leaves the collection.
 */
using System;
using System.Collections.Generic;
using Caldaza.Common.Collections;
using Xeml.Document;
using Xeml.Document.Contracts;

namespace EvveRen.ParameterEditCtrls
{
    public partial class ParameterEditCtrl : System.Windows.Forms.UserControl
    {
        #region Init

        public ParameterEditCtrl()
        {
            this.InitializeComponent();
            // Removes whatever the designer placed in the context panel so that only pooled
            // controls live there; three are created up front.
            this.kryptonPanelContextCtrls.Controls.Clear();
            this.IncCtrlPool(3);
            this.timePointStackCtrl1.PointSelected += 
    new EventHandler<Caldaza.Common.PropertyHasChangedEventArgs<TimeSpan>>(OnTimePointStackCtrl_PointSelected);
            this.timePointStackCtrl1.PointChanged += 
    new EventHandler<Caldaza.Common.PropertyHasChangedEventArgs<TimeSpan>>(OnTimePointStackCtrl_PointChanged);
            this.timePointStackCtrl1.PointDropped += 
    new EventHandler<Caldaza.Common.PropertyHasChangedEventArgs<TimeSpan>>(OnTimePointStackCtrl_PointDropped);
        }

        /// <summary>
        /// Only grows the pool and never removes from it; NavigateTo hides the surplus instead.
        /// Each new control is fixed at 250 pixels wide and placed 2 pixels right of the previous
        /// one, so the first three sit at x = 2, 254 and 506.
        /// </summary>
        private void IncCtrlPool(int poolSize)
        {
            if (this.contextCtrlPool.Count < poolSize)
            {
                this.kryptonPanelContextCtrls.SuspendLayout();
                for (int cNr = this.contextCtrlPool.Count; cNr < poolSize; cNr++)
                {
                    ContextEditCtrl cec = new ContextEditCtrl();
                    cec.Name = "CEC_" + cNr;
                    this.kryptonPanelContextCtrls.Controls.Add(cec);
                    cec.MinimumSize = new System.Drawing.Size(250, 0);
                    cec.MaximumSize = new System.Drawing.Size(250, 0);
                    cec.Margin = new System.Windows.Forms.Padding(0, 0, 0, 20);
                    if (this.contextCtrlPool.Count > 0) cec.Location = new System.Drawing.Point(this.contextCtrlPool[this.contextCtrlPool.Count - 1].Right + 2, 5);
                    else cec.Location = new System.Drawing.Point(2, 5);
                    // Starts blank, with no spec, context or alias, until NavigateTo assigns it a
                    // context.
                    cec.SetupSpec(null, null, null, System.Drawing.Color.White);
                    cec.ParameterPopulated += new EventHandler(this.OnContextEdtCtrlParameterPopulated);
                    cec.ParameterDePopulated += new EventHandler(this.OnContextEdtCtrlParameterDePopulated);
                    this.contextCtrlPool.Add(cec);
                }
                this.kryptonPanelContextCtrls.ResumeLayout();
            }
        }

        private StoryBase _story = null;
        private List<ContextEditCtrl> contextCtrlPool = new List<ContextEditCtrl>();
        /// <summary>
        /// Kept so the collection handlers can tell whether an added or removed term is the one
        /// shown, and which supervisor to redraw with.
        /// </summary>
        private string _currentParameterId = null;
        private IDynamicOntologyTerm _currentSupervisor = null;
        public void Setup(TimeSpan observationTime)
        {
            // Sets the upper bound of the time stack; NavigateTo sets the lower bound from the
            // story.
            this.timePointStackCtrl1.MaxTime = observationTime;
        }
        public void NavigateTo(StoryBase sb, IDynamicOntologyTerm supvis, string termId)
        {
            this._currentParameterId = termId;
            this._currentSupervisor = supvis;
            // Handlers move only when the story changes, so calling again with the same story does
            // not subscribe twice.
            if (this._story != sb)
            {
                if (this._story != null)
                {
                    this._story.Variables.ItemAdded -= Parameters_ItemAdded;
                    this._story.Variables.ItemRemoved -= Parameters_ItemRemoved;
                    this._story.Variables.Cleared -= Parameters_Cleared;
                }
                this._story = sb;
                this._story.Variables.ItemAdded += Parameters_ItemAdded;
                this._story.Variables.ItemRemoved += Parameters_ItemRemoved;
                this._story.Variables.Cleared += Parameters_Cleared;
                // A whole story starts at zero and a split starts at its split time; any other
                // StoryBase kind keeps the previous MinTime.
                if (sb is Story) this.timePointStackCtrl1.MinTime = TimeSpan.Zero;
                else if (sb is StorySplit) this.timePointStackCtrl1.MinTime = (sb as StorySplit).TimePoint;
            }
            // If Find returns null, the overload below shows the context controls with no
            // parameter.
            this.NavigateTo(sb.Variables.Find(termId), supvis);
        }
        void Parameters_Cleared(object sender, EventArgs e)
        {
            this.NavigateTo(null, this._currentSupervisor);
        }
        void Parameters_ItemRemoved(object sender, ItemEventArgs<Term> e)
        {
            if (e.Item.TermId == this._currentParameterId) this.NavigateTo(null, this._currentSupervisor);
        }
        void Parameters_ItemAdded(object sender, ItemEventArgs<Term> e)
        {
            // When the viewed term id is added, for example through a context control populating
            // it, the view rebinds to the new Term instance.
            if (e.Item.TermId == this._currentParameterId) this.NavigateTo(e.Item, this._currentSupervisor);
        }
        public void NavigateTo(Term p, IDynamicOntologyTerm supvis)
        {
            DynamicTerm pt = p as DynamicTerm;

            // The pool grows to ContextCount, and Contexts is indexed into the pool below, so
            // Contexts must not have more entries than ContextCount.
            this.IncCtrlPool(supvis.ContextCount);
            for (int cNr = 0; cNr < this.contextCtrlPool.Count; cNr++)
            {
                this.contextCtrlPool[cNr].Visible = cNr < supvis.ContextCount;
                this.contextCtrlPool[cNr].Enabled = this.contextCtrlPool[cNr].Visible;
            }
            // Setup grid according to active contexts
            string[] contexts = supvis.Contexts;
            for (int cNr = 0; cNr < contexts.Length; cNr++)
            {
                // Each context gets its color from the shared ContextColorMgr instance, keyed by
                // the context name.
                this.contextCtrlPool[cNr].SetupSpec(supvis, contexts[cNr], supvis.Prototype.NameSpaceAlias, ContextColorMgr.Instance.Map(contexts[cNr]));
                if (p != null)
                {
                    this.contextCtrlPool[cNr].Parameter = pt;
                    // Every context starts at the term's first value time, or at zero when the
                    // term has no values or there is no term.
                    if (pt.Values.Count > 0) this.contextCtrlPool[cNr].NavigateTo(pt.Values[0].Time);
                    else this.contextCtrlPool[cNr].NavigateTo(TimeSpan.Zero);
                }
                else
                {
                    this.contextCtrlPool[cNr].Parameter = null;
                    this.contextCtrlPool[cNr].NavigateTo(TimeSpan.Zero);
                }
            }
            this.kryptonHeaderValueTimeNav.Values.Description = supvis.TermId + ":" + supvis.Prototype.Name;
            // pt may be null here; the stack is always populated against the currently hooked
            // story.
            this.timePointStackCtrl1.Populate(this._story, pt);
        }

        void OnTimePointStackCtrl_PointDropped(object sender, Caldaza.Common.PropertyHasChangedEventArgs<TimeSpan> e)
        {
            // Drop reaches every pooled control, hidden ones included, whereas selection below
            // reaches only the visible ones.
            foreach (ContextEditCtrl item in this.contextCtrlPool)
            {
                item.DropValue();
            }
        }
        void OnTimePointStackCtrl_PointChanged(object sender, Caldaza.Common.PropertyHasChangedEventArgs<TimeSpan> e)
        {
            foreach (ContextEditCtrl item in this.contextCtrlPool)
            {
                // Moving a time point retargets every pooled control to the new time.
                item.TargetTime = e.NewValue;
            }
        }
        void OnTimePointStackCtrl_PointSelected(object sender, Caldaza.Common.PropertyHasChangedEventArgs<TimeSpan> e)
        {
            foreach (ContextEditCtrl item in this.contextCtrlPool)
            {
                if (item.Visible) item.NavigateTo(e.NewValue);
            }
        }

        private void OnContextEdtCtrlParameterDePopulated(object sender, EventArgs e)
        {
            // The sender is the control whose parameter became empty, and its term is removed from
            // the story's variables.
            ContextEditCtrl cec = sender as ContextEditCtrl;
            DynamicTerm dt = cec.Parameter;
            this._story.Variables.Remove(dt);
        }

        private void OnContextEdtCtrlParameterPopulated(object sender, EventArgs e)
        {
            ContextEditCtrl cec = sender as ContextEditCtrl;
            // The populated term joins the story's variables, which is what lets ItemAdded rebind
            // this view to it.
            this._story.Variables.Add(cec.Parameter);
        }

        #endregion
    }
}
