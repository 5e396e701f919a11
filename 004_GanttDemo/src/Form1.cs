/*
 * Sets up a demo window whose Gantt chart is filled with sample resources, tasks, dependences and
 * nested groups when the form loads, with a property grid showing whichever of the chart or its
 * data grid last took focus. The constructor wires the chart's events to handlers. Hovering over
 * or dragging an item sends it to ShowItemStatus, which fills the four status-bar labels.
 * Finishing a move or resize, or changing the granularity, sends null instead, which clears them.
 * The granularity also decides the label widths and the date and duration formats, so the two must
 * be kept in step.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using KS.Gantt;

namespace GanttDemo
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
            // The icon-title system font replaces the designer font only at run time, so the
            // designer keeps the font it was laid out with.
            if (!this.DesignMode)
            {
                this.Font = SystemFonts.IconTitleFont;
            }

            // Both Enter handlers retarget the shared property grid, so it always shows the
            // control that last gained focus.
            gantt1.Enter += new EventHandler(gantt1_Enter);
            ganttDataGrid1.Enter += new EventHandler(ganttDataGrid1_Enter);

            gantt1.BeforeDelete += new Gantt.BeforeDeleteEventHandler(gantt1_BeforeDelete);
            gantt1.ItemDoubleClick += new Gantt.ItemDoubleClickEventHandler(gantt1_ItemDoubleClick);
            gantt1.MovingItem += new Gantt.MovingItemEventHandler(gantt1_MovingItem);
            gantt1.ItemsMoved += new EventHandler(gantt1_ItemsMoved);
            gantt1.ItemsResized += new EventHandler(gantt1_ItemsResized);
            gantt1.ItemHover += new Gantt.ItemHoverEventHandler(gantt1_ItemHover);
            gantt1.GranularityChanged += new EventHandler(gantt1_GranularityChanged);
        }


        /// <summary>
        /// Builds the whole sample plan in one pass, then fits the view and maximizes the window.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            
            gantt1.ShowIcons = false;
            gantt1.SelectionMode = Gantt.SelectionModes.MultiItems;

            // This visible range is set before any items exist; ZoomToFit below later changes the
            // view to fit the loaded items.
            gantt1.StartDate = DateTime.Now.AddMonths(0);
            gantt1.EndDate = DateTime.Now.AddMonths(2);

            //Add new task column

            GanttDataColumn c = ganttDataGrid1.TaskColumns.Add("MyColumn", "My Column");
            
            // The value list begins with a blank entry mapped to null, so a cell can be left
            // without a choice; the other entries map display text to the integers 1 to 3.
            c.EditType = GanttEditTypes.EditList;
            c.AddValueListItem("", null);
            c.AddValueListItem("Banana", 1);
            c.AddValueListItem("Tomato", 2);
            c.AddValueListItem("Orange", 3);

            // Paired with ResumeItemLayout near the end of this method; every resource, task and
            // group below is added between the two calls.
            gantt1.SuspendItemLayout();


            //Add resources

            ResourceItem r1 = gantt1.AddResource("Anna Berg", "Developer", 100.0);
            ResourceItem r2 = gantt1.AddResource("Paul Hansen", "Project-Manager", 140.0);
            ResourceItem r3 = gantt1.AddResource("Laura Wells", "Marketing", 75.0);
            ResourceItem r4 = gantt1.AddResource("Mark Fisher", "Office", 48.0);


            //Add tasks

            TaskItem t1 = gantt1.AddTask(new DateTime(2015, 1,2), new DateTime(2015, 1,20), "TaskItem 1");
            t1.PercentDone  = 0.82;
            t1.AddResource(r1, 0.5);
            t1.AddResource(r2, 0.5);
            t1.AddResource(r3, 0.7);
            t1.Status = TaskItem.TaskStates.InProgress;
            t1.Priority = TaskItem.TaskPriorities.ExtraHigh;
            t1.SetProperty("MyColumn", "Value 1");


            TaskItem t2 = gantt1.AddTask(new DateTime(2015, 1, 22), new DateTime(2015, 2, 27), "TaskItem 2");
            t2.PercentDone = 0.63;
            t2.AddResource(r1, 0.5);
            t2.AddResource(r2, 0.7);
            // The second argument is a lag in days, so t2 follows t1 with a 5-day gap; the later
            // calls omit it.
            t2.AddDependence(t1, 5.0);  //Dependend on t1, with 5 days delay
            t2.Status = TaskItem.TaskStates.InProgress;
            t2.Priority = TaskItem.TaskPriorities.Low;
            t2.SetProperty("MyColumn", "Value 2");

            TaskItem t3 = gantt1.AddTask(new DateTime(2015, 1, 12), new DateTime(2015, 2, 20), "TaskItem 3");
            t3.PercentDone = 0.33;
            t3.AddResource(r1, 0.5);
            t3.AddResource(r2, 0.3);
            t3.AddResource(r3, 0.8);
            t3.AddDependence(t2); //Dependend on t2
            t3.Status = TaskItem.TaskStates.Overdue;
            t3.Priority = TaskItem.TaskPriorities.High;

            TaskItem t4 = gantt1.AddTask(new DateTime(2015, 3, 5), new DateTime(2015, 3, 20), "TaskItem 4");
            t4.PercentDone = 0.3;
            t4.AddResource(r1, 0.5);
            t4.AddResource(r3, 0.9);
            t4.AddDependence(t3);
            t4.Status = TaskItem.TaskStates.Done;
            t4.Priority = TaskItem.TaskPriorities.ExtraHigh;


            // Start and end are the same day, and IsMilestone is set, so this item stands for a
            // single point in time.
            TaskItem t5 = gantt1.AddTask(new DateTime(2015, 3, 21), new DateTime(2015, 3, 21), "Milestone 1");
            t5.IsMilestone = true;
            t5.AddDependence(t4);

            TaskItem t6 = gantt1.AddTask(new DateTime(2015, 4, 5), new DateTime(2015, 4, 12), "TaskItem 5");
            t6.PercentDone = 0.3;
            t6.AddResource(r1, 0.5);
            t6.Status = TaskItem.TaskStates.Done;
            t6.Priority = TaskItem.TaskPriorities.Normal;

            TaskItem t7 = gantt1.AddTask(new DateTime(2015, 4, 15), new DateTime(2015, 4, 22), "TaskItem 6");
            t7.PercentDone = 0.3;
            t7.AddResource(r1, 0.5);
            t7.AddResource(r4, 0.6);
            t7.AddDependence(t6);
            t7.Status = TaskItem.TaskStates.Overdue;
            t7.Priority = TaskItem.TaskPriorities.Low;

            TaskItem t8 = gantt1.AddTask(new DateTime(2015, 4, 22), new DateTime(2015, 5, 3), "TaskItem 7");
            t8.PercentDone = 0.3;
            t8.AddResource(r1, 0.5);
            t8.AddResource(r4, 0.7);
            t8.AddDependence(t7);
            t8.Status = TaskItem.TaskStates.NotStarted;
            t8.Priority = TaskItem.TaskPriorities.High;

            TaskItem t9 = gantt1.AddTask(new DateTime(2015, 5, 5), new DateTime(2015, 5, 16), "TaskItem 8");
            t9.PercentDone = 0.3;
            t9.AddResource(r1, 0.5);
            t9.AddResource(r4, 0.3);
            t9.AddResource(r3, 0.6);
            t9.AddDependence(t8);
            t9.Status = TaskItem.TaskStates.NotStarted;
            t9.Priority = TaskItem.TaskPriorities.Normal;


            //Add groups

            GroupItem g1 = gantt1.AddGroup("Group 1");
            // The children are taken by index from gantt1.Tasks, not through the t1 to t9
            // variables, so this grouping relies on the order in which Tasks holds them.
            g1.AddChild(gantt1.Tasks[0]);
            g1.AddChild(gantt1.Tasks[1]);
            g1.AddChild(gantt1.Tasks[2]);
            g1.AddChild(gantt1.Tasks[3]);
            g1.AddChild(gantt1.Tasks[4]);

            GroupItem g2 = gantt1.AddGroup("Group 2");
            g2.AddChild(gantt1.Tasks[5]);
            g2.AddChild(gantt1.Tasks[6]);
            g2.AddChild(gantt1.Tasks[7]);
            g2.AddChild(gantt1.Tasks[8]);

            // Group 0 sits at the top of the hierarchy, with Group 1 and Group 2 nested inside it.
            GroupItem g = gantt1.AddGroup("Group 0");
            g.AddChild(g1);
            g.AddChild(g2);





            //Add taskitem with multiple occurence in groups


            TaskItem t10 = gantt1.AddTask(new DateTime(2015, 5, 5), new DateTime(2015, 5, 16), "TaskItem 9");
            t10.PercentDone = 0.3;
            t10.AddResource(r1, 0.5);
            t10.AddResource(r4, 0.3);
            t10.AddResource(r3, 0.6);
            t10.Status = TaskItem.TaskStates.Perspective;
            t10.Priority = TaskItem.TaskPriorities.ExtraHigh;


            TaskItem t11 = gantt1.AddTask(new DateTime(2015, 4, 1), new DateTime(2015, 4, 16), "TaskItem 10");
            t11.PercentDone = 0.3;
            t11.AddResource(r1, 0.8);
            t11.AddResource(r4, 0.2);
            t11.Status = TaskItem.TaskStates.NotStarted;
            t11.Priority = TaskItem.TaskPriorities.Normal;


            // t10 is added both to g3 and to g4, and both groups go into g1, so the same task item
            // appears twice in the tree.
            GroupItem g3 = gantt1.AddGroup("Group 3");
            g3.AddChild(t10);

            g1.AddChild(g3);


            GroupItem g4 = gantt1.AddGroup("Group 4");
            g4.AddChild(t10);

            g1.AddChild(g4);


            //Add taskitems with resize constraint

            TaskItem t12 = gantt1.AddTask(new DateTime(2015, 5, 1), new DateTime(2015, 5, 16), "TaskItem 11");
            t12.PercentDone = 0.3;
            t12.AddResource(r1, 0.8);
            t12.AddResource(r4, 0.2);
            t12.Status = TaskItem.TaskStates.NotStarted;
            t12.Priority = TaskItem.TaskPriorities.Normal;

            TaskItem t13 = gantt1.AddTask(new DateTime(2015, 5, 17), new DateTime(2015, 5, 30), "TaskItem 12");
            t13.PercentDone = 0.3;
            t13.AddResource(r1, 0.8);
            t13.AddResource(r4, 0.2);
            t13.Status = TaskItem.TaskStates.NotStarted;
            t13.Priority = TaskItem.TaskPriorities.Normal;

            TaskItem t14 = gantt1.AddTask(new DateTime(2015, 6, 1), new DateTime(2015, 6, 16), "TaskItem 13");
            t14.PercentDone = 0.3;
            t14.AddResource(r1, 0.8);
            t14.AddResource(r4, 0.2);
            t14.Status = TaskItem.TaskStates.NotStarted;
            t14.Priority = TaskItem.TaskPriorities.Normal;

            // t13 follows t12, t14 follows t13, and t12 follows t14, so these three dependences
            // close into a loop.
            t13.AddDependence(t12);
            t14.AddDependence(t13);
            t12.AddDependence(t14);


            


            //Move items because constraint may be violated after adding new items

            gantt1.AutoMoveItems();

            // Runs only after AutoMoveItems, so the zoom fits the item positions as they are after
            // that call.
            gantt1.ZoomToFit();

            gantt1.ResumeItemLayout();

            gantt1.Focus();
            // The window is maximized before the splitters are set, so the distances are measured
            // against the larger window; at the designer size, splitContainer2 is only 301 pixels
            // wide and could not hold a 460-pixel split.
            this.WindowState = FormWindowState.Maximized;

            splitContainer1.SplitterDistance = 320;            
            splitContainer2.SplitterDistance = 460;
            
        }

        private void gantt1_Enter(object sender, EventArgs e)
        {
            propertyGrid1.SelectedObject = gantt1;
        }

        private void ganttDataGrid1_Enter(object sender, EventArgs e)
        {
            propertyGrid1.SelectedObject = ganttDataGrid1;
        }

        /// <summary>
        /// Any answer other than Yes cancels the delete, and so does closing the dialog; the
        /// question quotes how many items are selected.
        /// </summary>
        private void gantt1_BeforeDelete(object sender, GanttCancelEventArgs e)
        {
            if (MessageBox.Show(this, "Do you really want to delete " + gantt1.SelectedItems.Count.ToString() + " selected items ?", "Gantt Demo", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
                e.Cancel = true;
        }


        /// <summary>
        /// A double-click on an item opens that item for editing in the chart itself.
        /// </summary>
        private void gantt1_ItemDoubleClick(object sender, GanttItemMouseEventArgs e)
        {
            //Edit clicked item
            gantt1.EditItem(e.Item);
        }


        /// <summary>
        /// Called repeatedly while an item is dragged, so the status bar follows its changing
        /// dates; hovering uses the same path.
        /// </summary>
        private void gantt1_MovingItem(object sender, GanttItemEventArgs e)
        {
            ShowItemStatus(e.Item);
        }


        /// <summary>
        /// Once a move or resize ends, the status bar is cleared instead of keeping values from the
        /// drag.
        /// </summary>
        private void gantt1_ItemsMoved(object sender, EventArgs e)
        {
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

        /// <summary>
        /// Day granularity shows dates only and gets the designer widths of 80, 80 and 64 pixels.
        /// Other granularities format with date and time, so the date labels widen to 110 and the
        /// duration label to 70. The labels are then cleared, since their contents may have been
        /// formatted for the old granularity.
        /// </summary>
        private void gantt1_GranularityChanged(object sender, EventArgs e)
        {
            if (gantt1.Granularity == Granularities.Day)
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


            ShowItemStatus(null);
        }


        /// <summary>
        /// Null clears all four labels. Otherwise the dates are formatted with "d" (short date) at
        /// Day granularity and with "g" (short date and time) otherwise. The duration is always
        /// shown in days, with 0, 1 or 2 decimals for Day, Hour or any other granularity.
        /// </summary>
        private void ShowItemStatus(GanttItem item)
        {
            //If populate, show item status

            if (item == null)
            {
                toolStripStatusLabelTaskName.Text = "";
                toolStripStatusLabelStartDate.Text = "";
                toolStripStatusLabelEndDate.Text = "";
                toolStripStatusLabelDuration.Text = "";
            }
            else
            {
                //Get date and duration format by granularity

                string datefmt, durfmt;

                if (gantt1.Granularity == Granularities.Day)
                {
                    datefmt = "d";
                    durfmt = "n0";
                }
                else
                {
                    // With a duration of 2.4 days, Day granularity shows "2 days", Hour shows "2.4
                    // days" and finer granularities show "2.40 days", each using the current
                    // culture's decimal separator.
                    datefmt = "g";

                    if (gantt1.Granularity == Granularities.Hour)
                        durfmt = "n1";
                    else
                        durfmt = "n2";
                }



                toolStripStatusLabelTaskName.Text = item.Text;
                toolStripStatusLabelStartDate.Text = item.StartDate.ToString(datefmt);
                toolStripStatusLabelEndDate.Text = item.EndDate.ToString(datefmt);
                // TotalDays is fractional, so durations shorter than a day still show under Hour
                // and finer granularities, for example 0.25 days for a six-hour item.
                toolStripStatusLabelDuration.Text = item.Duration.TotalDays.ToString(durfmt) + " days";
            }
        }



    }
}
