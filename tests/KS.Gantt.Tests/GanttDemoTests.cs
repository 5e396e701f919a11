/*
 * Drives the GanttDemo form as its program starts it: its font and splitter, the twenty rows,
 * start-up rescheduling, date column width, resource view, status bar, list editing, deletion and
 * double-click editing. Controls are read by field name and tasks by their "TaskItem n" text.
 * Modal boxes and editors are answered through UI.WhenOpen, registered before the action that
 * opens them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace KS.Gantt.Tests
{
    /// <summary>
    /// The GanttDemo form (004) as its Program starts it.
    /// </summary>
    public class GanttDemoTests : IDisposable
    {
        private readonly GanttDemo.Form1 form = UI.Shown(new GanttDemo.Form1());
        private readonly Gantt gantt;

        public GanttDemoTests()
        {
            gantt = UI.Field<Gantt>(form, "gantt1");
        }

        public void Dispose() => form.Dispose();

        /// <summary>
        /// Returns the first task named "TaskItem n"; throws if there is none.
        /// </summary>
        private TaskItem Task(int n) => gantt.Tasks.Items.First(t => t.Text == "TaskItem " + n);

        /// <summary>
        /// Returns the centre of an item's bar on its own row, used as the mouse target.
        /// </summary>
        private Point Center(GanttItem item) => UI.Center(gantt.BarBounds(item, item.RowIndex));

        /// <summary>
        /// After start, Task 2 begins five days after Task 1 ends, and Task 11 starts no earlier
        /// than Task 13 ends. The grid's second column, read through its non-public Columns member,
        /// must hold a sample date in the current short format with at least 6 px to spare.
        /// </summary>
        [Fact]
        public void StartsWithTheProjectMovedAndFitted()
        {
            Assert.Equal(SystemFonts.IconTitleFont, form.Font);
            Assert.Equal(320, UI.Field<SplitContainer>(form, "splitContainer1").SplitterDistance);
            Assert.Equal(20, gantt.Rows.Count);
            Assert.Equal(Task(1).EndDate.AddDays(5), Task(2).StartDate);
            Assert.True(Task(11).StartDate >= Task(13).EndDate);
            GanttDataGrid grid = UI.Field<GanttDataGrid>(form, "ganttDataGrid1");
            var start = ((IEnumerable<(string Caption, int Width, GanttDataColumn Column)>)UI.Call(grid, "Columns")).ElementAt(1);
            using (Graphics g = grid.CreateGraphics())
                Assert.InRange(g.MeasureString(new DateTime(2027, 12, 28).ToString("d"), grid.Font).Width, 0, start.Width - 6);
        }

        /// <summary>
        /// The resource view lists its four resources in alphabetical order.
        /// </summary>
        [Fact]
        public void ResourceViewIsOrderedByName()
        {
            gantt.DiagramType = Gantt.DiagramTypes.RBS;
            Assert.Equal(new[] { "Anna Berg", "Laura Wells", "Mark Fisher", "Paul Hansen" }, gantt.Rows.Select(r => r.Item.Text));
        }

        [Fact]
        public void StatusBarShowsTheHoveredItem()
        {
            UI.Mouse(gantt, "Move", Center(Task(3)));
            Assert.Equal("TaskItem 3", UI.Field<ToolStripStatusLabel>(form, "toolStripStatusLabelTaskName").Text);
        }

        /// <summary>
        /// Committing "Banana" stores 1 rather than the text. "Kiwi" is stored as typed and
        /// displayed unchanged.
        /// </summary>
        [Fact]
        public void EditListTakesAPickedOrATypedValue()
        {
            GanttDataGrid grid = UI.Field<GanttDataGrid>(form, "ganttDataGrid1");
            GanttDataColumn fruit = grid.TaskColumns.Columns[0];
            grid.BeginEdit(Task(4), fruit, new Rectangle(0, 40, 100, 20));
            grid.CommitEdit("Banana");
            Assert.Equal(1, Task(4).GetProperty("MyColumn"));
            grid.BeginEdit(Task(4), fruit, new Rectangle(0, 40, 100, 20));
            grid.CommitEdit("Kiwi");
            Assert.Equal("Kiwi", Task(4).GetProperty("MyColumn"));
            Assert.Equal("Kiwi", fruit.Display(Task(4).GetProperty("MyColumn")));
        }

        /// <summary>
        /// With three items selected, cancelling the confirmation removes nothing and keeps the
        /// selection. Delete is sent through the protected OnKeyDown.
        /// </summary>
        [Fact]
        public void DeleteOfSeveralItemsCanBeCancelled()
        {
            gantt.SelectItem(Task(5), false);
            gantt.SelectItem(Task(6), true);
            gantt.SelectItem(Task(7), true);
            UI.WhenOpen<Form>(box => box.DialogResult = DialogResult.Cancel, "MessageBoxForm");
            UI.Call(gantt, "OnKeyDown", new KeyEventArgs(Keys.Delete));
            Assert.Equal(3, gantt.SelectedItems.Count);
            Assert.Equal(20, gantt.Rows.Count);
        }

        /// <summary>
        /// The new name appears on row index 15. Focus is moved to the grid first, and the test
        /// expects it to end on the chart.
        /// </summary>
        [Fact]
        public void DoubleClickEditsTheItem()
        {
            UI.WhenOpen<ItemEditor>(editor =>
            {
                editor.NameBox.Text = "Renamed";
                editor.AcceptButton.PerformClick();
            });
            UI.Field<GanttDataGrid>(form, "ganttDataGrid1").Focus();
            UI.Mouse(gantt, "DoubleClick", Center(Task(8)), 2);
            Assert.Equal("Renamed", gantt.Rows[15].Item.Text);
            Assert.True(gantt.Focused);
        }
    }
}
