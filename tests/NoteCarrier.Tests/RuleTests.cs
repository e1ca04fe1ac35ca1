using System;
using Note_Carrier.Classes;
using Note_Carrier.Database;
using Xunit;

namespace NoteCarrier.Tests
{
    /// <summary>
    /// The date rules of EventManipulation that the reminders, the lists and the calendar rest on.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// A past Monday, 6 January 2020 at 9:00, so repeats must be moved forward to now.
        /// </summary>
        private static readonly DateTime Monday = new DateTime(2020, 1, 6, 9, 0, 0);

        [Fact]
        public void NextDateOfWeekdayRepeatIsTheNextCheckedDayFromNow()
        {
            // From a past start, the Wednesday repeat moves to the first Wednesday after now and
            // keeps 9:00.
            var next = EventManipulation.SetNextDate(Monday, EventType.ToDay, (int)Weeks.Wd);
            Assert.Equal(DayOfWeek.Wednesday, next.DayOfWeek);
            Assert.Equal(Monday.TimeOfDay, next.TimeOfDay);
            Assert.InRange(next, DateTime.Now, DateTime.Now.AddDays(7));

            // A future date still moves on: the day itself is never returned.
            Assert.Equal(next.AddDays(7), EventManipulation.SetNextDate(next, EventType.ToDay, (int)Weeks.Wd));
        }

        [Fact]
        public void NextDateOfMonthlyAndYearlyKeepsTheDayAndLeavesFutureDates()
        {
            var monthly = EventManipulation.SetNextDate(new DateTime(2020, 1, 15, 10, 30, 0), EventType.ToMonth, 0);
            Assert.Equal(15, monthly.Day);
            Assert.InRange(monthly, DateTime.Now, DateTime.Now.AddMonths(1));
            // A day cut short in a shorter month on the way is not carried on.
            var last = EventManipulation.SetNextDate(new DateTime(2020, 1, 31, 10, 30, 0), EventType.ToMonth, 0);
            // From 31 January the result has day 31, or the last day of a shorter month, e.g. 30
            // in April, never 29 left over from February 2020.
            Assert.Equal(Math.Min(31, DateTime.DaysInMonth(last.Year, last.Month)), last.Day);

            var yearly = EventManipulation.SetNextDate(new DateTime(2020, 3, 10, 10, 30, 0), EventType.ToYear, 0);
            Assert.Equal(new DateTime(yearly.Year, 3, 10, 10, 30, 0), yearly);
            Assert.InRange(yearly, DateTime.Now, DateTime.Now.AddYears(1));

            var future = DateTime.Now.AddDays(3);
            // A date still ahead comes back unchanged, and a one-time event is never moved even
            // when past.
            Assert.Equal(future, EventManipulation.SetNextDate(future, EventType.ToMonth, 0));
            Assert.Equal(Monday, EventManipulation.SetNextDate(Monday, EventType.ToOnce, 0));
        }

        [Fact]
        public void DayHaveEventFollowsNextDateStartSkipsAndRepeat()
        {
            // Starts Monday 6 January, repeats Mondays and Fridays, has its next date on Wednesday
            // 5 February and skips Monday 13 January.
            var item = new EvCelItem
            {
                cTime = Monday, cNextDate = Monday.AddDays(30), cType = EventType.ToDay, cWeeks = Weeks.Mn | Weeks.Fr,
                CountBannes = 1, Bannes = new[] { Monday.Date.AddDays(7) }
            };
            // Friday 10 January is a repeat day; Saturday 11 is not; Friday 3 is before the start;
            // Monday 13 is skipped.
            Assert.True(EventManipulation.DayHaveEvent(item, Monday.Date.AddDays(4)));
            Assert.False(EventManipulation.DayHaveEvent(item, Monday.Date.AddDays(5)));
            Assert.False(EventManipulation.DayHaveEvent(item, Monday.Date.AddDays(-3)));
            Assert.False(EventManipulation.DayHaveEvent(item, Monday.Date.AddDays(7)));
            // The next date wins over every other rule.
            Assert.True(EventManipulation.DayHaveEvent(item, Monday.Date.AddDays(30)));

            // As a monthly event only the start's day of month counts: 6 March is marked, Monday 9
            // March is not.
            item.cType = EventType.ToMonth;
            Assert.True(EventManipulation.DayHaveEvent(item, new DateTime(2020, 3, 6)));
            Assert.False(EventManipulation.DayHaveEvent(item, new DateTime(2020, 3, 9)));
        }

        [Fact]
        public void IsBaneEventKeepsEventsWithoutSkipsAndDropsFullySkippedRanges()
        {
            // The row is made but never added to a table, so no database is needed.
            var row = (DataModel.tEventsRow)new DataModel.tEventsDataTable().NewRow();
            row.cType = (int)EventType.ToDay;
            row.cCountDays = 7;
            row.cCountBannes = 0;
            // True keeps the event: with no skips it is kept even for a one-day range.
            Assert.True(EventManipulation.IsBaneEvent(row, Monday.Date, Monday.Date.AddDays(1)));

            row.cCountBannes = 3;
            // With 3 skips and a count of 7 days, a one-day range drops the event but a seven-day
            // one keeps it; with 7 skips it takes 31 days.
            Assert.False(EventManipulation.IsBaneEvent(row, Monday.Date, Monday.Date.AddDays(1)));
            Assert.True(EventManipulation.IsBaneEvent(row, Monday.Date, Monday.Date.AddDays(7)));
            row.cCountBannes = 7;
            Assert.False(EventManipulation.IsBaneEvent(row, Monday.Date, Monday.Date.AddDays(7)));
            Assert.True(EventManipulation.IsBaneEvent(row, Monday.Date, Monday.Date.AddDays(31)));

            // Monthly with 7 skips is dropped for 31 days and kept for a year; yearly is dropped
            // even for a year.
            row.cType = (int)EventType.ToMonth;
            Assert.False(EventManipulation.IsBaneEvent(row, Monday.Date, Monday.Date.AddDays(31)));
            Assert.True(EventManipulation.IsBaneEvent(row, Monday.Date, Monday.Date.AddYears(1)));

            row.cType = (int)EventType.ToYear;
            Assert.False(EventManipulation.IsBaneEvent(row, Monday.Date, Monday.Date.AddYears(1)));
        }
    }
}
