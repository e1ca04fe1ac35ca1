/*
 * Calendar display modes: default, event or basket.
 */
namespace Note_Carrier.Classes
{
    public enum CalendarMode
    {
        Default,          
        Event,
        Basket
    }
}
