using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using Xeml.Document.Contracts;

namespace Xeml.Visualization.Controls
{
    public partial class AdvancedXemlViewer : UserControl
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="AdvancedXemlViewer"/> class.
        /// </summary>
        public AdvancedXemlViewer()
        {
            // Must run first, because the scroll handlers below attach to the scale and viewer
            // that it creates.
            InitializeComponent();
            mtls.PxMapper = xemlViewer.PxMapper;

            // Links both directions: scrolling the scale in Panel2 moves the viewer, and scrolling
            // the viewer moves the scale.
            mtls.Scroll += new ScrollEventHandler(OnPanel2Scroll);
            xemlViewer.Scroll += new ScrollEventHandler(OnXemlViewerScroll);
        }
        #endregion



        #region Public Properties
        #region XemlViewer
        /// <summary>
        /// Gets the xeml viewer.
        /// </summary>
        /// <value>The xeml viewer.</value>
        /// <remarks>
        /// A shorter way of accessing the embedded XemlViewer.
        /// </remarks>
        public XemlViewer XemlViewer
        {
            get { return xemlViewer; }
        }
        #endregion



        #region XemlDoc
        /// <summary>
        /// Gets or sets the xeml doc.
        /// </summary>
        /// <value>The XemlViewer's XEML Document.</value>
        public IDocument XemlDoc
        {
            get
            {
                return xemlViewer.XemlDoc;
            }
            set
            {
                // Only the viewer receives the document; the scale is not touched here.
                xemlViewer.XemlDoc = value;
            }
        }
        #endregion
        #endregion



        #region Protected Methods
        /// <summary>
        /// Determines whether the specified charCode is an input char.
        /// </summary>
        /// <param name="charCode">The charCode.</param>
        /// <returns>
        /// <c>true</c> if charCode is an input char; otherwise, <c>false</c>.
        /// </returns>
        protected override bool IsInputChar(char charCode)
        {
            // Tracing only; Debug.WriteLine is dropped from non-debug builds, and the result is
            // always the base answer.
            Debug.WriteLine("AdvancedXemlViewer: IsInputKey ? " + charCode);
            return base.IsInputChar(charCode);
        }
        #endregion
        #region Private Events Handlers
        /// <summary>
        /// Called on xeml viewer scroll.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ScrollEventArgs"/> instance containing the event data.</param>
        /// <remarks>
        /// Forwards Horizontal Scroll event to the time line scale.
        /// </remarks>
        private void OnXemlViewerScroll(object sender, ScrollEventArgs e)
        {
            if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
            {
                // NewValue is a positive offset, which is the form the AutoScrollPosition setter
                // expects. Scrolling the viewer 120 px right sets the scale to X = 120.
                mtls.AutoScrollPosition = new Point(e.NewValue, -mtls.AutoScrollPosition.Y);
            }
        }

        /// <summary>
        /// Called on Panel2 scroll.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ScrollEventArgs"/> instance containing the event data.</param>
        /// <remarks>
        /// Forwards Horizontal Scroll event to XemlViewer.
        /// </remarks>
        private void OnPanel2Scroll(object sender, ScrollEventArgs e)
        {
            // Vertical scroll events are ignored, so only the time axis is shared.
            if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
            {
                xemlViewer.AutoScrollPosition = new Point(e.NewValue, -xemlViewer.AutoScrollPosition.Y);
            }
        }
        #endregion
    }
}
