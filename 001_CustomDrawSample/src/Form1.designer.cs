using System.Windows.Forms;
using System.Drawing;

namespace CustomDrawSample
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
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this.ganttDataGrid1 = new KS.Gantt.GanttDataGrid();
      this.gantt1 = new KS.Gantt.Gantt();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.ganttDataGrid1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.gantt1)).BeginInit();
      this.SuspendLayout();
      // 
      // splitContainer1
      // 
      this.splitContainer1.Dock = DockStyle.Fill;
      this.splitContainer1.FixedPanel = FixedPanel.Panel1;
      this.splitContainer1.Location = new System.Drawing.Point(0, 0);
      this.splitContainer1.Name = "splitContainer1";
      // 
      // splitContainer1.Panel1
      // 
      this.splitContainer1.Panel1.Controls.Add(this.ganttDataGrid1);
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.Controls.Add(this.gantt1);
      this.splitContainer1.Size = new System.Drawing.Size(788, 483);
      this.splitContainer1.SplitterDistance = 166;
      this.splitContainer1.TabIndex = 0;
      // 
      // ganttDataGrid1
      // 
      this.ganttDataGrid1.BackColor = System.Drawing.SystemColors.Window;
      this.ganttDataGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.ganttDataGrid1.GanttControl = this.gantt1;
      this.ganttDataGrid1.Location = new System.Drawing.Point(0, 0);
      this.ganttDataGrid1.Name = "ganttDataGrid1";
      this.ganttDataGrid1.Size = new System.Drawing.Size(166, 483);
      this.ganttDataGrid1.TabIndex = 0;
      this.ganttDataGrid1.Text = "ganttDataGrid1";
      // 
      // gantt1
      // 
      this.gantt1.BackColor = System.Drawing.SystemColors.Window;
      this.gantt1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.gantt1.Location = new System.Drawing.Point(0, 0);
      this.gantt1.Name = "gantt1";
      this.gantt1.PercentBarDeflate = new System.Drawing.Size(0, 8);
      this.gantt1.Size = new System.Drawing.Size(618, 483);
      this.gantt1.TabIndex = 0;
      this.gantt1.Text = "gantt1";
      // 
      // Form1
      // 
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(788, 483);
      this.Controls.Add(this.splitContainer1);
      this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Name = "Form1";
      this.Text = "KS-Gantt Custom Draw Sample";
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel2.ResumeLayout(false);
      this.splitContainer1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.ganttDataGrid1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.gantt1)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion
  }
}
