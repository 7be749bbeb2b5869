/*
 * Keeps a vertical marker for the time point of an ITimeObject on a pixel timeline. A
 * TimeRegionPixelMapper maps times to pixels. Moves are clamped to the walls mapped from min and
 * max, and otherwise snapped to a logic pixel address. Moves through X or CurrentTime raise
 * TimeChanged, while changes reported by the time object or the region collection reposition the
 * marker silently. Each shape rebuild also records an InvalidateArea covering both the old and the
 * new line.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using Xeml.Document;

namespace Xeml.Visualization.Controls
{
    /// <summary>
    /// Represents a TImepoint editor, which is a seter of time point for
    ///  ITimePoint objects (Events and Opertions)
    /// </summary>
    internal class TimeEditor
    {
        private int leftWall;
        private int rightWall;
        private TimeSpan min;
        private TimeSpan max;
        private GraphicsPath shape;
        private Rectangle invalidateArea;

        private TimeSpan currentTime;
        private TimeSpan originalTime;
        private TimeRegionPixelMapper pxMapper;
        private int x;
        private int y;
        private ITimeObject timeObject;
        private int _height;

        public int Y
        {
            get { return y; }
            set
            {
                y = value;
                CalculateShape();
            }
        }

        public int XOffset
        {
            get { return xOffset; }
            set
            {
                xOffset = value;
                CalculateShape();
            }
        }

        public int Height
        {
            get { return _height; }
            set
            {
                _height = value;
                CalculateShape();
            }
        }



        public int X
        {
            get { return x; }
            set { SetXPosition(value, true); }
        }

        /// <summary>
        /// Nothing happens when the snapped pixel equals the current one. Otherwise currentTime is
        /// mapped back from the snapped pixel, so it can differ from a time just set through
        /// CurrentTime. The time object's handler is off while TimeChanged handlers run, so a write
        /// back into the time object from them does not move this editor again.
        /// </summary>
        private void SetXPosition(int value, bool raiseTimeChangeEvent)
        {
            int newPx = FindNextPixel(x, value);
            if (newPx != x)
            {
                x = newPx;
                currentTime = pxMapper.MapPoint(x);
                CalculateShape();
                if (raiseTimeChangeEvent)
                {
                    timeObject.TimePointHasChanged -= timeObject_TimePointHasChanged;
                    OnTimeChanged();
                    timeObject.TimePointHasChanged += timeObject_TimePointHasChanged;
                }
            }
        }

        public TimeSpan OriginalTime
        {
            get { return originalTime; }
        }

        public TimeSpan CurrentTime
        {
            get
            {
                return currentTime;
            }
            set
            {
                currentTime = value;
                X = pxMapper.MapPoint(currentTime);
            }
        }

        public GraphicsPath Shape
        {
            get { return shape; }
        }

        public Rectangle InvalidateArea
        {
            get { return invalidateArea; }
        }

        private int xOffset = 10;

        /// <summary>
        /// Without explicit bounds, the marker may range from zero to the full length of all
        /// regions.
        /// </summary>
        public TimeEditor(TimeSpan originalTime, TimeRegionPixelMapper pxMapper, ITimeObject timeObject) :
            this(originalTime, pxMapper, TimeSpan.Zero, pxMapper.Regions.Length, timeObject)
        {
        }

        public TimeEditor(TimeSpan originalTime, TimeRegionPixelMapper pxMapper, TimeSpan min, TimeSpan max, ITimeObject timeObject)
        {
            this.timeObject = timeObject;
            this.shape = new GraphicsPath();
            this.min = min;
            this.max = max;
            this.pxMapper = pxMapper;
            this.pxMapper.Regions.Changed += new EventHandler(Regions_Changed);
            this.originalTime = originalTime;
            SetupWalls();
            this.timeObject.TimePointHasChanged += new EventHandler<Caldaza.Common.PropertyHasChangedEventArgs<TimeSpan>>(timeObject_TimePointHasChanged);
            // The walls must exist before this line, since the X setter clamps against them.
            // Because x starts at 0, a time that maps to pixel 0 builds no shape here.
            CurrentTime = originalTime;

        }

        /// <summary>
        /// A change from outside is also taken as the new original time, and it moves the marker
        /// without raising TimeChanged.
        /// </summary>
        private void timeObject_TimePointHasChanged(object sender, Caldaza.Common.PropertyHasChangedEventArgs<TimeSpan> e)
        {
            this.originalTime = e.NewValue;
            currentTime = e.NewValue;
            SetXPosition(pxMapper.MapPoint(currentTime), false);
        }

        public void AcceptChange()
        {
            this.originalTime = currentTime;
        }

        /// <summary>
        /// Stops listening to the regions and to the time object; called when the editor is let go.
        /// </summary>
        internal void Detach()
        {
            pxMapper.Regions.Changed -= Regions_Changed;
            timeObject.TimePointHasChanged -= timeObject_TimePointHasChanged;
        }


        /// <summary>
        /// A value outside the walls returns the wall itself without snapping; a value inside them
        /// returns the logic pixel address given by the mapper.
        /// </summary>
        private int FindNextPixel(int oldPx, int newPx)
        {
            if (newPx < leftWall) return leftWall;
            else if (newPx > rightWall) return rightWall;
            else
            {
                int snappedPx = pxMapper.LogicPixelAddressOf(newPx);
                System.Diagnostics.Debug.WriteLine("TimeEditor: set physical px from " + newPx + " to " + snappedPx);
                return snappedPx;
            }
        }

        private void SetupWalls()
        {
            this.leftWall = this.pxMapper.MapPoint(this.min);
            this.rightWall = this.pxMapper.MapPoint(this.max);
        }

        /// <summary>
        /// x is set directly from the stored time, which skips clamping, snapping and TimeChanged.
        /// The walls are recomputed because min and max now map to other pixels.
        /// </summary>
        private void Regions_Changed(object sender, EventArgs e)
        {
            // we must retrieve this information again
            this.x = pxMapper.MapPoint(this.currentTime);
            CalculateShape();
            SetupWalls();
        }

        private void CalculateShape()
        {
            RectangleF currentBounds = Shape.GetBounds();
            this.shape.Reset();
            this.shape.AddLine(x + xOffset, y, x + xOffset, _height + y);

            RectangleF newBounds = Shape.GetBounds();
            invalidateArea = Rectangle.Union(Rectangle.Round(currentBounds),
                Rectangle.Round(newBounds));
            invalidateArea.X--;
            invalidateArea.Width += 2;
            invalidateArea.Y--;
            invalidateArea.Height += 2;
        }
        /// <summary>
        /// Raised only from SetXPosition when it is reached through X or CurrentTime.
        /// </summary>
        public event EventHandler TimeChanged;
        protected virtual void OnTimeChanged()
        {
            if (TimeChanged != null)
                TimeChanged(this, new EventArgs());
        }
    }

}
