/*
 * Runs the event, skipped-date and basket data paths against the fresh copy of the starter
 * database that each test instance gets, adding rows through the table adapters and checking what
 * EventManipulation's filters and the adapters' queries return. Add inserts an event and returns
 * its id as the largest one; List returns the sorted messages that a range, day, search text and
 * marker select, so the assertions compare ordered arrays. Most dates are placed around one fixed
 * Wednesday, so the day, week and month ranges have known bounds.
 */
using System;
using System.Linq;
using Note_Carrier.Classes;
using Xunit;

namespace NoteCarrier.Tests
{
    /// <summary>
    /// The data path of each job, through the table adapters and EventManipulation.
    /// </summary>
    public class DataTests : DataDirectoryTest
    {
        /// <summary>
        /// May 14, 2031 is a Wednesday, so its week holds the Monday before it and the Friday after
        /// it.
        /// </summary>
        private static readonly DateTime Wednesday = new DateTime(2031, 5, 14);

        private int Add(string message, DateTime time, EventType type, int weeks = 0, EventMarkers marker = EventMarkers.Other)
        {
            Events.Insert(time, (int)type, 1, weeks, (int)marker, "a.wav", time, message, 7);
            // Taking the largest cID finds the new row only while ids grow with each insert.
            return Events.GetData(string.Empty).Max(ev => ev.cID);
        }

        private string[] List(EventFilters range, DateTime day, string search = "", object marker = null)
        {
            // Sorting makes the result independent of the order the filter returns rows in.
            return EventManipulation.GetEventsByFilter(Events, search, range, day, marker).Select(r => r.cMessage).OrderBy(m => m).ToArray();
        }

        [Fact]
        public void FirstStartInsertIsTheLargestId()
        {
            Add("older", Wednesday, EventType.ToOnce);
            // The second insert must come back as the row with the largest id, with its time, the
            // 254 in its weeks column and no skipped dates.
            Events.Insert(DateTime.Today.AddHours(9), 1, 1, 254, 12, "a.wav", DateTime.Now, "Trial version is expire", 7);

            var id = Events.GetData(string.Empty).Max(ev => ev.cID);
            var buy = Events.GetData(string.Empty).Single(ev => ev.cID == id);
            Assert.Equal("Trial version is expire", buy.cMessage);
            Assert.Equal(DateTime.Today.AddHours(9), buy.cTime);
            Assert.Equal(254, buy.cWeeks);
            // cCountBannes counts skipped dates; the deletion test sees it reach 2.
            Assert.Equal(0, buy.cCountBannes);
        }

        [Fact]
        public void ActiveEventsAreTheDueOnesWithStatusOne()
        {
            Add("due", DateTime.Now.AddMinutes(-1), EventType.ToOnce);
            Add("later", DateTime.Now.AddHours(1), EventType.ToOnce);
            var id = Add("done", DateTime.Now.AddMinutes(-5), EventType.ToOnce);
            var done = Events.GetData("").Single(ev => ev.cID == id);
            // Setting status 0 on a row that is already due keeps it out of the active list.
            done.cStatus = 0;
            Events.Update(done);

            // 'later' is not due yet and 'done' has status 0, which leaves only 'due'.
            Assert.Equal(new[] { "due" }, Events.GetActiveEvents().Select(r => r.cMessage));
        }

        [Fact]
        public void DayAndWeekListTheEventsThatFallInThem()
        {
            Add("once today", Wednesday.AddHours(10), EventType.ToOnce);
            Add("once friday", Wednesday.AddDays(2).AddHours(10), EventType.ToOnce);
            // The Wednesday-mask event falls on the day itself, while the Monday-mask one appears
            // only in the week list.
            Add("wednesdays", Wednesday.AddDays(-30), EventType.ToDay, (int)Weeks.Wd);
            Add("mondays", Wednesday.AddDays(-30), EventType.ToDay, (int)Weeks.Mn);
            // The monthly event (Feb 14) and the yearly event (May 14, 2030) recur on this
            // Wednesday; 'next year' starts after it and is in neither list.
            Add("monthly", Wednesday.AddMonths(-3), EventType.ToMonth);
            Add("yearly", Wednesday.AddYears(-1), EventType.ToYear);
            Add("next year", Wednesday.AddYears(1), EventType.ToYear);

            Assert.Equal(new[] { "monthly", "once today", "wednesdays", "yearly" }, List(EventFilters.ToDay, Wednesday));
            // The week adds the Monday and Friday events to the day's four.
            Assert.Equal(new[] { "mondays", "monthly", "once friday", "once today", "wednesdays", "yearly" }, List(EventFilters.ToWeek, Wednesday));
        }

        [Fact]
        public void SearchTextAndMarkerNarrowTheEventList()
        {
            Add("Buy milk", Wednesday, EventType.ToOnce, 0, EventMarkers.Shopping);
            Add("Call Ann", Wednesday, EventType.ToOnce, 0, EventMarkers.PhoneCall);
            Add("Call the shop", Wednesday, EventType.ToOnce, 0, EventMarkers.Shopping);

            // The search ignores case, so 'call' finds both messages that begin with 'Call'.
            Assert.Equal(new[] { "Call Ann", "Call the shop" }, List(EventFilters.ToDay, Wednesday, "call"));
            Assert.Equal(new[] { "Buy milk", "Call the shop" }, List(EventFilters.ToDay, Wednesday, "", (int)EventMarkers.Shopping));
            // Text and marker together keep only the row that matches both.
            Assert.Equal(new[] { "Call the shop" }, List(EventFilters.ToDay, Wednesday, "call", (int)EventMarkers.Shopping));
        }

        [Fact]
        public void CalendarMonthMarksTheDaysOfItsEvents()
        {
            var june = new DateTime(2031, 6, 1);
            Add("once", new DateTime(2031, 6, 3, 8, 0, 0), EventType.ToOnce);
            Add("mondays", new DateTime(2031, 6, 20), EventType.ToDay, (int)Weeks.Mn);
            Add("yearly in july", new DateTime(2030, 7, 5), EventType.ToYear);
            var monthly = Add("monthly", new DateTime(2031, 1, 10), EventType.ToMonth);
            // Skips June 10, the monthly event's June date, so the 10th is not marked.
            Exceptions.Insert(monthly, new DateTime(2031, 6, 10));

            // Builds calendar cell items from each June event plus the skipped dates of that event
            // that fall in June.
            var items = Events.GetByMonth(june, june.AddMonths(1)).Select(r => new EvCelItem
            {
                cNextDate = r.cNextDate, cTime = r.cTime, cType = (EventType)r.cType, cWeeks = (Weeks)r.cWeeks, CountBannes = r.cCountBannes,
                Bannes = Exceptions.GetExceptionByMonth(r.cID, june, june.AddMonths(1)).Select(e => e.cDate).ToArray()
            }).ToList();
            // Range(0, 30) covers June 1 to June 30.
            var marked = Enumerable.Range(0, 30).Select(i => june.AddDays(i))
                .Where(day => items.Any(item => EventManipulation.DayHaveEvent(item, day))).Select(day => day.Day);

            // GetByMonth leaves out the yearly event dated in July, so it cannot mark a June day.
            Assert.DoesNotContain("yearly in july", Events.GetByMonth(june, june.AddMonths(1)).Select(r => r.cMessage));
            // The 3rd is the one-off and the 20th is the weekly event's start date; the 23rd and
            // 30th are the Mondays after it, while Mondays before the start (the 2nd, 9th and
            // 16th) stay unmarked.
            Assert.Equal(new[] { 3, 20, 23, 30 }, marked);
        }

        [Fact]
        public void SkippedDatesAreCountedAndGoWithTheDeletedEvent()
        {
            var id = Add("mondays", Wednesday.AddDays(-30), EventType.ToDay, (int)Weeks.Mn);
            // Skips Monday May 19 and Monday May 26.
            Exceptions.Insert(id, Wednesday.AddDays(5));
            Exceptions.Insert(id, Wednesday.AddDays(12));

            // The match is by day, so 9 am on a skipped date still returns 1; Monday May 12 was
            // not skipped and returns 0.
            Assert.Equal(1, Exceptions.IsExceptionDate(Wednesday.AddDays(5).AddHours(9), id));
            Assert.Equal(0, Exceptions.IsExceptionDate(Wednesday.AddDays(-2), id));
            Assert.Equal(2, Events.GetData("").Single().cCountBannes);
            // The day list for a skipped Monday is empty.
            Assert.Empty(List(EventFilters.ToDay, Wednesday.AddDays(5)));

            // Deleting the event also removes its skipped dates, so the id no longer matches any.
            Events.Delete(id);
            Assert.Empty(Events.GetData(""));
            Assert.Equal(0, Exceptions.IsExceptionDate(Wednesday.AddDays(5), id));
        }

        [Fact]
        public void BasketListsPastRemindersByDaySearchAndMarker()
        {
            Basket.Insert("Buy milk", Wednesday.AddHours(9), 0, 0, (int)EventMarkers.Shopping, "a.wav", Wednesday.AddHours(9));
            Basket.Insert("Call Ann", Wednesday.AddHours(11), 0, 0, (int)EventMarkers.PhoneCall, "a.wav", Wednesday.AddHours(11));
            Basket.Insert("Call Bob", Wednesday.AddDays(1), 0, 0, (int)EventMarkers.PhoneCall, "a.wav", Wednesday.AddDays(1));

            Func<EventFilters, string, object, string[]> list = (range, search, marker) => EventManipulation
                .GetBasketEventsByFilter(Basket, search, range, Wednesday, marker).Select(r => r.cMessage).OrderBy(m => m).ToArray();
            // By day both Wednesday rows appear; by week 'call' adds Thursday's row; by month the
            // Shopping marker keeps one.
            Assert.Equal(new[] { "Buy milk", "Call Ann" }, list(EventFilters.ToDay, "", null));
            Assert.Equal(new[] { "Call Ann", "Call Bob" }, list(EventFilters.ToWeek, "call", null));
            Assert.Equal(new[] { "Buy milk" }, list(EventFilters.ToMonth, "", (int)EventMarkers.Shopping));
            // Only the two Wednesday rows count for the day, while all three fall in May.
            Assert.Equal(2, Basket.GetCountByDay(Wednesday));
            Assert.Equal(3, Basket.GetByMonth(new DateTime(2031, 5, 1), new DateTime(2031, 6, 1)).Rows.Count);
        }
    }
}
