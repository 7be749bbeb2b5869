namespace Xeml.Visualization.Controls
{
    partial class AdvancedXemlViewer
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            splitContainerMain = new System.Windows.Forms.SplitContainer();
            xemlViewer = new Xeml.Visualization.Controls.XemlViewer();
            mtls = new Xeml.Visualization.Controls.MultiTimeLineScale();
            splitContainerMain.Panel1.SuspendLayout();
            splitContainerMain.Panel2.SuspendLayout();
            splitContainerMain.SuspendLayout();
            SuspendLayout();
            // 
            // splitContainerMain
            // 
            splitContainerMain.BackColor = System.Drawing.SystemColors.Control;
            splitContainerMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            splitContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainerMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            splitContainerMain.IsSplitterFixed = true;
            splitContainerMain.Location = new System.Drawing.Point(0, 0);
            splitContainerMain.Name = "splitContainerMain";
            splitContainerMain.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainerMain.Panel1
            // 
            splitContainerMain.Panel1.Controls.Add(xemlViewer);
            // 
            // splitContainerMain.Panel2
            // 
            splitContainerMain.Panel2.BackColor = System.Drawing.SystemColors.Control;
            splitContainerMain.Panel2.Controls.Add(mtls);
            splitContainerMain.Size = new System.Drawing.Size(638, 392);
            splitContainerMain.SplitterDistance = 281;
            splitContainerMain.SplitterWidth = 1;
            splitContainerMain.TabIndex = 0;
            // 
            // xemlViewer
            // 
            xemlViewer.AutoScroll = true;
            xemlViewer.AutoScrollMinSize = new System.Drawing.Size(70, 85);
            xemlViewer.BackColor = System.Drawing.Color.White;
            xemlViewer.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            xemlViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            xemlViewer.DrawAreaStyle = DrawAreaStyle.GreenMetal;
            xemlViewer.HasFocus = false;
            xemlViewer.Location = new System.Drawing.Point(0, 0);
            xemlViewer.Name = "xemlViewer";
            xemlViewer.Size = new System.Drawing.Size(636, 279);
            xemlViewer.StoryAreaHeight = 60;
            xemlViewer.TabIndex = 0;
            xemlViewer.Text = "xemlViewer1";
            xemlViewer.XemlDoc = null;
            // 
            // mtls
            // 
            mtls.AutoScroll = true;
            mtls.AutoScrollMinSize = new System.Drawing.Size(70, 80);
            mtls.BackColor = System.Drawing.Color.White;
            mtls.Dock = System.Windows.Forms.DockStyle.Fill;
            mtls.DrawAreaStyle = DrawAreaStyle.GreenMetal;
            mtls.Location = new System.Drawing.Point(0, 0);
            mtls.MouseIsDown = false;
            mtls.MouseIsOver = false;
            mtls.Name = "mtls";
            mtls.RowHeaderWidth = 50;
            mtls.Size = new System.Drawing.Size(636, 108);
            mtls.TabIndex = 0;
            mtls.Text = "multiTimeLineScale1";
            // 
            // AdvancedXemlViewer
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(splitContainerMain);
            Name = "AdvancedXemlViewer";
            Size = new System.Drawing.Size(638, 392);
            splitContainerMain.Panel1.ResumeLayout(false);
            splitContainerMain.Panel2.ResumeLayout(false);
            splitContainerMain.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainerMain;
        private MultiTimeLineScale mtls;
        private XemlViewer xemlViewer;
    }
}
