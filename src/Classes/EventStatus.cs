/*
 * Whether an event is active or deactivated.
 */
namespace Note_Carrier.Classes
{
    public enum EventStatus
    {
        DeActive,
        Active
    }
}
