namespace GanttDemo
{
    partial class Form1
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            KS.Gantt.ResourceItemComparerByName resourceItemComparerByName1 = new KS.Gantt.ResourceItemComparerByName();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.gantt1 = new KS.Gantt.Gantt();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.ganttDataGrid1 = new KS.Gantt.GanttDataGrid();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelTaskName = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelStartDate = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelEndDate = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelDuration = new System.Windows.Forms.ToolStripStatusLabel();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gantt1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ganttDataGrid1)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.propertyGrid1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(513, 311);
            this.splitContainer1.SplitterDistance = 208;
            this.splitContainer1.TabIndex = 0;
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid1.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.SelectedObject = this.gantt1;
            this.propertyGrid1.Size = new System.Drawing.Size(208, 311);
            this.propertyGrid1.TabIndex = 0;
            // 
            // gantt1
            // 
            this.gantt1.BackColor = System.Drawing.SystemColors.Window;
            this.gantt1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gantt1.Location = new System.Drawing.Point(0, 0);
            this.gantt1.Name = "gantt1";
            this.gantt1.PercentBarDeflate = new System.Drawing.Size(0, 8);
            this.gantt1.ResourceViewItemComparer = resourceItemComparerByName1;
            this.gantt1.Size = new System.Drawing.Size(167, 311);
            this.gantt1.TabIndex = 0;
            this.gantt1.Text = "gantt1";
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.ganttDataGrid1);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.gantt1);
            this.splitContainer2.Size = new System.Drawing.Size(301, 311);
            this.splitContainer2.SplitterDistance = 130;
            this.splitContainer2.TabIndex = 0;
            // 
            // ganttDataGrid1
            // 
            this.ganttDataGrid1.BackColor = System.Drawing.SystemColors.Window;
            this.ganttDataGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ganttDataGrid1.GanttControl = this.gantt1;
            this.ganttDataGrid1.Location = new System.Drawing.Point(0, 0);
            this.ganttDataGrid1.Name = "ganttDataGrid1";
            this.ganttDataGrid1.Size = new System.Drawing.Size(130, 311);
            this.ganttDataGrid1.TabIndex = 0;
            this.ganttDataGrid1.Text = "ganttDataGrid1";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelTaskName,
            this.toolStripStatusLabelStartDate,
            this.toolStripStatusLabelEndDate,
            this.toolStripStatusLabelDuration});
            this.statusStrip1.Location = new System.Drawing.Point(0, 311);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(513, 22);
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabelTaskName
            // 
            this.toolStripStatusLabelTaskName.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabelTaskName.Name = "toolStripStatusLabelTaskName";
            this.toolStripStatusLabelTaskName.Size = new System.Drawing.Size(274, 17);
            this.toolStripStatusLabelTaskName.Spring = true;
            this.toolStripStatusLabelTaskName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // toolStripStatusLabelStartDate
            // 
            this.toolStripStatusLabelStartDate.AutoSize = false;
            this.toolStripStatusLabelStartDate.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabelStartDate.Name = "toolStripStatusLabelStartDate";
            this.toolStripStatusLabelStartDate.Size = new System.Drawing.Size(80, 17);
            // 
            // toolStripStatusLabelEndDate
            // 
            this.toolStripStatusLabelEndDate.AutoSize = false;
            this.toolStripStatusLabelEndDate.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabelEndDate.Name = "toolStripStatusLabelEndDate";
            this.toolStripStatusLabelEndDate.Size = new System.Drawing.Size(80, 17);
            // 
            // toolStripStatusLabelDuration
            // 
            this.toolStripStatusLabelDuration.AutoSize = false;
            this.toolStripStatusLabelDuration.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabelDuration.Name = "toolStripStatusLabelDuration";
            this.toolStripStatusLabelDuration.Size = new System.Drawing.Size(64, 17);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(513, 333);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.statusStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form1";
            this.Text = "KS-Gantt Demo";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gantt1)).EndInit();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ganttDataGrid1)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.PropertyGrid propertyGrid1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelTaskName;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelStartDate;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelEndDate;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelDuration;
        private KS.Gantt.GanttDataGrid ganttDataGrid1;
        private KS.Gantt.Gantt gantt1;
    }
}
