using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Xeml.Visualization.Controls
{
    /// <summary>
    /// The time ruler under the XemlViewer: rows of week, day, hour and minute marks at the grid
    /// positions of the pixel mapper (a row stays empty when its marks would be too close), and a
    /// row with the time regions and their zoom. Dragging the line at the end of a region zooms
    /// that region (Slider); a double click splits the region at that time, or on a line between
    /// two regions merges them.
    /// </summary>
    public class MultiTimeLineScale : UserControl
    {
        /// <summary>
        /// Space between the row headers and time zero, as the Slider expects it.
        /// </summary>
        const int XOffset = 10;
        const int RowHeight = 18;
        const int RowCount = 5;
        /// <summary>
        /// How far from a region's end line the mouse may be to grab it
        /// </summary>
        const int GripWidth = 3;
        static readonly string[] rowHeaders = { "Weeks", "Days", "Hours", "Min", "Zoom" };

        private TimeRegionPixelMapper pxMapper;
        private DrawAreaStyle drawAreaStyle;
        private bool mouseIsDown;
        private bool mouseIsOver;
        private int rowHeaderWidth = 50;
        private List<Slider> sliders = new List<Slider>();
        private Slider activeSlider;

        public MultiTimeLineScale()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            PxMapper = new TimeRegionPixelMapper();
        }

        #region Public Properties
        /// <summary>
        /// Gets or sets the time to pixel mapping the ruler shows; give it the viewer's mapper.
        /// </summary>
        [Browsable(false)]
        public TimeRegionPixelMapper PxMapper
        {
            get { return pxMapper; }
            set
            {
                if (pxMapper != null)
                {
                    pxMapper.SplittingChanged -= OnMapperChanged;
                    pxMapper.LengthChanged -= OnMapperChanged;
                }
                pxMapper = value;
                pxMapper.SplittingChanged += OnMapperChanged;
                pxMapper.LengthChanged += OnMapperChanged;
                OnMapperChanged(this, EventArgs.Empty);
            }
        }

        public DrawAreaStyle DrawAreaStyle
        {
            get { return drawAreaStyle; }
            set
            {
                drawAreaStyle = value;
                BackgroundImage = XemlViewer.BackgroundOf(value);
                Invalidate();
            }
        }

        /// <summary>
        /// A flag kept for the designer code, which sets it; the ruler itself neither sets nor reads
        /// it (a region's end is dragged while there is an active slider).
        /// </summary>
        public bool MouseIsDown
        {
            get { return mouseIsDown; }
            set { mouseIsDown = value; }
        }

        /// <summary>
        /// A flag kept for the designer code, which sets it; the ruler itself neither sets nor reads
        /// it.
        /// </summary>
        public bool MouseIsOver
        {
            get { return mouseIsOver; }
            set { mouseIsOver = value; }
        }

        /// <summary>
        /// Width of the row headers left of time zero.
        /// </summary>
        public int RowHeaderWidth
        {
            get { return rowHeaderWidth; }
            set
            {
                rowHeaderWidth = value;
                OnMapperChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        private int TimeOrigin
        {
            get { return rowHeaderWidth + XOffset; }
        }

        #region Mapper changes
        /// <summary>
        /// One slider at the end of each region, built anew whenever the regions change.
        /// </summary>
        private void OnMapperChanged(object sender, EventArgs e)
        {
            foreach (Slider s in sliders)
                s.Disable();
            sliders.Clear();
            activeSlider = null;
            foreach (TimeRegion tr in pxMapper.Regions)
            {
                Slider s = new Slider(pxMapper, tr, 0, RowHeight * RowCount);
                s.XOffset = TimeOrigin;
                sliders.Add(s);
            }
            AutoScrollMinSize = new Size(TimeOrigin + XemlViewer.TimelineWidthOf(pxMapper) + XOffset, RowHeight * RowCount);
            Invalidate();
        }
        #endregion

        #region Mouse
        /// <summary>
        /// The slider whose line is at x (drawing coordinates), or null
        /// </summary>
        private Slider SliderAt(int x)
        {
            foreach (Slider s in sliders)
            {
                if (Math.Abs(TimeOrigin + s.Region.EndPx - x) <= GripWidth) return s;
            }
            return null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left) return;
            activeSlider = SliderAt(e.X - AutoScrollPosition.X);
            if (activeSlider != null)
            {
                // the drag starts from the line itself
                activeSlider.X = TimeOrigin + activeSlider.Region.EndPx;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int x = e.X - AutoScrollPosition.X;
            if (activeSlider != null)
            {
                activeSlider.X = x;
                Invalidate();
            }
            else
                Cursor = SliderAt(x) != null ? Cursors.VSplit : Cursors.Default;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            Slider s = activeSlider;
            activeSlider = null;
            if (s != null && s.X != TimeOrigin + s.Region.EndPx)
                s.ApplyChange();
            Invalidate();
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            int x = e.X - AutoScrollPosition.X;
            Slider s = SliderAt(x);
            if (s != null && s.Region != pxMapper.Regions.Last.Value)
                pxMapper.UnSplitRegion(s.Region.End);
            else if (s == null && x > TimeOrigin)
            {
                TimeSpan t = pxMapper.MapPoint(x - TimeOrigin);
                if (t > TimeSpan.Zero) pxMapper.SplitRegion(t);
            }
        }
        #endregion

        #region Painting
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            Color color = XemlViewer.ColorOf(drawAreaStyle);

            using (Brush header = new SolidBrush(Color.FromArgb(60, color)))
            using (Brush band = new SolidBrush(Color.FromArgb(30, color)))
            using (Pen tick = new Pen(color))
            {
                for (int row = 0; row < RowCount; row++)
                {
                    g.FillRectangle(header, 0, row * RowHeight, rowHeaderWidth, RowHeight - 1);
                    g.DrawString(rowHeaders[row], Font, Brushes.Black, 2, row * RowHeight + 2);
                }
                DrawMarks(g, tick, 0, pxMapper.WeekSteps, "w");
                DrawMarks(g, tick, 1, pxMapper.DaySteps, "d");
                DrawMarks(g, tick, 2, pxMapper.HourSteps, "h");
                DrawMarks(g, tick, 3, pxMapper.MinuteSteps, "m");

                int top = 4 * RowHeight;
                int i = 0;
                foreach (TimeRegion tr in pxMapper.Regions)
                {
                    if (i++ % 2 == 0)
                        g.FillRectangle(band, TimeOrigin + tr.StartPx, top, tr.PxLength, RowHeight);
                    g.DrawString(tr.ZoomFactor + "%", Font, Brushes.Black, TimeOrigin + tr.StartPx + 2, top + 2);
                }
            }
            using (Pen line = new Pen(ControlPaint.Dark(color), 2))
            {
                foreach (Slider s in sliders)
                    g.DrawPath(line, s.Line);
            }
            if (activeSlider != null)
            {
                using (Brush preview = new SolidBrush(Color.FromArgb(80, Color.Red)))
                    g.FillRectangle(preview, activeSlider.PreviewZoomArea);
                g.DrawPath(Pens.Red, activeSlider.PreviewLine);
                g.DrawString(activeSlider.PreviewZoomFactor() + "%", Font, Brushes.Red, activeSlider.X + 2, 4 * RowHeight + 2);
            }
        }

        /// <summary>
        /// Draws one row of marks; a mark gets its label (time of day for hours and minutes, the
        /// count for weeks and days) where there is room for it.
        /// </summary>
        private void DrawMarks(Graphics g, Pen tick, int row, int[] steps, string unit)
        {
            int top = row * RowHeight;
            float freeFrom = 0;
            for (int i = 0; i < steps.Length; i++)
            {
                int x = TimeOrigin + steps[i];
                g.DrawLine(tick, x, top + RowHeight / 2, x, top + RowHeight - 1);
                if (x >= freeFrom)
                {
                    string label;
                    if (row == 2) label = pxMapper.MapPoint(steps[i]).Hours + unit;
                    else if (row == 3) label = pxMapper.MapPoint(steps[i]).Minutes + unit;
                    else label = i + unit;
                    g.DrawString(label, Font, Brushes.Black, x, top);
                    freeFrom = x + g.MeasureString(label, Font).Width + 2;
                }
            }
        }
        #endregion
    }
}
