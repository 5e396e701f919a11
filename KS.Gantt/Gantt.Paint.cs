/*
 * Paints the chart in layers: first the header bands and row backgrounds, then the today and span
 * lines and the dependency arrows, then bars or resource load, and finally dimming and drag
 * feedback on top. Painting is skipped while layout is suspended, because Rows and Bars are only
 * rebuilt when ResumeItemLayout lays out again. Every position comes from Date2x and RowBounds, so
 * scrolling and zoom need nothing extra here. BarBounds is also the hit test used by the mouse
 * code, which keeps what is drawn and what is clicked in step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace KS.Gantt
{
    public partial class Gantt
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            if (layoutSuspendCount > 0)
                return;
            Graphics g = e.Graphics;
            Rectangle area = BarArea;
            // The first clip covers the header and the bar area but not the scroll bars. It is
            // narrowed to the bar area once the header is done, so rows and bars never draw over
            // the header.
            g.SetClip(new Rectangle(0, 0, area.Width, area.Bottom));
            g.FillRectangle(SystemBrushes.Window, area);
            BarAreaFormatStyle.Fill(g, area, BarStyles.Rectangle);
            DrawHeader(g, area);
            g.SetClip(area);
            DrawRowBackgrounds(g, area);
            // Handlers draw after the backgrounds but before the lines and bars, so whatever they
            // draw lies beneath the items.
            AfterDrawHeader?.Invoke(this, new GanttDrawEventArgs(g));

            // The red line marks the current moment. It is drawn at every paint and outside the
            // bar area it is clipped away.
            TodayLineStyle.Draw(g, Date2x(DateTime.Now), area.Top, Date2x(DateTime.Now), area.Bottom);
            if (Tasks.Count > 0)
            {
                // Blue lines mark the earliest task start and the latest task end. Group spans are
                // not counted.
                int min = Date2x(Tasks.Items.Min(t => t.StartDate));
                int max = Date2x(Tasks.Items.Max(t => t.EndDate));
                MinMaxLineStyle.Draw(g, min, area.Top, min, area.Bottom);
                MinMaxLineStyle.Draw(g, max, area.Top, max, area.Bottom);
            }
            DrawRelations(g);

            // Computed once per paint. Null means there is no dimming, either because it is off or
            // because nothing is selected.
            HashSet<GanttItem> joined = PathDimming && selectedItems.Count > 0 ? JoinedItems() : null;
            foreach (KeyValuePair<GanttItem, int> bar in Bars)
            {
                // Rows scrolled out of the area are skipped entirely.
                if (!RowBounds(bar.Value).IntersectsWith(area))
                    continue;
                if (bar.Key is ResourceItem resource)
                    DrawAllocation(g, resource, RowBounds(bar.Value));
                else
                    DrawItem(g, bar.Key, bar.Value);
                // Items not joined to the selection through dependencies get a white wash of alpha
                // 170 over their bar, inflated by 2 pixels to cover the selection frame too.
                if (joined != null && !joined.Contains(bar.Key))
                    using (Brush fade = new SolidBrush(Color.FromArgb(170, Color.White)))
                        g.FillRectangle(fade, Rectangle.Inflate(BarBounds(bar.Key, bar.Value), 2, 2));
            }
            DrawDragFeedback(g);
        }

        private void DrawHeader(Graphics g, Rectangle area)
        {
            // Each header line is half the header. The upper line shows the next coarser unit and
            // the lower line the current granularity, for example days under months.
            int line = HeaderHeight / 2;
            Rectangle header = new Rectangle(0, 0, area.Width, HeaderHeight);
            HeaderBackgroundStyle.Fill(g, header, BarStyles.Rectangle);
            DrawHeaderLine(g, Upper(Granularity), 0, line);
            DrawHeaderLine(g, Granularity, line, line);
            HeaderBottomLine.Draw(g, 0, HeaderHeight - 1, area.Width, HeaderHeight - 1);
        }

        private void DrawHeaderLine(Graphics g, Granularities unit, int y, int height)
        {
            HeaderFormatStyle style = HeaderStyle(unit);
            using (Brush text = new SolidBrush(ForeColor))
            using (StringFormat format = new StringFormat { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.None, FormatFlags = StringFormatFlags.NoWrap })
            {
                // Starts at the unit holding the left edge, which may begin left of x 0, and stops
                // at the first unit that starts past the width.
                for (DateTime d = Floor(x2Date(0), unit); Date2x(d) < BarArea.Width; d = Next(d, unit))
                {
                    int x1 = Date2x(d);
                    Rectangle cell = new Rectangle(x1, y, Date2x(Next(d, unit)) - x1, height);
                    style.BackgroundStyle.Fill(g, cell, BarStyles.Rectangle);
                    GridLineStyle.Draw(g, cell.Right - 1, y, cell.Right - 1, y + height);
                    // Text starts at the visible part of a cell cut off at the left, so a month
                    // that began off-screen still shows its name.
                    g.DrawString(d.ToString(HeaderFormat(unit, unit != Granularity)), Font, text, new RectangleF(Math.Max(cell.X, 0) + 2, cell.Y, cell.Right - Math.Max(cell.X, 0) - 2, cell.Height), format);
                }
            }
        }

        private static Granularities Upper(Granularities g)
        {
            // Minute maps to Hour, Hour to Day, Day and Week to Month, and Month and Year to Year.
            // The <= test relies on Granularities being ordered from finest to coarsest.
            return g == Granularities.Minute ? Granularities.Hour
                : g == Granularities.Hour ? Granularities.Day
                : g <= Granularities.Week ? Granularities.Month
                : Granularities.Year;
        }

        private static string HeaderFormat(Granularities unit, bool upper)
        {
            switch (unit)
            {
                case Granularities.Minute: return "mm";
                // Upper lines carry the full parent date, so an hour band over minutes reads as
                // the date with its hour.
                case Granularities.Hour: return upper ? "dd MMM yyyy HH:00" : "HH";
                case Granularities.Day: return upper ? "ddd dd MMM yyyy" : "dd";
                case Granularities.Week: return "dd MMM";
                case Granularities.Month: return upper ? "MMMM yyyy" : "MMM";
                default: return "yyyy";
            }
        }

        private HeaderFormatStyle HeaderStyle(Granularities unit)
        {
            switch (unit)
            {
                case Granularities.Minute: return MinuteFormatStyle;
                case Granularities.Hour: return HourFormatStyle;
                case Granularities.Day: return DayFormatStyle;
                case Granularities.Week: return WeekFormatStyle;
                case Granularities.Month: return MonthFormatStyle;
                default: return YearFormatStyle;
            }
        }

        /// <summary>
        /// Shades the non-working days of each row's calendar, then draws the grid lines.
        /// </summary>
        private void DrawRowBackgrounds(Graphics g, Rectangle area)
        {
            DateTime first = Floor(x2Date(0), Granularity);
            // Starts at the first row scrolled into view and stops at the first row whose top is
            // below the area.
            for (int row = VerticalOffset / RowHeight; row < Rows.Count && RowBounds(row).Top < area.Bottom; row++)
            {
                Rectangle bounds = RowBounds(row);
                // Non-working days are shaded only at Day granularity or finer. Each row asks its
                // own item's calendar, so two resource rows can show different days off.
                if (Granularity <= Granularities.Day)
                {
                    Calendars.Calendar calendar = CalendarOf(Rows[row].Item);
                    for (DateTime day = first.Date; Date2x(day) < area.Right; day = day.AddDays(1))
                        if (!calendar.IsWorkingDay(day))
                            WeekendFormatStyle.BackgroundStyle.Fill(g, new Rectangle(Date2x(day), bounds.Y, Date2x(day.AddDays(1)) - Date2x(day), bounds.Height), BarStyles.Rectangle);
                }
                GridLineStyle.Draw(g, 0, bounds.Bottom - 1, area.Right, bounds.Bottom - 1);
            }
            // Vertical grid lines are drawn after all rows, one at each unit boundary from the
            // left edge.
            for (DateTime d = first; Date2x(d) < area.Right; d = Next(d, Granularity))
                GridLineStyle.Draw(g, Date2x(d), area.Top, Date2x(d), area.Bottom);
        }

        /// <summary>
        /// The rectangle of an item's bar on a row.
        /// </summary>
        internal Rectangle BarBounds(GanttItem item, int row)
        {
            Rectangle bounds = RowBounds(row);
            // Bars are centred in the row: a row height of 20 and a bar height of 12 leave 4
            // pixels above the bar.
            int y = bounds.Y + (RowHeight - BarHeight) / 2;
            int x1 = Date2x(item.StartDate);
            // A diamond is a BarHeight square centred on the start date, and the end date does not
            // affect it.
            if (item is TaskItem task && task.IsDiamond)
                return new Rectangle(x1 - BarHeight / 2, y, BarHeight, BarHeight);
            if (item is ResourceItem)
                return new Rectangle(bounds.X, y, bounds.Width, BarHeight);
            // At least 1 pixel wide, so a zero-length task stays visible and can be hit.
            return new Rectangle(x1, y, Math.Max(1, Date2x(item.EndDate) - x1), BarHeight);
        }

        /// <summary>
        /// The background of an item's bar: its own colour, else a random one fixed per item, else
        /// the default.
        /// </summary>
        internal BackgroundStyle BarBackground(GanttItem item)
        {
            // An empty colour means the item has no colour of its own.
            if (!item.FormatStyle.BackgroundStyle.Color.IsEmpty)
                return item.FormatStyle.BackgroundStyle;
            if (!RandomBarColors)
                return DefaultBarFormatStyle.BackgroundStyle;
            // Seeding Random with the item's Sequence gives the same colour on every paint. Each
            // channel lies in 60..229, because Next's upper bound is exclusive.
            Random random = new Random(item.Sequence);
            return new BackgroundStyle(Color.FromArgb(random.Next(60, 230), random.Next(60, 230), random.Next(60, 230)));
        }

        private void DrawItem(Graphics g, GanttItem item, int row)
        {
            Rectangle rect = BarBounds(item, row);
            TaskItem task = item as TaskItem;
            // A group is drawn as a strip a third of the bar height, at least 2 pixels, with a
            // 6-pixel triangle hanging down at each end.
            if (item is GroupItem)
            {
                Rectangle line = new Rectangle(rect.X, rect.Y, rect.Width, Math.Max(2, rect.Height / 3));
                DefaultGroupLineStyle.BackgroundStyle.Fill(g, line, BarStyles.Rectangle);
                using (Brush brush = new SolidBrush(DefaultGroupLineStyle.BackgroundStyle.Color))
                {
                    g.FillPolygon(brush, new[] { new Point(rect.X, line.Bottom), new Point(rect.X + 6, line.Bottom), new Point(rect.X, rect.Bottom) });
                    g.FillPolygon(brush, new[] { new Point(rect.Right, line.Bottom), new Point(rect.Right - 6, line.Bottom), new Point(rect.Right, rect.Bottom) });
                }
            }
            else if (task.IsDiamond)
            {
                Point[] diamond = { new Point(rect.X + rect.Width / 2, rect.Y), new Point(rect.Right, rect.Y + rect.Height / 2),
                    new Point(rect.X + rect.Width / 2, rect.Bottom), new Point(rect.X, rect.Y + rect.Height / 2) };
                using (Brush brush = new SolidBrush(BarBackground(item).Color))
                    g.FillPolygon(brush, diamond);
                g.DrawPolygon(Pens.DimGray, diamond);
            }
            else
            {
                BackgroundStyle background = BarBackground(item);
                background.Fill(g, rect, BarStyle);
                // With the default deflate of 0 by 8, the done bar lies 4 pixels inside the top
                // and bottom. Its width is the clamped fraction, so 0.5 of a 100-pixel bar fills
                // 50 pixels and -0.2 fills none.
                Rectangle done = Rectangle.Inflate(rect, -PercentBarDeflate.Width / 2, -PercentBarDeflate.Height / 2);
                done.Width = (int)(done.Width * Math.Max(0, Math.Min(1, task.PercentDone)));
                using (Brush brush = new SolidBrush(ControlPaint.Dark(background.Color)))
                    if (done.Width > 0 && done.Height > 0)
                        g.FillRectangle(brush, done);
                using (GraphicsPath path = Shape(rect, BarStyle))
                    g.DrawPath(Pens.DimGray, path);
            }
            if (selectedItems.Contains(item))
                using (Pen pen = new Pen(SystemColors.Highlight, 2))
                    g.DrawRectangle(pen, Rectangle.Inflate(rect, 1, 1));

            string text = item.Text;
            // With Custom set, CustomItemTextDisplay is raised on every paint of every visible
            // bar, and whatever Text the handler leaves is drawn.
            if ((ItemTextDisplay & ItemTextDisplayModes.Custom) != 0)
            {
                GanttItemTextEventArgs args = new GanttItemTextEventArgs(item, text);
                CustomItemTextDisplay?.Invoke(this, args);
                text = args.Text;
            }
            // Diamond text goes right of the shape, and other text starts 3 pixels inside the bar.
            int textX = task != null && task.IsDiamond ? rect.Right + 3 : rect.X + 3;
            int textY = rect.Y + (rect.Height - Font.Height) / 2;
            if ((ItemTextDisplay & ItemTextDisplayModes.GrayShadow) != 0)
                g.DrawString(text, Font, Brushes.Gray, textX + 1, textY + 1);
            g.DrawString(text, Font, Brushes.Black, textX, textY);
            // Groups stop here; only tasks get icons and a resource list.
            if (task == null)
                return;
            // Icons and resources start 4 pixels after whichever reaches further right, the bar or
            // its text.
            int right = Math.Max(rect.Right, textX + (int)g.MeasureString(text, Font).Width) + 4;
            if (ShowIcons)
                right = DrawIcons(g, task, right + 4, rect.Y + rect.Height / 2);
            if ((ItemTextDisplay & ItemTextDisplayModes.ResourcesListRight) != 0 && task.Assignments.Count > 0)
                g.DrawString(ResourcesText(task), Font, Brushes.DimGray, right, textY);
        }

        /// <summary>
        /// The task's resources with their shares, as written right of its bar.
        /// </summary>
        internal static string ResourcesText(TaskItem task)
        {
            return string.Join(", ", task.Assignments.Select(a => a.Key.Text + " [" + a.Value.ToString("P0") + "]"));
        }

        /// <summary>
        /// A status dot and one mark per priority step from x, right of the bar and clear of the
        /// arrowheads left of it; returns the x after them.
        /// </summary>
        private static int DrawIcons(Graphics g, TaskItem task, int x, int y)
        {
            // Indexed by (int)task.Status, with one colour for each value 0 to 4.
            Color[] statusColors = { Color.Gray, Color.DodgerBlue, Color.LimeGreen, Color.Red, Color.Orange };
            using (Brush status = new SolidBrush(statusColors[(int)task.Status]))
                g.FillEllipse(status, x, y - 4, 8, 8);
            // Priority 0 draws one 2-pixel mark. Each further step adds a mark 3 pixels to the
            // right and 2 pixels taller, so they rise like signal bars.
            for (int i = 0; i <= (int)task.Priority; i++)
                g.FillRectangle(Brushes.Firebrick, x + 11 + 3 * i, y - 1 - 2 * i, 2, 2 + 2 * i);
            // For priority 2 the icons end 22 pixels after x, and the resource list starts there.
            return x + 16 + 3 * (int)task.Priority;
        }

        /// <summary>
        /// The resource's load over time; Double mode draws the overload above 100% as a second part.
        /// </summary>
        private void DrawAllocation(Graphics g, ResourceItem resource, Rectangle row)
        {
            // Load grows upward from the bottom of the bar space. A row of 20 with a bar of 12
            // puts that bottom 16 pixels below the row top.
            int bottom = row.Y + (RowHeight + BarHeight) / 2;
            bool split = ResourceBarStyleMode == ResourceBarStyleModes.Double;
            foreach (LoadSegment s in Allocation(resource))
            {
                int x1 = Date2x(s.From);
                int width = Date2x(s.To) - x1;
                // Single mode scales the whole load, capped at the room above bottom. Double caps
                // the main part at 100%. With bar 12 and row 20, a load of 1.5 draws 12 pixels in
                // the resource colour, and its 6-pixel overload is cut to the 4 pixels left above.
                int within = (int)Math.Min(BarHeight * (split ? Math.Min(1, s.Load) : s.Load), bottom - row.Y);
                ResourceBarStyle.BackgroundStyle.Fill(g, new Rectangle(x1, bottom - within, width, within), BarStyles.Rectangle);
                if (split && s.Load > 1)
                {
                    int over = (int)Math.Min(BarHeight * (s.Load - 1), bottom - within - row.Y);
                    g.FillRectangle(Brushes.Crimson, x1, bottom - within - over, width, over);
                }
                // The percent label is written only on segments wider than 30 pixels.
                if (width > 30)
                    g.DrawString(s.Load.ToString("P0"), Font, Brushes.Black, x1 + 2, row.Y);
            }
        }

        /// <summary>
        /// The summed shares of the resource's tasks over time.
        /// </summary>
        internal List<LoadSegment> Allocation(ResourceItem resource)
        {
            // Each assignment of this resource becomes a segment over its task's span, carrying
            // the assigned share. Schedule.Load turns these segments into the list drawn above.
            return Schedule.Load(Tasks.Items.SelectMany(t => t.Assignments.Where(a => a.Key == resource)
                .Select(a => new LoadSegment(t.StartDate, t.EndDate, a.Value))));
        }

        private void DrawRelations(Graphics g)
        {
            // Resource diagrams of type RBS show no dependency arrows.
            if (DiagramType == DiagramTypes.RBS)
                return;
            using (Pen pen = new Pen(RelationLineStyle.Color))
            using (Brush brush = new SolidBrush(RelationLineStyle.Color))
            {
                // Only pairs where both tasks got a row are drawn, at the row stored in RowIndex.
                foreach (TaskItem task in Tasks.Items.Where(t => t.RowIndex >= 0))
                {
                    foreach (KeyValuePair<TaskItem, double> p in task.Predecessors.Where(p => p.Key.RowIndex >= 0))
                    {
                        Rectangle from = BarBounds(p.Key, p.Key.RowIndex);
                        Rectangle to = BarBounds(task, task.RowIndex);
                        int y1 = from.Y + from.Height / 2;
                        int y2 = to.Y + to.Height / 2;
                        // When the successor starts at least 14 pixels after the predecessor ends,
                        // the line steps out 6 pixels, drops to the successor's height and runs
                        // straight in. Otherwise it runs along just above or below the successor's
                        // bar back to 8 pixels left of it, then turns down or up to enter from the
                        // left.
                        int turn = to.X - 8 >= from.Right + 6 ? from.Right + 6 : to.X - 8;
                        int yMid = to.X - 8 >= from.Right + 6 ? y1 : (y2 > y1 ? to.Y - 2 : to.Bottom + 2);
                        g.DrawLines(pen, new[] { new Point(from.Right, y1), new Point(from.Right + 6, y1), new Point(from.Right + 6, yMid),
                            new Point(turn, yMid), new Point(turn, y2), new Point(to.X - 1, y2) });
                        // The arrowhead is 5 pixels long and 8 high, with its tip on the
                        // successor's left edge.
                        g.FillPolygon(brush, new[] { new Point(to.X, y2), new Point(to.X - 5, y2 - 4), new Point(to.X - 5, y2 + 4) });
                    }
                }
            }
        }

        /// <summary>
        /// The selected items and all items joined to them through dependencies, both ways.
        /// </summary>
        internal HashSet<GanttItem> JoinedItems()
        {
            // A stack-based walk: an item is pushed only when it is first added, so dependency
            // cycles end the walk instead of repeating.
            HashSet<GanttItem> joined = new HashSet<GanttItem>(selectedItems);
            Stack<GanttItem> open = new Stack<GanttItem>(selectedItems);
            while (open.Count > 0)
            {
                GanttItem item = open.Pop();
                // Items that depend on the current one are its neighbours for every kind of item.
                // Only tasks also add their own predecessors.
                IEnumerable<TaskItem> neighbours = Tasks.Items.Where(t => t.Predecessors.Any(p => p.Key == item));
                if (item is TaskItem task)
                    neighbours = neighbours.Concat(task.Predecessors.Select(p => p.Key));
                foreach (TaskItem next in neighbours.ToList())
                    if (joined.Add(next))
                        open.Push(next);
            }
            return joined;
        }

        /// <summary>
        /// The outline of a bar: rounded corners, or a plain rectangle.
        /// </summary>
        internal static GraphicsPath Shape(Rectangle rect, BarStyles style)
        {
            GraphicsPath path = new GraphicsPath();
            // The corner diameter is twice the smaller of 6 and half the shorter side. A 12-high
            // bar gets 12 and a 3-wide bar gets 2, while a 1-wide bar gets 0 and falls back to a
            // plain rectangle.
            int r = Math.Min(6, Math.Min(rect.Width, rect.Height) / 2) * 2;
            if (style == BarStyles.Rectangle || r < 2)
            {
                path.AddRectangle(rect);
                return path;
            }
            // The arcs run clockwise from the top-left corner, and CloseFigure joins the last one
            // back to the first.
            path.AddArc(rect.X, rect.Y, r, r, 180, 90);
            path.AddArc(rect.Right - r, rect.Y, r, r, 270, 90);
            path.AddArc(rect.Right - r, rect.Bottom - r, r, r, 0, 90);
            path.AddArc(rect.X, rect.Bottom - r, r, r, 90, 90);
            path.CloseFigure();
            return path;
        }
    }
}
