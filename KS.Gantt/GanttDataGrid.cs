/*
 * Draws and edits a table beside a Gantt chart, one row per chart row, taking the rows, vertical
 * offset, header height, row height and selection from the chart and keeping only its own
 * horizontal scrolling. The columns are always the name, start and end columns followed by the
 * added columns, and painting, mouse hit-testing and scrollbar sizing all walk that same sequence
 * from x equal to minus the scroll value. A click on an added column either flips a bool property
 * or opens a ComboBox over the cell. The editor, editItem and editColumn fields carry that edit
 * from BeginEdit to CommitEdit, which stores the chosen value and removes the box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace KS.Gantt
{
    /// <summary>
    /// How a cell of a column is edited.
    /// </summary>
    public enum GanttEditTypes
    {
        /// <summary>
        /// Shown as a list that accepts no typing, so only the list's values can be chosen.
        /// </summary>
        ItemValueList,
        /// <summary>
        /// Shown as a list that also accepts typing; typed text that matches no entry is stored as
        /// the string itself.
        /// </summary>
        EditList,
        /// <summary>
        /// Drawn as a check box and flipped by a click, reading a bool property where anything that
        /// isn't true counts as unchecked.
        /// </summary>
        CheckBox
    }

    /// <summary>
    /// A grid column showing an item property of its name.
    /// </summary>
    public class GanttDataColumn
    {
        internal readonly string Name;
        internal readonly string Caption;
        /// <summary>
        /// Text and value pairs in the order added; Display and ValueOf both take the first match,
        /// so a duplicate text or value is never reached.
        /// </summary>
        internal readonly List<KeyValuePair<string, object>> ValueList = new List<KeyValuePair<string, object>>();

        internal GanttDataColumn(string name, string caption)
        {
            Name = name;
            Caption = caption;
        }

        /// <summary>
        /// Set only through the public setter; text columns default to editing with typing allowed.
        /// </summary>
        public GanttEditTypes EditType { get; set; } = GanttEditTypes.EditList;

        /// <summary>
        /// Also places a check box cell; the default is Near, the enum's zero value, meaning left
        /// aligned.
        /// </summary>
        public StringAlignment TextAlignment { get; set; }

        public void AddValueListItem(string text, object value)
        {
            ValueList.Add(new KeyValuePair<string, object>(text, value));
        }

        /// <summary>
        /// The text of the list item holding value, else the value itself.
        /// </summary>
        internal string Display(object value)
        {
            // Equals compares boxed values by value, so a list holding ("High", 2) turns an int
            // property 2 into "High"; a null value with no null entry shows as an empty string.
            foreach (KeyValuePair<string, object> item in ValueList)
                if (Equals(item.Value, value))
                    return item.Key;
            return value?.ToString() ?? "";
        }

        /// <summary>
        /// The value of the list item with that text, else the text itself.
        /// </summary>
        internal object ValueOf(string text)
        {
            // The comparison is an exact, case-sensitive string match.
            foreach (KeyValuePair<string, object> item in ValueList)
                if (item.Key == text)
                    return item.Value;
            return text;
        }
    }

    /// <summary>
    /// The added columns of a grid.
    /// </summary>
    public class GanttDataColumnCollection
    {
        private readonly GanttDataGrid grid;
        internal readonly List<GanttDataColumn> Columns = new List<GanttDataColumn>();

        internal GanttDataColumnCollection(GanttDataGrid grid)
        {
            this.grid = grid;
        }

        public GanttDataColumn Add(string name, string caption)
        {
            GanttDataColumn column = new GanttDataColumn(name, caption);
            Columns.Add(column);
            // Repaints so the new column shows at once.
            grid.Invalidate();
            return column;
        }
    }

    /// <summary>
    /// The table beside a chart: the same rows with the item name, start, end and added columns.
    /// </summary>
    public class GanttDataGrid : Control, ISupportInitialize
    {
        /// <summary>
        /// Its Value is the number of pixels the columns are shifted left, in both painting and
        /// hit-testing.
        /// </summary>
        private readonly HScrollBar hBar = new HScrollBar { Dock = DockStyle.Bottom };
        private Gantt gantt;
        private ComboBox editor;
        private GanttItem editItem;
        private GanttDataColumn editColumn;

        public GanttDataGrid()
        {
            // Selectable lets OnMouseDown take focus; ResizeRedraw repaints the whole control
            // after a resize.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            TaskColumns = new GanttDataColumnCollection(this);
            Controls.Add(hBar);
            hBar.ValueChanged += (s, e) => Invalidate();
        }

        /// <summary>
        /// The chart whose rows, scrolling and selection the grid shares.
        /// </summary>
        public Gantt GanttControl
        {
            get => gantt;
            set
            {
                // Unhooks the previous chart so its view changes stop repainting this grid.
                if (gantt != null)
                    gantt.ViewChanged -= GanttViewChanged;
                gantt = value;
                if (gantt != null)
                    gantt.ViewChanged += GanttViewChanged;
                Invalidate();
            }
        }

        [Browsable(false)]
        public GanttDataColumnCollection TaskColumns { get; }

        public BackgroundStyle RowColor { get; set; } = new BackgroundStyle(Color.White);
        public BackgroundStyle GroupRowColor { get; set; } = new BackgroundStyle(Color.FromArgb(240, 240, 240));
        public BackgroundStyle SelectedRowColor { get; set; } = new BackgroundStyle(Color.LightSteelBlue);
        public LineStyle RowBorder { get; set; } = new LineStyle(Color.Gainsboro);
        public GlossyBackgroundStyle HeaderBackground { get; set; } = new GlossyBackgroundStyle(Color.Gainsboro, Color.White);
        public LineStyle HeaderBorder { get; set; } = new LineStyle(Color.Gray);
        public ForegroundStyle HeaderForeground { get; set; } = new ForegroundStyle(Color.Black);

        public void BeginInit() { }

        public void EndInit() { }

        private void GanttViewChanged(object sender, EventArgs e)
        {
            UpdateScrollBar();
            Invalidate();
        }

        /// <summary>
        /// The caption, width and added column (null for name, start and end) of each column.
        /// </summary>
        private IEnumerable<(string Caption, int Width, GanttDataColumn Column)> Columns()
        {
            // The date column width is measured from one sample date in the current format plus 12
            // pixels of padding, so it follows DateFormat and Font each time columns are listed.
            int date = TextRenderer.MeasureText(new DateTime(2000, 12, 28, 23, 58, 0).ToString(DateFormat), Font).Width + 12;
            yield return ("Name", 150, null);
            yield return ("Start", date, null);
            yield return ("End", date, null);
            foreach (GanttDataColumn column in TaskColumns.Columns)
                yield return (column.Caption, 100, column);
        }

        private void UpdateScrollBar()
        {
            int total = Columns().Sum(c => c.Width);
            // With Maximum at total minus one and LargeChange at the client width, the largest
            // reachable Value is total minus width: 500 pixels of columns in a 300 pixel control
            // give Maximum 499 and Values from 0 to 200.
            hBar.Maximum = Math.Max(0, total - 1);
            hBar.LargeChange = Math.Max(1, ClientSize.Width);
            // Clamps the current Value into that range, falling to 0 when the columns fit the
            // control.
            hBar.Value = Math.Max(0, Math.Min(hBar.Value, total - ClientSize.Width));
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateScrollBar();
        }

        /// <summary>Dates show their time when the chart is finer than days.</summary>
        private string DateFormat => gantt?.Granularity < Granularities.Day ? "g" : "d";

        /// <summary>
        /// The text of a cell; empty for a check box or for dates of a resource.
        /// </summary>
        private string CellText(GanttDataGridRow row, int index, GanttDataColumn column)
        {
            GanttItem item = row.Item;
            // Only these items show dates; any other item type leaves both date cells empty.
            bool dated = item is TaskItem || item is GroupItem;
            switch (index)
            {
                case 0: return item.Text;
                case 1: return dated ? item.StartDate.ToString(DateFormat) : "";
                case 2: return dated ? item.EndDate.ToString(DateFormat) : "";
                // Index 3 and up are always added columns, so column is never null here.
                default: return column.EditType == GanttEditTypes.CheckBox ? "" : column.Display(item.GetProperty(column.Name));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            if (gantt == null)
                return;
            int header = gantt.HeaderHeight;
            int bottom = ClientSize.Height - hBar.Height;
            var columns = Columns().ToList();
            // The clip keeps rows scrolled partly upward from drawing over the header and keeps
            // them off the scrollbar; the header is painted after the clip is reset.
            g.SetClip(new Rectangle(0, header, ClientSize.Width, Math.Max(0, bottom - header)));
            // Starts at the first row the offset reaches: an offset of 45 with rows 20 high starts
            // at row 2, whose top lies above the header and is clipped.
            for (int i = gantt.VerticalOffset / gantt.RowHeight; i < gantt.Rows.Count; i++)
            {
                Rectangle rowRect = new Rectangle(0, gantt.RowBounds(i).Y, ClientSize.Width, gantt.RowHeight);
                // Rows are laid out downward, so the first row starting below the visible area
                // ends the loop.
                if (rowRect.Y > bottom)
                    break;
                GanttDataGridRow row = gantt.Rows[i];
                // A selected row keeps the selected color even when it is a group row.
                BackgroundStyle back = gantt.SelectedItems.Contains(row.Item) ? SelectedRowColor : row.Item is GroupItem ? GroupRowColor : RowColor;
                back.Fill(g, rowRect, Gantt.BarStyles.Rectangle);
                RowBorder.Draw(g, 0, rowRect.Bottom - 1, rowRect.Right, rowRect.Bottom - 1);
                int x = -hBar.Value;
                int index = 0;
                foreach (var column in columns)
                {
                    Rectangle cell = new Rectangle(x, rowRect.Y, column.Width, rowRect.Height);
                    if (column.Column?.EditType == GanttEditTypes.CheckBox)
                    {
                        // Places the 13 pixel box centred, 3 pixels from the right edge or 3
                        // pixels from the left.
                        int left = column.Column.TextAlignment == StringAlignment.Center ? cell.X + (cell.Width - 13) / 2
                            : column.Column.TextAlignment == StringAlignment.Far ? cell.Right - 16 : cell.X + 3;
                        ControlPaint.DrawCheckBox(g, left, cell.Y + (cell.Height - 13) / 2, 13, 13,
                            row.Item.GetProperty(column.Column.Name) is bool on && on ? ButtonState.Checked : ButtonState.Normal);
                    }
                    else
                    {
                        Rectangle textRect = Rectangle.Inflate(cell, -3, 0);
                        // Indents the name by 12 pixels per row level.
                        if (index == 0)
                            textRect = new Rectangle(textRect.X + 12 * row.Level, textRect.Y, textRect.Width - 12 * row.Level, textRect.Height);
                        using (StringFormat format = new StringFormat { LineAlignment = StringAlignment.Center, Alignment = column.Column?.TextAlignment ?? StringAlignment.Near, FormatFlags = StringFormatFlags.NoWrap, Trimming = StringTrimming.EllipsisCharacter })
                            g.DrawString(CellText(row, index, column.Column), Font, Brushes.Black, textRect, format);
                    }
                    // Draws the cell's right separator on its last pixel column.
                    RowBorder.Draw(g, cell.Right - 1, cell.Y, cell.Right - 1, cell.Bottom);
                    x += column.Width;
                    index++;
                }
            }
            g.ResetClip();
            HeaderBackground.Fill(g, new Rectangle(0, 0, ClientSize.Width, header), Gantt.BarStyles.Rectangle);
            int headerX = -hBar.Value;
            using (Brush text = new SolidBrush(HeaderForeground.Color))
            using (StringFormat format = new StringFormat { LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoWrap })
            {
                foreach (var column in columns)
                {
                    // Captions sit in the lower half of the header.
                    g.DrawString(column.Caption, Font, text, new RectangleF(headerX + 3, header / 2, column.Width - 3, header / 2), format);
                    HeaderBorder.Draw(g, headerX + column.Width - 1, 0, headerX + column.Width - 1, header);
                    headerX += column.Width;
                }
            }
            HeaderBorder.Draw(g, 0, header - 1, ClientSize.Width, header - 1);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            // Focus is taken before the checks, so the grid gets focus even from a header click or
            // another button.
            if (gantt == null || e.Y < gantt.HeaderHeight || e.Button != MouseButtons.Left)
                return;
            // Maps the click through the vertical offset: header 40, offset 45, row height 20 and
            // a click at y 60 give row (60 - 40 + 45) / 20 = 3.
            int index = (e.Y - gantt.HeaderHeight + gantt.VerticalOffset) / gantt.RowHeight;
            if (index >= gantt.Rows.Count)
                return;
            GanttItem item = gantt.Rows[index].Item;
            gantt.SelectItem(item, (ModifierKeys & Keys.Control) != 0);
            int x = -hBar.Value;
            foreach (var column in Columns())
            {
                // Only added columns are editable; clicks on the name, start or end cells or
                // beyond the last column only select.
                if (column.Column != null && e.X >= x && e.X < x + column.Width)
                    BeginEdit(item, column.Column, new Rectangle(x, gantt.RowBounds(index).Y, column.Width, gantt.RowHeight));
                x += column.Width;
            }
        }

        /// <summary>
        /// Toggles a check box cell, or opens a list over the cell.
        /// </summary>
        internal void BeginEdit(GanttItem item, GanttDataColumn column, Rectangle cell)
        {
            // Any list still open is closed without storing before a new edit starts.
            CommitEdit(null);
            if (column.EditType == GanttEditTypes.CheckBox)
            {
                // A null or non-bool value counts as false, so the first click stores true.
                item.SetProperty(column.Name, !(item.GetProperty(column.Name) is bool on && on));
                Invalidate();
                return;
            }
            editItem = item;
            editColumn = column;
            editor = new ComboBox
            {
                DropDownStyle = column.EditType == GanttEditTypes.ItemValueList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown,
                Bounds = cell,
                Font = Font
            };
            editor.Items.AddRange(column.ValueList.Select(v => (object)v.Key).ToArray());
            string current = column.Display(item.GetProperty(column.Name));
            // FindIndex gives -1 when the current text is in no entry, which leaves nothing
            // selected.
            editor.SelectedIndex = column.ValueList.FindIndex(v => v.Key == current);
            // Only a typing list can show text that isn't an entry; a list without typing stays
            // blank.
            if (editor.SelectedIndex < 0 && column.EditType == GanttEditTypes.EditList)
                editor.Text = current;
            // The lambdas capture this local box, so they keep reading this ComboBox after the
            // editor field is cleared or replaced.
            ComboBox box = editor;
            // A list without typing stores the selected entry; leaving it with none selected keeps the value.
            Func<string> typed = () => box.DropDownStyle == ComboBoxStyle.DropDown ? box.Text : (string)box.SelectedItem;
            // Choosing an entry from the list stores it at once.
            editor.SelectionChangeCommitted += (s, e) => CommitEdit((string)box.SelectedItem);
            editor.KeyDown += (s, e) =>
            {
                // Enter stores what the box holds; Escape closes it with the value unchanged.
                if (e.KeyCode == Keys.Enter)
                    CommitEdit(typed());
                else if (e.KeyCode == Keys.Escape)
                    CommitEdit(null);
            };
            editor.Leave += (s, e) => CommitEdit(typed());
            Controls.Add(editor);
            editor.Focus();
        }

        /// <summary>
        /// Closes the open list, storing the value of text unless it is null.
        /// </summary>
        internal void CommitEdit(string text)
        {
            // The field is cleared before the box is removed, so a call that arrives while the box
            // is being removed, such as its Leave handler, finds no editor and returns.
            ComboBox box = editor;
            if (box == null)
                return;
            editor = null;
            // A null text is the cancel case, and the property is left as it was.
            if (text != null)
                editItem.SetProperty(editColumn.Name, editColumn.ValueOf(text));
            Controls.Remove(box);
            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (gantt != null)
                gantt.VerticalOffset -= e.Delta / 120 * 3 * gantt.RowHeight;
        }
    }
}
