/*
 * Hosts a TimeSpanBox in a ToolStrip, turns on the box's info label, and passes the Value property
 * straight through to the hosted box.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;

namespace Caldaza.Common.Controls
{
    public class ToolStripTimeSpanBox : ToolStripControlHost
    {
        public TimeSpanBox TimeSpanBox
        {
            get
            {
                return Control as TimeSpanBox;
            }
        }
        public TimeSpan Value { get { return TimeSpanBox.Value; } set { TimeSpanBox.Value = value; } }
        public ToolStripTimeSpanBox()
            : base(new TimeSpanBox(), "TimeSpanBox")
        {
            TimeSpanBox.DrawInfoLabel = true;
            // AutoSize is off, so the item's height is copied from the box only once, here. Later
            // changes to the box's height are not followed.
            this.AutoSize = false;
            this.Height = TimeSpanBox.Height;
        }
    }
}
