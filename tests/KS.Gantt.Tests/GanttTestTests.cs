/*
 * Drives the GanttTest demo form: a property grid that follows the focused control, a grouped task
 * tree with levels, start-up styles, the resource view with allocation segments, the status bar,
 * custom grid columns, confirmed deletion and double-click editing. Controls and dialogs are
 * reached by field name or type through the UI helpers, on a freshly shown form per test.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace KS.Gantt.Tests
{
    /// <summary>
    /// The GanttTest demo form (003) as its Program starts it.
    /// </summary>
    public class GanttTestTests : IDisposable
    {
        private readonly Gantt_Test.frmGanttDemo form = UI.Shown(new Gantt_Test.frmGanttDemo());
        private readonly Gantt gantt;
        private readonly GanttDataGrid grid;

        public GanttTestTests()
        {
            gantt = UI.Field<Gantt>(form, "gantt1");
            grid = UI.Field<GanttDataGrid>(form, "ganttDataGrid1");
        }

        public void Dispose() => form.Dispose();

        private TaskItem Task(int n) => gantt.Tasks.Items.First(t => t.Text == "TaskItem " + n);

        private Rectangle Bar(GanttItem item) => gantt.BarBounds(item, item.RowIndex);

        /// <summary>
        /// Returns the text of the status label whose field name is "toolStripStatusLabel" followed
        /// by the given suffix.
        /// </summary>
        private string Status(string label) => UI.Field<ToolStripStatusLabel>(form, "toolStripStatusLabel" + label).Text;

        /// <summary>
        /// Rows are listed as text and tree level. TaskItem 9 appears under both Group 3 and Group
        /// 4, so one item fills two rows. Start-up leaves bars half transparent (alpha 128),
        /// reschedules dependent tasks and fits every bar inside BarArea. Weekends use WhiteSmoke
        /// and selected grid rows LightSteelBlue.
        /// </summary>
        [Fact]
        public void StartShowsTheTreeMovedAndFittedWithResxStyles()
        {
            Assert.Same(gantt, UI.Field<PropertyGrid>(form, "propertyGrid1").SelectedObject);
            Assert.Equal(new[] { "My Column", "Checkbox Column" }, grid.TaskColumns.Columns.Select(c => c.Caption));
            Assert.Equal("Group 0:0,Group 1:1,TaskItem 1:2,TaskItem 2:2,TaskItem 3:2,TaskItem 4:2,Milestone 1:2,Group 3:2,TaskItem 9:3,"
                + "Group 4:2,TaskItem 9:3,Group 2:1,TaskItem 5:2,TaskItem 6:2,TaskItem 7:2,TaskItem 8:2,TaskItem 10:0,TaskItem 11:0,TaskItem 12:0,TaskItem 13:0",
                string.Join(",", gantt.Rows.Select(r => r.Item.Text + ":" + r.Level)));
            Assert.Equal(128, gantt.BarBackground(Task(1)).Color.A);
            Assert.Equal(Task(1).EndDate.AddDays(5), Task(2).StartDate);
            Assert.True(Task(3).StartDate >= Task(2).EndDate && Task(13).StartDate >= Task(12).EndDate && Task(11).StartDate >= Task(13).EndDate);
            Assert.All(gantt.Bars, b => Assert.InRange(Bar(b.Key).Right, 0, gantt.BarArea.Width));
            Assert.Equal(Color.WhiteSmoke.ToArgb(), gantt.WeekendFormatStyle.BackgroundStyle.Color.ToArgb());
            Assert.Equal(Color.LightSteelBlue.ToArgb(), grid.SelectedRowColor.Color.ToArgb());
        }

        /// <summary>
        /// The property grid shows whichever control's OnEnter ran last. RowHeight 30 puts row 3 at
        /// HeaderHeight + 3 × 30 minus the offset. Each listed display property, set to its current
        /// value, still invalidates the chart once, so seven sets give seven redraws.
        /// </summary>
        [Fact]
        public void PropertyGridFollowsFocusAndChangesTakeEffect()
        {
            PropertyGrid properties = UI.Field<PropertyGrid>(form, "propertyGrid1");
            UI.Call(grid, "OnEnter", EventArgs.Empty);
            Assert.Same(grid, properties.SelectedObject);
            UI.Call(gantt, "OnEnter", EventArgs.Empty);
            Assert.Same(gantt, properties.SelectedObject);

            PropertyDescriptorCollection descriptors = TypeDescriptor.GetProperties(gantt);
            descriptors["RowHeight"].SetValue(gantt, 30);
            Assert.Equal(gantt.HeaderHeight + 90 - gantt.VerticalOffset, gantt.RowBounds(3).Y);
            int redraws = 0;
            gantt.Invalidated += (s, e) => redraws++;
            string[] drawn = { "ShowIcons", "ResourceBarStyleMode", "BarStyle", "RandomBarColors", "PathDimming", "PercentBarDeflate", "ItemTextDisplay" };
            foreach (string name in drawn)
                descriptors[name].SetValue(gantt, descriptors[name].GetValue(gantt));
            Assert.Equal(drawn.Length, redraws);

            // Switching to the resource view through its descriptor rebuilds the rows from
            // Resources in list order.
            descriptors["DiagramType"].SetValue(gantt, Gantt.DiagramTypes.RBS);
            Assert.Equal(new[] { "Paul Weber", "Lisa Hart", "Mark Olsen", "Jane Doyle", "Nina Frost" }, gantt.Rows.Select(r => r.Item.Text));
            ResourceItem jane = gantt.Resources[3];
            // For the fourth resource, the segment covering the day after Task 3 starts has load
            // 0.8, and its first segment begins with Task 1. The third resource has no segments.
            LoadSegment peak = gantt.Allocation(jane).First(s => s.From <= Task(3).StartDate.AddDays(1) && s.To > Task(3).StartDate.AddDays(1));
            Assert.Equal(Task(1).StartDate, gantt.Allocation(jane)[0].From);
            Assert.Equal(0.8, peak.Load, 6);
            Assert.Empty(gantt.Allocation(gantt.Resources[2]));
            ResourceItem paul = gantt.Resources[0];
            // For the first resource, each segment's load equals its summed assignment values over
            // all tasks spanning the whole segment.
            Assert.All(gantt.Allocation(paul), s => Assert.Equal(gantt.Tasks.Items.Where(t => t.StartDate <= s.From && t.EndDate >= s.To)
                .Sum(t => t.Assignments.Where(a => a.Key == paul).Sum(a => a.Value)), s.Load, 6));

            // An overloaded segment is scrolled into view at day scale. bottom is the lower edge
            // of a bar centred in the first row. The pixel one above a full bar height from there
            // is expected to be Crimson, so load above 1 is drawn past a full bar.
            LoadSegment over = gantt.Allocation(paul).First(s => s.Load > 1);
            gantt.Granularity = Granularities.Day;
            UI.Field<HScrollBar>(gantt, "hBar").Value += gantt.Date2x(over.From) - 10;
            int bottom = gantt.RowBounds(0).Y + (gantt.RowHeight + gantt.BarHeight) / 2;
            Assert.Equal(Color.Crimson.ToArgb(), UI.Render(gantt).GetPixel(gantt.Date2x(over.From) + 5, bottom - gantt.BarHeight - 1).ToArgb());
        }

        /// <summary>
        /// Hovering a bar at day scale fills the name, start and duration ("15 days"), and during a
        /// 24 px drag the start label still matches the task's start. After release and a further
        /// move the name is cleared. After re-hovering, a zoom clears it too, and the start label
        /// stays 110 px wide.
        /// </summary>
        [Fact]
        public void StatusBarFollowsHoverAndDragAndClearsOnZoom()
        {
            gantt.Granularity = Granularities.Day;
            TaskItem task = Task(4);
            UI.Mouse(gantt, "Move", UI.Center(Bar(task)));
            Assert.Equal("TaskItem 4", Status("TaskName"));
            Assert.Equal(task.StartDate.ToString("d"), Status("StartDate"));
            Assert.Equal("15 days", Status("Duration"));
            Point from = UI.Center(Bar(task));
            UI.Mouse(gantt, "Down", from);
            UI.Mouse(gantt, "Move", new Point(from.X + 24, from.Y));
            Assert.Equal(task.StartDate.ToString("d"), Status("StartDate"));
            UI.Mouse(gantt, "Up", new Point(from.X + 24, from.Y));
            UI.Mouse(gantt, "Move", new Point(from.X + 24, from.Y));
            Assert.Equal("", Status("TaskName"));
            UI.Mouse(gantt, "Move", new Point(from.X + 200, gantt.RowBounds(30).Y));
            UI.Mouse(gantt, "Move", UI.Center(Bar(task)));
            gantt.Zoom(1, 0);
            Assert.Equal("", Status("TaskName"));
            Assert.Equal(110, UI.Field<ToolStripStatusLabel>(form, "toolStripStatusLabelStartDate").Width);
        }

        /// <summary>
        /// Leaving the combo editor without a choice stores the entry shown as "Value 1". Choosing
        /// Tomato and pressing Enter stores 2. Committing an empty text stores null, which displays
        /// as an empty string.
        /// </summary>
        [Fact]
        public void CustomColumnsShowAndStoreValues()
        {
            GanttDataColumn fruit = grid.TaskColumns.Columns[0];
            grid.BeginEdit(Task(1), fruit, new Rectangle(0, 40, 100, 20));
            UI.Call(UI.Field<ComboBox>(grid, "editor"), "OnLeave", EventArgs.Empty);
            Assert.Equal("Value 1", fruit.Display(Task(1).GetProperty("MyColumn")));
            grid.BeginEdit(Task(1), fruit, new Rectangle(0, 40, 100, 20));
            ComboBox box = UI.Field<ComboBox>(grid, "editor");
            box.SelectedIndex = box.Items.IndexOf("Tomato");
            UI.Call(box, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Assert.Equal(2, Task(1).GetProperty("MyColumn"));
            Assert.Equal("Tomato", fruit.Display(Task(1).GetProperty("MyColumn")));
            grid.BeginEdit(Task(1), fruit, new Rectangle(0, 40, 100, 20));
            grid.CommitEdit("");
            Assert.Null(Task(1).GetProperty("MyColumn"));
            Assert.Equal("", fruit.Display(null));

            // The checkbox cell is located from column offsets 150, 80, 80 and 100, plus 50 px
            // into the cell. The grid is scrolled 300 px, so 300 is taken off x. Each click
            // toggles MyCheckBox.
            int checkX = 150 + 80 + 80 + 100 + 50;
            UI.Field<HScrollBar>(grid, "hBar").Value = 300;
            Point cell = new Point(checkX - 300, gantt.RowBounds(Task(2).RowIndex).Y + 5);
            UI.Mouse(grid, "Down", cell);
            Assert.Equal(true, Task(2).GetProperty("MyCheckBox"));
            UI.Mouse(grid, "Down", cell);
            Assert.Equal(false, Task(2).GetProperty("MyCheckBox"));
        }

        /// <summary>
        /// The question is read from the message box's private string fields. Answering No keeps
        /// all 20 rows and returns focus from the grid to the chart. Answering Yes removes Task 9
        /// and Task 2, taking three rows because Task 9 fills two. Task 3 is then left without
        /// predecessors and the selection is emptied.
        /// </summary>
        [Fact]
        public void DeleteAsksWithTheCountAndYesRemoves()
        {
            gantt.SelectItem(Task(9), false);
            gantt.SelectItem(Task(2), true);
            Assert.Equal(2, gantt.SelectedItems.Count);
            string question = null;
            UI.WhenOpen<Form>(box =>
            {
                question = box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Select(f => f.GetValue(box)).OfType<string>().FirstOrDefault(t => t.Contains("delete"));
                box.DialogResult = DialogResult.No;
            }, "MessageBoxForm");
            grid.Focus();
            UI.Call(gantt, "OnKeyDown", new KeyEventArgs(Keys.Delete));
            Assert.Equal("Do you really want to delete 2 selected items ?", question);
            Assert.Equal(20, gantt.Rows.Count);
            Assert.True(gantt.Focused);

            UI.WhenOpen<Form>(box => box.DialogResult = DialogResult.Yes, "MessageBoxForm");
            UI.Call(gantt, "OnKeyDown", new KeyEventArgs(Keys.Delete));
            Assert.Equal(17, gantt.Rows.Count);
            Assert.DoesNotContain(gantt.Groups.Items.SelectMany(g => g.Children), c => c.Text == "TaskItem 9");
            Assert.Empty(Task(3).Predecessors);
            Assert.Empty(gantt.SelectedItems);
        }

        /// <summary>
        /// A percent of 50 accepted in the editor is stored as the fraction 0.5 in PercentDone.
        /// </summary>
        [Fact]
        public void DoubleClickEditsTheItem()
        {
            UI.WhenOpen<ItemEditor>(editor =>
            {
                editor.Percent.Value = 50;
                editor.AcceptButton.PerformClick();
            });
            UI.Mouse(gantt, "DoubleClick", UI.Center(Bar(Task(3))), 2);
            Assert.Equal(0.5, Task(3).PercentDone);
        }
    }
}
