// Stand-in for the Krypton toolkit's KryptonHeaderGroup: a plain Panel with a primary header strip (heading,
// description, image and one Button per ButtonSpecHeaderGroup), a secondary header strip and an inner KryptonPanel.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    /// <summary>
    /// A group with a header of buttons above its panel (Windows Forms Panel underneath).
    /// </summary>
    public class KryptonHeaderGroup : Panel, ISupportInitialize
    {
        private readonly Panel _primary = new Panel();
        private readonly Label _primaryLabel = new Label();
        private readonly Label _secondaryLabel = new Label();
        private readonly KryptonPanel _panel = new KryptonPanel();

        public KryptonHeaderGroup()
        {
            _primaryLabel.Dock = DockStyle.Fill;
            _primaryLabel.TextAlign = ContentAlignment.MiddleLeft;
            _primaryLabel.ImageAlign = ContentAlignment.MiddleLeft;
            _primaryLabel.Font = new Font(Control.DefaultFont, FontStyle.Bold);
            _primary.Controls.Add(_primaryLabel);
            _primary.Dock = DockStyle.Top;
            _primary.Height = 26;
            _primary.BackColor = SystemColors.ActiveCaption;
            _secondaryLabel.Dock = DockStyle.Bottom;
            _secondaryLabel.Height = 20;
            _secondaryLabel.TextAlign = ContentAlignment.MiddleLeft;
            _panel.Dock = DockStyle.Fill;
            Controls.Add(_panel);
            Controls.Add(_secondaryLabel);
            Controls.Add(_primary);
            ValuesPrimary = new HeaderValues(ShowValues);
            ValuesSecondary = new HeaderValues(ShowValues);
            ButtonSpecs = new ButtonSpecCollection(_primary);
        }

        /// <summary>
        /// The container below the header(s) that holds the group's controls.
        /// </summary>
        public KryptonPanel Panel
        {
            get { return _panel; }
        }

        public HeaderValues ValuesPrimary { get; private set; }

        public HeaderValues ValuesSecondary { get; private set; }

        public ButtonSpecCollection ButtonSpecs { get; private set; }

        public bool HeaderVisibleSecondary
        {
            get { return _secondaryLabel.Visible; }
            set { _secondaryLabel.Visible = value; }
        }

        /// <summary>
        /// The group's text, the same as ValuesPrimary.Heading.
        /// </summary>
        public override string Text
        {
            get { return ValuesPrimary == null ? base.Text : ValuesPrimary.Heading; }
            set { if (ValuesPrimary == null) base.Text = value; else ValuesPrimary.Heading = value; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        private void ShowValues()
        {
            if (ValuesPrimary == null || ValuesSecondary == null)
                return;
            _primaryLabel.Text = ValuesPrimary.Shown;
            _primaryLabel.Image = ValuesPrimary.Image;
            _secondaryLabel.Text = ValuesSecondary.Shown;
            _secondaryLabel.Image = ValuesSecondary.Image;
        }

        /// <summary>
        /// The button specs of a header group; each shows as a Button at the right of the primary header.
        /// </summary>
        public class ButtonSpecCollection : List<ButtonSpecHeaderGroup>
        {
            private readonly Control _header;

            internal ButtonSpecCollection(Control header)
            {
                _header = header;
            }

            public new void Add(ButtonSpecHeaderGroup spec)
            {
                base.Add(spec);
                Button b = spec.CreateButton();
                b.Dock = DockStyle.Right;
                _header.Controls.Add(b);
                b.BringToFront();
            }

            public new void AddRange(IEnumerable<ButtonSpecHeaderGroup> specs)
            {
                foreach (ButtonSpecHeaderGroup spec in specs)
                    Add(spec);
            }
        }
    }
}
