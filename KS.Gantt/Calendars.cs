using System;
using System.Collections.Generic;
using System.Linq;

namespace KS.Gantt.Calendars
{
    /// <summary>
    /// How two calendars make one: working in both, or in either.
    /// </summary>
    public enum CalendarCombinationModes
    {
        Intersection,
        Union
    }

    /// <summary>
    /// A span of working time within a day, in hours from midnight.
    /// </summary>
    public class WorkingHour
    {
        internal readonly double From;
        internal readonly double To;

        public WorkingHour(int fromHour, int toHour) : this((double)fromHour, toHour) { }

        internal WorkingHour(double from, double to)
        {
            From = from;
            To = to;
        }
    }

    /// <summary>
    /// The working hours of one day.
    /// </summary>
    public class WorkingHourCollection
    {
        internal readonly List<WorkingHour> Hours = new List<WorkingHour>();

        public void Clear()
        {
            Hours.Clear();
        }

        public void Add(WorkingHour hour)
        {
            Hours.Add(hour);
        }
    }

    /// <summary>
    /// A calendar's week: the working hours of each day that it sets itself.
    /// </summary>
    public class WorkingDayCollection
    {
        private readonly Calendar owner;
        private readonly WorkingHourCollection[] days = new WorkingHourCollection[7];

        internal WorkingDayCollection(Calendar owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// The day's own hours, started from the hours it has now; changing them overrides the day.
        /// </summary>
        public WorkingHourCollection WorkingHours(DayOfWeek day)
        {
            if (days[(int)day] == null)
            {
                WorkingHourCollection own = new WorkingHourCollection();
                own.Hours.AddRange(owner.WeekHours(day));
                days[(int)day] = own;
            }
            return days[(int)day];
        }

        /// <summary>
        /// The day's own hours, null where the day is not set in this calendar.
        /// </summary>
        internal WorkingHourCollection Own(DayOfWeek day) => days[(int)day];
    }

    /// <summary>
    /// A date whose hours differ from the week's.
    /// </summary>
    public class CalendarException
    {
        internal readonly DateTime Date;
        internal readonly bool Working;

        public CalendarException(DateTime date, bool working)
        {
            Date = date.Date;
            Working = working;
        }

        /// <summary>
        /// When set, the hours of the date; else the whole date is working or not.
        /// </summary>
        public WorkingHourCollection WorkingHours { get; set; }

        internal List<WorkingHour> Hours()
        {
            if (WorkingHours != null)
                return WorkingHours.Hours;
            return Working ? new List<WorkingHour> { new WorkingHour(0, 24) } : new List<WorkingHour>();
        }
    }

    /// <summary>
    /// A working week with exceptions, optionally inherited from another calendar.
    /// </summary>
    public class Calendar
    {
        private static int keyCounter;
        private static readonly WorkingHour[] officeDay = { new WorkingHour(8, 12), new WorkingHour(13, 17) };
        private readonly Dictionary<DateTime, CalendarException> exceptions = new Dictionary<DateTime, CalendarException>();

        internal CalendarCollection Collection;

        /// <summary>
        /// A calendar with an office week: Monday to Friday, 8 to 12 and 13 to 17.
        /// </summary>
        public Calendar()
        {
            Key = "Calendar" + ++keyCounter;
            WorkingDays = new WorkingDayCollection(this);
        }

        public string Key { get; }

        public WorkingDayCollection WorkingDays { get; }

        /// <summary>
        /// The key of the calendar, in the same collection, whose week and exceptions this one
        /// starts from.
        /// </summary>
        public string InheritedCalendarKey { get; set; }

        public bool IsResourceCalendar { get; set; }

        /// <summary>
        /// Makes a day of the week working, with office hours if it has none, or not working.
        /// </summary>
        public void SetWorkingDay(DayOfWeek day, bool working)
        {
            WorkingHourCollection hours = WorkingDays.WorkingHours(day);
            if (!working)
                hours.Clear();
            else if (hours.Hours.Count == 0)
                hours.Hours.AddRange(officeDay);
        }

        public void AddException(CalendarException exception)
        {
            exceptions[exception.Date] = exception;
        }

        public bool IsWorkingDay(DateTime date)
        {
            return TotalWorkingHoursAtDate(date) > 0;
        }

        public bool IsWorkingHour(DateTime dateTime)
        {
            double hour = dateTime.TimeOfDay.TotalHours;
            return HoursAt(dateTime.Date).Any(h => h.From <= hour && hour < h.To);
        }

        /// <summary>
        /// The working hours between from and to, parts of hours counted.
        /// </summary>
        public double WorkingHoursInRange(DateTime from, DateTime to)
        {
            double sum = 0;
            for (DateTime day = from.Date; day < to; day = day.AddDays(1))
            {
                foreach (WorkingHour h in HoursAt(day))
                {
                    DateTime start = day.AddHours(h.From) > from ? day.AddHours(h.From) : from;
                    DateTime end = day.AddHours(h.To) < to ? day.AddHours(h.To) : to;
                    if (end > start)
                        sum += (end - start).TotalHours;
                }
            }
            return sum;
        }

        public double TotalWorkingHoursAtDate(DateTime date)
        {
            return WorkingHoursInRange(date.Date, date.Date.AddDays(1));
        }

        /// <summary>
        /// The working hours of a date.
        /// </summary>
        internal virtual IList<WorkingHour> HoursAt(DateTime date)
        {
            CalendarException exception = FindException(date);
            return Merge(exception != null ? exception.Hours() : WeekHours(date.DayOfWeek));
        }

        /// <summary>
        /// The union of the ranges: in order, joined where they overlap or touch.
        /// </summary>
        internal static IList<WorkingHour> Merge(IEnumerable<WorkingHour> hours)
        {
            List<WorkingHour> result = new List<WorkingHour>();
            foreach (WorkingHour h in hours.OrderBy(h => h.From))
            {
                WorkingHour last = result.LastOrDefault();
                if (last != null && h.From <= last.To)
                    result[result.Count - 1] = new WorkingHour(last.From, Math.Max(last.To, h.To));
                else
                    result.Add(h);
            }
            return result;
        }

        internal IList<WorkingHour> WeekHours(DayOfWeek day)
        {
            WorkingHourCollection own = WorkingDays.Own(day);
            if (own != null)
                return own.Hours;
            Calendar parent = Parent;
            if (parent != null)
                return parent.WeekHours(day);
            return day == DayOfWeek.Saturday || day == DayOfWeek.Sunday ? new WorkingHour[0] : officeDay;
        }

        private CalendarException FindException(DateTime date)
        {
            if (exceptions.TryGetValue(date.Date, out CalendarException exception))
                return exception;
            return Parent?.FindException(date);
        }

        private Calendar Parent => InheritedCalendarKey == null ? null : Collection?.Find(InheritedCalendarKey);
    }

    /// <summary>
    /// Two calendars answering as one.
    /// </summary>
    public class CombinedCalendar : Calendar
    {
        private readonly Calendar first;
        private readonly Calendar second;
        private readonly CalendarCombinationModes mode;

        public CombinedCalendar(Calendar first, Calendar second, CalendarCombinationModes mode)
        {
            this.first = first;
            this.second = second;
            this.mode = mode;
        }

        /// <summary>
        /// Intersection: the time working in both; Union: the time working in either.
        /// </summary>
        internal override IList<WorkingHour> HoursAt(DateTime date)
        {
            IList<WorkingHour> a = first.HoursAt(date);
            IList<WorkingHour> b = second.HoursAt(date);
            if (mode == CalendarCombinationModes.Union)
                return Merge(a.Concat(b));
            List<WorkingHour> result = new List<WorkingHour>();
            foreach (WorkingHour x in a)
                foreach (WorkingHour y in b)
                    if (Math.Min(x.To, y.To) > Math.Max(x.From, y.From))
                        result.Add(new WorkingHour(Math.Max(x.From, y.From), Math.Min(x.To, y.To)));
            return result;
        }
    }

    /// <summary>
    /// The calendars of a chart; the first is its default calendar.
    /// </summary>
    public class CalendarCollection
    {
        private readonly List<Calendar> calendars = new List<Calendar>();

        internal CalendarCollection() { }

        public Calendar this[int index] => calendars[index];

        /// <summary>
        /// Adds a calendar, so that others in the collection can inherit from it by key.
        /// </summary>
        public void Add(Calendar calendar)
        {
            calendar.Collection = this;
            calendars.Add(calendar);
        }

        internal Calendar Find(string key) => calendars.FirstOrDefault(c => c.Key == key);
    }
}
