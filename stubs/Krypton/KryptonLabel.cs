// Stand-in for the Krypton toolkit's KryptonLabel: a plain Label showing Values.Text, Values.ExtraText and Values.Image.
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    /// <summary>
    /// A label (Windows Forms Label underneath).
    /// </summary>
    public class KryptonLabel : Label
    {
        private LabelStyle _labelStyle = LabelStyle.NormalControl;

        public KryptonLabel()
        {
            AutoSize = true;
            ImageAlign = ContentAlignment.MiddleLeft;
            Values = new LabelValues(ShowValues);
            StateCommon = new PaletteContentJustText(ShowValues);
        }

        public LabelValues Values { get; private set; }

        public PaletteContentJustText StateCommon { get; private set; }

        public LabelStyle LabelStyle
        {
            get { return _labelStyle; }
            set { _labelStyle = value; ShowValues(); }
        }

        /// <summary>
        /// The label's shown text; setting it sets Values.Text.
        /// </summary>
        public override string Text
        {
            get { return base.Text; }
            set { if (Values == null) base.Text = value; else Values.Text = value; }
        }

        private void ShowValues()
        {
            if (Values == null || StateCommon == null)
                return;
            base.Text = Values.Shown;
            Image = Values.Image;
            TextAlign = Align.Of(StateCommon.ShortText.TextH, PaletteRelativeAlign.Center);
            Font f = StateCommon.ShortText.Font ?? Control.DefaultFont;
            Font = _labelStyle == LabelStyle.ItalicControl ? new Font(f, FontStyle.Italic) : f;
        }
    }
}
