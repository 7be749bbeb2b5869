/*
 * A user control that shows a time span as a button reading "value to end label" and swaps in an
 * inline time-span editor for changing it. The first click on the button only selects the control
 * and raises GotSelected, and a click while selected enters edit mode. Return, or being
 * deselected, returns to view mode and raises TimeChanged if the value moved from its baseline,
 * while Escape restores the baseline first. The oldVal baseline is shared by the Time setter, both
 * mode switches and TimeChanged. The add and remove buttons only raise AddPoint and DropMe for the
 * hosting container to act on.
 */
using System;
using System.Windows.Forms;
using Caldaza.Common;

namespace EvveRen.ParameterEditCtrls
{
    public partial class TimePickComboCtrl : UserControl
    {
        public event EventHandler GotSelected;
        public event EventHandler DropMe;
        public event EventHandler AddPoint;
        
        /// <summary>
        /// Has no setter; only SetLabel writes it, copying the editor's readable value text.
        /// </summary>
        private string _startLabel;
        public string StartLabel { get { return _startLabel; } }
        
        private string _endLabel="End";
        public string EndLabel
        {
            get { return _endLabel; }
            set
            {
                _endLabel = value;
                SetLabel();
            }
        }

        private System.Drawing.Color _originalBackColor;

        private bool _activated;
        public bool Activated
        {
            get { return _activated; }
            set
            {
                _activated = value;
                if (_activated)
                {
                    kryptonButtonTime.StateCommon.Back.Color1 = _originalBackColor;
                }
                else
                {
                    kryptonButtonTime.StateCommon.Back.Color1 = System.Drawing.Color.Gray;
                }
            }
        }

        /// <summary>
        /// Deselecting leaves edit mode, which commits the edit. Selecting raises GotSelected but
        /// does not open the editor.
        /// </summary>
        bool selected = false;
        public Boolean Selected
        {
            get { return selected; }
            set
            {
                // Setting the same value again does nothing, so GotSelected is not raised twice.
                if (selected != value)
                {
                    selected = value;
                    if (!selected)
                        SetViewMode(false);
                    else
                        if (GotSelected != null) GotSelected(this, new EventArgs());
                }
            }
        }

        public Boolean ShowExtendButton
        {
            get { return kryptonButtonAdd.Visible; }
            set { kryptonButtonAdd.Visible = value; }
        }

        /// <summary>
        /// Baseline for TimeChanged, reset on each entry to and exit from edit mode and on every
        /// Time set.
        /// </summary>
        TimeSpan oldVal;
        public System.TimeSpan Time
        {
            get { return timeSpanBox1.Value; }
            set
            {
                timeSpanBox1.Value = value;
                // Because the baseline moves with the value, a Time set from code never raises
                // TimeChanged.
                oldVal = value;
            }
        }

        public TimePickComboCtrl()
        {
            InitializeComponent();
            timeSpanBox1.ValueChanged += new EventHandler(timeSpanPicker1_ValueChanged);
            SetViewMode(true);
            SetLabel();
            timeSpanBox1.KeyPress += new KeyPressEventHandler(timeSpanPicker1_KeyPress);
            // Read after InitializeComponent, so Activated = true restores the designer's colour
            // rather than the gray.
            _originalBackColor = kryptonButtonTime.StateCommon.Back.Color1;
        }

        void timeSpanPicker1_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)(Keys.Return))
            {
                SetViewMode(true);
                e.Handled = true;
            }

            if (e.KeyChar == (char)(Keys.Escape))
            {
                // Restoring through the Time setter also resets oldVal, so SetViewMode sees no
                // change and raises no TimeChanged.
                Time = oldVal;
                SetViewMode(true);
                e.Handled = true;
            }
        }

        void timeSpanPicker1_ValueChanged(object sender, EventArgs e)
        {
            SetLabel();
        }

        private void SetLabel()
        {
            _startLabel = timeSpanBox1.ReadableValue2;

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendFormat(timeSpanBox1.ReadableValue2);
            sb.Append(" to");
            // With _endLabel "End" the text is "value to End". With a null or empty end label it
            // ends at "to".
            if (!String.IsNullOrEmpty(_endLabel)) sb.AppendFormat(" {0}", _endLabel);
            kryptonButtonTime.Values.Text = sb.ToString();
        }

        private void kryptonButtonTime_Click(object sender, EventArgs e)
        {
            // Two-step click: the first click only selects, and the next click edits.
            if (selected)
                SetEditMode();
            else
            {
                Selected = true;
            }
        }

        bool editMode = false;

        internal void SetViewMode(bool getFocus)
        {
            // Acts only while editing, so repeated calls are harmless.
            if (editMode)
            {
                SuspendLayout();
                panel1.Visible = false;
                kryptonButtonTime.Visible = true;
                kryptonButtonDropMe.Visible = false;
                ResumeLayout();
                // Fires before oldVal is overwritten, so the event carries both the old and the
                // new value.
                OnTimeChanged();
                oldVal = Time;
                editMode = false;
            }
        }

        private void SetEditMode()
        {
            if (!editMode)
            {
                oldVal = Time;
                SuspendLayout();
                panel1.Visible = true;
                kryptonButtonTime.Visible = false;
                kryptonButtonDropMe.Visible = true;
                ResumeLayout();
                timeSpanBox1.Focus();
                editMode = true;
            }
        }

        EventHandler<PropertyHasChangedEventArgs<TimeSpan>> _timeChanged;
        public event EventHandler<PropertyHasChangedEventArgs<TimeSpan>> TimeChanged
        {
            add { _timeChanged += value; }
            remove { _timeChanged -= value; }
        }

        private void OnTimeChanged()
        {
            // Raised only when the value differs from the baseline captured on entering edit mode.
            if(oldVal != Time && _timeChanged!=null){
                _timeChanged(this, new PropertyHasChangedEventArgs<TimeSpan>(oldVal, Time));
            }
        }

        private void kryptonButtonDropMe_Click(object sender, EventArgs e)
        {
            if (DropMe != null) DropMe(this, new EventArgs());
        }

        private void kryptonButtonAdd_Click(object sender, EventArgs e)
        {
            if (AddPoint != null) AddPoint(this, new EventArgs());
        }
    }
}
