namespace Xeml.Visualization
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using Xeml.Document;
    using Caldaza.Common;

    public class VisSwitchDot : VisualTimeElement
    {
        DynamicValueBase[] values;

        /// <summary>
        /// Holds the collection of dynamic values each of which is documented in this location
        /// </summary>
        public DynamicValueBase[] Values
        {
            get { return values; }
        }

        string changedVariables;

        /// <summary>
        /// store a string which each word contain name of one or more variables changed
        /// in this switch point location
        /// </summary>
        public string ChangedVariables
        {
            get { return changedVariables; }
            internal set { changedVariables = value; }
        }


        public VisSwitchDot(
                DynamicValueBase[] vals, 
                float x, float y, SizeF size)
        {
 
            this.values = vals;
            this.x = x;
            this.y = y;
            this.Size = size;
        }

        public override TimeSpan Time
        {
            // Only the first value's time is used. An empty array gives TimeSpan.Zero; a null
            // array throws NullReferenceException.
            get { if (values.Length > 0) { return this.values[0].Time; } else return TimeSpan.Zero; }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        protected override void SetShape()
        {
            shape = new GraphicsPath();
            // GDI+ measures angles clockwise with y pointing down, so a sweep from 180 to 360
            // draws the upper half. The flat edge lies on y and the dot rises above it.
            shape.AddPie(x - size.Width / 2,
                        y - size.Height / 2,
                        size.Width,
                        size.Height,
                        180, 180);
                    
        }
    }
}
