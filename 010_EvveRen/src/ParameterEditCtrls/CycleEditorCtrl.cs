/*
 * Keeps one CycleEntryEditCtrl per value of a Cycle in step with the cycle's value collection, and
 * shows the cycle length in the footer label. SetupCycle unhooks any earlier cycle, disposes the
 * old editors and builds one editor per current value. After that, values added to the collection,
 * whether by the add button or by other code, arrive through ItemAdded and get an editor, while an
 * editor's DropMe request removes both its value and itself. ParameterSpec and Context should be
 * set before SetupCycle or the add button, since every new editor and default value is built from
 * them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Xeml.Document;

namespace EvveRen.ParameterEditCtrls
{
    public partial class CycleEditorCtrl : UserControl
    {
        Xeml.Document.Contracts.IDynamicOntologyTerm _paramSpec;
        public Xeml.Document.Contracts.IDynamicOntologyTerm ParameterSpec { get { return _paramSpec; } set { _paramSpec = value; } }
        
        string _context;
        public string Context { get { return _context; } set { _context = value; } }
        
        /// <summary>
        /// Keyed by the value itself, so DropEntry finds an editor through its Value; adding the
        /// same value twice makes Dictionary.Add throw.
        /// </summary>
        Dictionary<DynamicValue, CycleEntryEditCtrl> ctrls = new Dictionary<DynamicValue, CycleEntryEditCtrl>();

        Xeml.Document.Cycle cycle;

        public CycleEditorCtrl()
        {
            InitializeComponent();
        }

        public void SetupCycle(Cycle c)
        {
            if (cycle != null)
            {
                // Detach from the previous cycle first, so its later changes no longer create
                // editors here.
                cycle.Values.ItemAdded -= Values_ItemAdded;
                cycle.Values.CollectionChanged -= Values_CollectionChanged;
            }
            foreach (CycleEntryEditCtrl ctrl in ctrls.Values)
            {
                ctrl.DropMe -= DropEntry;
                Controls.Remove(ctrl);
                ctrl.Dispose();
            }
            ctrls.Clear();
            cycle = c;
            
            SuspendLayout();
            foreach (DynamicValue v in c.Values)
            {
                // batchMode true leaves layout to the single Suspend/Resume pair around this loop
                // instead of one pair per entry.
                AddCycleEntryEditor(v, true);
            }
            ResumeLayout(true);
            // Subscribed only after the loop, so the existing values are not given a second
            // editor.
            cycle.Values.ItemAdded += Values_ItemAdded;
            cycle.Values.CollectionChanged += Values_CollectionChanged;
            kryptonLabelLength.Values.ExtraText = c.Length.ToString();
        }

        void Values_CollectionChanged(object sender, EventArgs e)
        {
            kryptonLabelLength.Values.ExtraText = cycle.Length.ToString();
        }

        void Values_ItemAdded(object sender, Caldaza.Common.Collections.ItemEventArgs<DynamicValueBase> e)
        {
            AddCycleEntryEditor(e.Item as DynamicValue, false);
        }

        private void AddCycleEntryEditor(DynamicValue v, bool batchMode)
        {
            if (!batchMode) SuspendLayout();
            
            CycleEntryEditCtrl vctrl = new CycleEntryEditCtrl();
            vctrl.SetupSpec(_paramSpec, _context);
            vctrl.Value = v;
            vctrl.Dock = DockStyle.Bottom;
            ctrls.Add(v, vctrl);
            Controls.Add(vctrl);
            vctrl.DropMe += DropEntry;
            // A lone entry cannot be dropped, so the UI never empties the cycle; once two or more
            // exist, every entry may be dropped.
            if (ctrls.Count == 1)
            {
                foreach (CycleEntryEditCtrl ctrl in ctrls.Values)
                    ctrl.EnableDrop = false;
            }
            else if (ctrls.Count > 1)
            {
                foreach (CycleEntryEditCtrl ctrl in ctrls.Values)
                    ctrl.EnableDrop = true;
            }
            if (!batchMode)
            {
                ResumeLayout(true);
            }
        }

        void DropEntry(object sender, EventArgs e)
        {
            SuspendLayout();
            CycleEntryEditCtrl vctrl = sender as CycleEntryEditCtrl;
            // The value leaves the cycle while vctrl.Value is still set, which the dictionary
            // removal below also needs.
            cycle.Values.Remove(vctrl.Value);
            vctrl.DropMe -= DropEntry; // must be separated for preventing events after Remove
            ctrls.Remove(vctrl.Value);
            Controls.Remove(vctrl);
            vctrl.Dispose();
            // Back down to one entry, its drop is disabled again; with more left, the flags stay
            // enabled.
            if (ctrls.Count == 1)
            {
                foreach (CycleEntryEditCtrl ctrl in ctrls.Values)
                    ctrl.EnableDrop = false;
            }
            ResumeLayout(true);
        }

        private void kryptonButton1_Click(object sender, EventArgs e)
        {
            // New entries start from the spec's default for this context with a 12-hour span; the
            // Add raises ItemAdded, which creates the editor.
            DynamicValue v = _paramSpec.DefaultValue(_context, new TimeSpan(12, 0, 0)) as DynamicValue;
            cycle.Values.Add(v);
        }
    }
}
