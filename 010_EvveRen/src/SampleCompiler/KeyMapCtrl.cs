using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xeml.Document;

namespace EvveRen
{
    /// <summary>
    /// Editor of a sample's foreign key map: one row per key the provider lists, a label and a
    /// combo whose list is filled from the provider (filtered by the other keys) when it opens.
    /// Every change of a value is written into KeyMap and raises KeyMapChanged.
    /// </summary>
    public class KeyMapCtrl : UserControl
    {
        private DataProviderResource _provider;
        private ForeignKeyMap _keyMapProtoType = new ForeignKeyMap();
        private ForeignKeyMap _keyMap = new ForeignKeyMap();
        private TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// True while the rows are being built, so their change events write nothing back.
        /// </summary>
        private bool _loading = false;

        public event EventHandler KeyMapChanged;

        public KeyMapCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The provider asked for the choices of each key.
        /// </summary>
        public void Setup(DataProviderResource provider)
        {
            _provider = provider;
        }

        /// <summary>
        /// The keys every map is edited with, in their order; a map lacking one gets it empty.
        /// </summary>
        public ForeignKeyMap KeyMapProtoType
        {
            set { _keyMapProtoType = value ?? new ForeignKeyMap(); BuildRows(); }
        }

        /// <summary>
        /// The map edited; edits are written into this object.
        /// </summary>
        public ForeignKeyMap KeyMap
        {
            get { return _keyMap; }
            set { _keyMap = value ?? new ForeignKeyMap(); BuildRows(); }
        }

        private void BuildRows()
        {
            _loading = true;
            foreach (ForeignKeyValue fkv in _keyMapProtoType)
            {
                if (!_keyMap.ContainsKey(fkv.Key)) _keyMap.Add(fkv.Key, fkv.Value);
            }
            tableLayoutPanel1.SuspendLayout();
            tableLayoutPanel1.Controls.Clear();
            tableLayoutPanel1.RowCount = 0;
            foreach (ForeignKeyValue fkv in _keyMap)
            {
                Label lbl = new Label() { Text = fkv.Key, AutoSize = true, Anchor = AnchorStyles.Left };
                ComboBox cb = new ComboBox() { Name = fkv.Key, Text = fkv.Value, Dock = DockStyle.Fill };
                cb.DropDown += new EventHandler(OnKeyDropDown);
                cb.TextChanged += new EventHandler(OnKeyValueChanged);
                tableLayoutPanel1.RowCount++;
                tableLayoutPanel1.Controls.Add(lbl, 0, tableLayoutPanel1.RowCount - 1);
                tableLayoutPanel1.Controls.Add(cb, 1, tableLayoutPanel1.RowCount - 1);
            }
            tableLayoutPanel1.ResumeLayout();
            _loading = false;
        }

        /// <summary>
        /// Lists the values the provider knows for the key, given the other keys filled in.
        /// </summary>
        private void OnKeyDropDown(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (_provider == null || _provider.ComponentState != ComponentLoadState.Loaded) return;
            Dictionary<string, string> filter = _keyMap.Where(x => x.Key != cb.Name && !string.IsNullOrEmpty(x.Value)).ToDictionary(x => x.Key, x => x.Value);
            string text = cb.Text;
            cb.Items.Clear();
            cb.Items.AddRange(_provider.Provider.FilterKeyValues(cb.Name, filter).Cast<object>().ToArray());
            cb.Text = text;
        }

        private void OnKeyValueChanged(object sender, EventArgs e)
        {
            if (_loading) return;
            ComboBox cb = sender as ComboBox;
            _keyMap[cb.Name] = cb.Text;
            if (KeyMapChanged != null) KeyMapChanged(this, new EventArgs());
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Dock = DockStyle.Top;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Size = new Size(200, 0);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // KeyMapCtrl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "KeyMapCtrl";
            this.Size = new Size(200, 30);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
