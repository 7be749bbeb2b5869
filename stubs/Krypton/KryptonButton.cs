// Stand-in for the Krypton toolkit's KryptonButton: a plain Button showing its Values and StateCommon.
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    /// <summary>
    /// A button (Windows Forms Button underneath).
    /// </summary>
    public class KryptonButton : Button
    {
        private Color _defaultBackColor;

        public KryptonButton()
        {
            _defaultBackColor = BackColor;
            TextImageRelation = TextImageRelation.ImageBeforeText;
            Values = new ButtonValues(ShowValues);
            StateCommon = new PaletteTripleRedirect(ShowValues);
        }

        public ButtonValues Values { get; private set; }

        public PaletteTripleRedirect StateCommon { get; private set; }

        /// <summary>
        /// The button's shown text; setting it sets Values.Text.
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
            // Values.Shown joins text and extra text into one string, unlike Krypton, which draws
            // the extra text as a separate second text.
            base.Text = Values.Shown;
            Image img = Values.Image;
            if (img is Bitmap && !Values.ImageTransparentColor.IsEmpty)
            {
                Bitmap bmp = new Bitmap(img);
                bmp.MakeTransparent(Values.ImageTransparentColor);
                img = bmp;
            }
            Image = img;
            ImageAlign = Align.Of(StateCommon.Content.Image.ImageH, StateCommon.Content.Image.ImageV);
            TextAlign = Align.Of(StateCommon.Content.ShortText.TextH, PaletteRelativeAlign.Center);
            if (StateCommon.Content.ShortText.Font != null)
                Font = StateCommon.Content.ShortText.Font;
            BackColor = StateCommon.Back.Color1.IsEmpty ? _defaultBackColor : StateCommon.Back.Color1;
        }
    }
}
