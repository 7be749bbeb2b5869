// Stand-in for the Krypton toolkit's value and state holders (Values, StateCommon): plain property bags
// that tell their owning control to show the change.
using System;
using System.Drawing;

namespace ComponentFactory.Krypton.Toolkit
{
    /// <summary>
    /// Text, extra text and image of a label or button.
    /// </summary>
    public class LabelValues
    {
        protected readonly Action _changed;
        private string _text = "";
        private string _extraText = "";
        private Image _image;

        internal LabelValues(Action changed)
        {
            _changed = changed;
        }

        public string Text
        {
            get { return _text; }
            set { _text = value ?? ""; _changed(); }
        }

        public string ExtraText
        {
            get { return _extraText; }
            set { _extraText = value ?? ""; _changed(); }
        }

        public Image Image
        {
            get { return _image; }
            set { _image = value; _changed(); }
        }

        /// <summary>
        /// The text shown: the text followed by the extra text.
        /// </summary>
        internal string Shown
        {
            get { return _extraText.Length == 0 ? _text : _text + " " + _extraText; }
        }
    }

    /// <summary>
    /// Images of a button's checked states (a plain button has none; they are kept only).
    /// </summary>
    public class ButtonImageStates
    {
        public Image ImageCheckedNormal { get; set; }
        public Image ImageCheckedPressed { get; set; }
        public Image ImageCheckedTracking { get; set; }
    }

    /// <summary>
    /// Values of a button: those of a label plus the image's transparent colour and checked-state images.
    /// </summary>
    public class ButtonValues : LabelValues
    {
        private Color _imageTransparentColor = Color.Empty;

        internal ButtonValues(Action changed)
            : base(changed)
        {
            ImageStates = new ButtonImageStates();
        }

        public Color ImageTransparentColor
        {
            get { return _imageTransparentColor; }
            set { _imageTransparentColor = value; _changed(); }
        }

        public ButtonImageStates ImageStates { get; private set; }
    }

    /// <summary>
    /// Heading, description and image of a header.
    /// </summary>
    public class HeaderValues
    {
        private readonly Action _changed;
        private string _heading = "";
        private string _description = "";
        private Image _image;

        internal HeaderValues(Action changed)
        {
            _changed = changed;
        }

        public string Heading
        {
            get { return _heading; }
            set { _heading = value ?? ""; _changed(); }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value ?? ""; _changed(); }
        }

        public Image Image
        {
            get { return _image; }
            set { _image = value; _changed(); }
        }

        /// <summary>
        /// The text shown: the heading followed by the description.
        /// </summary>
        internal string Shown
        {
            get { return _description.Length == 0 ? _heading : _heading + "  " + _description; }
        }
    }

    /// <summary>
    /// Text look: font and horizontal alignment.
    /// </summary>
    public class PaletteText
    {
        private readonly Action _changed;
        private Font _font;
        private PaletteRelativeAlign _textH = PaletteRelativeAlign.Near;

        internal PaletteText(Action changed)
        {
            _changed = changed;
        }

        public Font Font
        {
            get { return _font; }
            set { _font = value; _changed(); }
        }

        public PaletteRelativeAlign TextH
        {
            get { return _textH; }
            set { _textH = value; _changed(); }
        }
    }

    /// <summary>
    /// Image placement: horizontal and vertical alignment.
    /// </summary>
    public class PaletteImage
    {
        private readonly Action _changed;
        private PaletteRelativeAlign _imageH = PaletteRelativeAlign.Near;
        private PaletteRelativeAlign _imageV = PaletteRelativeAlign.Center;

        internal PaletteImage(Action changed)
        {
            _changed = changed;
        }

        public PaletteRelativeAlign ImageH
        {
            get { return _imageH; }
            set { _imageH = value; _changed(); }
        }

        public PaletteRelativeAlign ImageV
        {
            get { return _imageV; }
            set { _imageV = value; _changed(); }
        }
    }

    /// <summary>
    /// Content look of a button: its text and image.
    /// </summary>
    public class PaletteContent
    {
        internal PaletteContent(Action changed)
        {
            ShortText = new PaletteText(changed);
            Image = new PaletteImage(changed);
        }

        public PaletteText ShortText { get; private set; }
        public PaletteImage Image { get; private set; }
    }

    /// <summary>
    /// Background look: its colour (Color.Empty = the default).
    /// </summary>
    public class PaletteBack
    {
        private readonly Action _changed;
        private Color _color1 = Color.Empty;

        internal PaletteBack(Action changed)
        {
            _changed = changed;
        }

        public Color Color1
        {
            get { return _color1; }
            set { _color1 = value; _changed(); }
        }
    }

    /// <summary>
    /// Common look of a label.
    /// </summary>
    public class PaletteContentJustText
    {
        internal PaletteContentJustText(Action changed)
        {
            ShortText = new PaletteText(changed);
        }

        public PaletteText ShortText { get; private set; }
    }

    /// <summary>
    /// Common look of a button: background and content.
    /// </summary>
    public class PaletteTripleRedirect
    {
        internal PaletteTripleRedirect(Action changed)
        {
            Back = new PaletteBack(changed);
            Content = new PaletteContent(changed);
        }

        public PaletteBack Back { get; private set; }
        public PaletteContent Content { get; private set; }
    }

    internal static class Align
    {
        /// <summary>
        /// Maps a horizontal and vertical relative alignment to a ContentAlignment.
        /// </summary>
        internal static ContentAlignment Of(PaletteRelativeAlign h, PaletteRelativeAlign v)
        {
            int col = h == PaletteRelativeAlign.Near ? 0 : (h == PaletteRelativeAlign.Center ? 1 : 2);
            int row = v == PaletteRelativeAlign.Near ? 0 : (v == PaletteRelativeAlign.Center ? 1 : 2);
            return (ContentAlignment)(1 << (row * 4 + col));
        }
    }
}
