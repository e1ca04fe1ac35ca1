/*
 * Computes and queries dates for repeating events stored through the main form's shared table
 * adapters. Daily events repeat on weekdays set in a bitmask, monthly and yearly ones on the day
 * of their start date cTime, and one-off ones happen once. The range helpers turn a selected date
 * and a filter into a half-open span [Start, End) that is passed to adapter queries.
 * SetNextDate(row) finds an event's next occurrence, stepping past dates stored as exceptions.
 * SetException stores exceptions for a span, then refreshes and saves the affected row. The
 * enumerating methods are iterators, so their queries run only when the result is enumerated, and
 * again on each new enumeration.
 */
namespace Note_Carrier.Classes
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Note_Carrier.Database;
    using static Note_Carrier.Database.DataModel;
    using DataModelTableAdapters = Note_Carrier.Database.DataModelTableAdapters;

    public class EventManipulation
    {
        /// <summary>
        /// True when the event adapter counts any event on date; the date's weekday flag is passed
        /// as well so that daily events with a weekday mask can be matched.
        /// </summary>
        public static bool IsDayEvent(DateTime date)
        {
            int count = (int)frmMain.EventAdapter.GetCountByDay(date, (int)GetWeek(date));
            return count > 0;
        }

        /// <summary>
        /// Returns basket rows for the month that contains StartDate. End starts one day later and
        /// steps forward until its month changes, so it lands on the first of the next month with
        /// StartDate's time of day. For example, 15 March gives [1 March, 1 April), and 31 March
        /// reaches 1 April with no steps.
        /// </summary>
        public static IEnumerable<tBasketEventsRow> GetBasketByMonth(DateTime StartDate)
        {
            DateTime Start = StartDate;
            DateTime End = StartDate.AddDays(1);

            Start = new DateTime(Start.Year, Start.Month, 1);
            while (End.Month == Start.Month)
                End = End.AddDays(1);

            return frmMain.BasketAdapter.GetByMonth(Start, End);
        }

        /// <summary>
        /// Uses the same month span as GetBasketByMonth, then turns each event row into an
        /// EvCelItem. Exception dates are queried per row only when cCountBannes is positive;
        /// otherwise Bannes stays null. DayHaveEvent relies on this by checking CountBannes before
        /// it reads Bannes.
        /// </summary>
        public static IEnumerable<EvCelItem> GetByMonth(DateTime StartDate)
        {
            DateTime Start = StartDate;
            DateTime End = StartDate.AddDays(1);

            Start = new DateTime(Start.Year, Start.Month, 1);
            while (End.Month == Start.Month)
                End = End.AddDays(1);

            tEventsDataTable result = frmMain.EventAdapter.GetByMonth(Start, End);

            foreach (tEventsRow item in result)
                yield return new EvCelItem()
                 {
                     cID = item.cID,
                     cNextDate = item.cNextDate,
                     cTime = item.cTime,
                     cType = (EventType)item.cType,
                     cWeeks = (Weeks)item.cWeeks,
                     CountBannes = item.cCountBannes,
                     Bannes = item.cCountBannes > 0 ? frmMain.ExceptionAdapter.GetExceptionByMonth(item.cID, Start, End).Select(e => e.cDate).ToArray() : null
                 };
        }

        /// <summary>
        /// Decides whether a calendar cell for date shows the event; date must carry no time of
        /// day, because it is compared with date parts. A match on the stored next date wins.
        /// Otherwise a day before the event's start, or one of its exceptions, rules it out. Daily
        /// events then test date's weekday flag against the cWeeks mask, and every other type
        /// matches on the day of month alone.
        /// </summary>
        public static bool DayHaveEvent(EvCelItem row, DateTime date)
        {
            DateTime nextDate = row.cNextDate;
            if (nextDate.Date == date) return true;
            if (row.cTime.Date > date) return false;
            if (row.CountBannes > 0 && row.Bannes.Contains(date)) return false;

            switch (row.cType)
            {
                case EventType.ToDay:
                    return ((row.cWeeks & GetWeek(date)) != 0);
                default:
                    return row.cTime.Day == date.Day;
            }
        }

        /// <summary>
        /// Basket counterpart of IsDayEvent; the count comes back nullable and .Value reads it
        /// directly.
        /// </summary>
        public static bool IsDayBasketEvent(DateTime date)
        {
            int count = frmMain.BasketAdapter.GetCountByDay(date).Value;
            return count > 0;
        }

        public static void SetNextDate(tEventsRow row)
        {
            // Takes the date part of cNextDate and the time of day from cTime, so the comparison
            // with now includes the event's clock time; monthly and yearly repeats start from
            // cTime itself below.
            DateTime CurDate = new DateTime(row.cNextDate.Year,
                            row.cNextDate.Month, row.cNextDate.Day,
                            row.cTime.Hour, row.cTime.Minute, row.cTime.Second);

            EventType t = (EventType)row.cType;

            // A one-off event gets no new date. Once its date and time have passed, cStatus is set
            // to 0, and cNextDate is still rewritten below with the time of day from cTime.
            if (t == EventType.ToOnce)
            {
                if (CurDate < DateTime.Now)
                    row.cStatus = 0;
            }
            else
            {
                // Monthly and yearly dates are counted from the event's own date, cTime, so a day
                // cut short in a shorter month is not carried on to the later ones.
                CurDate = SetNextDate(t == EventType.ToDay ? CurDate : row.cTime, t, row.cWeeks);
                // Steps forward again while the computed date is stored as a skipped date for
                // this event; a skipped monthly or yearly date moves on by one period.
                while ((int)frmMain.ExceptionAdapter.IsExceptionDate(CurDate, row.cID) > 0)
                    CurDate = t == EventType.ToMonth ? row.cTime.AddMonths((CurDate.Year - row.cTime.Year) * 12 + CurDate.Month - row.cTime.Month + 1)
                        : t == EventType.ToYear ? row.cTime.AddYears(CurDate.Year - row.cTime.Year + 1)
                        : SetNextDate(CurDate, t, row.cWeeks);
            }

            // Only the row in memory changes; the caller saves it, as SetException does with
            // EventAdapter.Update. Example of the monthly skip step: cTime 31 Jan 2020 with 29 Feb
            // 2020 stored as an exception gives an offset of 0*12 + 2 - 1 + 1 = 2 months, so 31
            // Mar 2020 is tried next.
            row.cNextDate = CurDate;
        }

        /// <summary>
        /// Marks the event as skipped across the span that filters picks around SelectDate. The
        /// span starts at SelectDate's day. A week runs from Monday to the next Monday, so
        /// Wednesday the 10th gives [Monday 8th, Monday 15th). A month or year runs to the first
        /// day of the next one, and any other filter keeps one day. End keeps SelectDate's time of
        /// day except in the year span.
        /// </summary>
        public static void SetException(tEventsRow row, DateTime SelectDate, EventFilters filters)
        {
            DateTime Start = SelectDate.Date;
            DateTime End = SelectDate.AddDays(1);

            switch (filters)
            {
                case EventFilters.ToWeek:
                    while (Start.DayOfWeek != DayOfWeek.Monday)
                        Start = Start.AddDays(-1);
                    while (End.DayOfWeek != DayOfWeek.Monday)
                        End = End.AddDays(1);
                    break;
                case EventFilters.ToMonth:
                    Start = new DateTime(Start.Year, Start.Month, 1);
                    while (End.Month == Start.Month)
                        End = End.AddDays(1);
                    break;
                case EventFilters.ToYear:
                    Start = new DateTime(Start.Year, 1, 1);
                    End = new DateTime(Start.Year + 1, 1, 1);
                    break;
            }

            // The exception dates depend on the event type; a one-off event matches no case and
            // gets none.
            switch ((EventType)row.cType)
            {
                // A daily event gets one exception for every day of the span, whatever its weekday
                // mask, so a week filter with a midnight SelectDate writes seven rows.
                case EventType.ToDay:
                    while (Start < End)
                    {
                        frmMain.ExceptionAdapter.Insert(row.cID, Start.Date);
                        Start = Start.AddDays(1);
                    }
                    break;
                case EventType.ToMonth:
                    // Monthly and yearly repeats get one exception, at the event's own day in the
                    // range's start month or year, or that month's last day when it is shorter.
                    frmMain.ExceptionAdapter.Insert(row.cID, new DateTime(Start.Year, Start.Month, Math.Min(row.cTime.Day, DateTime.DaysInMonth(Start.Year, Start.Month))));
                    break;
                case EventType.ToYear:
                    // Example: cTime 29 Feb 2020 and a span in 2021 clamp to 28 Feb 2021.
                    frmMain.ExceptionAdapter.Insert(row.cID, new DateTime(Start.Year, row.cTime.Month, Math.Min(row.cTime.Day, DateTime.DaysInMonth(Start.Year, row.cTime.Month))));
                    break;
            }

            // When the stored next date falls between the selected day and End, it may now be an
            // exception. It is then recomputed, which steps past the new dates, and saved. A next
            // date earlier in the span than SelectDate is left as it is.
            if (row.cNextDate >= SelectDate.Date && row.cNextDate < End)
            {
                SetNextDate(row);
                frmMain.EventAdapter.Update(row);
            }
        }

        /// <summary>
        /// Decides whether an event row stays in a filtered list for [Start, End);
        /// GetEventsByFilter keeps a row only when this returns true. Rows with no exceptions
        /// always stay. A daily event with exceptions is dropped for spans under six days, so a
        /// one-day view hides it. It is kept when it has fewer exceptions than cCountDays, or when
        /// the span has more days than exceptions. A monthly event is dropped for spans up to 32
        /// days and kept on a year view while it has under 12 exceptions.
        /// </summary>
        public static bool IsBaneEvent(tEventsRow row, DateTime Start, DateTime End)
        {
            if (row.cCountBannes < 1) return true;
            // TotalDays truncates to whole days; the spans built in GetEventsByFilter give 7 for a
            // week, 28 to 31 for a month and 365 or 366 for a year.
            int TotalDays = (int)(End - Start).TotalDays;

            switch ((EventType)row.cType)
            {
                case EventType.ToDay:
                    if (TotalDays < 6) return false;
                    if (row.cCountBannes < row.cCountDays) return true;
                    return TotalDays > row.cCountBannes;
                case EventType.ToMonth:
                    if (TotalDays <= 32) return false;
                    return (row.cCountBannes < 12);
                default:
                    return false;
            }
        }

        /// <summary>
        /// For daily events, returns the first flagged weekday after start that is not before now,
        /// keeping start's time of day. A one-off type returns start unchanged. For daily events,
        /// weeks must have at least one of the seven day flags set, or the inner search finds no
        /// day. Example: start Friday 10:00 with Monday and Friday flagged, and now Friday noon,
        /// steps through Saturday and Sunday to Monday 10:00, which is past now and is returned.
        /// </summary>
        public static DateTime SetNextDate(DateTime start, EventType t, int weeks)
        {
            DateTime CurDate = start;

            if (t == EventType.ToDay)
                do
                {
                    CurDate = CurDate.AddDays(1);

                    while (!((CurDate.DayOfWeek == DayOfWeek.Monday && (weeks & (int)Weeks.Mn) != 0) ||
                        (CurDate.DayOfWeek == DayOfWeek.Tuesday && (weeks & (int)Weeks.Tu) != 0) ||
                        (CurDate.DayOfWeek == DayOfWeek.Friday && (weeks & (int)Weeks.Fr) != 0) ||
                        (CurDate.DayOfWeek == DayOfWeek.Saturday && (weeks & (int)Weeks.St) != 0) ||
                        (CurDate.DayOfWeek == DayOfWeek.Sunday && (weeks & (int)Weeks.Sn) != 0) ||
                        (CurDate.DayOfWeek == DayOfWeek.Thursday && (weeks & (int)Weeks.Th) != 0) ||
                        (CurDate.DayOfWeek == DayOfWeek.Wednesday && (weeks & (int)Weeks.Wd) != 0)))
                        CurDate = CurDate.AddDays(1);
                }
                while (CurDate < DateTime.Now);

            // Monthly and yearly dates are returned unchanged when they are already in the future.
            // Whole periods are counted from start, so a day cut short on the way is not kept.
            if (t == EventType.ToMonth)
                for (int i = 1; CurDate < DateTime.Now; i++)
                    CurDate = start.AddMonths(i);

            if (t == EventType.ToYear)
                for (int i = 1; CurDate < DateTime.Now; i++)
                    CurDate = start.AddYears(i);

            return CurDate;
        }

        /// <summary>
        /// Loads events matching strFilter within the span that filters picks around SelectDate.
        /// The week, month and year rules match SetException, but the span starts from SelectDate
        /// with its time of day. The weekday flag passed is Start's: Monday's for a week span and
        /// the 1st's for a month span. A null marker is sent as -1, and any other marker must be a
        /// boxed int. Rows pass through IsBaneEvent before they are yielded.
        /// </summary>
        public static IEnumerable<tEventsRow> GetEventsByFilter(DataModelTableAdapters.tEventsTableAdapter adapterEvents,
            string strFilter, EventFilters filters, DateTime SelectDate,
            object marker)
        {
            DateTime Start = SelectDate;
            DateTime End = SelectDate.AddDays(1);
            switch (filters)
            {
                case EventFilters.ToWeek:
                    while (Start.DayOfWeek != DayOfWeek.Monday)
                        Start = Start.AddDays(-1);
                    while (End.DayOfWeek != DayOfWeek.Monday)
                        End = End.AddDays(1);
                    break;
                case EventFilters.ToMonth:
                    Start = new DateTime(Start.Year, Start.Month, 1);
                    while (End.Month == Start.Month)
                        End = End.AddDays(1);
                    break;
                case EventFilters.ToYear:
                    Start = new DateTime(Start.Year, 1, 1);
                    End = new DateTime(Start.Year + 1, 1, 1);
                    break;
            }
            tEventsDataTable result = adapterEvents.GetAllEvents(strFilter, Start, End,
                (int)GetWeek(Start), marker == null ? -1 : (int)marker);

            foreach (tEventsRow item in result)
                if (IsBaneEvent(item, Start, End))
                    yield return item;
        }

        /// <summary>
        /// Basket version of GetEventsByFilter with the same span rules; no weekday flag is passed
        /// and every row is yielded without filtering.
        /// </summary>
        public static IEnumerable<tBasketEventsRow> GetBasketEventsByFilter(DataModelTableAdapters.tBasketEventsTableAdapter adapterEvents,
            string strFilter, EventFilters filters, DateTime SelectDate, object marker)
        {
            DateTime Start = SelectDate;
            DateTime End = SelectDate.AddDays(1);
            switch (filters)
            {
                case EventFilters.ToWeek:
                    while (Start.DayOfWeek != DayOfWeek.Monday)
                        Start = Start.AddDays(-1);
                    while (End.DayOfWeek != DayOfWeek.Monday)
                        End = End.AddDays(1);
                    break;
                case EventFilters.ToMonth:
                    Start = new DateTime(Start.Year, Start.Month, 1);
                    while (End.Month == Start.Month)
                        End = End.AddDays(1);
                    break;
                case EventFilters.ToYear:
                    Start = new DateTime(Start.Year, 1, 1);
                    End = new DateTime(Start.Year + 1, 1, 1);
                    break;
            }
            tBasketEventsDataTable result = adapterEvents.GetAllEvents(strFilter, Start, End, marker == null ? -1 : (int)marker);

            foreach (tBasketEventsRow item in result)
                yield return item;
        }

        /// <summary>
        /// Maps a date's weekday to its single Weeks flag, which callers test against a cWeeks mask
        /// or pass to queries as an int.
        /// </summary>
        private static Weeks GetWeek(DateTime dateTime)
        {
            if (dateTime.DayOfWeek == DayOfWeek.Monday) return Weeks.Mn;
            if (dateTime.DayOfWeek == DayOfWeek.Tuesday) return Weeks.Tu;
            if (dateTime.DayOfWeek == DayOfWeek.Friday) return Weeks.Fr;
            if (dateTime.DayOfWeek == DayOfWeek.Saturday) return Weeks.St;
            if (dateTime.DayOfWeek == DayOfWeek.Sunday) return Weeks.Sn;
            if (dateTime.DayOfWeek == DayOfWeek.Thursday) return Weeks.Th;
            if (dateTime.DayOfWeek == DayOfWeek.Wednesday) return Weeks.Wd;
            return Weeks.Mn;
        }
    }
}
