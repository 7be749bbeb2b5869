namespace EvveRen.SampleCompiler
{
	partial class DataMappingCtrl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;


		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Xeml.Document.ForeignKeyMap foreignKeyMap1 = new Xeml.Document.ForeignKeyMap();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataMappingCtrl));
			this.kryptonPanel1 = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
			this.kryptonDataGridView1 = new ComponentFactory.Krypton.Toolkit.KryptonDataGridView();
			this.lookUpDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.LookupState = new System.Windows.Forms.DataGridViewImageColumn();
			this.sampleIdDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Germplasm = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Material = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.DevelopmentalStage = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.foreignKeyMappingDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.sampleMappingBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.fkmPanelCtrl1 = new EvveRen.FkmPanelCtrl();
			this.kryptonLabel2 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this.kryptonHeaderGroup2 = new ComponentFactory.Krypton.Toolkit.KryptonHeaderGroup();
			this.buttonSpecAutoMap = new ComponentFactory.Krypton.Toolkit.ButtonSpecHeaderGroup();
			this.buttonSpecClearMapping = new ComponentFactory.Krypton.Toolkit.ButtonSpecHeaderGroup();
			this.btnPasteMapping = new ComponentFactory.Krypton.Toolkit.ButtonSpecHeaderGroup();
			((System.ComponentModel.ISupportInitialize)(this.kryptonPanel1)).BeginInit();
			this.kryptonPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.kryptonDataGridView1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sampleMappingBindingSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.kryptonHeaderGroup2)).BeginInit();
			this.kryptonHeaderGroup2.Panel.SuspendLayout();
			this.kryptonHeaderGroup2.SuspendLayout();
			this.SuspendLayout();
			// 
			// kryptonPanel1
			// 
			this.kryptonPanel1.Controls.Add(this.kryptonDataGridView1);
			this.kryptonPanel1.Controls.Add(this.fkmPanelCtrl1);
			this.kryptonPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.kryptonPanel1.Location = new System.Drawing.Point(0, 0);
			this.kryptonPanel1.Name = "kryptonPanel1";
			this.kryptonPanel1.Size = new System.Drawing.Size(863, 603);
			this.kryptonPanel1.TabIndex = 0;
			// 
			// kryptonDataGridView1
			// 
			this.kryptonDataGridView1.AllowUserToAddRows = false;
			this.kryptonDataGridView1.AllowUserToDeleteRows = false;
			this.kryptonDataGridView1.AutoGenerateColumns = false;
			this.kryptonDataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.lookUpDataGridViewTextBoxColumn,
            this.LookupState,
            this.sampleIdDataGridViewTextBoxColumn,
            this.Germplasm,
            this.Material,
            this.DevelopmentalStage,
            this.foreignKeyMappingDataGridViewTextBoxColumn});
			this.kryptonDataGridView1.DataSource = this.sampleMappingBindingSource;
			this.kryptonDataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.kryptonDataGridView1.Location = new System.Drawing.Point(0, 0);
			this.kryptonDataGridView1.Name = "kryptonDataGridView1";
			this.kryptonDataGridView1.ReadOnly = true;
			this.kryptonDataGridView1.RowHeadersVisible = false;
			this.kryptonDataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.kryptonDataGridView1.Size = new System.Drawing.Size(648, 603);
			this.kryptonDataGridView1.TabIndex = 0;
			this.kryptonDataGridView1.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.kryptonDataGridView1_CellFormatting);
			this.kryptonDataGridView1.RowLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.kryptonDataGridView1_RowLeave);
			this.kryptonDataGridView1.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.kryptonDataGridView1_RowsAdded);
			this.kryptonDataGridView1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.kryptonDataGridView1_Scroll);
			this.kryptonDataGridView1.SelectionChanged += new System.EventHandler(this.kryptonDataGridView1_SelectionChanged);
			// 
			// lookUpDataGridViewTextBoxColumn
			// 
			this.lookUpDataGridViewTextBoxColumn.DataPropertyName = "LookUp";
			this.lookUpDataGridViewTextBoxColumn.HeaderText = "LookUp";
			this.lookUpDataGridViewTextBoxColumn.Name = "lookUpDataGridViewTextBoxColumn";
			this.lookUpDataGridViewTextBoxColumn.ReadOnly = true;
			this.lookUpDataGridViewTextBoxColumn.Visible = false;
			// 
			// LookupState
			// 
			this.LookupState.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
			this.LookupState.HeaderText = "";
			this.LookupState.Name = "LookupState";
			this.LookupState.ReadOnly = true;
			this.LookupState.Width = 5;
			// 
			// sampleIdDataGridViewTextBoxColumn
			// 
			this.sampleIdDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.sampleIdDataGridViewTextBoxColumn.DataPropertyName = "SampleId";
			this.sampleIdDataGridViewTextBoxColumn.HeaderText = "SampleId";
			this.sampleIdDataGridViewTextBoxColumn.Name = "sampleIdDataGridViewTextBoxColumn";
			this.sampleIdDataGridViewTextBoxColumn.ReadOnly = true;
			this.sampleIdDataGridViewTextBoxColumn.Width = 85;
			// 
			// Germplasm
			// 
			this.Germplasm.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.Germplasm.HeaderText = "Germplasm";
			this.Germplasm.Name = "Germplasm";
			this.Germplasm.ReadOnly = true;
			// 
			// Material
			// 
			this.Material.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.Material.HeaderText = "Material";
			this.Material.Name = "Material";
			this.Material.ReadOnly = true;
			// 
			// DevelopmentalStage
			// 
			this.DevelopmentalStage.HeaderText = "DevelopmentalStage";
			this.DevelopmentalStage.Name = "DevelopmentalStage";
			this.DevelopmentalStage.ReadOnly = true;
			// 
			// foreignKeyMappingDataGridViewTextBoxColumn
			// 
			this.foreignKeyMappingDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.foreignKeyMappingDataGridViewTextBoxColumn.DataPropertyName = "ForeignKeyMapping";
			this.foreignKeyMappingDataGridViewTextBoxColumn.HeaderText = "ForeignKeyMapping";
			this.foreignKeyMappingDataGridViewTextBoxColumn.Name = "foreignKeyMappingDataGridViewTextBoxColumn";
			this.foreignKeyMappingDataGridViewTextBoxColumn.ReadOnly = true;
			this.foreignKeyMappingDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			// 
			// sampleMappingBindingSource
			// 
			this.sampleMappingBindingSource.DataSource = typeof(EvveRen.SampleMapping);
			// 
			// fkmPanelCtrl1
			// 
			this.fkmPanelCtrl1.Dock = System.Windows.Forms.DockStyle.Right;
			this.fkmPanelCtrl1.FkmTop = 555;
			this.fkmPanelCtrl1.KeyMap = foreignKeyMap1;
			this.fkmPanelCtrl1.Location = new System.Drawing.Point(648, 0);
			this.fkmPanelCtrl1.Name = "fkmPanelCtrl1";
			this.fkmPanelCtrl1.Size = new System.Drawing.Size(215, 603);
			this.fkmPanelCtrl1.TabIndex = 1;
			// 
			// kryptonLabel2
			// 
			this.kryptonLabel2.Location = new System.Drawing.Point(64, 45);
			this.kryptonLabel2.Name = "kryptonLabel2";
			this.kryptonLabel2.Size = new System.Drawing.Size(114, 20);
			this.kryptonLabel2.TabIndex = 0;
			this.kryptonLabel2.Values.Text = "Here some options";
			// 
			// kryptonHeaderGroup2
			// 
			this.kryptonHeaderGroup2.ButtonSpecs.AddRange(new ComponentFactory.Krypton.Toolkit.ButtonSpecHeaderGroup[] {
            this.buttonSpecAutoMap,
            this.buttonSpecClearMapping,
            this.btnPasteMapping});
			this.kryptonHeaderGroup2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.kryptonHeaderGroup2.HeaderVisibleSecondary = false;
			this.kryptonHeaderGroup2.Location = new System.Drawing.Point(0, 0);
			this.kryptonHeaderGroup2.Name = "kryptonHeaderGroup2";
			this.kryptonHeaderGroup2.Panel.Controls.Add(this.kryptonPanel1);
			this.kryptonHeaderGroup2.Size = new System.Drawing.Size(865, 635);
			this.kryptonHeaderGroup2.TabIndex = 2;
			this.kryptonHeaderGroup2.ValuesPrimary.Heading = "Mapping";
			this.kryptonHeaderGroup2.ValuesPrimary.Image = ((System.Drawing.Image)(resources.GetObject("kryptonHeaderGroup2.ValuesPrimary.Image")));
			// 
			// buttonSpecAutoMap
			// 
			this.buttonSpecAutoMap.Text = "AutoMap";
			this.buttonSpecAutoMap.UniqueName = "A73726D9B8C24005A73726D9B8C24005";
			this.buttonSpecAutoMap.Click += new System.EventHandler(this.kryptonButtonAutomap_Click);
			// 
			// buttonSpecClearMapping
			// 
			this.buttonSpecClearMapping.Text = "Clear Selected Mapping";
			this.buttonSpecClearMapping.UniqueName = "0CDF2FCB934E41150CDF2FCB934E4115";
			this.buttonSpecClearMapping.Click += new System.EventHandler(this.buttonSpecClearMapping_Click);
			// 
			// btnPasteMapping
			// 
			this.btnPasteMapping.Text = "Paste Mapping";
			this.btnPasteMapping.UniqueName = "F767D6F5C5C64C24F767D6F5C5C64C24";
			this.btnPasteMapping.Click += new System.EventHandler(this.btnPasteMapping_Click);
			// 
			// DataMappingCtrl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.kryptonHeaderGroup2);
			this.Name = "DataMappingCtrl";
			this.Size = new System.Drawing.Size(865, 635);
			((System.ComponentModel.ISupportInitialize)(this.kryptonPanel1)).EndInit();
			this.kryptonPanel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.kryptonDataGridView1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sampleMappingBindingSource)).EndInit();
			this.kryptonHeaderGroup2.Panel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.kryptonHeaderGroup2)).EndInit();
			this.kryptonHeaderGroup2.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private ComponentFactory.Krypton.Toolkit.KryptonPanel kryptonPanel1;
		private ComponentFactory.Krypton.Toolkit.KryptonDataGridView kryptonDataGridView1;
		private System.Windows.Forms.BindingSource sampleMappingBindingSource;
		private ComponentFactory.Krypton.Toolkit.KryptonLabel kryptonLabel2;
		private System.Windows.Forms.DataGridViewTextBoxColumn providerDataGridViewTextBoxColumn;
		private EvveRen.FkmPanelCtrl fkmPanelCtrl1;
		private ComponentFactory.Krypton.Toolkit.KryptonHeaderGroup kryptonHeaderGroup2;
		private ComponentFactory.Krypton.Toolkit.ButtonSpecHeaderGroup buttonSpecAutoMap;
		private ComponentFactory.Krypton.Toolkit.ButtonSpecHeaderGroup buttonSpecClearMapping;
		private System.Windows.Forms.DataGridViewTextBoxColumn lookUpDataGridViewTextBoxColumn;
		private System.Windows.Forms.DataGridViewImageColumn LookupState;
		private System.Windows.Forms.DataGridViewTextBoxColumn sampleIdDataGridViewTextBoxColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn Germplasm;
		private System.Windows.Forms.DataGridViewTextBoxColumn Material;
		private System.Windows.Forms.DataGridViewTextBoxColumn DevelopmentalStage;
		private System.Windows.Forms.DataGridViewTextBoxColumn foreignKeyMappingDataGridViewTextBoxColumn;
		private ComponentFactory.Krypton.Toolkit.ButtonSpecHeaderGroup btnPasteMapping;
	}
}
