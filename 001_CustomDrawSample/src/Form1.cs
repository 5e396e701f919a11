/*
 * Sets up a Gantt chart where cars are resources and tours are tasks, each task tagged with a
 * "Tour" property, and draws a translucent frame behind each run of tasks that share a tour and a
 * row. The constructor creates the controls, configures the chart and wires three handlers, then
 * adds the sample items. On every header draw, the header handler sorts the task collection by
 * row, then tour, then the tasks' own order. It then walks the sorted tasks once, drawing a box
 * whenever a run ends. The tooltip and bar-text handlers put the tour name in front of each task's
 * text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CustomDrawSample
{
  public partial class Form1 : Form
  {
    #region variables
    private System.Windows.Forms.SplitContainer splitContainer1;
    private KS.Gantt.GanttDataGrid ganttDataGrid1;
    private KS.Gantt.Gantt gantt1;

    #endregion variables

    #region constructors

    public Form1()
    {
      // gantt1 is created here, so this call must come before the two setup calls that use it.
      InitializeComponent();
      SetGanttDefaults();
      AddSampleData();
    }

    #endregion constructors

    #region methods

    private void SetGanttDefaults()
    {
      gantt1.DiagramType = KS.Gantt.Gantt.DiagramTypes.Empty;
      gantt1.RowHeight = 26;
      gantt1.BarHeight = 16;
      gantt1.RandomBarColors = false;
      gantt1.DefaultBarFormatStyle.BackgroundStyle.Color = Color.Chartreuse;
      gantt1.NewTaskName = "New Tour";
      gantt1.AllowDependencies = false;
      // This handler draws the tour frames, using the "Tour" property that AddSampleData sets on
      // each task.
      gantt1.AfterDrawHeader += new KS.Gantt.Gantt.AfterDrawHeaderEventHandler(gantt1_AfterDrawHeader);
      gantt1.BarStyle = KS.Gantt.Gantt.BarStyles.Rectangle;
      gantt1.MaxZoomLevel = KS.Gantt.Gantt.ZoomLevels.Level2;
      gantt1.BarTooltips = KS.Gantt.Gantt.TooltipDisplayOptions.Date | KS.Gantt.Gantt.TooltipDisplayOptions.Duration;
      gantt1.ItemTooltip += new KS.Gantt.Gantt.ItemTooltipEventHandler(gantt1_ItemTooltip);
      // The Custom flag goes with the CustomItemTextDisplay handler wired on the next line, which
      // rewrites the text shown for task bars.
      gantt1.ItemTextDisplay = KS.Gantt.Gantt.ItemTextDisplayModes.GrayShadow |KS.Gantt.Gantt.ItemTextDisplayModes.Custom;
      gantt1.CustomItemTextDisplay += new KS.Gantt.Gantt.ItemTextDisplayEventHandler(gantt1_CustomItemTextDisplay);
    }
 

    private void AddSampleData()
    {
      // Paired with ResumeItemLayout at the end of this method; AutoMoveItems runs before layout
      // is resumed.
      gantt1.SuspendItemLayout();

      // Add cars

      KS.Gantt.ResourceItem resource;

      // Adds 11 resources, "Car 1" to "Car 11", with RowPosition 1 to 11; Resources[2] and
      // Resources[8] below are the third and ninth added.
      for (int i = 1; i < 12; i++)
      {
        resource = gantt1.AddResource("Car " + i.ToString());
        resource.RowPosition = i;
      }

      // Add tours

      KS.Gantt.TaskItem item;

      // Car 3 - tour 1
      item = new KS.Gantt.TaskItem(gantt1.Granularity);
      item.TaskType = KS.Gantt.TaskItem.TaskTypes.Ordinary;
      // Dates are relative to DateTime.Now: Way 1 covers days -10 to -4 and Way 2 covers days 0 to
      // 8.
      item.StartDate = DateTime.Now.AddDays(-10);
      item.Duration = TimeSpan.FromDays(6);
      item.AddResource(gantt1.Resources[2]);
      item.Text = "Way 1";
      item.SetProperty("Tour", "Tour 1");
      gantt1.AddTask(item);

      item = new KS.Gantt.TaskItem(gantt1.Granularity);
      item.TaskType = KS.Gantt.TaskItem.TaskTypes.Ordinary;
      item.StartDate = DateTime.Now.AddDays(0);
      item.Duration = TimeSpan.FromDays(8);
      item.AddResource(gantt1.Resources[2]);
      item.Text = "Way 2";
      item.SetProperty("Tour", "Tour 1");
      gantt1.AddTask(item);

      item = new KS.Gantt.TaskItem(gantt1.Granularity);
      item.TaskType = KS.Gantt.TaskItem.TaskTypes.Ordinary;
      item.StartDate = DateTime.Now.AddDays(14);
      item.Duration = TimeSpan.FromDays(10);
      item.AddResource(gantt1.Resources[2]);
      item.Text = "Way 3";
      item.SetProperty("Tour", "Tour 1");
      gantt1.AddTask(item);

      item = new KS.Gantt.TaskItem(gantt1.Granularity);
      item.TaskType = KS.Gantt.TaskItem.TaskTypes.Ordinary;
      item.StartDate = DateTime.Now.AddDays(36);
      item.Duration = TimeSpan.FromDays(4);
      item.AddResource(gantt1.Resources[2]);
      item.Text = "Way 4";
      item.SetProperty("Tour", "Tour 2");
      gantt1.AddTask(item);
      // The color is set after AddTask; Tour 2 and Tour 3 bars get their own color, while Tour 1
      // bars keep the default.
      item.FormatStyle.BackgroundStyle.Color = Color.Coral;

      item = new KS.Gantt.TaskItem(gantt1.Granularity);
      item.TaskType = KS.Gantt.TaskItem.TaskTypes.Ordinary;
      item.StartDate = DateTime.Now.AddDays(44);
      item.Duration = TimeSpan.FromDays(7);
      item.AddResource(gantt1.Resources[2]);
      item.Text = "Way 5";
      item.SetProperty("Tour", "Tour 2");
      gantt1.AddTask(item);
      item.FormatStyle.BackgroundStyle.Color = Color.Coral;

      // Car 9 - tour 3

      item = new KS.Gantt.TaskItem(gantt1.Granularity);
      item.TaskType = KS.Gantt.TaskItem.TaskTypes.Ordinary;
      item.StartDate = DateTime.Now.AddDays(2);
      item.Duration = TimeSpan.FromDays(7);
      item.AddResource(gantt1.Resources[8]);
      item.Text = "Way 1";
      item.SetProperty("Tour", "Tour 3");
      gantt1.AddTask(item);
      item.FormatStyle.BackgroundStyle.Color = Color.BlueViolet;

      item = new KS.Gantt.TaskItem(gantt1.Granularity);
      item.TaskType = KS.Gantt.TaskItem.TaskTypes.Ordinary;
      item.StartDate = DateTime.Now.AddDays(15);
      item.Duration = TimeSpan.FromDays(12);
      item.AddResource(gantt1.Resources[8]);
      item.Text = "Way 2";
      item.SetProperty("Tour", "Tour 3");
      gantt1.AddTask(item);
      item.FormatStyle.BackgroundStyle.Color = Color.BlueViolet;

      gantt1.AutoMoveItems();
      gantt1.ResumeItemLayout();
    }

    private void DrawRoundedRectangle()
    {
    }

    /// <summary>
    /// Orders tasks by RowIndex, then by tour name, then by TaskItem's own comparison, so tasks of
    /// one tour on one row end up next to each other.
    /// </summary>
    private class TaskItemComparerByCustomField : IComparer<KS.Gantt.TaskItem> 
    {
      public int Compare(KS.Gantt.TaskItem item1, KS.Gantt.TaskItem item2)
      {
        int x = item1.RowIndex.CompareTo(item2.RowIndex);

        if (x == 0)
        {
          // string.Compare is culture-sensitive, so tour names are ordered by the current
          // culture.
          x = string.Compare((string)item1.GetProperty("Tour"), (string)item2.GetProperty("Tour"));

          if (x == 0)
            x = item1.CompareTo(item2);
        }

        return x;
      }
    }

    #endregion methods

    #region event handlers

    private void gantt1_AfterDrawHeader(object sender, KS.Gantt.GanttDrawEventArgs e)
    {
      // Tasks[0] is read below, so an empty collection must stop here.
      if (gantt1.Tasks.Count == 0)
        return;

      // We've to sort the tasks by their row positions. This is needed if items are dragged on
      // the diagram, in which case the task positions in the collection don't correspond with 
      // their positions on the diagram.

      gantt1.Tasks.Sort(new TaskItemComparerByCustomField());

      // Draw the frame around every tour

      KS.Gantt.BoxFormatStyle style = new KS.Gantt.BoxFormatStyle();

      // Borders
      style.BackgroundStyle.GlossBlendStyle = KS.Gantt.GradientBlendStyle.TophHalf;
      // Alpha 128 makes the fill half transparent.
      style.BackgroundStyle.Color = Color.FromArgb(128, Color.BurlyWood);
      style.BackgroundStyle.GlossColor = Color.FromArgb(128, Color.Yellow);
      style.BorderStyle.Color = Color.FromArgb(255, Color.Gold);

      // Temporary variables to store the information of the first task in the tour
      DateTime firstItemStart = gantt1.Tasks[0].StartDate;
      // The first task opens the first run. At i = 0 the loop takes the else branch for this same
      // task.
      DateTime lastItemEnd = gantt1.Tasks[0].EndDate;
      string firstItemTour = (string)gantt1.Tasks[0].GetProperty("Tour");
      int firstItemRow = gantt1.Tasks[0].RowIndex;

      // The loop runs Count + 1 times. The extra pass reads the last task again through Math.Min
      // and closes the final run. For example, with 7 tasks i goes from 0 to 7, and at i = 7 it
      // reads Tasks[6] and draws the box.
      for (int i = 0; i <= gantt1.Tasks.Count; i++)
      {
        KS.Gantt.TaskItem task = gantt1.Tasks[Math.Min(i, gantt1.Tasks.Count - 1)];
        string itemTour = (string)task.GetProperty("Tour");

        // A run is closed when the tour or the row changes, and also after the last task.
        if ((firstItemTour != itemTour) || (task.RowIndex != firstItemRow) || (i == gantt1.Tasks.Count))
        {
          // Draw a box around the tasks of the first tour

          Rectangle rowRectangle = gantt1.RowBounds(firstItemRow);
          // The box spans from the start of the run's first task to the end of the task stored
          // last in lastItemEnd.
          int fromX = gantt1.Date2x(firstItemStart);
          int toX = gantt1.Date2x(lastItemEnd);
          // Example: fromX 100 and toX 250 give width 150; Inflate(6, 0) then makes it x 94, width
          // 162, with the height unchanged.
          Rectangle rect = new Rectangle(fromX, rowRectangle.Y, toX - fromX, rowRectangle.Height);

          rect.Inflate(6, 0);

          // Boxes outside the visible client area are skipped.
          if (rect.IntersectsWith(gantt1.ClientRectangle))
            style.DrawBox(e.Gfx, rect, KS.Gantt.Gantt.BarStyles.Rectangle);

          // .. and start again for at this item

          firstItemStart = task.StartDate;
          lastItemEnd = task.EndDate;
          firstItemTour = itemTour;
          firstItemRow = task.RowIndex;
        }
        else
        {
          // Store the end date of this task in case the next one is part
          // of another tour and we have to draw a box for this tour
          lastItemEnd = task.EndDate;
        }
      }

      // A new style is built on each draw and disposed when the draw is done.
      style.Dispose();
    }

    // Here we customize the tooltips

    private string gantt1_ItemTooltip(object sender, KS.Gantt.GanttItemEventArgs e)
    {
      // Task tooltips read like "Tour 1 - Way 1", then the date range line, then the duration
      // line; other item types show only their text.
      if (e.Item.ItemType == KS.Gantt.GanttItemType.Task)
        return e.Item.GetProperty("Tour") + " - " + e.Item.Text + "\r\n" +
          e.Item.DateRangeForDisplay + "\r\n" + e.Item.DurationForDisplay;

      return e.Item.Text;
    }

    private void gantt1_CustomItemTextDisplay(object sender, KS.Gantt.GanttItemTextEventArgs e)
    {
      // Non-task items are left with the text the control supplies.
      if (e.Item.ItemType == KS.Gantt.GanttItemType.Task)
        e.Text = e.Item.GetProperty("Tour") + " - " + e.Item.Text;
    }

    #endregion event handlers

  }
}
