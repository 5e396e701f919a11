/*
 * Checks the calendar model on its own and then through a rendered chart. A default Calendar gives
 * 8 hours on each weekday, and exceptions override single dates. CombinedCalendar intersects or
 * unions two calendars, and the chart shades the days that a row's own calendar marks as off. Each
 * test builds its calendars fresh.
 */
using System;
using KS.Gantt.Calendars;
using Xunit;

namespace KS.Gantt.Tests
{
    public class CalendarTests
    {
        /// <summary>
        /// A Monday; other days are reached by adding days to it, so AddDays(5) is Saturday and
        /// AddDays(6) is Sunday.
        /// </summary>
        private static readonly DateTime Monday = new DateTime(2026, 12, 14);

        /// <summary>
        /// Adding 10–14 on top of the default Monday hours raises the total from 8 only to 9, so
        /// the overlapping part counts once; intersecting a calendar with itself keeps those 9.
        /// </summary>
        [Fact]
        public void OverlappingRangesCountOnce()
        {
            Calendar calendar = new Calendar();
            calendar.WorkingDays.WorkingHours(DayOfWeek.Monday).Add(new WorkingHour(10, 14));
            Assert.Equal(9, calendar.TotalWorkingHoursAtDate(Monday));
            Assert.Equal(9, new CombinedCalendar(calendar, calendar, CalendarCombinationModes.Intersection).TotalWorkingHoursAtDate(Monday));
        }

        /// <summary>
        /// An exception replaces the weekday hours for its whole date, whatever its time of day:
        /// Saturday with 8–10 and 14–16 gives 4. A non-working exception on one Monday leaves the
        /// next Monday working, and a working exception without hours makes Sunday a full 24.
        /// </summary>
        [Fact]
        public void ExceptionsReplaceTheHoursOfTheirDate()
        {
            Calendar calendar = new Calendar();
            CalendarException exception = new CalendarException(Monday.AddDays(5).AddHours(10), true);
            exception.WorkingHours = new WorkingHourCollection();
            exception.WorkingHours.Add(new WorkingHour(8, 10));
            exception.WorkingHours.Add(new WorkingHour(14, 16));
            calendar.AddException(exception);
            calendar.AddException(new CalendarException(Monday.AddHours(9), false));
            Assert.Equal(4, calendar.TotalWorkingHoursAtDate(Monday.AddDays(5)));
            Assert.False(calendar.IsWorkingDay(Monday));
            Assert.True(calendar.IsWorkingDay(Monday.AddDays(7)));
            calendar.AddException(new CalendarException(Monday.AddDays(6), true));
            Assert.Equal(24, calendar.TotalWorkingHoursAtDate(Monday.AddDays(6)));
        }

        /// <summary>
        /// With Thursday switched off it is no longer a working day, and Saturday switched on gets
        /// a normal 8-hour day.
        /// </summary>
        [Fact]
        public void WorkingDaysCanBeSetOffAndOn()
        {
            Calendar calendar = new Calendar();
            calendar.SetWorkingDay(DayOfWeek.Thursday, false);
            calendar.SetWorkingDay(DayOfWeek.Saturday, true);
            Assert.False(calendar.IsWorkingDay(Monday.AddDays(3)));
            Assert.Equal(8, calendar.TotalWorkingHoursAtDate(Monday.AddDays(5)));
        }

        /// <summary>
        /// Worked numbers: early works 6–12 on Monday and the default 8 hours overlap that span by
        /// 4, so the intersection gives 4 and the union gives 6 + 8 - 4 = 10. Tuesday is off only
        /// in early, so it is off in the intersection and on in the union, and 07:00 lies only
        /// inside early's hours.
        /// </summary>
        [Fact]
        public void IntersectionAndUnionCombineAsNamed()
        {
            Calendar early = new Calendar();
            early.WorkingDays.WorkingHours(DayOfWeek.Monday).Clear();
            early.WorkingDays.WorkingHours(DayOfWeek.Monday).Add(new WorkingHour(6, 12));
            early.SetWorkingDay(DayOfWeek.Tuesday, false);
            Calendar office = new Calendar();
            CombinedCalendar both = new CombinedCalendar(early, office, CalendarCombinationModes.Intersection);
            CombinedCalendar either = new CombinedCalendar(early, office, CalendarCombinationModes.Union);
            Assert.Equal(4, both.TotalWorkingHoursAtDate(Monday));
            Assert.Equal(10, either.TotalWorkingHoursAtDate(Monday));
            Assert.False(both.IsWorkingDay(Monday.AddDays(1)));
            Assert.True(either.IsWorkingDay(Monday.AddDays(1)));
            Assert.True(either.IsWorkingHour(Monday.AddHours(7)));
            Assert.False(both.IsWorkingHour(Monday.AddHours(7)));
        }

        /// <summary>
        /// From Monday 13:30 to Thursday 05:00: 3.5 hours remain on Monday, Tuesday and Wednesday
        /// are full, and Thursday adds nothing before 05:00. A whole week from Monday counts five
        /// 8-hour days.
        /// </summary>
        [Fact]
        public void WorkingHoursInRangeAddsUpTheDays()
        {
            Calendar calendar = new Calendar();
            Assert.Equal(3.5 + 8 + 8, calendar.WorkingHoursInRange(Monday.AddHours(13.5), Monday.AddDays(3).AddHours(5)));
            Assert.Equal(8 * 5, calendar.WorkingHoursInRange(Monday, Monday.AddDays(7)));
        }

        /// <summary>
        /// Pixels are sampled 5 px into a day column and 2 px below the row top. The Saturday
        /// before Monday shows the weekend colour and Monday shows white. Once the task's
        /// CalendarKey refers to a calendar in CalendarList with Monday off, Monday in that row is
        /// shaded too.
        /// </summary>
        [Fact]
        public void ChartShadesNonWorkingDaysOfEachRowsCalendar()
        {
            Gantt gantt = new Gantt { Size = new System.Drawing.Size(600, 200), StartDate = Monday.AddDays(-7), EndDate = Monday.AddDays(30) };
            TaskItem task = gantt.AddTask(Monday.AddDays(-7), Monday.AddDays(10), "Task");
            System.Drawing.Bitmap image = UI.Render(gantt);
            int y = gantt.RowBounds(0).Y + 2;
            Assert.Equal(gantt.WeekendFormatStyle.BackgroundStyle.Color.ToArgb(), image.GetPixel(gantt.Date2x(Monday.AddDays(-2)) + 5, y).ToArgb());
            Assert.Equal(System.Drawing.Color.White.ToArgb(), image.GetPixel(gantt.Date2x(Monday) + 5, y).ToArgb());

            Calendar monday = new Calendar();
            monday.SetWorkingDay(DayOfWeek.Monday, false);
            gantt.CalendarList.Add(monday);
            task.CalendarKey = monday.Key;
            image = UI.Render(gantt);
            Assert.Equal(gantt.WeekendFormatStyle.BackgroundStyle.Color.ToArgb(), image.GetPixel(gantt.Date2x(Monday) + 5, y).ToArgb());
        }
    }
}
