/*
 * Holds three hand-built typed tables and the adapters that read and write them in a SQLite file:
 * events, the skipped dates of each event, and the basket. Every adapter call goes through Query,
 * which opens a fresh connection, binds the arguments in order as @p0, @p1, ..., runs one
 * statement and closes the connection. Reads land in a new typed table through Fill, which matches
 * result columns to table columns by name. The event selects also compute cCountBannes from
 * tException, and no write touches that column.
 */
namespace Note_Carrier.Database
{
    using System;
    using System.Data;

    /// <summary>
    /// Typed tables and rows of the program's database; the table adapters fill them.
    /// </summary>
    public partial class DataModel : DataSet
    {
        /// <summary>
        /// Fill looks columns up by name, so their order here does not matter. Every column that
        /// "SELECT e.*" returns must still exist here.
        /// </summary>
        public class tEventsDataTable : TypedTableBase<tEventsRow>
        {
            public tEventsDataTable()
            {
                TableName = "tEvents";
                Columns.Add("cID", typeof(int));
                Columns.Add("cTime", typeof(DateTime));
                Columns.Add("cType", typeof(int));
                Columns.Add("cStatus", typeof(int));
                Columns.Add("cWeeks", typeof(int));
                Columns.Add("cMarker", typeof(int));
                Columns.Add("cSound", typeof(string));
                Columns.Add("cNextDate", typeof(DateTime));
                Columns.Add("cMessage", typeof(string));
                Columns.Add("cCountDays", typeof(int));
                // Not stored: the number of the event's skipped dates in tException.
                Columns.Add("cCountBannes", typeof(int));
            }

            /// <summary>
            /// Query.Fill calls NewRow, which goes through this override, so each filled row is a
            /// tEventsRow and its typed properties work on it.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new tEventsRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(tEventsRow);
            }
        }

        /// <summary>
        /// The value-type getters unbox directly, so reading one whose column holds DBNull throws;
        /// the string getters use "as" and give null instead.
        /// </summary>
        public class tEventsRow : DataRow
        {
            internal tEventsRow(DataRowBuilder builder) : base(builder) { }

            public int cID { get { return (int)this["cID"]; } set { this["cID"] = value; } }
            public DateTime cTime { get { return (DateTime)this["cTime"]; } set { this["cTime"] = value; } }
            public int cType { get { return (int)this["cType"]; } set { this["cType"] = value; } }
            public int cStatus { get { return (int)this["cStatus"]; } set { this["cStatus"] = value; } }
            public int cWeeks { get { return (int)this["cWeeks"]; } set { this["cWeeks"] = value; } }
            public int cMarker { get { return (int)this["cMarker"]; } set { this["cMarker"] = value; } }
            public string cSound { get { return this["cSound"] as string; } set { this["cSound"] = value; } }
            public DateTime cNextDate { get { return (DateTime)this["cNextDate"]; } set { this["cNextDate"] = value; } }
            public string cMessage { get { return this["cMessage"] as string; } set { this["cMessage"] = value; } }
            public int cCountDays { get { return (int)this["cCountDays"]; } set { this["cCountDays"] = value; } }
            public int cCountBannes { get { return (int)this["cCountBannes"]; } set { this["cCountBannes"] = value; } }
        }

        /// <summary>
        /// One row per skipped date of an event, tied to it through cEventID; the adapter compares
        /// cDate by day only.
        /// </summary>
        public class tExceptionDataTable : TypedTableBase<tExceptionRow>
        {
            public tExceptionDataTable()
            {
                TableName = "tException";
                Columns.Add("cID", typeof(int));
                Columns.Add("cEventID", typeof(int));
                Columns.Add("cDate", typeof(DateTime));
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new tExceptionRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(tExceptionRow);
            }
        }

        public class tExceptionRow : DataRow
        {
            internal tExceptionRow(DataRowBuilder builder) : base(builder) { }

            public int cID { get { return (int)this["cID"]; } set { this["cID"] = value; } }
            public int cEventID { get { return (int)this["cEventID"]; } set { this["cEventID"] = value; } }
            public DateTime cDate { get { return (DateTime)this["cDate"]; } set { this["cDate"] = value; } }
        }

        /// <summary>
        /// Unlike tEvents, this table has no status or next date; cDate is the day every basket
        /// query filters on.
        /// </summary>
        public class tBasketEventsDataTable : TypedTableBase<tBasketEventsRow>
        {
            public tBasketEventsDataTable()
            {
                TableName = "tBasketEvents";
                Columns.Add("cID", typeof(int));
                Columns.Add("cMessage", typeof(string));
                Columns.Add("cTime", typeof(DateTime));
                Columns.Add("cType", typeof(int));
                Columns.Add("cWeeks", typeof(int));
                Columns.Add("cMarker", typeof(int));
                Columns.Add("cSound", typeof(string));
                Columns.Add("cDate", typeof(DateTime));
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new tBasketEventsRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(tBasketEventsRow);
            }
        }

        public class tBasketEventsRow : DataRow
        {
            internal tBasketEventsRow(DataRowBuilder builder) : base(builder) { }

            public int cID { get { return (int)this["cID"]; } set { this["cID"] = value; } }
            public string cMessage { get { return this["cMessage"] as string; } set { this["cMessage"] = value; } }
            public DateTime cTime { get { return (DateTime)this["cTime"]; } set { this["cTime"] = value; } }
            public int cType { get { return (int)this["cType"]; } set { this["cType"] = value; } }
            public int cWeeks { get { return (int)this["cWeeks"]; } set { this["cWeeks"] = value; } }
            public int cMarker { get { return (int)this["cMarker"]; } set { this["cMarker"] = value; } }
            public string cSound { get { return this["cSound"] as string; } set { this["cSound"] = value; } }
            public DateTime cDate { get { return (DateTime)this["cDate"]; } set { this["cDate"] = value; } }
        }
    }
}

namespace Note_Carrier.Database.DataModelTableAdapters
{
    using System;
    using System.Data;
    using System.Globalization;
    using System.IO;
    using Microsoft.Data.Sqlite;
    using static Note_Carrier.Database.DataModel;

    public class tEventsTableAdapter
    {
        /// <summary>
        /// The trailing space lets callers append a WHERE clause. The correlated subquery counts
        /// each event's tException rows into cCountBannes.
        /// </summary>
        private const string Select = "SELECT e.*, (SELECT COUNT(*) FROM tException x WHERE x.cEventID = e.cID) AS cCountBannes FROM tEvents e ";

        /// <summary>
        /// Returns the affected-row count from ExecuteNonQuery, 1 on success, not the new event's
        /// cID.
        /// </summary>
        public int Insert(DateTime cTime, int cType, int cStatus, int cWeeks, int cMarker, string cSound, DateTime cNextDate, string cMessage, int cCountDays)
        {
            return Query.Execute("INSERT INTO tEvents (cTime, cType, cStatus, cWeeks, cMarker, cSound, cNextDate, cMessage, cCountDays) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)",
                cTime, cType, cStatus, cWeeks, cMarker, cSound, cNextDate, cMessage, cCountDays);
        }

        public tEventsDataTable GetData(string filter)
        {
            // A case-insensitive substring match on the message, though SQLite's built-in lower
            // folds only ASCII letters. A null filter is bound as NULL, which makes instr NULL and
            // returns no rows; rows with a NULL cMessage never match either.
            return Query.Fill(new tEventsDataTable(), Select + "WHERE instr(lower(e.cMessage), lower(@p0)) > 0", filter);
        }

        /// <summary>
        /// The active events that are due now.
        /// </summary>
        public tEventsDataTable GetActiveEvents()
        {
            // Compares the full timestamp, not just the day, so an event due later today is
            // returned only once DateTime.Now reaches its cNextDate.
            return Query.Fill(new tEventsDataTable(), Select + "WHERE e.cStatus = 1 AND e.cNextDate <= @p0", DateTime.Now);
        }

        public int Update(tEventsRow row)
        {
            // cID is passed first so that it binds @p0 for the WHERE clause; the rest follow in
            // SET order as @p1 to @p9, and cCountBannes is not written.
            return Query.Execute("UPDATE tEvents SET cTime = @p1, cType = @p2, cStatus = @p3, cWeeks = @p4, cMarker = @p5, " +
                "cSound = @p6, cNextDate = @p7, cMessage = @p8, cCountDays = @p9 WHERE cID = @p0",
                row.cID, row.cTime, row.cType, row.cStatus, row.cWeeks, row.cMarker, row.cSound, row.cNextDate, row.cMessage, row.cCountDays);
        }

        /// <summary>
        /// Removes the event together with its skipped dates.
        /// </summary>
        public int Delete(int cID)
        {
            // The skipped dates go first. The result counts only the removed tEvents rows, so 0
            // means no event had that cID.
            Query.Execute("DELETE FROM tException WHERE cEventID = @p0", cID);
            return Query.Execute("DELETE FROM tEvents WHERE cID = @p0", cID);
        }

        /// <summary>
        /// Active events due on the day, or repeating on weekdays with the day's Weeks flag.
        /// </summary>
        public int GetCountByDay(DateTime date, int week)
        {
            // week is matched as a bit flag. With cWeeks 5 and week 4, 5 & 4 = 4, so the event
            // counts; with week 2, 5 & 2 = 0, and it counts only if it is due that day.
            return Query.Count("SELECT COUNT(*) FROM tEvents WHERE cStatus = 1 AND " +
                "(date(cNextDate) = date(@p0) OR (cType = 1 AND (cWeeks & @p1) <> 0))", date, week);
        }

        /// <summary>
        /// The events that can fall in [start, end) for the calendar: due in the range, or repeating,
        /// yearly ones only in their own month. DayHaveEvent picks the days.
        /// </summary>
        public tEventsDataTable GetByMonth(DateTime start, DateTime end)
        {
            // The yearly test compares with the month of start only, while types 1 and 2 are
            // returned whatever the range.
            return Query.Fill(new tEventsDataTable(), Select + "WHERE (date(e.cNextDate) >= date(@p0) AND date(e.cNextDate) < date(@p1)) " +
                "OR e.cType IN (1, 2) OR (e.cType = 3 AND strftime('%m', e.cTime) = strftime('%m', @p0))", start, end);
        }

        /// <summary>
        /// The events with an occurrence in [start, end): by the next date, weekday repeats by the
        /// start's Weeks flag for one day and always for longer ranges, monthly by day of month,
        /// yearly by month and day. A marker of -1 takes any marker.
        /// </summary>
        public tEventsDataTable GetAllEvents(string filter, DateTime start, DateTime end, int week, int marker)
        {
            // Binds @p0 filter, @p1 start, @p2 end, @p3 week flag and @p4 marker. The recursive
            // days list holds each day from start up to the day before end, so a three-day range
            // gives three rows; its first row is always start, even when end is not after it.
            // Repeating events count only if cTime is before end, and monthly and yearly ones only
            // on a listed day not before cTime. For weekday repeats, a seven-day range has a
            // julianday difference of 7 > 1, so every one is included.
            return Query.Fill(new tEventsDataTable(),
                "WITH RECURSIVE days(d) AS (SELECT date(@p1) UNION ALL SELECT date(d, '+1 day') FROM days WHERE date(d, '+1 day') < date(@p2)) " +
                Select + "WHERE instr(lower(e.cMessage), lower(@p0)) > 0 AND (@p4 = -1 OR e.cMarker = @p4) AND (" +
                "(date(e.cNextDate) >= date(@p1) AND date(e.cNextDate) < date(@p2)) OR (date(e.cTime) < date(@p2) AND (" +
                "(e.cType = 1 AND ((e.cWeeks & @p3) <> 0 OR julianday(@p2) - julianday(@p1) > 1)) OR " +
                "(e.cType = 2 AND EXISTS (SELECT 1 FROM days WHERE d >= date(e.cTime) AND strftime('%d', d) = strftime('%d', e.cTime))) OR " +
                "(e.cType = 3 AND EXISTS (SELECT 1 FROM days WHERE d >= date(e.cTime) AND strftime('%m-%d', d) = strftime('%m-%d', e.cTime))))))",
                filter, start, end, week, marker);
        }
    }

    public class tExceptionTableAdapter
    {
        public tExceptionDataTable GetExceptionByMonth(int eventId, DateTime start, DateTime end)
        {
            return Query.Fill(new tExceptionDataTable(), "SELECT * FROM tException WHERE cEventID = @p0 AND " +
                "date(cDate) >= date(@p1) AND date(cDate) < date(@p2)", eventId, start, end);
        }

        public int IsExceptionDate(DateTime date, int eventId)
        {
            // @p1 is the event and @p0 the date, matching the argument order. The result is a
            // count, so any value above 0 means the date is skipped for that event.
            return Query.Count("SELECT COUNT(*) FROM tException WHERE cEventID = @p1 AND date(cDate) = date(@p0)", date, eventId);
        }

        public int Insert(int eventId, DateTime date)
        {
            // Does not check for an existing row, so the same date can be stored twice, and
            // IsExceptionDate then returns 2.
            return Query.Execute("INSERT INTO tException (cEventID, cDate) VALUES (@p0, @p1)", eventId, date);
        }
    }

    public class tBasketEventsTableAdapter
    {
        public int Insert(string message, DateTime time, int type, int weeks, int marker, string sound, DateTime date)
        {
            return Query.Execute("INSERT INTO tBasketEvents (cMessage, cTime, cType, cWeeks, cMarker, cSound, cDate) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)", message, time, type, weeks, marker, sound, date);
        }

        public tBasketEventsDataTable GetByMonth(DateTime start, DateTime end)
        {
            return Query.Fill(new tBasketEventsDataTable(), "SELECT * FROM tBasketEvents WHERE date(cDate) >= date(@p0) AND date(cDate) < date(@p1)", start, end);
        }

        public int? GetCountByDay(DateTime date)
        {
            // Query.Count always returns an int, so the nullable result is never null here.
            return Query.Count("SELECT COUNT(*) FROM tBasketEvents WHERE date(cDate) = date(@p0)", date);
        }

        /// <summary>
        /// A marker of -1 takes any marker.
        /// </summary>
        public tBasketEventsDataTable GetAllEvents(string filter, DateTime start, DateTime end, int marker)
        {
            // Matches like the events search: case-insensitive on ASCII only, with NULL messages
            // or a null filter matching nothing. The range is by day, start inclusive and end
            // exclusive.
            return Query.Fill(new tBasketEventsDataTable(), "SELECT * FROM tBasketEvents WHERE instr(lower(cMessage), lower(@p0)) > 0 AND " +
                "date(cDate) >= date(@p1) AND date(cDate) < date(@p2) AND (@p3 = -1 OR cMarker = @p3)", filter, start, end, marker);
        }
    }

    /// <summary>
    /// Runs SQL on the SQLite file database\database.sdf under the DataDirectory folder; the
    /// values are bound as @p0, @p1, ... in order.
    /// </summary>
    internal static class Query
    {
        private static SqliteCommand Command(SqliteConnection connection, string sql, object[] args)
        {
            var command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < args.Length; i++)
                command.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
            return command;
        }

        /// <summary>
        /// Each call rebuilds the path from DataDirectory and opens a new connection that the
        /// caller must dispose; Execute, Count and Fill do so with using.
        /// </summary>
        private static SqliteConnection Open()
        {
            var file = Path.Combine((string)AppDomain.CurrentDomain.GetData("DataDirectory"), "database", "database.sdf");
            var connection = new SqliteConnection("Data Source=" + file);
            connection.Open();
            return connection;
        }

        public static int Execute(string sql, params object[] args)
        {
            using (var connection = Open())
                return Command(connection, sql, args).ExecuteNonQuery();
        }

        public static int Count(string sql, params object[] args)
        {
            // SQLite returns COUNT(*) as a 64-bit integer, so Convert.ToInt32 is used rather than
            // a cast.
            using (var connection = Open())
                return Convert.ToInt32(Command(connection, sql, args).ExecuteScalar());
        }

        public static T Fill<T>(T table, string sql, params object[] args) where T : DataTable
        {
            using (var connection = Open())
            using (var reader = Command(connection, sql, args).ExecuteReader())
            {
                while (reader.Read())
                {
                    var row = table.NewRow();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // A result column with no same-named table column gives null here, and the
                        // assignment below then throws, so a query may select only columns the
                        // table defines.
                        var column = table.Columns[reader.GetName(i)];
                        // SQLite returns integers as Int64, so ChangeType turns, for example, 5L
                        // into the Int32 5 that the rows' (int) casts need. DateTime columns are
                        // read through GetDateTime instead.
                        row[column] = reader.IsDBNull(i) ? DBNull.Value
                            : column.DataType == typeof(DateTime) ? reader.GetDateTime(i)
                            : Convert.ChangeType(reader.GetValue(i), column.DataType, CultureInfo.InvariantCulture);
                    }
                    table.Rows.Add(row);
                }
            }
            // Marks the filled rows Unchanged, so they do not show as Added rows.
            table.AcceptChanges();
            return table;
        }
    }
}
