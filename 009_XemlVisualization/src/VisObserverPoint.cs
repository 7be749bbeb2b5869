using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Caldaza.Common;

namespace Xeml.Visualization
{
    public class VisObserverPoint : VisualTimeElement
    {
        /// <summary>
        /// The observation point to be represented
        /// </summary>
        private Xeml.Document.ObservationPoint observationPoint;
        /// <summary>
        /// Gets or sets the TimeStamp of the observation point
        /// </summary>
        public override TimeSpan Time
        {
            get { return observationPoint.TimePoint; }
            set { observationPoint.TimePoint = value; }
        }
        /// <summary>
        /// observation point to be rsponsed
        /// </summary>
        public Xeml.Document.ObservationPoint ObservationPoint
        {
            get { return observationPoint; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="op">The observationpoint to be represented</param>
        /// <param name="x">the initial x</param>
        /// <param name="y">the initial y</param>
        /// <param name="size">the size of the marker</param>
        public VisObserverPoint(Xeml.Document.ObservationPoint op, float x, float y, SizeF size)
        {
            observationPoint = op;
            this.x = x;
            this.y = y;
            this.Size = size;
            // op must not be null. The marker follows later time changes of the point through this
            // subscription.
            observationPoint.TimePointHasChanged += new EventHandler<PropertyHasChangedEventArgs<TimeSpan>>(observationPoint_TimePointChanged);
        }

         private void observationPoint_TimePointChanged(object sender, PropertyHasChangedEventArgs<TimeSpan> e)
        {
            OnXLocationUpdateNeeded(e);
        }

        /// <summary>
        /// Shape is calculated according to its location
        /// </summary>
        protected override void SetShape()
        {
            RectangleF r;
            r = new RectangleF();
            r.Size = this.size;
            // (x, y) is the marker's tip: the box is centred on x and sits entirely above y.
            r.X = x - size.Width / 2;
            r.Y = y - size.Height;
            shape = RectToTriangle(r);
           
        }

        /// <summary>
        /// Creatae a Triangle by given rectangle
        /// </summary>
        /// <param name="rect">the rectangle</param>
        /// <returns>the triangle</returns>
        GraphicsPath RectToTriangle(RectangleF rect)
        {
            GraphicsPath gp = new GraphicsPath();
            gp.StartFigure();
            // Top-left, bottom-centre, top-right makes a downward-pointing triangle. With x=10,
            // y=20 and size 8x6 the points are (6,14), (10,20), (14,14).
            gp.AddLine(rect.Left, rect.Top, rect.Left + rect.Width / 2, rect.Bottom);
            gp.AddLine(rect.Left + rect.Width / 2, rect.Bottom, rect.Right, rect.Top);
            gp.CloseFigure();
            return gp;
        }
    }
}
