using System;
using System.Drawing;
using System.Windows.Forms;
using Xeml.Document;

namespace EvveRen
{
    /// <summary>
    /// Side panel of the mapping grid: holds the key map editor of the selected sample, moved
    /// down to the selected row's height (FkmTop).
    /// </summary>
    public class FkmPanelCtrl : UserControl
    {
        private KeyMapCtrl keyMapCtrl1;

        public FkmPanelCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The key map editor, for setting up the provider and the keys and for KeyMapChanged.
        /// </summary>
        public KeyMapCtrl KeyMapCtrl
        {
            get { return keyMapCtrl1; }
        }

        /// <summary>
        /// The map of the selected sample.
        /// </summary>
        public ForeignKeyMap KeyMap
        {
            get { return keyMapCtrl1.KeyMap; }
            set { keyMapCtrl1.KeyMap = value; }
        }

        /// <summary>
        /// The y position of the editor, that of the selected row; kept inside the panel.
        /// </summary>
        public int FkmTop
        {
            get { return keyMapCtrl1.Top; }
            set { keyMapCtrl1.Top = Math.Max(0, Math.Min(value, Height - keyMapCtrl1.Height)); }
        }

        private void InitializeComponent()
        {
            this.keyMapCtrl1 = new KeyMapCtrl();
            this.SuspendLayout();
            // 
            // keyMapCtrl1
            // 
            this.keyMapCtrl1.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.keyMapCtrl1.Location = new Point(3, 0);
            this.keyMapCtrl1.Name = "keyMapCtrl1";
            this.keyMapCtrl1.Size = new Size(209, 30);
            this.keyMapCtrl1.TabIndex = 0;
            // 
            // FkmPanelCtrl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.keyMapCtrl1);
            this.Name = "FkmPanelCtrl";
            this.Size = new Size(215, 603);
            this.ResumeLayout(false);
        }
    }
}
