using System;
using System.Collections.Generic;
using System.Linq;
using KS.Gantt.Calendars;

namespace KS.Gantt
{
    /// <summary>
    /// The time units of the chart, finest first.
    /// </summary>
    public enum Granularities
    {
        Minute,
        Hour,
        Day,
        Week,
        Month,
        Year
    }

    /// <summary>
    /// What kind of item a GanttItem is.
    /// </summary>
    public enum GanttItemType
    {
        Task,
        Group,
        Resource,
        Skill
    }

    /// <summary>
    /// Base of tasks, groups, resources and skills.
    /// </summary>
    public abstract class GanttItem : IComparable<GanttItem>
    {
        private static int sequenceCounter;
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        private string text = "";
        private DateTime startDate = DateTime.Today;
        private DateTime endDate = DateTime.Today.AddDays(1);
        private BarFormatStyle formatStyle;
        private int eventSuspendCount;

        /// <summary>The order in which items were made.</summary>
        internal readonly int Sequence = ++sequenceCounter;
        internal readonly List<GroupItem> Parents = new List<GroupItem>();
        internal Gantt Chart;
        internal Granularities ItemGranularity = Granularities.Day;

        /// <summary>
        /// The key, unique in the item's collection.
        /// </summary>
        public string Key { get; internal set; }

        public string Text
        {
            get => text;
            set { text = value; OnChanged(); }
        }

        public DateTime StartDate
        {
            get => startDate;
            set { startDate = value; OnChanged(); }
        }

        public DateTime EndDate
        {
            get => endDate;
            set { endDate = value; OnChanged(); }
        }

        /// <summary>
        /// The span from start to end; setting it moves the end.
        /// </summary>
        public TimeSpan Duration
        {
            get => EndDate - StartDate;
            set => EndDate = StartDate + value;
        }

        public abstract GanttItemType ItemType { get; }

        /// <summary>
        /// The first chart row the item stands on, -1 when it has none.
        /// </summary>
        public int RowIndex { get; internal set; } = -1;

        /// <summary>
        /// The value stored under name, null if it was never set.
        /// </summary>
        public object GetProperty(string name)
        {
            properties.TryGetValue(name, out object value);
            return value;
        }

        public void SetProperty(string name, object value)
        {
            properties[name] = value;
            OnChanged();
        }

        /// <summary>
        /// Start and end as text, with the time where the granularity is finer than a day.
        /// </summary>
        public string DateRangeForDisplay
        {
            get
            {
                string format = ItemGranularity < Granularities.Day ? "g" : "d";
                return StartDate.ToString(format) + " - " + EndDate.ToString(format);
            }
        }

        /// <summary>
        /// The duration as text in the unit of the granularity.
        /// </summary>
        public string DurationForDisplay
        {
            get
            {
                if (ItemGranularity == Granularities.Minute)
                    return Duration.TotalMinutes.ToString("0") + " minutes";
                if (ItemGranularity == Granularities.Hour)
                    return Duration.TotalHours.ToString("0.#") + " hours";
                return Duration.TotalDays.ToString("0.#") + " days";
            }
        }

        /// <summary>
        /// The items' own order: start date, then the order in which they were made.
        /// </summary>
        public int CompareTo(GanttItem other)
        {
            int x = StartDate.CompareTo(other.StartDate);
            return x != 0 ? x : Sequence.CompareTo(other.Sequence);
        }

        /// <summary>
        /// Fits the dates (see Fit); with withParents its groups follow.
        /// </summary>
        public void Recalculate(bool withParents)
        {
            Fit();
            if (withParents)
                foreach (GroupItem parent in Parents)
                    parent.Recalculate(true);
        }

        /// <summary>
        /// Snaps the dates to the item's granularity.
        /// </summary>
        internal virtual void Fit()
        {
            SuspendEvents();
            DateTime start = Gantt.Snap(StartDate, ItemGranularity);
            DateTime end = Gantt.Snap(EndDate, ItemGranularity);
            StartDate = start;
            EndDate = end < start ? start : end;
            ResumeEvents();
        }

        /// <summary>
        /// Holds back the item's change notifications until ResumeEvents.
        /// </summary>
        public void SuspendEvents()
        {
            eventSuspendCount++;
        }

        /// <summary>
        /// Ends SuspendEvents and sends one notification of the changes made meanwhile.
        /// </summary>
        public void ResumeEvents()
        {
            if (--eventSuspendCount == 0)
                OnChanged();
        }

        /// <summary>
        /// The item's own bar style; its colour is used where it is set.
        /// </summary>
        public BarFormatStyle FormatStyle
        {
            get => formatStyle ?? (formatStyle = new BarFormatStyle(System.Drawing.Color.Empty));
            set { formatStyle = value; OnChanged(); }
        }

        /// <summary>
        /// Lets the groups and the chart follow a change.
        /// </summary>
        internal void OnChanged()
        {
            if (eventSuspendCount > 0)
                return;
            foreach (GroupItem parent in Parents)
                parent.UpdateSpan();
            Chart?.RequestLayout();
        }
    }

    /// <summary>
    /// A task: a bar, a diamond or a milestone.
    /// </summary>
    public class TaskItem : GanttItem
    {
        public enum TaskTypes
        {
            Ordinary,
            Bar = Ordinary,
            Diamond
        }

        public enum TaskStates
        {
            NotDone,
            NotStarted = NotDone,
            Running,
            InProgress = Running,
            Finished,
            Done = Finished,
            Delayed,
            Overdue = Delayed,
            OnHold,
            Perspective = OnHold
        }

        public enum TaskPriorities
        {
            Low,
            Normal,
            High,
            Urgent,
            ExtraHigh = Urgent
        }

        private TaskTypes taskType;
        private double percentDone;
        private bool isMilestone;

        /// <summary>The resources with their shares.</summary>
        internal readonly List<KeyValuePair<ResourceItem, double>> Assignments = new List<KeyValuePair<ResourceItem, double>>();
        /// <summary>The predecessors with their lags in days.</summary>
        internal readonly List<KeyValuePair<TaskItem, double>> Predecessors = new List<KeyValuePair<TaskItem, double>>();

        public TaskItem(Granularities granularity)
        {
            ItemGranularity = granularity;
        }

        public override GanttItemType ItemType => GanttItemType.Task;

        public TaskTypes TaskType
        {
            get => taskType;
            set { taskType = value; OnChanged(); }
        }

        /// <summary>
        /// The part done, from 0 to 1.
        /// </summary>
        public double PercentDone
        {
            get => percentDone;
            set { percentDone = value; OnChanged(); }
        }

        public TaskStates Status { get; set; }

        public TaskPriorities Priority { get; set; } = TaskPriorities.Normal;

        public bool IsMilestone
        {
            get => isMilestone;
            set { isMilestone = value; OnChanged(); }
        }

        public string CalendarKey { get; set; }

        public CalendarCombinationModes ProjectCalendarCombinationMode { get; set; }

        /// <summary>
        /// Assigns a resource with the share of its time the task takes.
        /// </summary>
        public void AddResource(ResourceItem resource, double share = 1.0)
        {
            Assignments.Add(new KeyValuePair<ResourceItem, double>(resource, share));
            OnChanged();
        }

        /// <summary>
        /// Makes this task follow predecessor, starting lagDays after its end at the earliest.
        /// </summary>
        public void AddDependence(TaskItem predecessor, double lagDays = 0)
        {
            Predecessors.Add(new KeyValuePair<TaskItem, double>(predecessor, lagDays));
            OnChanged();
        }

        internal bool IsDiamond => IsMilestone || TaskType == TaskTypes.Diamond;
    }

    /// <summary>
    /// A group of tasks and groups, spanning its children.
    /// </summary>
    public class GroupItem : GanttItem
    {
        internal readonly List<GanttItem> Children = new List<GanttItem>();

        public override GanttItemType ItemType => GanttItemType.Group;

        public void AddChild(GanttItem item)
        {
            Children.Add(item);
            item.Parents.Add(this);
            UpdateSpan();
            OnChanged();
        }

        /// <summary>
        /// A group with children takes their span, unsnapped.
        /// </summary>
        internal override void Fit()
        {
            if (Children.Count == 0)
                base.Fit();
            else
                UpdateSpan();
        }

        /// <summary>
        /// Takes the span of the children.
        /// </summary>
        internal void UpdateSpan()
        {
            if (Children.Count == 0)
                return;
            SuspendEvents();
            StartDate = Children.Min(c => c.StartDate);
            EndDate = Children.Max(c => c.EndDate);
            ResumeEvents();
        }
    }

    /// <summary>
    /// A resource that tasks are assigned to.
    /// </summary>
    public class ResourceItem : GanttItem
    {
        public override GanttItemType ItemType => GanttItemType.Resource;

        /// <summary>
        /// The place of the resource's row where the diagram orders by it.
        /// </summary>
        public int RowPosition { get; set; }

        public string CalendarKey { get; set; }

        public CalendarCombinationModes TaskCalendarCombinationMode { get; set; }

        public CalendarCombinationModes ProjectCalendarCombinationMode { get; set; }
    }

    /// <summary>
    /// A skill.
    /// </summary>
    public class SkillItem : GanttItem
    {
        public override GanttItemType ItemType => GanttItemType.Skill;
    }

    /// <summary>
    /// One displayed row: its item and its level in the tree.
    /// </summary>
    public class GanttDataGridRow
    {
        internal GanttDataGridRow(GanttItem item, int level)
        {
            Item = item;
            Level = level;
        }

        public GanttItem Item { get; }

        public int Level { get; }
    }

    /// <summary>
    /// Orders items by start date.
    /// </summary>
    public class GanttItemComparer : IComparer<GanttItem>
    {
        public int Compare(GanttItem x, GanttItem y)
        {
            return x.CompareTo(y);
        }
    }

    /// <summary>
    /// Orders resources by name.
    /// </summary>
    public class ResourceItemComparerByName : IComparer<ResourceItem>
    {
        public int Compare(ResourceItem x, ResourceItem y)
        {
            return string.Compare(x.Text, y.Text, StringComparison.CurrentCulture);
        }
    }

    /// <summary>
    /// Items by insertion order and by key.
    /// </summary>
    public class GanttItemCollection<T> where T : GanttItem
    {
        private readonly Dictionary<string, T> byKey = new Dictionary<string, T>();
        private readonly string keyPrefix;
        private int keyCounter;

        internal readonly List<T> Items = new List<T>();

        internal GanttItemCollection(string keyPrefix)
        {
            this.keyPrefix = keyPrefix;
        }

        public int Count => Items.Count;

        public T this[int index] => Items[index];

        public T this[string key] => byKey[key];

        /// <summary>
        /// The item with that key, else null.
        /// </summary>
        public T FindItemByKey(string key)
        {
            byKey.TryGetValue(key, out T item);
            return item;
        }

        /// <summary>
        /// Gives the item a new key; it is then found under that key only.
        /// </summary>
        public void ChangeItemKey(T item, string key)
        {
            byKey.Add(key, item);
            byKey.Remove(item.Key);
            item.Key = key;
        }

        public void Sort(IComparer<T> comparer)
        {
            Items.Sort(comparer);
        }

        internal void Add(T item)
        {
            if (string.IsNullOrEmpty(item.Key))
            {
                do
                    item.Key = keyPrefix + ++keyCounter;
                while (byKey.ContainsKey(item.Key));
            }
            byKey.Add(item.Key, item);
            Items.Add(item);
        }

        internal void Remove(T item)
        {
            Items.Remove(item);
            byKey.Remove(item.Key);
        }
    }

    public class TaskItemCollection : GanttItemCollection<TaskItem>
    {
        internal TaskItemCollection() : base("Task") { }
    }

    public class GroupItemCollection : GanttItemCollection<GroupItem>
    {
        internal GroupItemCollection() : base("Group") { }
    }

    public class ResourceItemCollection : GanttItemCollection<ResourceItem>
    {
        internal ResourceItemCollection() : base("Resource") { }
    }

    public class SkillItemCollection : GanttItemCollection<SkillItem>
    {
        internal SkillItemCollection() : base("Skill") { }
    }
}
