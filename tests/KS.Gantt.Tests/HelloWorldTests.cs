/*
 * Each test opens the sample form, reads its chart field by reflection and drives it only through
 * the UI helpers, which call its mouse and paint methods directly. xUnit builds a new class
 * instance for every test, so each test gets a new form and chart, and Dispose closes the form
 * afterwards. Tasks are found by their text and bars by their current bounds, so mouse points and
 * pixel checks follow the layout after each change. Most tests change the chart and then read its
 * bars, rows or dates again to check the result.
 */
using System;
using System.Drawing;
using System.Linq;
using Xunit;

namespace KS.Gantt.Tests
{
    /// <summary>
    /// The Hello World sample (002) and the API its code snippets call.
    /// </summary>
    public class HelloWorldTests : IDisposable
    {
        /// <summary>
        /// The form is shown at construction so the chart has a size and a laid-out state before
        /// any test measures it.
        /// </summary>
        private readonly HelloWorld.Form1 form = UI.Shown(new HelloWorld.Form1());
        private readonly Gantt gantt;

        public HelloWorldTests()
        {
            // Reads the form's field named gantt1; if that field is renamed, GetField returns null
            // and the constructor throws.
            gantt = UI.Field<Gantt>(form, "gantt1");
        }

        public void Dispose() => form.Dispose();

        /// <summary>
        /// First throws when no task has this text; if several match, the earliest in Items is
        /// taken.
        /// </summary>
        private TaskItem Task(string text) => gantt.Tasks.Items.First(t => t.Text == text);

        /// <summary>
        /// Bounds are computed on every call, so after a drag or an edit they reflect the new dates
        /// and rows.
        /// </summary>
        private Rectangle Bar(GanttItem item) => gantt.BarBounds(item, item.RowIndex);

        [Fact]
        public void StartShowsTheGroupWithTwoLinkedTasks()
        {
            Assert.Equal("Hello World", form.Text);
            // Each row is flattened to text:level, so both the order and the nesting of the group
            // over its two tasks are checked.
            Assert.Equal(new[] { "Group 1:0", "Hello World:1", "Task 2:1" }, gantt.Rows.Select(r => r.Item.Text + ":" + r.Level));
            // The last argument is the precision, so the duration must round to 5 days at three
            // decimals.
            Assert.Equal(5, Task("Task 2").Duration.TotalDays, 3);
            Assert.Equal(Task("Hello World"), Task("Task 2").Predecessors.Single().Key);
            // Asking twice for the same task must give the same colour, while the other task must
            // get a different one.
            Color first = gantt.BarBackground(Task("Hello World")).Color;
            Assert.Equal(first, gantt.BarBackground(Task("Hello World")).Color);
            Assert.NotEqual(first, gantt.BarBackground(Task("Task 2")).Color);
        }

        [Fact]
        public void ArrowheadStaysVisibleBesideTheIcons()
        {
            Rectangle bar = Bar(Task("Task 2"));
            Bitmap image = UI.Render(gantt);
            // The pixel 3 px left of the bar, at mid height, must carry the relation line colour;
            // for a bar at X 200 that is pixel 197.
            Assert.Equal(gantt.RelationLineStyle.Color.ToArgb(), image.GetPixel(bar.X - 3, bar.Y + bar.Height / 2).ToArgb());
            // Some pixel within 150 px right of the bar must be Firebrick, which shows the icons
            // are drawn there too.
            Assert.Contains(Enumerable.Range(bar.Right, 150), x => image.GetPixel(x, bar.Y + bar.Height / 2).ToArgb() == Color.Firebrick.ToArgb());
        }

        [Fact]
        public void TooltipShowsTextAndScheduleAlsoAfterADrag()
        {
            TaskItem task = Task("Hello World");
            UI.Mouse(gantt, "Move", UI.Center(Bar(task)));
            Assert.Equal("Hello World\r\n" + task.DateRangeForDisplay + "\r\n" + task.DurationForDisplay, gantt.TooltipText);
            string before = gantt.TooltipText;
            // The bar is dragged 50 px right, with an extra move at +25 px on the way, so the
            // task's dates change.
            UI.Drag(gantt, UI.Center(Bar(task)), UI.Center(Bar(task)) + new Size(50, 0));
            // Moving to the origin first leaves the bar, so the next move onto it sets the tooltip
            // again from the new dates.
            UI.Mouse(gantt, "Move", Point.Empty);
            UI.Mouse(gantt, "Move", UI.Center(Bar(task)));
            Assert.NotEqual(before, gantt.TooltipText);
            Assert.Contains(task.DateRangeForDisplay, gantt.TooltipText);
        }

        [Fact]
        public void ResourcesOfATaskStandRightOfItsBar()
        {
            TaskItem task = Task("Hello World");
            // Counts dark pixels (red below 160) in a strip 150 px wide, starting 10 px past the
            // bar's right edge and as tall as the bar.
            Func<int> textPixels = () =>
            {
                Bitmap image = UI.Render(gantt);
                Rectangle bar = Bar(task);
                return Enumerable.Range(bar.Right + 10, 150).Sum(x => Enumerable.Range(bar.Y, bar.Height).Count(y => image.GetPixel(x, y).R < 160));
            };
            int icons = textPixels();
            task.AddResource(gantt.AddResource("Anna"), 0.5);
            // Adding the resource must add more than 20 dark pixels, so its text is drawn in that
            // strip.
            Assert.True(textPixels() > icons + 20);
            // Replace turns 50% into 50 %, so the check passes with either spacing.
            Assert.Equal("Anna [50 %]", Gantt.ResourcesText(task).Replace("50%", "50 %"));
        }

        [Fact]
        public void PathDimmingFadesItemsNotJoinedToTheSelection()
        {
            GanttItem group = gantt.Groups[0];
            // Samples 30 px into the bar and 1 px below its top edge, which is inside the bar's
            // fill.
            Func<GanttItem, Color> pixel = item => UI.Render(gantt).GetPixel(Bar(item).X + 30, Bar(item).Y + 1);
            Color groupColor = pixel(group);
            Color task2Color = pixel(Task("Task 2"));
            // Pressing and releasing on Hello World selects it; the group must then change colour
            // while the linked Task 2 keeps its colour.
            UI.Mouse(gantt, "Down", UI.Center(Bar(Task("Hello World"))));
            UI.Mouse(gantt, "Up", UI.Center(Bar(Task("Hello World"))));
            Assert.NotEqual(groupColor, pixel(group));
            Assert.Equal(task2Color, pixel(Task("Task 2")));
            // Pressing on row 5, below the bars, must clear the selection and bring back the
            // group's first colour.
            UI.Mouse(gantt, "Down", new Point(Bar(group).X + 30, gantt.RowBounds(5).Y));
            Assert.Empty(gantt.SelectedItems);
            Assert.Equal(groupColor, pixel(group));
        }

        [Fact]
        public void DragFromTaskOntoTaskAddsADependency()
        {
            // Dates are relative to now, so Task 3 starts after the other two tasks.
            TaskItem third = gantt.AddTask(DateTime.Now.AddDays(6), DateTime.Now.AddDays(8), "Task 3");
            DateTime start = Task("Hello World").StartDate;
            UI.Drag(gantt, UI.Center(Bar(Task("Hello World"))), UI.Center(Bar(third)));
            Assert.Equal(Task("Hello World"), third.Predecessors.Single().Key);
            // The drag must add a link and must not move Hello World.
            Assert.Equal(start, Task("Hello World").StartDate);
        }

        [Fact]
        public void DoubleClickOpensTheEditorAndOkApplies()
        {
            TaskItem task = Task("Task 2");
            DateTime start = new DateTime(2027, 1, 4, 8, 0, 0);
            // The handler is set up before the double click because the editor runs a modal loop,
            // and the timer in WhenOpen only fires inside that loop.
            UI.WhenOpen<ItemEditor>(editor =>
            {
                editor.NameBox.Text = "Edited";
                editor.Start.Value = start;
                editor.End.Value = start.AddDays(2);
                editor.AcceptButton.PerformClick();
            });
            UI.Mouse(gantt, "DoubleClick", UI.Center(Bar(task)), 2);
            Assert.Equal("Edited", task.Text);
            Assert.Equal(start.AddDays(2), task.EndDate);
            // The group's end follows its edited child to the new end date.
            Assert.Equal(start.AddDays(2), gantt.Groups[0].EndDate);

            UI.WhenOpen<ItemEditor>(editor =>
            {
                editor.NameBox.Text = "Not kept";
                editor.CancelButton.PerformClick();
            });
            // The second pass cancels, so the text set in the editor must not be kept.
            gantt.EditItem(task);
            Assert.Equal("Edited", task.Text);
        }

        [Fact]
        public void SnippetsChangeRowsShapesAndOrder()
        {
            gantt.DiagramType = Gantt.DiagramTypes.RBS;
            gantt.AddResource("Anna");
            // In RBS mode, a newly added resource takes the last row.
            Assert.Equal("Anna", gantt.ItemByRowIndex(gantt.MaxRowIndex).Text);
            gantt.ViewMode = Gantt.ViewModes.Groups;
            UI.Call(form, "SetModes");
            // After SetModes there are three rows; setting Groups again leaves only the group row.
            Assert.Equal(3, gantt.Rows.Count);
            gantt.ViewMode = Gantt.ViewModes.Groups;
            Assert.Equal("Group 1", gantt.Rows.Single().Item.Text);
            gantt.ViewMode = Gantt.ViewModes.All;

            UI.Call(form, "SetTaskTypes");
            // After SetTaskTypes, the first task's bar is 12 × 12 px.
            Assert.Equal(new Size(12, 12), Bar(gantt.Tasks[0]).Size);
            GroupItem group = gantt.Groups[0];
            // The group spans from its earliest child start to its latest child end.
            Assert.Equal((group.Children.Min(c => c.StartDate), group.Children.Max(c => c.EndDate)), (group.StartDate, group.EndDate));
            UI.Call(form, "FindingItems");
            Assert.Equal(Task("Task 2"), gantt.FindItem(UI.Center(Bar(Task("Task 2"))).X, UI.Center(Bar(Task("Task 2"))).Y));
            // A point at x 5 on row 6 finds no item, so FindItem returns null.
            Assert.Null(gantt.FindItem(5, gantt.RowBounds(6).Y));

            // Early is added last and so sits in row 3, although it starts three days before now.
            // After LayoutLogic it moves to row 0.
            TaskItem early = gantt.AddTask(DateTime.Now.AddDays(-3), DateTime.Now, "Early");
            Assert.Equal(early, gantt.ItemByRowIndex(3));
            UI.Call(form, "LayoutLogic");
            Assert.Equal(early, gantt.ItemByRowIndex(0));
        }

        [Fact]
        public void SuspendedEventsAreShownOnceResumed()
        {
            TaskItem task = Task("Task 2");
            DateTime end = gantt.Groups[0].EndDate;
            // While events are suspended, the group keeps its old end; the change reaches it only
            // on ResumeEvents.
            task.SuspendEvents();
            task.EndDate = end.AddDays(10);
            Assert.Equal(end, gantt.Groups[0].EndDate);
            task.ResumeEvents();
            Assert.Equal(end.AddDays(10), gantt.Groups[0].EndDate);
        }

        [Fact]
        public void CollectionsFindItemsByKey()
        {
            TaskItem task = gantt.Tasks[0];
            string key = task.Key;
            Assert.Same(task, gantt.Tasks[key]);
            // After the rename, the old key finds nothing, and giving a second task the same key
            // throws.
            gantt.Tasks.ChangeItemKey(task, "NewKey");
            Assert.Null(gantt.Tasks.FindItemByKey(key));
            Assert.Same(task, gantt.Tasks.FindItemByKey("NewKey"));
            Assert.Throws<ArgumentException>(() => gantt.Tasks.ChangeItemKey(gantt.Tasks[1], "NewKey"));
        }

        [Fact]
        public void CalendarSnippetJoinsResourceCalendarToTheChart()
        {
            // After Calendars, the default calendar has 4 working hours on the Tuesday. Calendar 1
            // marks Wednesday and Thursday as not working, yet the resource's own calendar works
            // on Wednesday.
            UI.Call(form, "Calendars");
            ResourceItem resource = gantt.Resources[0];
            DateTime monday = new DateTime(2027, 1, 4);
            Calendars.Calendar calendar = gantt.CalendarList[1];
            Assert.Equal(calendar.Key, resource.CalendarKey);
            Assert.Equal(4, gantt.DefaultCalendar.TotalWorkingHoursAtDate(monday.AddDays(1)));
            Assert.False(calendar.IsWorkingDay(monday.AddDays(2)));
            Assert.False(calendar.IsWorkingDay(monday.AddDays(3)));
            Assert.True(gantt.CalendarOf(resource).IsWorkingDay(monday.AddDays(2)));
            Assert.False(gantt.CalendarOf(resource).IsWorkingDay(monday.AddDays(3)));
        }

        [Fact]
        public void SolverLowersOverAllocationAndFinishMovingTasksLeast()
        {
            // This chart has no form, so the solver runs on tasks built only for this test.
            Gantt chart = new Gantt();
            ResourceItem anna = chart.AddResource("Anna");
            DateTime day = new DateTime(2027, 1, 4);
            // Four 3-day tasks start on the same day and all use Anna, so she is over-allocated.
            TaskItem[] tasks = Enumerable.Range(0, 4).Select(i => chart.AddTask(day, day.AddDays(3), "T" + i)).ToArray();
            foreach (TaskItem task in tasks)
                task.AddResource(anna);
            // With a lag of 1, T3 must start at least one day after T2 ends, as the assertion
            // below checks.
            tasks[3].AddDependence(tasks[2], 1);
            // Free uses Ben, who has no other work, so the solver must leave its start where it
            // is.
            TaskItem free = chart.AddTask(day.AddDays(2), day.AddDays(4), "Free");
            free.AddResource(chart.AddResource("Ben"));
            // Late depends on Free and starts far later than it; it must be pulled earlier, but
            // not before Free ends.
            TaskItem late = chart.AddTask(day.AddDays(30), day.AddDays(33), "Late");
            late.AddDependence(free);
            Schedule schedule = new Schedule(chart.Tasks.Items);
            // The forward pass runs before the baseline is taken, and Apply must run before task
            // dates are read.
            schedule.ForwardPass();
            double before = schedule.OverAllocation();
            schedule.Solve(1);
            schedule.Apply();
            Assert.True(schedule.OverAllocation() < before);
            Assert.True(tasks[3].StartDate >= tasks[2].EndDate.AddDays(1));
            Assert.Equal(day.AddDays(2), free.StartDate);
            Assert.True(late.StartDate >= free.EndDate && late.StartDate < day.AddDays(30));

            // GeneticSolver opens a modal dialog, so it is accepted through WhenOpen.
            UI.WhenOpen<SolveDialog>(dialog => dialog.AcceptButton.PerformClick());
            UI.Call(form, "GeneticSolver");
            Assert.True(Task("Task 2").StartDate >= Task("Hello World").EndDate);
        }
    }
}
