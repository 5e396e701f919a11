/*
 * Turns mouse and keyboard input into chart edits. A left press picks the bar under the pointer
 * and a drag mode: resize at a task's right edge, move elsewhere, link once the drag leaves the
 * row band, and create on an empty spot of a row. For moves and resizes, dragOriginals keeps each
 * task's dates from the press, so every mouse move recomputes positions from the start instead of
 * adding up small steps. The mouse up then raises the matching event or makes the link or the
 * task. With no drag under way, mouse moves drive hover, the cursor and the tooltip. The wheel
 * zooms or scrolls, and Delete removes the selection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace KS.Gantt
{
    public partial class Gantt
    {
        private enum DragModes
        {
            None,
            Move,
            Resize,
            Link,
            Create
        }

        private readonly ToolTip toolTip = new ToolTip();
        private DragModes dragMode;
        private Point dragStart;
        private Point dragNow;
        /// <summary>
        /// Set once the pointer has gone more than 2 pixels sideways and stays set until the next
        /// press. A press without it counts as a click and moves nothing.
        /// </summary>
        private bool dragged;
        private GanttItem dragItem;
        /// <summary>
        /// Start and end of each dragged task at the press. DragTo always offsets from these, and
        /// Restore writes them back when a move turns into a link.
        /// </summary>
        private readonly Dictionary<TaskItem, DateTime[]> dragOriginals = new Dictionary<TaskItem, DateTime[]>();

        /// <summary>The tooltip text shown last.</summary>
        internal string TooltipText { get; private set; }

        /// <summary>
        /// The item whose bar holds the point, else null.
        /// </summary>
        public GanttItem FindItem(int x, int y)
        {
            if (y < HeaderHeight)
                return null;
            // Searches from the last bar back, so where bars overlap the one painted on top wins.
            // Resource rows are skipped because their bar spans the whole row.
            for (int i = Bars.Count - 1; i >= 0; i--)
                if (!(Bars[i].Key is ResourceItem) && BarBounds(Bars[i].Key, Bars[i].Value).Contains(x, y))
                    return Bars[i].Key;
            return null;
        }

        private int RowAt(int y)
        {
            // Example: with a header of 30, a row height of 20 and no scrolling, y 75 gives row 2.
            // Points above the header or past the last row give -1.
            int row = (y - HeaderHeight + VerticalOffset) / RowHeight;
            return y >= HeaderHeight && row < Rows.Count ? row : -1;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            TooltipText = null;
            toolTip.Hide(this);
            if (e.Button != MouseButtons.Left || e.Y < HeaderHeight)
                return;
            dragStart = dragNow = e.Location;
            dragged = false;
            dragItem = FindItem(e.X, e.Y);
            if (dragItem == null)
            {
                if (RowAt(e.Y) >= 0)
                    dragMode = DragModes.Create;
                SelectItem(null, false);
                return;
            }
            bool add = (ModifierKeys & Keys.Control) != 0;
            SelectItem(dragItem, add);
            // A cancelled ItemSelected, or a Ctrl press that toggled the item off, leaves the item
            // unselected, and then no drag starts.
            if (!selectedItems.Contains(dragItem))
                return;
            Rectangle bounds = BarBounds(dragItem, dragItem.RowIndex);
            // A press within 4 pixels of a non-diamond task's right edge resizes, and anything
            // else moves. A group gets Move mode but has no entry in dragOriginals, because only
            // TaskItems are recorded.
            dragMode = dragItem is TaskItem task && !task.IsDiamond && e.X >= bounds.Right - 4 ? DragModes.Resize : DragModes.Move;
            dragOriginals.Clear();
            // A resize changes only the pressed task, while a move carries every selected task.
            foreach (TaskItem moved in (dragMode == DragModes.Resize ? new List<GanttItem> { dragItem } : selectedItems).OfType<TaskItem>())
                dragOriginals[moved] = new[] { moved.StartDate, moved.EndDate };
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            dragNow = e.Location;
            if (dragMode == DragModes.None)
            {
                Hover(FindItem(e.X, e.Y), e.Location);
                return;
            }
            // Vertical travel of more than one row height turns a task move into a link. The tasks
            // are put back first, so a link gesture leaves their dates as they were, and the mode
            // never returns to Move during this press.
            if (dragMode == DragModes.Move && AllowDependencies && dragItem is TaskItem && Math.Abs(e.Y - dragStart.Y) > RowHeight)
            {
                Restore();
                dragMode = DragModes.Link;
            }
            dragged |= Math.Abs(e.X - dragStart.X) > 2;
            if (dragged && (dragMode == DragModes.Move || dragMode == DragModes.Resize))
                DragTo(e.X);
            Invalidate();
        }

        /// <summary>
        /// Moves or resizes the dragged items by the distance from the drag start, snapped.
        /// </summary>
        private void DragTo(int x)
        {
            // The delta is measured in time, not pixels. At 24 pixels per day, a 48-pixel drag is
            // two days, whatever the scroll position.
            TimeSpan delta = x2Date(x) - x2Date(dragStart.X);
            SuspendItemLayout();
            foreach (KeyValuePair<TaskItem, DateTime[]> moved in dragOriginals)
            {
                moved.Key.SuspendEvents();
                if (dragMode == DragModes.Resize)
                {
                    // The new end is snapped and then kept no earlier than the original start. A
                    // resize can shrink a task to zero length but cannot turn it around.
                    DateTime end = Snap(moved.Value[1] + delta, Granularity);
                    moved.Key.EndDate = end < moved.Value[0] ? moved.Value[0] : end;
                }
                else
                {
                    // Only the start is snapped. The end follows at the original duration, so a
                    // move keeps the task's length exactly.
                    moved.Key.StartDate = Snap(moved.Value[0] + delta, Granularity);
                    moved.Key.EndDate = moved.Key.StartDate + (moved.Value[1] - moved.Value[0]);
                }
                moved.Key.ResumeEvents();
            }
            ResumeItemLayout();
            // Raised on every mouse move of a drag, after the layout has resumed, and always with
            // the pressed item, even when several tasks move.
            MovingItem?.Invoke(this, new GanttItemEventArgs(dragItem));
        }

        private void Restore()
        {
            foreach (KeyValuePair<TaskItem, DateTime[]> moved in dragOriginals)
            {
                moved.Key.StartDate = moved.Value[0];
                moved.Key.EndDate = moved.Value[1];
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // The mode is read and cleared before any event runs, so a handler sees no drag still
            // under way.
            DragModes mode = dragMode;
            dragMode = DragModes.None;
            // Moved and Resized fire only if the pointer travelled. A link needs a different task
            // under the release point. Create needs a drag and always uses the row under the
            // press, whatever row the release is on.
            if (mode == DragModes.Move && dragged)
                ItemsMoved?.Invoke(this, EventArgs.Empty);
            else if (mode == DragModes.Resize && dragged)
                ItemsResized?.Invoke(this, EventArgs.Empty);
            else if (mode == DragModes.Link && FindItem(e.X, e.Y) is TaskItem successor && successor != dragItem)
                successor.AddDependence((TaskItem)dragItem);
            else if (mode == DragModes.Create && dragged)
                CreateTask(Math.Min(dragStart.X, e.X), Math.Max(dragStart.X, e.X), RowAt(dragStart.Y));
            Invalidate();
        }

        /// <summary>
        /// Makes a task named NewTaskName over a stretch of a row, on the row's resource in a
        /// resource diagram.
        /// </summary>
        private void CreateTask(int x1, int x2, int row)
        {
            DateTime start = Snap(x2Date(x1), Granularity);
            DateTime end = Snap(x2Date(x2), Granularity);
            SuspendItemLayout();
            // When both ends snap to the same boundary, the task still gets one unit of length,
            // for example one day at Day granularity.
            TaskItem task = AddTask(start, end > start ? end : Next(start, Granularity), NewTaskName);
            // Create mode is only set when RowAt gave a row at the press, so this row index is
            // valid for the current Rows.
            if (Rows[row].Item is ResourceItem resource)
                task.AddResource(resource);
            ResumeItemLayout();
        }

        private void DrawDragFeedback(Graphics g)
        {
            using (Pen pen = new Pen(Color.Black) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
            {
                if (dragMode == DragModes.Link)
                    g.DrawLine(pen, dragStart, dragNow);
                else if (dragMode == DragModes.Create && dragged)
                {
                    Rectangle row = RowBounds(RowAt(dragStart.Y));
                    // Dashed outline of the task being drawn, inset 2 pixels at the top and 3 at
                    // the bottom of the press row.
                    g.DrawRectangle(pen, Math.Min(dragStart.X, dragNow.X), row.Y + 2, Math.Abs(dragNow.X - dragStart.X), row.Height - 5);
                }
            }
        }

        /// <summary>
        /// Raises ItemHover when the mouse comes onto an item and shows its tooltip.
        /// </summary>
        private void Hover(GanttItem item, Point location)
        {
            // The cursor is updated on every move over an item, even while the hovered item stays
            // the same, so it changes as the pointer enters the 4-pixel resize zone.
            if (item != null)
                Cursor = item is TaskItem task && !task.IsDiamond && location.X >= BarBounds(item, item.RowIndex).Right - 4 ? Cursors.SizeWE : Cursors.Default;
            // Staying on the same item raises no further ItemHover and leaves the tooltip where it
            // is.
            if (item == hoverItem)
                return;
            hoverItem = item;
            if (item == null)
            {
                Cursor = Cursors.Default;
                TooltipText = null;
                toolTip.Hide(this);
                return;
            }
            ItemHover?.Invoke(this, new GanttItemEventArgs(item));
            if (BarTooltips == TooltipDisplayOptions.None)
                return;
            // An ItemTooltip handler replaces the built-in text completely. With several handlers,
            // the last one's return value is shown.
            TooltipText = ItemTooltip != null ? ItemTooltip(this, new GanttItemEventArgs(item)) : BuiltInTooltip(item);
            toolTip.Show(TooltipText, this, location.X + 12, location.Y + 16);
        }

        private string BuiltInTooltip(GanttItem item)
        {
            string text = item.Text;
            // ShowSchedule adds both the date range and the duration, as if Date and Duration were
            // both set.
            if ((BarTooltips & (TooltipDisplayOptions.Date | TooltipDisplayOptions.ShowSchedule)) != 0)
                text += "\r\n" + item.DateRangeForDisplay;
            if ((BarTooltips & (TooltipDisplayOptions.Duration | TooltipDisplayOptions.ShowSchedule)) != 0)
                text += "\r\n" + item.DurationForDisplay;
            return text;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            Hover(null, Point.Empty);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // Clears hover and the tooltip before raising ItemDoubleClick. A double click on empty
            // space raises nothing.
            Hover(null, Point.Empty);
            GanttItem item = FindItem(e.X, e.Y);
            if (item != null)
                ItemDoubleClick?.Invoke(this, new GanttItemMouseEventArgs(item));
        }

        /// <summary>
        /// Ctrl + wheel zooms, Shift + wheel scrolls the time, the wheel alone scrolls the rows.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // One wheel notch is 120. Integer division makes a smaller delta zero, so it does
            // nothing.
            int steps = e.Delta / 120;
            // Ctrl is tested before Shift, so Ctrl+Shift zooms. Shift scrolls time by 60 pixels
            // per notch, clamped to the largest reachable scroll value. The plain wheel scrolls
            // three rows per notch, and VerticalOffset clamps that.
            if ((ModifierKeys & Keys.Control) != 0)
                Zoom(steps, e.X);
            else if ((ModifierKeys & Keys.Shift) != 0)
                hBar.Value = Math.Max(0, Math.Min(hBar.Value - steps * 60, Math.Max(0, hBar.Maximum - hBar.LargeChange + 1)));
            else
                VerticalOffset -= steps * 3 * RowHeight;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Delete goes through the same confirm-and-cancel events as any other deletion.
            if (e.KeyCode == Keys.Delete)
                DeleteSelected();
        }
    }
}
