/*
 * Drives the custom draw sample form as its program starts it, through the chart and the grid it
 * holds: car rows, tour colours and labels, boxes under each tour's bars, tooltips, dragging, the
 * zoom limit and shared scrolling. Controls are fetched by field name through UI.Field, and tasks
 * are found by their Tour property and text. Most checks read pixels from UI.Render, so positions
 * come from BarBounds and RowBounds rather than fixed coordinates.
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
    /// The Custom Draw sample (001) as its Program starts it.
    /// </summary>
    public class CustomDrawTests : IDisposable
    {
        /// <summary>
        /// Created and shown per test instance; xUnit makes a new instance for every test and calls
        /// Dispose afterwards, so changes to size or items never carry over.
        /// </summary>
        private readonly CustomDrawSample.Form1 form = UI.Shown(new CustomDrawSample.Form1());
        private readonly Gantt gantt;
        private readonly GanttDataGrid grid;

        public CustomDrawTests()
        {
            gantt = UI.Field<Gantt>(form, "gantt1");
            grid = UI.Field<GanttDataGrid>(form, "ganttDataGrid1");
        }

        public void Dispose() => form.Dispose();

        /// <summary>
        /// Returns the first task whose Tour property and text both match; throws if none does.
        /// </summary>
        private TaskItem Task(string tour, string way) =>
            gantt.Tasks.Items.First(t => (string)t.GetProperty("Tour") == tour && t.Text == way);

        /// <summary>
        /// Returns the bar rectangle of a task on its own row, in chart coordinates.
        /// </summary>
        private Rectangle Bar(TaskItem task) => gantt.BarBounds(task, task.RowIndex);

        /// <summary>
        /// Loosely matches the box colour drawn under a tour: red, green and blue must exceed the
        /// given floors, and blue must be at least 26 below red. Chartreuse bars and the white
        /// background both fail it.
        /// </summary>
        private static bool IsBoxColour(Color c) => c.R > 205 && c.G > 170 && c.B > 80 && c.B < c.R - 25;

        /// <summary>
        /// Expects eleven rows from Car 1 to Car 11, five tasks on the third row, two on the ninth
        /// and one bar colour per tour. Bars are 16 px high and set 5 px below the row top. Labels
        /// join tour and way with " - "; they are captured from CustomItemTextDisplay, so a render
        /// is needed before they can be checked.
        /// </summary>
        [Fact]
        public void StartShowsCarsToursColoursAndLabels()
        {
            Assert.Equal("KS-Gantt Custom Draw Sample", form.Text);
            Assert.Equal(Enumerable.Range(1, 11).Select(i => "Car " + i), gantt.Rows.Select(r => r.Item.Text));
            Assert.Equal(5, gantt.Tasks.Items.Count(t => t.RowIndex == 2));
            Assert.Equal(2, gantt.Tasks.Items.Count(t => t.RowIndex == 8));
            Assert.Equal(Color.Chartreuse.ToArgb(), gantt.BarBackground(Task("Tour 1", "Way 1")).Color.ToArgb());
            Assert.Equal(Color.Coral.ToArgb(), gantt.BarBackground(Task("Tour 2", "Way 4")).Color.ToArgb());
            Assert.Equal(Color.BlueViolet.ToArgb(), gantt.BarBackground(Task("Tour 3", "Way 2")).Color.ToArgb());
            Rectangle bar = Bar(Task("Tour 1", "Way 1"));
            Assert.Equal(16, bar.Height);
            Assert.Equal(gantt.RowBounds(2).Y + 5, bar.Y);

            Dictionary<GanttItem, string> labels = new Dictionary<GanttItem, string>();
            gantt.CustomItemTextDisplay += (s, e) => labels[e.Item] = e.Text;
            UI.Render(gantt);
            Assert.Equal("Tour 1 - Way 1", labels[Task("Tour 1", "Way 1")]);
            Assert.Equal("Tour 3 - Way 2", labels[Task("Tour 3", "Way 2")]);
        }

        /// <summary>
        /// The midpoint between two Tour 1 bars and the point 3 px left of its first bar show the
        /// box colour. The bar's lower interior still shows Chartreuse, so the bar is painted over
        /// the box. The same x on the first row shows no box.
        /// </summary>
        [Fact]
        public void ToursHaveBoxesUnderTheirBars()
        {
            Bitmap image = UI.Render(gantt);
            Rectangle way1 = Bar(Task("Tour 1", "Way 1"));
            Rectangle way2 = Bar(Task("Tour 1", "Way 2"));
            int gap = (way1.Right + way2.X) / 2;
            Assert.True(IsBoxColour(image.GetPixel(gap, way1.Y + 2)));
            Assert.True(IsBoxColour(image.GetPixel(way1.X - 3, way1.Y + 2)));
            Assert.Equal(Color.Chartreuse.ToArgb(), image.GetPixel(way1.X + way1.Width / 2, way1.Bottom - 2).ToArgb());
            Assert.False(IsBoxColour(image.GetPixel(gap, gantt.RowBounds(0).Y + 5)));
            Rectangle tour3 = Bar(Task("Tour 3", "Way 1"));
            Assert.True(IsBoxColour(image.GetPixel(tour3.X - 3, tour3.Y + 2)));
        }

        /// <summary>
        /// The tooltip has three CRLF-separated lines: the label, the display date range and the
        /// display duration.
        /// </summary>
        [Fact]
        public void RestingOnABarShowsTheSampleTooltip()
        {
            TaskItem way1 = Task("Tour 1", "Way 1");
            UI.Mouse(gantt, "Move", UI.Center(Bar(way1)));
            Assert.Equal("Tour 1 - Way 1\r\n" + way1.DateRangeForDisplay + "\r\n" + way1.DurationForDisplay, gantt.TooltipText);
        }

        /// <summary>
        /// At the start scale a day is 24 px, so dragging the bar centre 48 px right moves the task
        /// two days. This raises ItemsMoved once, snaps the start to midnight, keeps the duration,
        /// and the box follows the bar. Grabbing the bar's last pixel and dragging 24 px resizes
        /// instead, adding a day to the end, also snapped to midnight.
        /// </summary>
        [Fact]
        public void DragMovesAndResizesSnappedToTheDay()
        {
            TaskItem way1 = Task("Tour 1", "Way 1");
            DateTime start = way1.StartDate;
            TimeSpan duration = way1.Duration;
            Point from = UI.Center(Bar(way1));
            int moved = 0;
            gantt.ItemsMoved += (s, e) => moved++;
            UI.Drag(gantt, from, new Point(from.X + 48, from.Y));
            Assert.Equal(1, moved);
            Assert.Equal(TimeSpan.Zero, way1.StartDate.TimeOfDay);
            Assert.Equal(2, (way1.StartDate - start).TotalDays, 0);
            Assert.Equal(duration, way1.Duration);

            Bitmap image = UI.Render(gantt);
            Assert.True(IsBoxColour(image.GetPixel(Bar(way1).X - 3, Bar(way1).Y + 2)));

            Rectangle bar = Bar(way1);
            DateTime end = way1.EndDate;
            UI.Drag(gantt, new Point(bar.Right - 1, bar.Y + 4), new Point(bar.Right + 23, bar.Y + 4));
            Assert.Equal(end.AddDays(1), way1.EndDate);
            Assert.Equal(TimeSpan.Zero, way1.EndDate.TimeOfDay);
        }

        /// <summary>
        /// The form is widened, and DoEvents lets the layout settle before positions are read. A 72
        /// px drag on the empty eleventh row creates a three-day "New Tour" there. Tour 3's box
        /// then reaches 3 px past its last bar, and the new tour gets its own box. Dragging one bar
        /// onto another leaves every task without predecessors.
        /// </summary>
        [Fact]
        public void DragOnEmptyRowsCreatesNewToursAndNoDependencies()
        {
            form.Width = 1500;
            Application.DoEvents();
            Rectangle car11 = gantt.RowBounds(10);
            int x = Bar(Task("Tour 3", "Way 1")).X;
            UI.Drag(gantt, new Point(x, car11.Y + 10), new Point(x + 72, car11.Y + 10));
            TaskItem created = gantt.Tasks.Items.Single(t => t.Text == "New Tour");
            Assert.Equal(10, created.RowIndex);
            Assert.Equal(3, created.Duration.TotalDays);

            Bitmap image = UI.Render(gantt);
            Rectangle tour3 = Bar(Task("Tour 3", "Way 2"));
            Assert.True(IsBoxColour(image.GetPixel(tour3.Right + 3, tour3.Y + 2)));
            Assert.True(IsBoxColour(image.GetPixel(Bar(created).X - 3, Bar(created).Y + 2)));

            UI.Drag(gantt, UI.Center(Bar(Task("Tour 1", "Way 2"))), UI.Center(Bar(Task("Tour 3", "Way 1"))));
            Assert.All(gantt.Tasks.Items, t => Assert.Empty(t.Predecessors));
        }

        /// <summary>
        /// Zooming in from the start reaches Day, zooming out returns to Week, and zooming in by
        /// three steps stops at Day.
        /// </summary>
        [Fact]
        public void ZoomNeverGoesFinerThanDays()
        {
            gantt.Zoom(1, 100);
            Assert.Equal(Granularities.Day, gantt.Granularity);
            gantt.Zoom(-1, 100);
            Assert.Equal(Granularities.Week, gantt.Granularity);
            gantt.Zoom(3, 100);
            Assert.Equal(Granularities.Day, gantt.Granularity);
        }

        /// <summary>
        /// With the form 200 px high, one wheel notch down on the chart scrolls the rows. One notch
        /// up on the grid brings the chart's VerticalOffset back to 0, so both share the offset. A
        /// grid click at the ninth row's chart y selects Car 9. Moving the horizontal bar by 240
        /// shifts the left edge 10 days, again 24 px per day.
        /// </summary>
        [Fact]
        public void WheelScrollsRowsOfChartAndGridTogether()
        {
            form.Height = 200;
            Application.DoEvents();
            UI.Mouse(gantt, "Wheel", new Point(50, 100), 0, -120);
            int offset = gantt.VerticalOffset;
            Assert.True(offset > 0);
            UI.Mouse(grid, "Wheel", new Point(50, 100), 0, 120);
            Assert.Equal(0, gantt.VerticalOffset);
            gantt.VerticalOffset = offset;
            int y = gantt.RowBounds(8).Y + 5;
            UI.Mouse(grid, "Down", new Point(20, y));
            Assert.Equal("Car 9", gantt.SelectedItems.Single().Text);

            DateTime left = gantt.x2Date(0);
            UI.Field<HScrollBar>(gantt, "hBar").Value += 240;
            Assert.Equal(10, (gantt.x2Date(0) - left).TotalDays, 3);
        }
    }
}
