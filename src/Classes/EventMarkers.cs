/*
 * Categories used to mark an event, from alarm clock through shopping, plus Other.
 */
namespace Note_Carrier.Classes
{
    public enum EventMarkers
    {
        AlarmClock,
        Party,
        Meeting,
        Birthday,
        Jobs,
        Plane,
        TV,
        PhoneCall,
        Business,
        Private,
        Project,
        Education,
        Shopping,
        Other        
    }
}
