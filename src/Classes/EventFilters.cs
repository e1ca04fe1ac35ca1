/*
 * Time ranges for filtering events: day, week, month or year.
 */
namespace Note_Carrier.Classes
{
    public enum EventFilters
    {
        ToDay,
        ToWeek,
        ToMonth,
        ToYear
    }
}
