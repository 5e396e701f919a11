/*
 * The chart control itself. It owns the item collections, the selection, the time scale and the
 * row layout that the paint and mouse code rely on. Any change to rows or the timeline goes
 * through RequestLayout, which rebuilds Rows and Bars from the collections, widens the timeline to
 * fit every item, recomputes Origin and the scroll ranges, and repaints. SuspendItemLayout and
 * ResumeItemLayout nest, so a batch of changes lays out only once. An x position is the days from
 * Origin times a fixed pixels-per-day for the granularity, minus the horizontal scroll, and Floor,
 * Next and Snap step dates by the same units.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using KS.Gantt.Calendars;

namespace KS.Gantt
{
    /// <summary>
    /// The Gantt chart: items on rows over a time scale.
    /// </summary>
    public partial class Gantt : Control, ISupportInitialize
    {
        /// <summary>
        /// STG lays out the tree of groups and tasks. RBS and Empty give each resource one row.
        /// Empty orders the resources by RowPosition and draws each assigned task on the row of its
        /// first resource instead of the load.
        /// </summary>
        public enum DiagramTypes
        {
            STG,
            RBS,
            Empty
        }

        /// <summary>
        /// Groups leaves tasks out of the tree. Week also switches the granularity to Week, within
        /// MaxZoomLevel.
        /// </summary>
        public enum ViewModes
        {
            All,
            Groups,
            Week
        }

        public enum BarStyles
        {
            Rounded,
            Rectangle
        }

        /// <summary>
        /// The finest granularity zooming may reach.
        /// </summary>
        public enum ZoomLevels
        {
            /// <summary>
            /// The values are Granularities, so a ZoomLevels value casts straight to the finest
            /// granularity allowed. Day is another name for Level2.
            /// </summary>
            Level0 = Granularities.Minute,
            Level1 = Granularities.Hour,
            Level2 = Granularities.Day,
            Day = Level2
        }

        /// <summary>
        /// Flags. None turns bar tooltips off, and ShowSchedule puts both the date range and the
        /// duration into the built-in text.
        /// </summary>
        [Flags]
        public enum TooltipDisplayOptions
        {
            None = 0,
            Date = 1,
            Duration = 2,
            BuildInToolTip = 4,
            ShowSchedule = 8
        }

        /// <summary>
        /// Flags added to the plain text. Text, which is 0, alone draws only the item text.
        /// </summary>
        [Flags]
        public enum ItemTextDisplayModes
        {
            Text = 0,
            GrayShadow = 1,
            Custom = 2,
            ResourcesListRight = 4
        }

        /// <summary>
        /// Only Multiple lets Ctrl add to or remove from the selection. MultiItems is another name
        /// for it.
        /// </summary>
        public enum SelectionModes
        {
            Single,
            Multiple,
            MultiItems = Multiple
        }

        public enum ResourceBarStyleModes
        {
            /// <summary>
            /// Double draws load above 100% as a separate crimson part.
            /// </summary>
            Single,
            Double
        }

        public delegate void AfterDrawHeaderEventHandler(object sender, GanttDrawEventArgs e);
        public delegate string ItemTooltipEventHandler(object sender, GanttItemEventArgs e);
        public delegate void ItemTextDisplayEventHandler(object sender, GanttItemTextEventArgs e);
        public delegate void ItemDoubleClickEventHandler(object sender, GanttItemMouseEventArgs e);
        public delegate void ItemSelectedEventHandler(object sender, GanttItemCancelEventArgs e);
        public delegate void SelectionChangedEventHandler(object sender);
        public delegate void BeforeDeleteEventHandler(object sender, GanttCancelEventArgs e);
        public delegate void DeletingItemEventHandler(object sender, GanttItemCancelEventArgs e);
        public delegate void AfterDeleteEventHandler(object sender);
        public delegate void MovingItemEventHandler(object sender, GanttItemEventArgs e);
        public delegate void ItemHoverEventHandler(object sender, GanttItemEventArgs e);

        public event AfterDrawHeaderEventHandler AfterDrawHeader;
        /// <summary>
        /// The handler returns the tooltip text. For a multicast delegate only the last handler's
        /// return value arrives.
        /// </summary>
        public event ItemTooltipEventHandler ItemTooltip;
        public event ItemTextDisplayEventHandler CustomItemTextDisplay;
        public event ItemDoubleClickEventHandler ItemDoubleClick;
        public event ItemSelectedEventHandler ItemSelected;
        public event SelectionChangedEventHandler SelectionChanged;
        public event BeforeDeleteEventHandler BeforeDelete;
        public event DeletingItemEventHandler DeletingItem;
        public event AfterDeleteEventHandler AfterDelete;
        public event MovingItemEventHandler MovingItem;
        public event ItemHoverEventHandler ItemHover;
        public event EventHandler ItemsMoved;
        public event EventHandler ItemsResized;
        public event EventHandler GranularityChanged;

        /// <summary>Raised when rows, scrolling or selection change, for the grid beside.</summary>
        internal event EventHandler ViewChanged;

        private readonly HScrollBar hBar = new HScrollBar { Dock = DockStyle.Bottom };
        private readonly VScrollBar vBar = new VScrollBar { Dock = DockStyle.Right };
        /// <summary>
        /// Kept in click order. Paint, hit testing, dimming and deletion all read this list.
        /// </summary>
        private readonly List<GanttItem> selectedItems = new List<GanttItem>();
        private DiagramTypes diagramType;
        private ViewModes viewMode;
        private Granularities granularity = Granularities.Day;
        private ZoomLevels maxZoomLevel = ZoomLevels.Level0;
        private int rowHeight = 20;
        private int barHeight = 12;
        /// <summary>
        /// The initial timeline runs from today to a month later. Layout only widens it to fit
        /// items and never narrows it.
        /// </summary>
        private DateTime startDate = DateTime.Today;
        private DateTime endDate = DateTime.Today.AddMonths(1);
        private IComparer<ResourceItem> resourceViewItemComparer;
        /// <summary>
        /// Depth of nested SuspendItemLayout calls. Layout and painting run only when it is zero,
        /// so each Suspend needs one Resume.
        /// </summary>
        private int layoutSuspendCount;
        private GanttItem lastSelected;
        private GanttItem hoverItem;

        /// <summary>The displayed rows.</summary>
        internal readonly List<GanttDataGridRow> Rows = new List<GanttDataGridRow>();
        /// <summary>The items drawn, each with its row.</summary>
        internal readonly List<KeyValuePair<GanttItem, int>> Bars = new List<KeyValuePair<GanttItem, int>>();
        /// <summary>The date at x = 0 before scrolling.</summary>
        internal DateTime Origin = DateTime.Today;

        public Gantt()
        {
            // User painting with double buffering and a full redraw on resize. Selectable lets the
            // control take focus, which the Delete key needs.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            Controls.Add(hBar);
            Controls.Add(vBar);
            // Moving either scroll bar repaints and raises ViewChanged, so a grid beside the chart
            // follows.
            hBar.ValueChanged += (s, e) => ViewChange();
            vBar.ValueChanged += (s, e) => ViewChange();
            LayoutLogic = new LayoutLogic(this);
            // One calendar is added at once, so DefaultCalendar, which is CalendarList[0], exists
            // from construction.
            CalendarList.Add(new Calendar());
        }

        #region properties

        public DiagramTypes DiagramType
        {
            get => diagramType;
            set { diagramType = value; RequestLayout(); }
        }

        public ViewModes ViewMode
        {
            get => viewMode;
            set
            {
                viewMode = value;
                if (value == ViewModes.Week)
                    Granularity = Granularities.Week;
                RequestLayout();
            }
        }

        /// <summary>
        /// The unit of one header column, never finer than MaxZoomLevel.
        /// </summary>
        public Granularities Granularity
        {
            get => granularity;
            set
            {
                // Clamped to the finest allowed, so with MaxZoomLevel at Day, setting Hour gives
                // Day. Setting the current value returns early, so GranularityChanged fires only
                // on a real change.
                if (value < (Granularities)maxZoomLevel)
                    value = (Granularities)maxZoomLevel;
                if (value == granularity)
                    return;
                granularity = value;
                RequestLayout();
                GranularityChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public ZoomLevels MaxZoomLevel
        {
            get => maxZoomLevel;
            // Assigning granularity back through the property applies the clamp to the new limit,
            // which may coarsen the current view.
            set { maxZoomLevel = value; Granularity = granularity; }
        }

        /// <summary>
        /// The start of the timeline; it moves earlier where an item starts before it.
        /// </summary>
        public DateTime StartDate
        {
            get => startDate;
            // Acts as a lower bound only. RequestLayout moves startDate earlier to any item that
            // starts before it, and nothing moves it later again.
            set { startDate = value; RequestLayout(); }
        }

        /// <summary>
        /// The end of the timeline; it moves later where an item ends after it.
        /// </summary>
        public DateTime EndDate
        {
            get => endDate;
            set { endDate = value; RequestLayout(); }
        }

        public int RowHeight
        {
            get => rowHeight;
            set { rowHeight = value; RequestLayout(); }
        }

        /// <summary>
        /// The height of a bar, centred in its row.
        /// </summary>
        public int BarHeight
        {
            get => barHeight;
            // Only repaints, because rows and the timeline do not depend on the bar height.
            set { barHeight = value; Invalidate(); }
        }

        /// <summary>
        /// The percent-done bar is the task bar deflated by this size.
        /// </summary>
        public Size PercentBarDeflate { get; set { field = value; Invalidate(); } } = new Size(0, 8);

        public BarStyles BarStyle { get; set { field = value; Invalidate(); } }

        public bool RandomBarColors { get; set { field = value; Invalidate(); } }

        public bool ShowIcons { get; set { field = value; Invalidate(); } } = true;

        public bool PathDimming { get; set { field = value; Invalidate(); } }

        /// <summary>
        /// When false, a task dragged up or down keeps moving instead of starting a link.
        /// </summary>
        public bool AllowDependencies { get; set; } = true;

        public string NewTaskName { get; set; } = "New Task";

        /// <summary>
        /// Applied only by AddTask(start, end, text), which covers tasks drawn with the mouse.
        /// </summary>
        public TaskItem.TaskTypes DefaultTaskType { get; set; }

        /// <summary>
        /// Defaults to None, so bars show no tooltip until an option is set.
        /// </summary>
        public TooltipDisplayOptions BarTooltips { get; set; }

        public ItemTextDisplayModes ItemTextDisplay { get; set { field = value; Invalidate(); } }

        /// <summary>
        /// Defaults to Single, so Ctrl clicks replace the selection.
        /// </summary>
        public SelectionModes SelectionMode { get; set; }

        public ResourceBarStyleModes ResourceBarStyleMode { get; set { field = value; Invalidate(); } }

        /// <summary>
        /// The order of the rows of a resource diagram; null keeps the order added.
        /// </summary>
        [Browsable(false)]
        public IComparer<ResourceItem> ResourceViewItemComparer
        {
            get => resourceViewItemComparer;
            set { resourceViewItemComparer = value; RequestLayout(); }
        }

        public BackgroundStyle BarAreaFormatStyle { get; set; } = new BackgroundStyle(Color.White);
        public BackgroundStyle HeaderBackgroundStyle { get; set; } = new GlossyBackgroundStyle(Color.Gainsboro, Color.White);
        public LineStyle HeaderBottomLine { get; set; } = new LineStyle(Color.Gray);
        public HeaderFormatStyle YearFormatStyle { get; set; } = new HeaderFormatStyle(Color.Empty);
        public HeaderFormatStyle MonthFormatStyle { get; set; } = new HeaderFormatStyle(Color.Empty);
        public HeaderFormatStyle WeekFormatStyle { get; set; } = new HeaderFormatStyle(Color.Empty);
        public HeaderFormatStyle DayFormatStyle { get; set; } = new HeaderFormatStyle(Color.Empty);
        public HeaderFormatStyle HourFormatStyle { get; set; } = new HeaderFormatStyle(Color.Empty);
        public HeaderFormatStyle MinuteFormatStyle { get; set; } = new HeaderFormatStyle(Color.Empty);
        /// <summary>
        /// Used for the shading of non-working days in the rows, not in the header.
        /// </summary>
        public HeaderFormatStyle WeekendFormatStyle { get; set; } = new HeaderFormatStyle(Color.FromArgb(232, 232, 232));
        public LineStyle GridLineStyle { get; set; } = new LineStyle(Color.FromArgb(224, 224, 224));
        public LineStyle TodayLineStyle { get; set; } = new LineStyle(Color.Red);
        public LineStyle MinMaxLineStyle { get; set; } = new LineStyle(Color.Blue);
        public LineStyle RelationLineStyle { get; set; } = new LineStyle(Color.DimGray);
        public BarFormatStyle DefaultBarFormatStyle { get; set; } = new BarFormatStyle(Color.CornflowerBlue);
        public BarFormatStyle DefaultGroupLineStyle { get; set; } = new BarFormatStyle(Color.DimGray);
        public BarFormatStyle ResourceBarStyle { get; set; } = new BarFormatStyle(Color.MediumSeaGreen);

        [Browsable(false)]
        public TaskItemCollection Tasks { get; } = new TaskItemCollection();

        [Browsable(false)]
        public GroupItemCollection Groups { get; } = new GroupItemCollection();

        [Browsable(false)]
        public ResourceItemCollection Resources { get; } = new ResourceItemCollection();

        [Browsable(false)]
        public SkillItemCollection Skills { get; } = new SkillItemCollection();

        /// <summary>
        /// Calendars are looked up here by key for tasks and resources. The first entry is the
        /// project calendar.
        /// </summary>
        [Browsable(false)]
        public CalendarCollection CalendarList { get; } = new CalendarCollection();

        /// <summary>
        /// The project calendar, the first of CalendarList.
        /// </summary>
        [Browsable(false)]
        public Calendar DefaultCalendar => CalendarList[0];

        [Browsable(false)]
        public LayoutLogic LayoutLogic { get; }

        /// <summary>
        /// The live selection list, not a copy.
        /// </summary>
        [Browsable(false)]
        public IList<GanttItem> SelectedItems => selectedItems;

        /// <summary>
        /// The row of the item selected last.
        /// </summary>
        [Browsable(false)]
        public GanttDataGridRow LastSelectedItem => RowOf(lastSelected);

        /// <summary>
        /// The row of the item the mouse came onto last.
        /// </summary>
        [Browsable(false)]
        public GanttDataGridRow LastHoverItem => RowOf(hoverItem);

        /// <summary>
        /// -1 when there are no rows.
        /// </summary>
        [Browsable(false)]
        public int MaxRowIndex => Rows.Count - 1;

        #endregion properties

        #region items

        public TaskItem AddTask(TaskItem item)
        {
            // Each Add method lays out at once unless layout is suspended, so bulk adds belong
            // inside SuspendItemLayout and ResumeItemLayout.
            item.Chart = this;
            Tasks.Add(item);
            RequestLayout();
            return item;
        }

        public TaskItem AddTask(DateTime start, DateTime end, string text)
        {
            // The new task is built with the chart's current Granularity and DefaultTaskType.
            TaskItem item = new TaskItem(Granularity) { TaskType = DefaultTaskType, StartDate = start, EndDate = end, Text = text };
            return AddTask(item);
        }

        public GroupItem AddGroup(string text)
        {
            GroupItem group = new GroupItem { Text = text, Chart = this };
            Groups.Add(group);
            RequestLayout();
            return group;
        }

        public ResourceItem AddResource(string name)
        {
            ResourceItem resource = new ResourceItem { Text = name, Chart = this };
            Resources.Add(resource);
            RequestLayout();
            return resource;
        }

        public ResourceItem AddResource(string name, string role, double rate)
        {
            ResourceItem resource = AddResource(name);
            // Role and rate are kept as named properties of the resource, not as fields.
            resource.SetProperty("Role", role);
            resource.SetProperty("Rate", rate);
            return resource;
        }

        public GanttItem ItemByRowIndex(int index)
        {
            // Indexes Rows directly, so an index outside 0..MaxRowIndex throws.
            return Rows[index].Item;
        }

        /// <summary>
        /// Moves every task that starts before its predecessor's end plus the lag to that point;
        /// a dependency that closes a cycle is passed over.
        /// </summary>
        public void AutoMoveItems()
        {
            // The suspension makes all the date changes lay out once, at the end.
            SuspendItemLayout();
            Schedule schedule = new Schedule(Tasks.Items);
            schedule.ForwardPass();
            schedule.Apply();
            ResumeItemLayout();
        }

        /// <summary>
        /// Opens the editor of an item; OK applies its values.
        /// </summary>
        public void EditItem(GanttItem item)
        {
            // Changes happen only on OK. The editor is disposed either way, and focus then returns
            // to the chart.
            using (ItemEditor editor = new ItemEditor(item))
                if (editor.ShowDialog(FindForm()) == DialogResult.OK)
                    editor.Apply();
            Focus();
        }

        /// <summary>
        /// Opens the solver, which moves task starts to lower over-allocation and the finish.
        /// </summary>
        public void ShowSolveDialog()
        {
            // The search runs while the dialog is constructed, before it is shown, so cancelling
            // still costs the whole search.
            using (SolveDialog dialog = new SolveDialog(Tasks.Items))
            {
                if (dialog.ShowDialog(FindForm()) != DialogResult.OK)
                    return;
                SuspendItemLayout();
                dialog.Apply();
                ResumeItemLayout();
            }
        }

        /// <summary>
        /// Asks BeforeDelete, then DeletingItem for each selected item, removes the items
        /// with their dependencies and group places, then raises AfterDelete.
        /// </summary>
        internal void DeleteSelected()
        {
            if (selectedItems.Count == 0)
                return;
            GanttCancelEventArgs before = new GanttCancelEventArgs();
            // Focus returns to the chart after BeforeDelete, whether or not a handler cancelled.
            BeforeDelete?.Invoke(this, before);
            Focus();
            if (before.Cancel)
                return;
            SuspendItemLayout();
            // Works on a copy, because the loop removes items. An item kept by a DeletingItem
            // cancel stays in the chart but is still deselected, since the whole selection is
            // cleared afterwards.
            foreach (GanttItem item in selectedItems.ToList())
            {
                GanttItemCancelEventArgs args = new GanttItemCancelEventArgs(item);
                DeletingItem?.Invoke(this, args);
                if (!args.Cancel)
                    Remove(item);
            }
            selectedItems.Clear();
            ResumeItemLayout();
            AfterDelete?.Invoke(this);
            SelectionChanged?.Invoke(this);
        }

        private void Remove(GanttItem item)
        {
            // The item leaves each parent group, and each group then recomputes its span without
            // it.
            foreach (GroupItem parent in item.Parents)
            {
                parent.Children.Remove(item);
                parent.UpdateSpan();
            }
            item.Parents.Clear();
            item.Chart = null;
            if (item is TaskItem task)
            {
                Tasks.Remove(task);
                // Other tasks drop their dependencies on the removed task, so neither arrows nor
                // scheduling refer to it again.
                foreach (TaskItem other in Tasks.Items)
                    other.Predecessors.RemoveAll(p => p.Key == task);
            }
            else if (item is GroupItem group)
            {
                Groups.Remove(group);
                // Children stay in the chart and only lose this parent. A child with no parent
                // left shows at the top level on the next layout.
                foreach (GanttItem child in group.Children)
                    child.Parents.Remove(group);
            }
            else if (item is ResourceItem resource)
            {
                Resources.Remove(resource);
                // Every assignment of the removed resource is taken off the tasks as well.
                foreach (TaskItem other in Tasks.Items)
                    other.Assignments.RemoveAll(a => a.Key == resource);
            }
        }

        #endregion items

        #region selection

        /// <summary>
        /// Selects an item (null: none); add keeps the others where the selection mode allows.
        /// </summary>
        internal void SelectItem(GanttItem item, bool add)
        {
            if (item != null)
            {
                // ItemSelected can veto, and a vetoed click leaves the selection as it was.
                // Clearing the selection, with null, cannot be vetoed.
                GanttItemCancelEventArgs args = new GanttItemCancelEventArgs(item);
                ItemSelected?.Invoke(this, args);
                if (args.Cancel)
                    return;
            }
            // Ctrl adds only in Multiple mode. In any other mode each selection replaces the
            // previous one.
            add &= SelectionMode == SelectionModes.Multiple;
            if (!add)
                selectedItems.Clear();
            // In Multiple mode, Ctrl on an item that is already selected removes it, yet it still
            // becomes lastSelected.
            if (add && selectedItems.Contains(item))
                selectedItems.Remove(item);
            else if (item != null && !selectedItems.Contains(item))
                selectedItems.Add(item);
            lastSelected = item;
            SelectionChanged?.Invoke(this);
            ViewChange();
        }

        private GanttDataGridRow RowOf(GanttItem item)
        {
            // An item with several rows gives its first row. Null when the item has no row.
            return item == null ? null : Rows.FirstOrDefault(r => r.Item == item);
        }

        #endregion selection

        #region layout

        /// <summary>
        /// Holds back layout and painting until the matching ResumeItemLayout.
        /// </summary>
        public void SuspendItemLayout()
        {
            layoutSuspendCount++;
        }

        /// <summary>
        /// Ends SuspendItemLayout; the last one lays out once and repaints.
        /// </summary>
        public void ResumeItemLayout()
        {
            // Only the outermost resume lays out, once for the whole batch.
            if (--layoutSuspendCount == 0)
                RequestLayout();
        }

        public void BeginInit()
        {
            SuspendItemLayout();
        }

        public void EndInit()
        {
            ResumeItemLayout();
        }

        /// <summary>
        /// Lays out and repaints unless the layout is suspended.
        /// </summary>
        internal void RequestLayout()
        {
            if (layoutSuspendCount > 0)
                return;
            // Everything is rebuilt from scratch. RowIndex -1 marks items that get no row in this
            // layout.
            Rows.Clear();
            Bars.Clear();
            foreach (GanttItem item in Tasks.Items.Concat<GanttItem>(Groups.Items).Concat(Resources.Items))
                item.RowIndex = -1;
            if (DiagramType == DiagramTypes.STG)
            {
                // Top-level items are those with no parent group, ordered by Sequence and then by
                // ItemComparer if one is set. OrderBy is stable, so items the comparer ranks equal
                // keep their Sequence order.
                foreach (GanttItem item in Ordered(Groups.Items.Concat<GanttItem>(Tasks.Items).Where(i => i.Parents.Count == 0).OrderBy(i => i.Sequence)))
                    AddTree(item, 0);
            }
            else
            {
                // Empty orders resources by RowPosition. RBS uses the comparer when one is set,
                // and otherwise keeps the collection order.
                IEnumerable<ResourceItem> resources = DiagramType == DiagramTypes.Empty
                    ? Resources.Items.OrderBy(r => r.RowPosition)
                    : resourceViewItemComparer != null ? Resources.Items.OrderBy(r => r, resourceViewItemComparer) : Resources.Items;
                foreach (ResourceItem resource in resources)
                    AddRow(resource, 0);
                if (DiagramType == DiagramTypes.Empty)
                {
                    // Empty mode drops the resource bars and instead puts each assigned task on
                    // its first resource's row. Tasks with no assignment get no bar and keep
                    // RowIndex -1.
                    Bars.Clear();
                    foreach (TaskItem task in Tasks.Items.Where(t => t.Assignments.Count > 0))
                    {
                        task.RowIndex = task.Assignments[0].Key.RowIndex;
                        Bars.Add(new KeyValuePair<GanttItem, int>(task, task.RowIndex));
                    }
                }
            }

            // Widens the timeline to cover every task and group. It never shrinks, so removing
            // items leaves the wider range.
            foreach (GanttItem item in Tasks.Items.Concat<GanttItem>(Groups.Items))
            {
                startDate = item.StartDate < startDate ? item.StartDate : startDate;
                endDate = item.EndDate > endDate ? item.EndDate : endDate;
            }
            // Origin is the start of the unit that holds startDate, for example the Monday of its
            // week at Week granularity, so header cells line up with unscrolled x 0.
            Origin = Floor(startDate, Granularity);
            UpdateScrollBars();
            ViewChange();
        }

        private IEnumerable<GanttItem> Ordered(IEnumerable<GanttItem> items)
        {
            return LayoutLogic.ItemComparer == null ? items : items.OrderBy(i => i, LayoutLogic.ItemComparer);
        }

        private void AddTree(GanttItem item, int level)
        {
            if (ViewMode == ViewModes.Groups && item is TaskItem)
                return;
            AddRow(item, level);
            if (item is GroupItem group)
                foreach (GanttItem child in Ordered(group.Children))
                    AddTree(child, level + 1);
        }

        private void AddRow(GanttItem item, int level)
        {
            Rows.Add(new GanttDataGridRow(item, level));
            // An item in several groups gets a row and a bar under each one, but RowIndex keeps
            // the first. Dependency arrows and the resize test use that first row.
            if (item.RowIndex < 0)
                item.RowIndex = Rows.Count - 1;
            Bars.Add(new KeyValuePair<GanttItem, int>(item, Rows.Count - 1));
        }

        private void ViewChange()
        {
            Invalidate();
            ViewChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The visible size changed, so both scroll ranges and the clamped values are
            // recomputed.
            UpdateScrollBars();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            ViewChange();
        }

        private void UpdateScrollBars()
        {
            Rectangle area = BarArea;
            // The scroll width is the days from Origin to endDate times pixels per day, plus a
            // 50-pixel margin, capped at half of int.MaxValue. Thirty days at Day granularity
            // gives 770.
            SetScrollBar(hBar, (int)Math.Min(int.MaxValue / 2, (endDate - Origin).TotalDays * PixelsPerDay(Granularity) + 50), area.Width);
            SetScrollBar(vBar, Rows.Count * RowHeight, area.Height);
        }

        private static void SetScrollBar(ScrollBar bar, int total, int visible)
        {
            visible = Math.Max(1, visible);
            // Maximum is total minus 1 and LargeChange is the visible size, so the highest
            // reachable Value is total minus visible.
            bar.Maximum = Math.Max(0, total - 1);
            bar.LargeChange = visible;
            bar.SmallChange = 20;
            // Keeps the current position where it still fits, and otherwise pulls it back into the
            // new range.
            bar.Value = Math.Max(0, Math.Min(bar.Value, total - visible));
        }

        /// <summary>The height of the two header lines.</summary>
        internal int HeaderHeight => 2 * (Font.Height + 4);

        /// <summary>The scrolled pixels of the rows.</summary>
        internal int VerticalOffset
        {
            get => vBar.Value;
            // Clamped to 0 through the highest value the scroll bar can reach.
            set => vBar.Value = Math.Max(0, Math.Min(value, Math.Max(0, vBar.Maximum - vBar.LargeChange + 1)));
        }

        /// <summary>The area of the bars below the header.</summary>
        internal Rectangle BarArea => new Rectangle(0, HeaderHeight, ClientSize.Width - vBar.Width,
            Math.Max(0, ClientSize.Height - HeaderHeight - hBar.Height));

        /// <summary>
        /// The client rectangle of a row, below the header, after scrolling.
        /// </summary>
        public Rectangle RowBounds(int row)
        {
            // The row's top follows the header and moves up by the vertical scroll, so rows
            // scrolled off the top get negative y.
            return new Rectangle(0, HeaderHeight + row * RowHeight - vBar.Value, BarArea.Width, RowHeight);
        }

        #endregion layout

        #region time scale

        public int Date2x(DateTime date)
        {
            // At Day granularity (24 pixels per day) with no scroll, a date 2.5 days after Origin
            // is at x 60. The result is rounded to whole pixels.
            return (int)Math.Round((date - Origin).TotalDays * PixelsPerDay(Granularity)) - hBar.Value;
        }

        public DateTime x2Date(int x)
        {
            // The inverse of Date2x, without rounding, so x 60 at Day granularity is Origin plus
            // 2.5 days.
            return Origin.AddDays((x + hBar.Value) / PixelsPerDay(Granularity));
        }

        /// <summary>
        /// Chooses the finest granularity allowed and a timeline that show all items in the
        /// visible width.
        /// </summary>
        public void ZoomToFit()
        {
            List<GanttItem> items = Tasks.Items.Concat<GanttItem>(Groups.Items).ToList();
            if (items.Count == 0)
                return;
            DateTime min = items.Min(i => i.StartDate);
            DateTime max = items.Max(i => i.EndDate);
            Granularities g = (Granularities)MaxZoomLevel;
            // Coarsens one unit at a time until the span from the floor of the first start to one
            // unit past the last end fits in the width. It stops at Year even if the span still
            // does not fit.
            while (g < Granularities.Year && (Next(max, g) - Floor(min, g)).TotalDays * PixelsPerDay(g) > BarArea.Width)
                g++;
            SuspendItemLayout();
            StartDate = Floor(min, g);
            EndDate = max;
            Granularity = g;
            // Scrolls back to the left edge so the first item is in view.
            hBar.Value = 0;
            ResumeItemLayout();
        }

        /// <summary>
        /// Zooms steps finer (positive) or coarser, keeping the date at x in place.
        /// </summary>
        internal void Zoom(int steps, int x)
        {
            DateTime date = x2Date(x);
            // A positive step means finer, which is a lower Granularities value. The result is
            // clamped between MaxZoomLevel and Year.
            Granularities g = (Granularities)Math.Max((int)MaxZoomLevel, Math.Min((int)Granularities.Year, (int)Granularity - steps));
            Granularity = g;
            // The scroll goes to 0 first so that Date2x gives the unscrolled position. The value
            // that puts the date back under x is then clamped to the range the granularity change
            // set.
            hBar.Value = 0;
            hBar.Value = Math.Max(0, Math.Min(Date2x(date) - x, Math.Max(0, hBar.Maximum - hBar.LargeChange + 1)));
        }

        internal static double PixelsPerDay(Granularities g)
        {
            switch (g)
            {
                // Pixels per day. A minute is 20 pixels, an hour 24, a day 24, a week 56, a month
                // about 90 and a year about 91.
                case Granularities.Minute: return 20 * 1440;
                case Granularities.Hour: return 24 * 24;
                case Granularities.Day: return 24;
                case Granularities.Week: return 8;
                case Granularities.Month: return 3;
                default: return 0.25;
            }
        }

        /// <summary>
        /// The start of the unit that holds date.
        /// </summary>
        internal static DateTime Floor(DateTime date, Granularities g)
        {
            switch (g)
            {
                case Granularities.Minute: return new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, 0);
                case Granularities.Hour: return new DateTime(date.Year, date.Month, date.Day, date.Hour, 0, 0);
                case Granularities.Day: return date.Date;
                // Weeks start on Monday. Sunday is 0, so (0 + 6) % 7 steps back 6 days, and
                // Wednesday, which is 3, steps back 2.
                case Granularities.Week: return date.Date.AddDays(-(((int)date.DayOfWeek + 6) % 7));
                case Granularities.Month: return new DateTime(date.Year, date.Month, 1);
                default: return new DateTime(date.Year, 1, 1);
            }
        }

        /// <summary>
        /// The start of the unit after the one that starts at date.
        /// </summary>
        internal static DateTime Next(DateTime date, Granularities g)
        {
            switch (g)
            {
                case Granularities.Minute: return date.AddMinutes(1);
                case Granularities.Hour: return date.AddHours(1);
                case Granularities.Day: return date.AddDays(1);
                case Granularities.Week: return date.AddDays(7);
                case Granularities.Month: return date.AddMonths(1);
                default: return date.AddYears(1);
            }
        }

        /// <summary>
        /// The unit boundary nearest to date.
        /// </summary>
        internal static DateTime Snap(DateTime date, Granularities g)
        {
            DateTime floor = Floor(date, g);
            DateTime next = Next(floor, g);
            // Ties round up. At Day granularity 12:00 snaps to the next midnight, while 11:59
            // snaps back to the same day's midnight.
            return date - floor < next - date ? floor : next;
        }

        #endregion time scale

        #region calendars

        /// <summary>
        /// The calendar of a row's item: its own and its resources' calendars combined with the
        /// default calendar by their modes.
        /// </summary>
        internal Calendar CalendarOf(GanttItem item)
        {
            if (item is ResourceItem resource)
                return Combine(resource.CalendarKey, resource.ProjectCalendarCombinationMode);
            if (!(item is TaskItem task))
                return DefaultCalendar;
            Calendar calendar = Combine(task.CalendarKey, task.ProjectCalendarCombinationMode);
            // Each assigned resource that has a calendar key is layered on in assignment order,
            // using that resource's TaskCalendarCombinationMode.
            foreach (KeyValuePair<ResourceItem, double> a in task.Assignments.Where(a => a.Key.CalendarKey != null))
                calendar = new CombinedCalendar(calendar, CalendarOf(a.Key), a.Key.TaskCalendarCombinationMode);
            return calendar;
        }

        private Calendar Combine(string key, CalendarCombinationModes mode)
        {
            Calendar own = key == null ? null : CalendarList.Find(key);
            // When there is no own calendar, because the key is null or Find returns null, the
            // default calendar is used alone.
            return own == null ? DefaultCalendar : new CombinedCalendar(DefaultCalendar, own, mode);
        }

        #endregion calendars
    }

    /// <summary>
    /// The ordering of the chart's rows.
    /// </summary>
    public class LayoutLogic
    {
        private readonly Gantt chart;
        private IComparer<GanttItem> itemComparer;

        internal LayoutLogic(Gantt chart)
        {
            this.chart = chart;
        }

        /// <summary>
        /// When set, siblings in the tree are ordered by it.
        /// </summary>
        public IComparer<GanttItem> ItemComparer
        {
            get => itemComparer;
            // Setting the comparer lays out again, so the new order shows at once unless layout is
            // suspended.
            set { itemComparer = value; chart.RequestLayout(); }
        }
    }
}
