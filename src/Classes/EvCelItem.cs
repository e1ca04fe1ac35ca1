namespace Note_Carrier.Classes
{
    using System;

    /// <summary>
    /// An event as the calendar needs it: its repeat rule and its skipped dates in the shown month.
    /// </summary>
    public class EvCelItem
    {
        public int cID { get; set; }
        public DateTime cNextDate { get; set; }
        public DateTime cTime { get; set; }
        public EventType cType { get; set; }
        public Weeks cWeeks { get; set; }
        public int CountBannes { get; set; }
        public DateTime[] Bannes { get; set; }
    }
}
