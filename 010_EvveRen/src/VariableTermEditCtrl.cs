/*
 * Shows a variable term's values per context as a row of context editors under a header that names
 * the term. The editors are pooled: the constructor creates three, and NavigateTo grows the pool
 * to the ontology term's context count but never shrinks it, hiding and disabling the surplus
 * instead. Each navigation rebinds every used editor to its context, color and the term's value
 * for that context, or clears the term when the navigated term is not a VariableTerm.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EvveRen.ParameterEditCtrls;
using Xeml.Document;

namespace EvveRen
{
    public partial class VariableTermEditCtrl : UserControl
    {
        List<VariableTermContextEditCtrl> contextCtrlPool = new List<VariableTermContextEditCtrl>();

        public VariableTermEditCtrl()
        {
            InitializeComponent();
            // Drops the designer's children so the panel holds only pooled editors.
            kryptonPanelContextCtrls.Controls.Clear();
            IncCtrlPool(3);
        }

        private void IncCtrlPool(int poolSize)
        {
            // Only grows: with a pool of 3 and poolSize 5, it creates CEC_3 and CEC_4; a smaller
            // size changes nothing.
            if (contextCtrlPool.Count < poolSize)
            {
                kryptonPanelContextCtrls.SuspendLayout();

                for (int i = contextCtrlPool.Count; i < poolSize; i++)
                {
                    VariableTermContextEditCtrl vfectrl = new VariableTermContextEditCtrl();
                    vfectrl.Name = "CEC_" + i;
                    
                    kryptonPanelContextCtrls.Controls.Add(vfectrl);
                    
                    vfectrl.MinimumSize = new Size(250, 0);
                    vfectrl.MaximumSize = new Size(250, 0);
                    vfectrl.Margin = new Padding(0, 0, 0, 20);
                    // Editors sit left to right at y=5, each starting 2 pixels past the previous
                    // one's right edge, the first at x=2.
                    if (contextCtrlPool.Count > 0)
                        vfectrl.Location = new Point(contextCtrlPool[contextCtrlPool.Count - 1].Right+2, 5);
                    else
                        vfectrl.Location = new Point(2, 5);
                    // A null spec placeholder until NavigateTo supplies the real one.
                    vfectrl.SetupSpec(null, null, null, System.Drawing.Color.White);

                    contextCtrlPool.Add(vfectrl);
                }

                kryptonPanelContextCtrls.ResumeLayout();
            }
        }

        public void NavigateTo(Term p, Xeml.Document.Contracts.IVariableOntologyTerm supvis)
        {
            VariableTerm vt = p as VariableTerm;

            IncCtrlPool(supvis.ContextCount);

            for (int i=0; i<contextCtrlPool.Count; i++)
            {
                // With 5 pooled editors and 2 contexts, editors 0 and 1 are shown and enabled, 2
                // to 4 hidden and disabled.
                contextCtrlPool[i].Visible = (i < supvis.ContextCount);
                contextCtrlPool[i].Enabled = (i < supvis.ContextCount);
            }

            // update all controls
            string[] contexts = supvis.Contexts;
            for (int i = 0; i < contexts.Length; i++)
            {
                string context = contexts[i];
                // Each context gets its color from ContextColorMgr, so the same context keeps one
                // color.
                contextCtrlPool[i].SetupSpec(supvis, context, supvis.Prototype.NameSpaceAlias, ContextColorMgr.Instance.Map(context));
                if (vt != null)
                {
                    contextCtrlPool[i].Term = vt;
                    contextCtrlPool[i].SetupValue(vt.Values.Find(context), false);
                }
                else
                {
                    contextCtrlPool[i].Term = null; // must be set after SetupSpec
                }
            }
            
            kryptonHeaderValueTimeNav.Values.Heading = supvis.Prototype.Name;
            // The description reads as alias and term id joined by a colon.
            kryptonHeaderValueTimeNav.Values.Description = supvis.Prototype.NameSpaceAlias + ":" + supvis.TermId;
        }

    }
}
