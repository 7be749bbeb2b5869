// Stand-in for the Krypton toolkit's ButtonSpecHeaderGroup: a component that its KryptonHeaderGroup shows as a plain Button.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    /// <summary>
    /// A button of a header group's header.
    /// </summary>
    public class ButtonSpecHeaderGroup : Component
    {
        private readonly ToolTip _toolTip = new ToolTip();
        private Button _button;
        private string _text = "";
        private string _extraText = "";
        private Image _image;
        private string _toolTipBody = "";
        private ButtonEnabled _enabled = ButtonEnabled.True;

        public event EventHandler Click;

        public string Text
        {
            get { return _text; }
            set { _text = value ?? ""; ShowValues(); }
        }

        public string ExtraText
        {
            get { return _extraText; }
            set { _extraText = value ?? ""; ShowValues(); }
        }

        public Image Image
        {
            get { return _image; }
            set { _image = value; ShowValues(); }
        }

        public string ToolTipBody
        {
            get { return _toolTipBody; }
            set { _toolTipBody = value ?? ""; ShowValues(); }
        }

        /// <summary>
        /// This stub only stores the image and never shows it, unlike Krypton, which draws the
        /// tooltip image beside the tooltip body.
        /// </summary>
        public Image ToolTipImage { get; set; }

        public string UniqueName { get; set; }

        public ButtonEnabled Enabled
        {
            get { return _enabled; }
            set { _enabled = value; ShowValues(); }
        }

        /// <summary>
        /// Raises Click, as a press of the button does.
        /// </summary>
        public void PerformClick()
        {
            if (_enabled == ButtonEnabled.True && Click != null)
                Click(this, EventArgs.Empty);
        }

        internal Button CreateButton()
        {
            _button = new Button();
            _button.AutoSize = true;
            _button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _button.TextImageRelation = TextImageRelation.ImageBeforeText;
            _button.Click += delegate { PerformClick(); };
            ShowValues();
            return _button;
        }

        private void ShowValues()
        {
            if (_button == null)
                return;
            // The extra text is joined to the text with one space into a single string, unlike
            // Krypton, which draws it as a separate second text.
            _button.Text = _extraText.Length == 0 ? _text : _text + " " + _extraText;
            _button.Image = _image;
            _button.Enabled = _enabled == ButtonEnabled.True;
            _toolTip.SetToolTip(_button, _toolTipBody);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
