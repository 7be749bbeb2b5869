/*
 * Links a timeline element to a document Event: Time reads and writes the event's TimePoint, and
 * each TimePoint change the event reports is passed on as XLocationUpdateNeeded so a listener can
 * reposition the element. The constructor fills x and y first, then assigns Size, whose base
 * setter calls SetShape to build a closed zigzag outline that sits above y.
 */
namespace Xeml.Visualization
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using Caldaza.Common;

    public class VisEvent : VisualTimeElement
    {
        Xeml.Document.Event _event;

        /// <summary>
        /// Gets the corresponding document instace
        /// </summary>
        public Xeml.Document.Event Event
        {
            get { return _event; }
        }
        
        /// <summary>
        /// Epitomize the time of current instance. By setting this value
        /// the time (TimeStamp) of the corresponding document instance gets
        /// changed and vise vesra
        /// </summary>
        public override TimeSpan Time
        {
            get { return _event.TimePoint; }
            set { _event.TimePoint = value; }
        }

        /// <summary>
        /// Initializes an instance with the given parameters
        /// </summary>
        /// <param name="ev">corresponding document instance</param>
        /// <param name="x">X coordinate</param>
        /// <param name="y">X coordinate</param>
        /// <param name="size">the size of the element</param>
        public VisEvent(Xeml.Document.Event ev, float x, float y, SizeF size)
        {
            this._event = ev;
            this.x = x;
            this.y = y;
            // Must follow the x and y assignments, because the base setter calls SetShape, which
            // reads them; it only calls it when the size differs from the current one, so an empty
            // size leaves shape unbuilt.
            this.Size = size;
            this._event.TimePointHasChanged += _event_TimePointHasChanged;
        }

        private void _event_TimePointHasChanged(object sender, PropertyHasChangedEventArgs<TimeSpan> e)
        {
            // Forwards the event's old and new TimeSpan values unchanged, with this element as
            // sender.
            this.OnXLocationUpdateNeeded(e);
        }

        protected override void SetShape()
        {
            RectangleF rctBounds = new RectangleF();
            rctBounds.Size = size;
            rctBounds.X = x;
            // The top edge is y minus the height, so the shape rests on y: for y = 50 and height
            // 20 it spans 30 to 50.
            rctBounds.Y = y - size.Height;

            this.shape = this.CreateBlizzard(rctBounds);
        }

        /// <summary>
        /// Adds seven connected lines between points given as fractions of rct, ending at the start
        /// point. For a 30 by 90 rectangle at the origin: (10,10), (0,45), (10,36), (0,90),
        /// (20,33.75), (15,33.75), (30,0), and back to (10,10).
        /// </summary>
        private GraphicsPath CreateBlizzard(RectangleF rct)
        {
            GraphicsPath pth = new GraphicsPath();
            pth.StartFigure();
            PointF pt = new PointF();
            PointF pt1 = new PointF();
            pt.X = rct.X + rct.Width / 3;
            pt.Y = rct.Y + rct.Height / 9;
            pt1.X = rct.X + 0;
            pt1.Y = rct.Y + rct.Height / 2;
            pth.AddLine(pt, pt1);
            pt = new PointF(pt1.X, pt1.Y);
            pt1 = new PointF();
            pt1.X = rct.X + rct.Width / 3;
            pt1.Y = rct.Y + (rct.Height / 2 - rct.Height / 10);
            pth.AddLine(pt, pt1);
            pt = new PointF(pt1.X, pt1.Y);
            pt1 = new PointF();
            pt1.X = rct.X + 0;
            pt1.Y = rct.Y + rct.Height;
            pth.AddLine(pt, pt1);
            pt = new PointF(pt1.X, pt1.Y);
            pt1 = new PointF();
            pt1.X = rct.X + 2 * (rct.Width / 3);
            pt1.Y = rct.Y + 3 * (rct.Height / 8);
            pth.AddLine(pt, pt1);
            pt = new PointF(pt1.X, pt1.Y);
            pt1 = new PointF();
            pt1.X = rct.X + rct.Width / 2;
            pt1.Y = rct.Y + 3 * (rct.Height / 8);
            pth.AddLine(pt, pt1);
            pt = new PointF(pt1.X, pt1.Y);
            pt1 = new PointF();
            pt1.X = rct.X + rct.Width;
            pt1.Y = rct.Y + 0;
            pth.AddLine(pt, pt1);
            pt = new PointF(pt1.X, pt1.Y);
            pt1 = new PointF();
            pt1.X = rct.X + rct.Width / 3;
            pt1.Y = rct.Y + rct.Height / 9;
            pth.AddLine(pt, pt1);
            pth.CloseFigure();
            return pth;
        }
    }
}
