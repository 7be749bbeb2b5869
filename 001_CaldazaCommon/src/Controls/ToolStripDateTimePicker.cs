/*
 * Hosts a standard DateTimePicker in a ToolStrip. It starts at the current local time, truncated
 * to the minute, and displays year through second in a fixed custom format.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design; 

namespace Caldaza.Common.Controls
{
    public class ToolStripDateTimePicker : ToolStripControlHost
    {
        public DateTimePicker DateTimePicker { get { return Control as DateTimePicker; } }
        public ToolStripDateTimePicker()
            : base(new DateTimePicker())
        {            
            DateTime now = DateTime.Now;
            // The value is rebuilt from its parts so that seconds and any sub-second ticks start
            // at zero.
            DateTimePicker.Value = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0);
            DateTimePicker.Format = DateTimePickerFormat.Custom;
            DateTimePicker.CustomFormat = "yyyy/MM/dd - HH:mm:ss";
        }
    }
}
