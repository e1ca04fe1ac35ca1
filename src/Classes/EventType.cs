/*
 * How an event repeats: once, daily, monthly or yearly.
 */
namespace Note_Carrier.Classes
{
    public enum EventType
    {
        ToOnce,       
        ToDay,
        ToMonth,
        ToYear
    }
}
