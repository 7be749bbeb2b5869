using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;


namespace EvveRen
{
    /// <summary>
    /// Panel that keeps every child 25 pixels narrower than itself, both when it is resized and
    /// when a child is added.
    /// </summary>
    public class StackPanel : FlowLayoutPanel
    {
        // =========
        // Properties
        // =========
        public new FlowDirection FlowDirection
        {
            get
            {
                return base.FlowDirection;
            }
            set
            {
            }
        }
        private new Boolean WrapContents
        {
            get
            {
                return base.WrapContents;
            }
            set
            {
            }
        }


        // =========
        // Members
        // =========
        private System.ComponentModel.IContainer components = null;


        // =========
        // Constructor
        // =========
        public StackPanel()
        {
            InitializeComponent();
            FlowDirection = FlowDirection.TopDown;
            WrapContents = false;
        }

        /// <summary>Respond to the control being resized.</summary>
        /// <param name="eventargs">An EventArgs object describing the event parameters.</param>
        protected override void OnResize(EventArgs eventargs)
        {
            // MinimumSize is raised or lowered before Width is set, so an older, larger minimum
            // cannot clamp the new width. For example, a panel 300 wide gives each child a width
            // of 275.
            foreach (Control c in Controls)
            {
                // Resize them so they fit
                c.MinimumSize = new Size(Width - 25, c.MinimumSize.Height);
                c.Width = Width - 25;
            }

            // Fire the base class event
            base.OnResize(eventargs);
        }


        protected override void OnControlAdded(ControlEventArgs e)
        {
            // A new child gets the same width at once, so it matches its siblings before the next
            // resize.
            e.Control.MinimumSize = new Size(Width - 25, e.Control.MinimumSize.Height);
            e.Control.Width = Width - 25;

            // The base call comes after sizing, so ControlAdded handlers see the final width.
            base.OnControlAdded(e);
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }


        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="T:System.Windows.Forms.Control"/> is reclaimed by garbage collection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is only disposed on an explicit Dispose, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }

}
