/*
 * Turns DateTime values into display text for WPF bindings, following the date and time format
 * settings that are read from Options on every call. As a single-value converter it gives either a
 * date or a time string, depending on IsTimeConverter. It also parses strings back to DateTime. As
 * a multi-value converter it takes a date, an event type and a weekday mask, and builds a schedule
 * description: a full date, a list of days with ranges, or a date pattern with dashes in the parts
 * that repeat. The static time helpers can also be called directly, with or without seconds, in
 * 12-hour or 24-hour form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Note_Carrier.Classes
{
    [ValueConversion(typeof(DateTime), typeof(String))]
    public class DateConverter : IValueConverter, IMultiValueConverter
    {
        /// <summary>
        /// Chooses what the single-value Convert returns: false gives a date through ConvertDate,
        /// and true gives hours and minutes through ToTimeFormatString.
        /// </summary>
        public bool IsTimeConverter { get; set; }
        public DateConverter()
        {
            IsTimeConverter = false;
        }

        #region IValueConverter members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast needs a boxed DateTime, so null or any other type throws instead of falling
            // back.
            DateTime date = (DateTime)value;
            if (!IsTimeConverter)
            {
                return ConvertDate(date);
            }
            else
            {
                return ToTimeFormatString(date);
            }
        }

        public String ConvertDate(Object value)
        {
            DateTime date = (DateTime)value;
            // Each case prints the year as an unpadded integer and the month and day as two
            // digits. For example, the 5th of March under DDMMYY gives 05.03. followed by the
            // year. A FormatDate value outside the three cases falls back to the current culture's
            // short date.
            switch (Options.FormatDate)
            {
                    // YYMMDD
                case DateFormat.YYMMDD:
                    return date.Year + "/" + date.ToString("MM") + "/" + date.ToString("dd");
                    // ДДММГГ 
                case DateFormat.DDMMYY:
                    return date.ToString("dd") + "." + date.ToString("MM") + "." + date.Year;
                    // ММДДГГ
                case DateFormat.MMDDYY:
                    return date.ToString("MM") + "/" + date.ToString("dd") + "/" + date.Year;
                default:
                    return date.ToShortDateString();
            }
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            DateTime outDateTime;
            // TryParse uses the current culture and returns false for null. A non-string or
            // unparsable value therefore yields UnsetValue, which tells the binding that no value
            // was produced.
            if (DateTime.TryParse(value as string, out outDateTime)) return outDateTime;
            else return DependencyProperty.UnsetValue;

        }

        public static string ToTimeFormatString(DateTime time)
        {
            string TimeDate = "";
            // A TimeDate value other than the two handled cases leaves the result empty.
            switch (Options.TimeDate)
            {
                    // Формат USA - 09 : 11 am, 10 : 11 pm
                case TimeFormat.American:
                    // Maps the 0-23 hour onto 1-12: hour 0 gives (0+11)%12+1 = 12 with am, hour 12
                    // gives 12 with pm, and hour 13 gives 1 with pm.
                    int Hour = (time.Hour + 11) % 12 + 1;
                    TimeDate = String.Format("{0}:{1} {2}", Hour.ToString("00"), time.Minute.ToString("00"),
                        time.Hour >= 12 ? "pm" : "am");
                    break;
                    // Формат Европы 13:00
                case TimeFormat.Evrope:
                    TimeDate = time.Hour.ToString("00") + ":" + time.Minute.ToString("00");
                    break;
            }

            return TimeDate;
        }
        public static string ToTimeSecondFormatString(DateTime time)
        {
            string TimeDate = "";
            switch (Options.TimeDate)
            {
                    // Формат USA - 09 : 11 am, 10 : 11 pm
                case TimeFormat.American:
                    // Uses the same hour mapping as ToTimeFormatString, with seconds added before
                    // the suffix, so 13:05:09 gives 01:05:09 pm.
                    TimeDate = ((time.Hour + 11) % 12 + 1).ToString("00") +
                        ":" + time.Minute.ToString("00") +
                            ":" + time.Second.ToString("00") + (time.Hour >= 12 ? " pm" : " am");
                    break;
                    // Формат Европы 13:00
                case TimeFormat.Evrope:
                    TimeDate = time.Hour.ToString("00") + ":" + time.Minute.ToString("00") +
                        ":" + time.Second.ToString("00");
                    break;
            }

            return TimeDate;
        }

        public static string ToTimeFormatStringLong(DateTime time)
        {
            string TimeDate = "";
            switch (Options.TimeDate)
            {
                    // Формат USA - 09 : 11 am, 10 : 11 pm
                case TimeFormat.American:
                    int Hour = (time.Hour + 11) % 12 + 1;
                    // Placeholder {3} holds the seconds and {2} the suffix, so the text reads
                    // hours:minutes:seconds am/pm.
                    TimeDate = String.Format("{0}:{1}:{3} {2}", Hour.ToString("00"), time.Minute.ToString("00"),
                        time.Hour >= 12 ? "pm" : "am", time.Second.ToString("00"));
                    break;
                    // Формат Европы 13:00
                case TimeFormat.Evrope:
                    TimeDate = time.Hour.ToString("00") + ":" + time.Minute.ToString("00") + ":" + time.Second.ToString("00");
                    break;
            }

            return TimeDate;
        }
        #endregion
        #region SQL converter
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding must supply at least three values in this order: a DateTime, an
            // EventType and a Weeks value. A missing or mistyped entry throws.
            DateTime time = (DateTime)values[0];
            EventType typeEvent =(EventType)values[1];
            Weeks week = (Weeks)values[2];
            string queryString=string.Empty;
            // An EventType outside the four cases, or a FormatDate outside the three listed
            // formats, returns an empty string.
            switch (typeEvent)
            {
                   // Однократное событие
                case EventType.ToOnce:
                    switch (Options.FormatDate)
                    {
                            // YYMMDD
                        case DateFormat.YYMMDD:
                            queryString += time.Year + "/" + time.ToString("MM") + "/" + time.ToString("dd");
                            break;
                            // ДДММГГ 
                        case DateFormat.DDMMYY:
                            queryString += time.ToString("dd") + "." + time.ToString("MM") + "." + time.Year;
                            break;
                            // ММДДГГ
                        case DateFormat.MMDDYY:
                            queryString += time.ToString("MM") + "/" + time.ToString("dd") + "/" + time.Year;
                            break;
                    }

                    break;
                 // Каждый день
                case EventType.ToDay:
                    // When week equals Weeks.Sn, only the last item's Name is shown. Otherwise
                    // each item's Value is tested as a bit mask against week, and the items are
                    // walked in list order.
                    List<lbItem> itemsList = typeof(Weeks).GetEnumsToComboBox();
                    // Если каждый день
                    if (week == Weeks.Sn)
                        queryString = itemsList.Last().Name;
                    else
                    {
                        // runLength counts consecutive selected items. The first item of a run
                        // writes its Name, with a comma after earlier runs. When a run of two or
                        // more ends, the previous item's Name is appended after a dash. For
                        // example, with items A to G and A, B, C and E selected: D closes the run
                        // as A-C, E starts a run of one, and F ends that run without a dash,
                        // giving A-C,E.
                        int runLength = 0;
                        for (int i = 0; i < itemsList.Count; i++)
                        {
                            if (((int)week & itemsList[i].Value) != 0)
                            {
                                if(runLength==0)
                                {
                                    if (queryString == string.Empty) queryString += itemsList[i].Name;
                                    else queryString = queryString + "," + itemsList[i].Name;
                                }
                                runLength++;
                                // A run that is still open at the last item is closed here,
                                // because no unselected item follows to close it.
                                if (itemsList.Count - 1 == i)
                                    queryString = queryString + "-" + itemsList[i].Name;
                            }
                            else
                            {
                                if(runLength>1)
                                {
                                    queryString = queryString + "-" + itemsList[i-1].Name;
                                }
                                runLength = 0;
                            }

                        }
                    }
                    break;
                    // Каждый месяц
                case EventType.ToMonth:
                    switch (Options.FormatDate)
                    {
                            // YYMMDD
                        case DateFormat.YYMMDD:
                            // Monthly events show only the day, with dashes for the month and
                            // year; day 5 in YYMMDD gives ----/--/05.
                            queryString = queryString + "----/--/" + time.ToString("dd");
                            break;
                            // ДДММГГ 
                        case DateFormat.DDMMYY:
                            queryString = queryString + time.ToString("dd") + ".--.----";
                            break;
                            // ММДДГГ
                        case DateFormat.MMDDYY:
                            queryString = queryString + "--/" + time.ToString("dd") + "/----";
                            break;
                    }
                    break;
                    // Каждый год
                case EventType.ToYear:
                    switch (Options.FormatDate)
                    {
                            // YYMMDD
                        case DateFormat.YYMMDD:
                            // Yearly events show the month and day with dashes for the year; the
                            // 5th of March in DDMMYY gives 05.03.----.
                            queryString = queryString + "----/" + time.ToString("MM") + "/" + time.ToString("dd");
                            break;
                            // ДДММГГ 
                        case DateFormat.DDMMYY:
                            queryString = queryString + time.ToString("dd") + "." + time.ToString("MM") + ".----";
                            break;
                            // ММДДГГ
                        case DateFormat.MMDDYY:
                            queryString = queryString + time.ToString("MM") + "/" + time.ToString("dd") + "/----";
                            break;
                    }
                    break;
            }

            return queryString;
        }
        #endregion
        #region IMultiValueConverter Members

       
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
