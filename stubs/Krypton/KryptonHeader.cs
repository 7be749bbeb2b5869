// Stand-in for the Krypton toolkit's KryptonHeader: a plain Label showing Values.Heading, Values.Description and Values.Image.
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    /// <summary>
    /// A header strip (Windows Forms Label underneath).
    /// </summary>
    public class KryptonHeader : Label
    {
        public KryptonHeader()
        {
            TextAlign = ContentAlignment.MiddleLeft;
            ImageAlign = ContentAlignment.MiddleLeft;
            Font = new Font(Control.DefaultFont, FontStyle.Bold);
            BackColor = SystemColors.ActiveCaption;
            Values = new HeaderValues(ShowValues);
        }

        public HeaderValues Values { get; private set; }

        /// <summary>
        /// The header's shown text; setting it sets Values.Heading.
        /// </summary>
        public override string Text
        {
            get { return base.Text; }
            set { if (Values == null) base.Text = value; else Values.Heading = value; }
        }

        private void ShowValues()
        {
            if (Values == null)
                return;
            base.Text = Values.Shown;
            Image = Values.Image;
        }
    }
}
