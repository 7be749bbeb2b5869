/*
 * Models a draggable boundary at the right end of one TimeRegion in a linked list of regions. The
 * committed boundary is drawn as Line at xOffset plus the region's EndPx. X holds a preview
 * position, clamped between walls derived from the neighbouring regions' ends. ApplyChange turns
 * the preview into the region's new pixel length and gives the difference to the next region, with
 * the collection's change events suspended around both writes; event handlers redraw the line or
 * recompute the walls when lengths or resolutions change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Drawing2D;
using Xeml.Document;

namespace Xeml.Visualization.Controls
{
    internal class Slider
    {
        private GraphicsPath line;

        /// <summary>
        /// Sets the flag that makes both neighbour handlers ignore later events, and removes this
        /// slider's resolution handler from its own region.
        /// </summary>
        internal void Disable()
        {
            disabled = true;
            this.region.ResolutionChanged -= OnRegionChanged;
            this.region.LengthHasChanged -= OnNeighborsLengthChanged;
        }

        public int XOffset
        {
            get { return xOffset; }
            set
            {
                // Both the committed line and the walls include xOffset, so both are rebuilt here;
                // the preview x is left unchanged.
                xOffset = value;
                this.line = new GraphicsPath();
                line.AddLine(xOffset + this.region.EndPx, _y,
                    xOffset + this.region.EndPx, this.height + _y);
                SetupWalls();
            }
        }

        private int x;
        private float height;

        private TimeRegion region;
        private int leftWall;
        private int rightWall;
        private TimeRegionPixelMapper _pxMapper;
        private int _y;
        private int xOffset = 10;
        private bool disabled = false;

        /// <summary>
        /// Spans from the region's shifted start to the preview x, which is the same width that
        /// ApplyChange writes as the new pixel length.
        /// </summary>
        public System.Drawing.RectangleF PreviewZoomArea
        {
            get
            {
                return new System.Drawing.RectangleF()
                {
                    X = region.StartPx + xOffset,
                    Y = _y,
                    Height = this.height,
                    Width = x - region.StartPx - xOffset,
                };
            }
        }

        /// <summary>
        /// Gives 1 when the preview lies right of the committed boundary, and -1 when it lies left
        /// of it or exactly on it.
        /// </summary>
        public int MoveDirection
        {
            get
            {
                if (x > region.EndPx + xOffset) return 1;
                else return -1;
            }
        }

        public float LeftWall
        {
            get { return leftWall + xOffset; }
        }

        public float RightWall
        {
            get { return rightWall + xOffset; }
        }

        public TimeRegion Region
        {
            get { return region; }
        }

        /// <summary>
        /// The neighbours' length and resolution events only recompute the walls, while the
        /// region's own events redraw the line. The walls are set before X, so the starting
        /// position is already clamped by them.
        /// </summary>
        public Slider(TimeRegionPixelMapper pxMapper, TimeRegion tr, int y, int height)
        {
            _pxMapper = pxMapper;
            System.Diagnostics.Debug.WriteLine("Slider: Constructor with Region " + tr.Length);
            _y = y;
            this.height = height;
            this.line = new GraphicsPath();
            region = tr;

            LinkedListNode<TimeRegion> node = region._collection.Find(region);
            if (node.Next != null)
            {
                node.Next.Value.ResolutionChanged += new EventHandler<ResolutionEventArgs>(OnNeighborsChanged);
                node.Next.Value.LengthHasChanged += OnNeighborsLengthChanged;
            }
            if (node.Previous != null)
            {
                node.Previous.Value.ResolutionChanged += new EventHandler<ResolutionEventArgs>(OnNeighborsChanged);
                node.Previous.Value.LengthHasChanged += OnNeighborsLengthChanged;
            }
            SetupWalls();
            X = xOffset + tr.EndPx;
            line.AddLine(X, _y, X, height);

            region.ResolutionChanged += new EventHandler<ResolutionEventArgs>(OnRegionChanged);
            region.LengthHasChanged += OnRegionLengthHasChanged;
            
        }

        /// <summary>
        /// Does nothing unless the preview lies right of the region's start. The region's
        /// resolution handler is detached while the lengths are written and is then called once
        /// directly to redraw the line. The walls are recomputed before events resume.
        /// </summary>
        public void ApplyChange()
        {
            // check if there is room for the change
            if ((x - region.StartPx) - xOffset <= 0) return;

            region.ResolutionChanged -= OnRegionChanged;
            region.Collection.SuspendChangeEvent();

            int oldPxLen = region.PxLength;
            region.PxLength = x - region.StartPx - this.xOffset;

            // raise the pixel length of the next region to compensate the change
            // if this one gets an increment
            int dif = oldPxLen - region.PxLength;

            // For example, shrinking from 100 to 80 px gives dif 20, which the next region gains,
            // so the two together keep 180 px. The last region has no neighbour to compensate.
            LinkedListNode<TimeRegion> node = region._collection.Find(region);
            if (node.Next != null)
            {
                TimeRegion nextTimeRegion = node.Next.Value;
                nextTimeRegion.PxLength += dif;
            }

            SetupWalls();

            region.Collection.ResumeChangeEvent(true);

            region.ResolutionChanged += new EventHandler<ResolutionEventArgs>(OnRegionChanged);

            OnRegionChanged(null, null);
        }
        public int PreviewZoomFactor()
        {
            // The preview width is turned into logic pixels by integer division. For example, 60
            // px at LogicPixelSize 2 gives 30. With Length 120 minutes that is 4 min/px, and with
            // StandardResolution 2 the result is 50 (percent).
            long previewStdPx = x - region.StartPx - xOffset;
            // A width under one logic pixel becomes 0 here. With a positive Length the next line
            // then yields an infinite resolution and a factor of 0.
            previewStdPx /= region.LogicPixelSize;
            double previewResolution = region.Length.TotalMinutes / previewStdPx;
            return (int)((_pxMapper.StandardResolution / previewResolution) * 100);
        }

        public int X
        {
            get { return this.x; }
            set
            {
                // Clamping depends on the direction: a move left is held at leftWall and a move
                // right at rightWall. For example, with leftWall 115, x 200 and value 90, x
                // becomes 115.
                if (value < x) x = Math.Max(value, leftWall);
                else x = Math.Min(value, rightWall);
                System.Diagnostics.Debug.WriteLine("set X to: " + x);
            }
        }

        public GraphicsPath Line
        {
            get { return line; }
        }


        public GraphicsPath PreviewLine
        {
            get
            {
                GraphicsPath temp = new GraphicsPath();

                temp.AddLine(x, _y, x, this.height + _y);

                return temp;
            }
        }

        /// <summary>
        /// The walls sit TolerationToNeighbors pixels inside the neighbours' ends. With xOffset 10,
        /// a previous region ending at 100 and a next one ending at 300, leftWall is 115 and
        /// rightWall 305; the last region gets a practically unbounded right wall.
        /// </summary>
        private void SetupWalls()
        {
            LinkedListNode<TimeRegion> node = region.Collection.Find(region);
            if (node.Previous != null) leftWall = xOffset + node.Previous.Value.EndPx + TolerationToNeighbors;
            else this.leftWall = this.xOffset + TolerationToNeighbors;

            if (node.Next != null) rightWall = xOffset + node.Next.Value.EndPx - TolerationToNeighbors;
            else this.rightWall = 999999;
        }
        const int TolerationToNeighbors = 5;
        private void OnRegionChanged(object sender, ResolutionEventArgs e)
        {
            this.line.Reset();
            line.AddLine(xOffset + region.EndPx, _y, xOffset + region.EndPx, this.height + _y);
        }
        private void OnRegionLengthHasChanged(object sender, Caldaza.Common.PropertyHasChangedEventArgs<TimeSpan> e)
        {
            // Replaces the path object instead of resetting it, so a Line reference taken earlier
            // keeps the old shape.
            line = new GraphicsPath();
            line.AddLine(xOffset + region.EndPx, _y, xOffset + region.EndPx, this.height + _y);
        }

        private void OnNeighborsChanged(object sender, ResolutionEventArgs e)
        {
            if (!disabled) SetupWalls();
        }
        private void OnNeighborsLengthChanged(object sender, Caldaza.Common.PropertyHasChangedEventArgs<TimeSpan> e)
        {
            if (!disabled) SetupWalls();
        }


        public int Y
        {
            get { return _y; }
        }
    }
}
