/*
 * Keeps an unwrapped row of TimePickComboCtrl pickers, one per time point, holding the linked list
 * ctrls in the same order as the flow panel's Controls. The current last picker shows the extend
 * button and the "End" label, and it is hooked to OnAddPoint, which appends a point one day after
 * it. Populate rebuilds the row from the storyboard's time points at or after the story's start,
 * marking those found among the term's values as activated. Picker events are passed on as
 * PointChanged and PointSelected. Dropping removes a picker, but the only remaining one is reset
 * instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Caldaza.Common;
using Xeml.Document;
using Xeml.Document.Contracts;

namespace EvveRen.ParameterEditCtrls
{
    public class TimePointStackCtrl : UserControl
    {
        private TimePickComboCtrl lastTpc;

        private TimePickComboCtrl LastTpc
        {
            set
            {
                if (lastTpc != value)
                {
                    if (lastTpc != null)
                    {
                        lastTpc.AddPoint -= OnAddPoint;
                        lastTpc.ShowExtendButton = false;
                    }

                    lastTpc = value;

                    if (lastTpc != null)
                    {
                        lastTpc.AddPoint += OnAddPoint;
                        lastTpc.ShowExtendButton = true;
                    }
                }
            }
        }

        private TimeSpan _maxTime = TimeSpan.MaxValue;

        public TimeSpan MaxTime
        {
            get { return _maxTime; }
            set { _maxTime = value; }
        }

        private TimeSpan _minTime = TimeSpan.Zero;

        public TimeSpan MinTime
        {
            get { return _minTime; }
            set { _minTime = value; }
        }


        List<TimeSpan> _underStartPoints = new List<TimeSpan>();

        TimePickComboCtrl selectedCtrl = null;

        LinkedList<TimePickComboCtrl> ctrls = null;

        private DynamicTerm _currentVariable;

        public event EventHandler<PropertyHasChangedEventArgs<TimeSpan>> PointAdded;
        public event EventHandler<PropertyHasChangedEventArgs<TimeSpan>> PointDropped;
        public event EventHandler<PropertyHasChangedEventArgs<TimeSpan>> PointChanged;
        public event EventHandler<PropertyHasChangedEventArgs<TimeSpan>> PointSelected;

        private void OnAddPoint(object sender, EventArgs e)
        {
            // Uses the last picker's time plus one day, so a last point at 2 days yields a new
            // point at 3 days; ctrls is assumed non-empty here.
            AddPoint(ctrls.Last.Value.Time + TimeSpan.FromDays(1));
        }

        /// <summary>
        /// In batch mode the caller owns SuspendLayout/ResumeLayout and the first selection, so
        /// this skips layout handling, selection and PointAdded.
        /// </summary>
        private void AddPoint(TimeSpan ts, bool batchMode = false, Boolean activated = false)
        {
            if (!batchMode)
                flowLayoutPanel1.SuspendLayout();

            var c = new TimePickComboCtrl();

            c.Time = ts;
            c.Activated = activated;

            c.Margin = new Padding(0);

            c.DropMe += OnDropPoint;
            c.AddPoint += OnAddPoint;
            c.TimeChanged += OnPointChanged;
            c.GotSelected += OnPointSelected;

            // Moves the extend button, the add hook and the "End" label from the old last picker
            // to the new one, so the end marker sits on exactly one picker.
            if (ctrls.Last != null)
            {
                ctrls.Last.Value.ShowExtendButton = false;
                ctrls.Last.Value.AddPoint -= OnAddPoint;
                ctrls.Last.Value.EndLabel = "";
            }
            else
            {
            }

            c.EndLabel = "End";

            ctrls.AddLast(c);

            flowLayoutPanel1.Controls.Add(c);

            if (!batchMode)
                flowLayoutPanel1.ResumeLayout();

            if (!batchMode)
                c.Selected = true;


            if (!batchMode)
                if (PointAdded != null)
                {
                    // Old and new value are both the added time because nothing existed before.
                    PointAdded(this, new PropertyHasChangedEventArgs<TimeSpan>(c.Time, c.Time));
                }
        }


        /// <summary>
        /// Deselects the previously selected picker only if it is still in the list, since dropped
        /// pickers are disposed but may still be referenced here.
        /// </summary>
        void OnPointSelected(object sender, EventArgs e)
        {
            if (selectedCtrl != null && selectedCtrl != sender)
                if (ctrls.Contains(selectedCtrl))
                    selectedCtrl.Selected = false;

            selectedCtrl = sender as TimePickComboCtrl;
            // Overload resolution picks the PropertyHasChangedEventArgs overload below, so this
            // raises PointSelected rather than recursing.
            OnPointSelected(this, new PropertyHasChangedEventArgs<TimeSpan>(selectedCtrl.Time, selectedCtrl.Time));

        }

        void OnPointChanged(object sender, PropertyHasChangedEventArgs<TimeSpan> e)
        {
            if (PointChanged != null)
                PointChanged(sender, e);
        }

        private void OnPointSelected(object sender, PropertyHasChangedEventArgs<TimeSpan> e)
        {
            if (PointSelected != null)
                PointSelected(sender, e);
        }


        public TimePointStackCtrl()
        {
            ctrls = new LinkedList<TimePickComboCtrl>();
            InitializeComponent();

            // Removes the designer's placeholder picker, which ctrls does not track, so the panel
            // and the list match before the first point is added.
            flowLayoutPanel1.Controls.Clear();



            AddPoint(TimeSpan.Zero);
        }



        public void Populate(StoryBase sb, DynamicTerm p)
        {
            TimeSpan start = TimeSpan.Zero;

            var activatedPoints = new List<TimeSpan>();

            var tpl = new List<TimeSpan>();

            // For a split, points start at its TimePoint instead of zero.
            if (sb is StorySplit)
                start = (sb as StorySplit).TimePoint;


            // get timepointes from storyboard
            tpl = sb.StoryBoard.TimePointsOfAltering(start).ToList();

            // make sure there is at least one point, the story's beginning point
            if (!tpl.Contains(start))
                tpl.Add(start);


            // get activated points
            if (p != null)
            {
                activatedPoints.AddRange(p.Values.ListDistinctIdentifiers());
            }

            ClearPoints();

            // Sorting makes the row chronological, and the start added above falls into place. For
            // example, with a split at 2 days and storyboard points {1d, 3d}, the list becomes
            // {1d, 2d, 3d} and the loop then skips 1d.
            tpl.Sort();

            flowLayoutPanel1.SuspendLayout();

            foreach (var t in tpl)
            {
                if (t >= start)
                {
                    AddPoint(t, true, activatedPoints.Contains(t));
                }
            }

            flowLayoutPanel1.ResumeLayout();

            // The start point always passes the filter, so ctrls has a first picker to select
            // after batch mode skipped selection.
            ctrls.First.Value.Selected = true;
        }




        /// <summary>
        /// Returns the first picker whose time equals ts exactly, or null when none matches.
        /// </summary>
        TimePickComboCtrl FindControl(TimeSpan ts)
        {
            foreach (var item in ctrls)
            {
                if (item.Time == ts)
                    return item;
            }

            return null;
        }



        // Points operations
        void OnDropPoint(object sender, EventArgs e)
        {
            var tpc = sender as TimePickComboCtrl;
            DropPoint(tpc);
        }


        void ClearPoints()
        {
            flowLayoutPanel1.SuspendLayout();

            foreach (var item in ctrls)
            {
                // Handlers are detached so the removed pickers no longer raise events on this
                // stack, and each picker is then released.
                item.DropMe -= OnDropPoint;
                item.GotSelected -= OnPointSelected;

                if (item == ctrls.Last.Value)
                {
                    item.AddPoint -= OnAddPoint;
                }

                item.Dispose();
            }

            flowLayoutPanel1.Controls.Clear();

            ctrls.Clear();

            flowLayoutPanel1.ResumeLayout();
        }



        /// <summary>
        /// With more than one picker, the dropped one is removed and a neighbour (the next,
        /// otherwise the previous) is selected. With one picker, it stays and is reset to zero, so
        /// the row never becomes empty.
        /// </summary>
        void DropPoint(TimePickComboCtrl tpc)
        {
            if (ctrls.Count > 1)
            {
                TimePickComboCtrl toSelect;


                var node = ctrls.Find(tpc);

                // When the last picker goes, its predecessor takes over the "End" label.
                if (node.Next == null && node.Previous != null)
                {
                    node.Previous.Value.EndLabel = "End";
                }

                if (node.Next != null)
                    toSelect = node.Next.Value;
                else
                    toSelect = node.Previous.Value;

                flowLayoutPanel1.SuspendLayout();



                tpc.DropMe -= OnDropPoint;
                tpc.GotSelected -= OnPointSelected;

                // When the last picker is removed, the new last picker gets the add hook and the
                // extend button.
                if (tpc == ctrls.Last.Value)
                {
                    tpc.AddPoint -= OnAddPoint;
                    ctrls.Remove(tpc);
                    ctrls.Last.Value.AddPoint += OnAddPoint;
                    ctrls.Last.Value.ShowExtendButton = true;
                }

                ctrls.Remove(tpc);

                flowLayoutPanel1.Controls.Remove(tpc);

                flowLayoutPanel1.ResumeLayout();

                // PointDropped is raised before Dispose so handlers still see the dropped time.
                if (this.PointDropped != null)
                {
                    this.PointDropped(this, new PropertyHasChangedEventArgs<TimeSpan>(tpc.Time, tpc.Time));
                }


                tpc.Dispose();

                toSelect.Selected = true;
            }
            else
            {
                if (this.PointDropped != null)
                {
                    this.PointDropped(this, new PropertyHasChangedEventArgs<TimeSpan>(tpc.Time, tpc.Time));
                }

                // PointDropped above already reported the old time before it is overwritten.
                tpc.Time = TimeSpan.Zero;
                tpc.SetViewMode(true);
            }
        }

        private IContainer components = null;

        private FlowLayoutPanel flowLayoutPanel1;
        private TimePickComboCtrl timePickComboCtrl1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.timePickComboCtrl1 = new TimePickComboCtrl();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.timePickComboCtrl1);
            this.flowLayoutPanel1.Dock = DockStyle.Fill;
            this.flowLayoutPanel1.Location = new Point(0, 0);
            this.flowLayoutPanel1.Margin = new Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(140, 57);
            this.flowLayoutPanel1.TabIndex = 0;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // timePickComboCtrl1
            // 
            this.timePickComboCtrl1.AutoScroll = true;
            this.timePickComboCtrl1.AutoSize = true;
            this.timePickComboCtrl1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.timePickComboCtrl1.Location = new Point(0, 0);
            this.timePickComboCtrl1.Margin = new Padding(0);
            this.timePickComboCtrl1.MinimumSize = new Size(0, 57);
            this.timePickComboCtrl1.Name = "timePickComboCtrl1";
            this.timePickComboCtrl1.Selected = false;
            this.timePickComboCtrl1.ShowExtendButton = true;
            this.timePickComboCtrl1.Size = new Size(140, 57);
            this.timePickComboCtrl1.TabIndex = 1;
            this.timePickComboCtrl1.Time = TimeSpan.Parse("00:00:00");
            // 
            // TimePointStackCtrl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Margin = new Padding(0);
            this.Name = "TimePointStackCtrl";
            this.Size = new Size(140, 57);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
