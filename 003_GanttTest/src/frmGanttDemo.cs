/*
 * Builds a demo window with a property grid, a task grid and a Gantt chart in nested splitters,
 * and fills the chart with sample resources, tasks, groups and dependencies when the form loads.
 * The constructor creates the controls through InitializeComponent and then attaches the chart and
 * grid events. Focus changes decide which control the property grid edits, and delete requests
 * must be confirmed in a message box. Move, resize, hover and granularity events all end in
 * ShowItemStatus, which writes the item's name, dates and duration to the status strip in a format
 * chosen by the chart's current granularity.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using KS.Gantt;

namespace Gantt_Test
{
	/// <summary>
	/// Demo form for the Gantt chart control.
	/// </summary>
	public class frmGanttDemo : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Outer splitter: the property grid sits in the left panel, and the right panel holds
		/// splitContainer2.
		/// </summary>
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.PropertyGrid propertyGrid1;
		/// <summary>
		/// Inner splitter with the task grid on the left and the chart on the right.
		/// </summary>
		private System.Windows.Forms.SplitContainer splitContainer2;
		/// <summary>
		/// Linked to gantt1 through its GanttControl property in InitializeComponent, so it lists
		/// that chart's items.
		/// </summary>
		private KS.Gantt.GanttDataGrid ganttDataGrid1;
		private KS.Gantt.Gantt gantt1;
		private StatusStrip statusStrip1;
		/// <summary>
		/// The four status labels are written only by ShowItemStatus; the task name label springs
		/// to take the space the fixed-width date and duration labels leave.
		/// </summary>
		private ToolStripStatusLabel toolStripStatusLabelTaskName;
		private ToolStripStatusLabel toolStripStatusLabelStartDate;
		private ToolStripStatusLabel toolStripStatusLabelEndDate;
		private ToolStripStatusLabel toolStripStatusLabelDuration;

		/// <summary>
		/// The handlers are attached after InitializeComponent because the control fields are still
		/// null until it runs.
		/// </summary>
		public frmGanttDemo()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// Eventhandler
			//
			gantt1.Enter += new EventHandler(gantt1_Enter);
			ganttDataGrid1.Enter += new EventHandler(ganttDataGrid1_Enter);
			// Double-clicking an item opens the chart's editor for it; the selection and delete
			// events below are confirmed or ignored by their handlers.
			gantt1.ItemDoubleClick +=new Gantt.ItemDoubleClickEventHandler(gantt1_ItemDoubleClick);
			gantt1.ItemSelected +=new Gantt.ItemSelectedEventHandler(gantt1_ItemSelected);
			gantt1.SelectionChanged +=new Gantt.SelectionChangedEventHandler(gantt1_SelectionChanged);
			gantt1.BeforeDelete +=new Gantt.BeforeDeleteEventHandler(gantt1_BeforeDelete);
			gantt1.DeletingItem +=new Gantt.DeletingItemEventHandler(gantt1_DeletingItem);
			gantt1.AfterDelete +=new Gantt.AfterDeleteEventHandler(gantt1_AfterDelete);
			// Moving, hovering, moving or resizing items, and granularity changes all refresh the
			// status strip through ShowItemStatus.
			gantt1.MovingItem +=new Gantt.MovingItemEventHandler(gantt1_MovingItem);
			gantt1.ItemsMoved += new EventHandler(gantt1_ItemsMoved);
			gantt1.ItemsResized += new EventHandler(gantt1_ItemsResized);
			gantt1.ItemHover += new Gantt.ItemHoverEventHandler(gantt1_ItemHover);
			gantt1.GranularityChanged += new EventHandler(gantt1_GranularityChanged);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose call, not during
			// finalization.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmGanttDemo));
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
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gantt1)).BeginInit();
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
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.propertyGrid1);
			this.splitContainer1.Panel1MinSize = 120;
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
			this.splitContainer1.Size = new System.Drawing.Size(597, 364);
			this.splitContainer1.SplitterDistance = 196;
			this.splitContainer1.TabIndex = 0;
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.propertyGrid1.Location = new System.Drawing.Point(0, 0);
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.SelectedObject = this.gantt1;
			this.propertyGrid1.Size = new System.Drawing.Size(196, 364);
			this.propertyGrid1.TabIndex = 0;
			// 
			// gantt1
			// 
			this.gantt1.BackColor = System.Drawing.SystemColors.Window;
			this.gantt1.BarAreaFormatStyle = ((KS.Gantt.BackgroundStyle)(resources.GetObject("gantt1.BarAreaFormatStyle")));
			this.gantt1.DayFormatStyle = ((KS.Gantt.HeaderFormatStyle)(resources.GetObject("gantt1.DayFormatStyle")));
			this.gantt1.DefaultBarFormatStyle = ((KS.Gantt.BarFormatStyle)(resources.GetObject("gantt1.DefaultBarFormatStyle")));
			this.gantt1.DefaultGroupLineStyle = ((KS.Gantt.BarFormatStyle)(resources.GetObject("gantt1.DefaultGroupLineStyle")));
			this.gantt1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gantt1.EndDate = new System.DateTime(2009, 12, 22, 22, 36, 20, 410);
			this.gantt1.GridLineStyle = ((KS.Gantt.LineStyle)(resources.GetObject("gantt1.GridLineStyle")));
			this.gantt1.HeaderBackgroundStyle = ((KS.Gantt.BackgroundStyle)(resources.GetObject("gantt1.HeaderBackgroundStyle")));
			this.gantt1.HeaderBottomLine = ((KS.Gantt.LineStyle)(resources.GetObject("gantt1.HeaderBottomLine")));
			this.gantt1.HourFormatStyle = ((KS.Gantt.HeaderFormatStyle)(resources.GetObject("gantt1.HourFormatStyle")));
			this.gantt1.Location = new System.Drawing.Point(0, 0);
			this.gantt1.MinMaxLineStyle = ((KS.Gantt.LineStyle)(resources.GetObject("gantt1.MinMaxLineStyle")));
			this.gantt1.MinuteFormatStyle = ((KS.Gantt.HeaderFormatStyle)(resources.GetObject("gantt1.MinuteFormatStyle")));
			this.gantt1.MonthFormatStyle = ((KS.Gantt.HeaderFormatStyle)(resources.GetObject("gantt1.MonthFormatStyle")));
			this.gantt1.Name = "gantt1";
			this.gantt1.PercentBarDeflate = new System.Drawing.Size(0, 8);
			this.gantt1.RelationLineStyle = ((KS.Gantt.LineStyle)(resources.GetObject("gantt1.RelationLineStyle")));
			this.gantt1.ResourceBarStyle = ((KS.Gantt.BarFormatStyle)(resources.GetObject("gantt1.ResourceBarStyle")));
			this.gantt1.ResourceBarStyleMode = KS.Gantt.Gantt.ResourceBarStyleModes.Double;
			this.gantt1.Size = new System.Drawing.Size(261, 364);
			this.gantt1.StartDate = new System.DateTime(2009, 10, 22, 22, 36, 20, 410);
			this.gantt1.TabIndex = 0;
			this.gantt1.Text = "gantt1";
			this.gantt1.TodayLineStyle = ((KS.Gantt.LineStyle)(resources.GetObject("gantt1.TodayLineStyle")));
			this.gantt1.ViewMode = KS.Gantt.Gantt.ViewModes.Week;
			this.gantt1.WeekendFormatStyle = ((KS.Gantt.HeaderFormatStyle)(resources.GetObject("gantt1.WeekendFormatStyle")));
			this.gantt1.WeekFormatStyle = ((KS.Gantt.HeaderFormatStyle)(resources.GetObject("gantt1.WeekFormatStyle")));
			this.gantt1.YearFormatStyle = ((KS.Gantt.HeaderFormatStyle)(resources.GetObject("gantt1.YearFormatStyle")));
			// 
			// splitContainer2
			// 
			this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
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
			this.splitContainer2.Size = new System.Drawing.Size(397, 364);
			this.splitContainer2.SplitterDistance = 132;
			this.splitContainer2.TabIndex = 0;
			// 
			// ganttDataGrid1
			// 
			this.ganttDataGrid1.BackColor = System.Drawing.SystemColors.Window;
			this.ganttDataGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ganttDataGrid1.GanttControl = this.gantt1;
			this.ganttDataGrid1.GroupRowColor = ((KS.Gantt.BackgroundStyle)(resources.GetObject("ganttDataGrid1.GroupRowColor")));
			this.ganttDataGrid1.HeaderBackground = ((KS.Gantt.GlossyBackgroundStyle)(resources.GetObject("ganttDataGrid1.HeaderBackground")));
			this.ganttDataGrid1.HeaderBorder = ((KS.Gantt.LineStyle)(resources.GetObject("ganttDataGrid1.HeaderBorder")));
			this.ganttDataGrid1.HeaderForeground = ((KS.Gantt.ForegroundStyle)(resources.GetObject("ganttDataGrid1.HeaderForeground")));
			this.ganttDataGrid1.Location = new System.Drawing.Point(0, 0);
			this.ganttDataGrid1.Name = "ganttDataGrid1";
			this.ganttDataGrid1.RowBorder = ((KS.Gantt.LineStyle)(resources.GetObject("ganttDataGrid1.RowBorder")));
			this.ganttDataGrid1.RowColor = ((KS.Gantt.BackgroundStyle)(resources.GetObject("ganttDataGrid1.RowColor")));
			this.ganttDataGrid1.SelectedRowColor = ((KS.Gantt.BackgroundStyle)(resources.GetObject("ganttDataGrid1.SelectedRowColor")));
			this.ganttDataGrid1.Size = new System.Drawing.Size(132, 364);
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
			this.statusStrip1.Location = new System.Drawing.Point(0, 364);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(597, 22);
			this.statusStrip1.TabIndex = 1;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// toolStripStatusLabelTaskName
			// 
			this.toolStripStatusLabelTaskName.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
			this.toolStripStatusLabelTaskName.Name = "toolStripStatusLabelTaskName";
			this.toolStripStatusLabelTaskName.Size = new System.Drawing.Size(327, 17);
			this.toolStripStatusLabelTaskName.Spring = true;
			this.toolStripStatusLabelTaskName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// toolStripStatusLabelStartDate
			// 
			this.toolStripStatusLabelStartDate.AutoSize = false;
			this.toolStripStatusLabelStartDate.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
			this.toolStripStatusLabelStartDate.Name = "toolStripStatusLabelStartDate";
			this.toolStripStatusLabelStartDate.Size = new System.Drawing.Size(80, 17);
			// 
			// toolStripStatusLabelEndDate
			// 
			this.toolStripStatusLabelEndDate.AutoSize = false;
			this.toolStripStatusLabelEndDate.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
			this.toolStripStatusLabelEndDate.Name = "toolStripStatusLabelEndDate";
			this.toolStripStatusLabelEndDate.Size = new System.Drawing.Size(80, 17);
			// 
			// toolStripStatusLabelDuration
			// 
			this.toolStripStatusLabelDuration.AutoSize = false;
			this.toolStripStatusLabelDuration.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
			this.toolStripStatusLabelDuration.Name = "toolStripStatusLabelDuration";
			this.toolStripStatusLabelDuration.Size = new System.Drawing.Size(64, 17);
			// 
			// frmGanttDemo
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(597, 386);
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.statusStrip1);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(200, 200);
			this.Name = "frmGanttDemo";
			this.Text = "KS-Gantt Demo";
			this.Load += new System.EventHandler(this.frmGanttDemo_Load);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gantt1)).EndInit();
			this.splitContainer2.Panel1.ResumeLayout(false);
			this.splitContainer2.Panel2.ResumeLayout(false);
			this.splitContainer2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ganttDataGrid1)).EndInit();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Runs once when the form loads and fills the chart with sample data; item creation is
		/// bracketed by SuspendItemLayout and ResumeItemLayout, so the two calls must stay paired.
		/// </summary>
		private void frmGanttDemo_Load(object sender, System.EventArgs e)
		{
			gantt1.ShowIcons = false;

			//
			// Timeline
			//
			gantt1.StartDate = DateTime.Now.AddMonths(0);
			// The visible range starts two months wide from now, while every sample task below
			// uses fixed dates.
			gantt1.EndDate = DateTime.Now.AddMonths(2);

			//
			// Normal Column
			//
			GanttDataColumn gdc = ganttDataGrid1.TaskColumns.Add("MyColumn","My Column");
			// Cells in this column are edited by picking from a list whose display texts map to
			// the values given as the second argument.
			gdc.EditType = GanttEditTypes.ItemValueList;
			gdc.AddValueListItem("",null);
			gdc.AddValueListItem("Banana",1);
			gdc.AddValueListItem("Tomato",2);
			gdc.AddValueListItem("Orange",3);

			//
			// CheckBox Column
			//
			gdc = ganttDataGrid1.TaskColumns.Add("MyCheckBox","Checkbox Column");
			// Checkbox cells are centred in the column.
			gdc.EditType = GanttEditTypes.CheckBox;
			gdc.TextAlignment = StringAlignment.Center;

			// Item layout stays suspended until ResumeItemLayout near the end of this method,
			// after dependencies, auto-moving and zooming are done.
			gantt1.SuspendItemLayout();
			
			// Each resource gets a name, a role and a numeric rate.
			ResourceItem r1	= gantt1.AddResource("Paul Weber",		"Developer",				100.00);
			ResourceItem r2 = gantt1.AddResource("Lisa Hart",	"Project-Manager",			140.00);
			ResourceItem r3 = gantt1.AddResource("Mark Olsen",		"Not Assigned Resource",	100.00);
			ResourceItem r4 = gantt1.AddResource("Jane Doyle",	"Marketing",				 75.00);
			ResourceItem r5 = gantt1.AddResource("Nina Frost",	"Office",					 48.00);

			// ColorCycle after every item
			// a little help to set different colors
			ColorCycler cc = new ColorCycler();

			TaskItem ti1 = gantt1.AddTask(new DateTime(2010,1,2),new DateTime(2010,1,20),"TaskItem 1");
			ti1.PercentDone = .82;
			ti1.AddResource(r1,.5);
			ti1.AddResource(r2,.5);
			ti1.AddResource(r4,.7);
			// Alpha 128 makes the next cycler color about half transparent while keeping its RGB.
			ti1.FormatStyle.BackgroundStyle.Color = Color.FromArgb(128,cc.PopColor());
			ti1.Status = TaskItem.TaskStates.Finished;
			ti1.Priority = TaskItem.TaskPriorities.Low;
			// The key must match the name passed to TaskColumns.Add above for the value to land in
			// that column.
			ti1.SetProperty("MyColumn","Value 1");

			TaskItem ti2 = gantt1.AddTask(new DateTime(2010,1,22),new DateTime(2010,2,27),"TaskItem 2");
			ti2.PercentDone = .63;
			ti2.FormatStyle.BackgroundStyle.Color = Color.FromArgb(128,cc.PopColor());
			ti2.AddResource(r1,.5);
			ti2.AddResource(r2,.7);
			ti2.AddDependence(ti1,5);
			ti2.Status = TaskItem.TaskStates.Finished;
			ti2.Priority = TaskItem.TaskPriorities.Urgent;
			ti2.SetProperty("MyColumn","Value 2");

			TaskItem ti3 = gantt1.AddTask(new DateTime(2010,1,12),new DateTime(2010,2,20),"TaskItem 3");
			ti3.PercentDone = .33;
			ti3.FormatStyle.BackgroundStyle.Color = Color.FromArgb(128,cc.PopColor());
			ti3.AddResource(r1,.5);
			ti3.AddResource(r2,.3);
			ti3.AddResource(r4,.8);
			ti3.AddDependence(ti2);
			ti3.Status = TaskItem.TaskStates.Delayed;
			ti3.Priority = TaskItem.TaskPriorities.High;
			
			TaskItem ti4 = gantt1.AddTask(new DateTime(2010,3,5),new DateTime(2010,3,20),"TaskItem 4");
			ti4.PercentDone = .3;
			ti4.FormatStyle.BackgroundStyle.Color = Color.FromArgb(128,cc.PopColor());
			ti4.AddResource(r1,.5);
			ti4.AddResource(r4,.9);
			ti4.AddDependence(ti3);
			ti4.Status = TaskItem.TaskStates.Running;
			ti4.Priority = TaskItem.TaskPriorities.Low;

			// Start and end are the same moment, and IsMilestone marks it as a milestone instead
			// of a bar.
			TaskItem m1 = gantt1.AddTask(new DateTime(2010,3,21),new DateTime(2010,3,21),"Milestone 1");
			m1.IsMilestone = true;
			m1.FormatStyle.BackgroundStyle.Color = Color.FromArgb(128,cc.PopColor());
			m1.AddDependence(ti4);
			
			TaskItem ti5 = gantt1.AddTask(new DateTime(2010,4,5),new DateTime(2010,4,12),"TaskItem 5");
			ti5.PercentDone = .3;
			ti5.FormatStyle.BackgroundStyle.Color = Color.FromArgb(128,cc.PopColor());
			ti5.AddResource(r1,.5);
			ti5.Status = TaskItem.TaskStates.Running;
			ti5.Priority = TaskItem.TaskPriorities.Normal;

			TaskItem ti6 = gantt1.AddTask(new DateTime(2010,4,15),new DateTime(2010,4,22),"TaskItem 6");
			ti6.PercentDone = .3;
			ti6.FormatStyle.BackgroundStyle.Color = Color.FromArgb(128,cc.PopColor());
			ti6.AddResource(r1,.5);
			ti6.AddResource(r5,.6);
			ti6.AddDependence(ti5);
			ti6.Status = TaskItem.TaskStates.Delayed;
			ti6.Priority = TaskItem.TaskPriorities.Urgent;

			TaskItem ti7 = gantt1.AddTask(new DateTime(2010,4,22),new DateTime(2010,5,3),"TaskItem 7");
			ti7.PercentDone = .3;
			ti7.FormatStyle.BackgroundStyle.Color = Color.FromArgb(128,cc.PopColor());
			ti7.AddResource(r1,.5);
			ti7.AddResource(r5,.7);
			ti7.AddDependence(ti6);
			ti7.Status = TaskItem.TaskStates.NotDone;
			ti7.Priority = TaskItem.TaskPriorities.High;

			TaskItem ti8 = gantt1.AddTask(new DateTime(2010,5,5),new DateTime(2010,5,16),"TaskItem 8");
			ti8.PercentDone = .3;
			ti8.FormatStyle.BackgroundStyle.Color = Color.FromArgb(128,cc.PopColor());
			ti8.AddResource(r1,.5);
			ti8.AddResource(r5,.3);
			ti8.AddResource(r4,.6);
			ti8.AddDependence(ti7);
			ti8.Status = TaskItem.TaskStates.NotDone;
			ti8.Priority = TaskItem.TaskPriorities.Normal;

			GroupItem gi1 = gantt1.AddGroup("Group 1");
			// Children are picked by position in gantt1.Tasks rather than by variable, so adding,
			// removing or reordering the AddTask calls above changes which tasks end up in each
			// group.
			gi1.AddChild(gantt1.Tasks[0]);
			gi1.AddChild(gantt1.Tasks[1]);
			gi1.AddChild(gantt1.Tasks[2]);
			gi1.AddChild(gantt1.Tasks[3]);
			gi1.AddChild(gantt1.Tasks[4]);

			GroupItem gi2 = gantt1.AddGroup("Group 2");
			gi2.AddChild(gantt1.Tasks[5]);
			gi2.AddChild(gantt1.Tasks[6]);
			gi2.AddChild(gantt1.Tasks[7]);
			gi2.AddChild(gantt1.Tasks[8]);

			// This group takes Group 1 and Group 2 as children, which nests them one level under
			// it.
			GroupItem gi3 = gantt1.AddGroup("Group 0");
			gi3.AddChild(gi1);
			gi3.AddChild(gi2);
				
			TaskItem ti9 = gantt1.AddTask(new DateTime(2010,5,5),new DateTime(2010,5,16),"TaskItem 9");
			ti9.PercentDone = .3;
			ti9.FormatStyle.BackgroundStyle.Color = Color.FromArgb(128,cc.PopColor());
			ti9.AddResource(r1,.5);
			ti9.AddResource(r5,.3);
			ti9.AddResource(r4,.6);
			ti9.Status = TaskItem.TaskStates.OnHold;
			ti9.Priority = TaskItem.TaskPriorities.Low;

			TaskItem ti10 = gantt1.AddTask(new DateTime(2010,4,1),new DateTime(2010,4,16),"TaskItem 10");
			ti10.PercentDone = .3;
			ti10.FormatStyle.BackgroundStyle.Color = Color.FromArgb(128,cc.PopColor());
			ti10.AddResource(r1,.8);
			ti10.AddResource(r5,.2);
			ti10.Status = TaskItem.TaskStates.NotDone;
			ti10.Priority = TaskItem.TaskPriorities.Normal;

			GroupItem gi4 = gantt1.AddGroup("Group 3");
			gi4.AddChild(ti9);
			
			// A group can itself be a child, so Group 3 is nested inside Group 1.
			gi1.AddChild(gi4);

			GroupItem gi5 = gantt1.AddGroup("Group 4");
			gi5.AddChild(ti9);

			gi1.AddChild(gi5);
		
			TaskItem ti11 = gantt1.AddTask(new DateTime(2010,5,1),new DateTime(2010,5,16),"TaskItem 11");
			ti11.PercentDone = .3;
			ti11.FormatStyle.BackgroundStyle.Color = Color.FromArgb(128,cc.PopColor());
			ti11.AddResource(r1,.8);
			ti11.AddResource(r5,.2);
			ti11.Status = TaskItem.TaskStates.NotDone;
			ti11.Priority = TaskItem.TaskPriorities.Normal;

			TaskItem ti12 = gantt1.AddTask(new DateTime(2010,5,17),new DateTime(2010,5,30),"TaskItem 12");
			ti12.PercentDone = .3;
			ti12.FormatStyle.BackgroundStyle.Color = Color.FromArgb(128,cc.PopColor());
			ti12.AddResource(r1,.8);
			ti12.AddResource(r5,.2);
			ti12.Status = TaskItem.TaskStates.NotDone;
			ti12.Priority = TaskItem.TaskPriorities.Normal;

			TaskItem ti13 = gantt1.AddTask(new DateTime(2010,6,1),new DateTime(2010,6,16),"TaskItem 13");
			ti13.PercentDone = .3;
			ti13.FormatStyle.BackgroundStyle.Color = Color.FromArgb(128,cc.PopColor());
			ti13.AddResource(r1,.8);
			ti13.AddResource(r5,.2);
			ti13.Status = TaskItem.TaskStates.NotDone;
			ti13.Priority = TaskItem.TaskPriorities.Normal;

			// These two calls together with the next one chain the three tasks into a loop of
			// dependencies.
			ti12.AddDependence(ti11);
			ti13.AddDependence(ti12);

			// Circular Reference
			ti11.AddDependence(ti13);

			// Auto Setting of ItemMoves for Dependencies
			gantt1.AutoMoveItems();

			// Automatic Zoom
			gantt1.ZoomToFit();
			
			
			// Gantt Options
			
			gantt1.SelectionMode= Gantt.SelectionModes.Multiple;
			// Layout resumes only after the selection mode is set, so the chart lays out all added
			// items in one pass.
			gantt1.ResumeItemLayout();


			//
			// Focus gantt1
			//
			gantt1.Focus();	
		}

		#region Eventhandler
		private void gantt1_ItemDoubleClick(object sender, GanttItemMouseEventArgs e)
		{
			// Opens the chart's own editor for the item that was double-clicked.
			gantt1.EditItem(e.Item);
		}

		private void gantt1_ItemSelected(object sender, GanttItemCancelEventArgs e)
		{
		}

		private void gantt1_SelectionChanged(object sender)
		{	
		}

		private void gantt1_BeforeDelete(object sender, GanttCancelEventArgs e)
		{
			// Any answer other than Yes, including No and Cancel, sets Cancel and stops the
			// delete; the message counts the currently selected items.
			if (MessageBox.Show(this,"Do you really want to delete " + 
									gantt1.SelectedItems.Count.ToString() + 
									" selected items ?",
									"Gantt Demo",
									MessageBoxButtons.YesNoCancel,
									MessageBoxIcon.Question) 
				!= DialogResult.Yes)
				e.Cancel=true;
		}

		private void gantt1_DeletingItem(object sender, GanttItemCancelEventArgs e)
		{
		}

		private void gantt1_AfterDelete(object sender)
		{
		}

		private void gantt1_Enter(object sender, EventArgs e)
		{
			// Whichever of the chart or the grid last received focus becomes the object the
			// property grid edits.
			propertyGrid1.SelectedObject = gantt1;
		}

		private void ganttDataGrid1_Enter(object sender, EventArgs e)
		{
			propertyGrid1.SelectedObject = ganttDataGrid1;
		}

		private void gantt1_MovingItem(object sender,GanttItemEventArgs e)
		{
			// Shows the item being dragged while the move is in progress.
			ShowItemStatus(e.Item);
		}

		private void gantt1_ItemsMoved(object sender, EventArgs e)
		{
			// Clears the strip once a move or resize is finished, because these events carry no
			// item.
			ShowItemStatus(null);
		}

		private void gantt1_ItemsResized(object sender, EventArgs e)
		{
			ShowItemStatus(null);
		}

		private void gantt1_ItemHover(object sender, GanttItemEventArgs e)
		{
			ShowItemStatus(e.Item);
		}
		private void gantt1_GranularityChanged(object sender, EventArgs e)
		{
			// Day granularity shows dates alone, so narrower labels suffice; the other
			// granularities use the "g" format, which adds a time, so the labels are widened.
			if (gantt1.Granularity== Granularities.Day)
			{
				toolStripStatusLabelStartDate.Width = 80;
				toolStripStatusLabelEndDate.Width = 80;
				toolStripStatusLabelDuration.Width = 64;
			}
			else
			{
				toolStripStatusLabelStartDate.Width = 110;
				toolStripStatusLabelEndDate.Width = 110;
				toolStripStatusLabelDuration.Width = 70;
			}
			// Clears the strip so no text stays formatted for the previous granularity.
			ShowItemStatus(null);
		}
		#endregion
		/// <summary>
		/// Null clears all four labels. Otherwise the dates use the short date format "d" at Day
		/// granularity and "g", date plus short time, at every other granularity. Duration is
		/// always shown in days, with 0 decimals at Day, 1 at Hour and 2 otherwise; for example,
		/// 2.6 days shows as "3 days", "2.6 days" or "2.60 days", with the culture's separators.
		/// </summary>
		private void ShowItemStatus(GanttItem item)
		{
			if (item == null)
			{
				this.toolStripStatusLabelTaskName.Text = "";
				this.toolStripStatusLabelStartDate.Text = "";
				this.toolStripStatusLabelEndDate.Text = "";
				this.toolStripStatusLabelDuration.Text = "";
			}
			else
			{
				String df;
				String f;
				if (gantt1.Granularity==Granularities.Day)
				{
					df="d";
					f = "n0";
				}
				else
				{
					df="g";
					if (gantt1.Granularity==Granularities.Hour)
						f = "n1";
					else
						f = "n2";
				}
				this.toolStripStatusLabelTaskName.Text = item.Text;
				this.toolStripStatusLabelStartDate.Text = item.StartDate.ToString(df);
				this.toolStripStatusLabelEndDate.Text = item.EndDate.ToString(df);
				// TotalDays is fractional, so sub-day durations still appear, for example 0.5 for
				// 12 hours at Hour granularity.
				this.toolStripStatusLabelDuration.Text = item.Duration.TotalDays.ToString(f) + " days";
			}
		}
	}
}
