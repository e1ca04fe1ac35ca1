/*
 * Contract for an event tab: switch to today's view or apply a filter.
 */
namespace Note_Carrier.Classes
{
    public interface IEventTab
    {
        void SetToDayMode();
        void SetTabState(EventFilters fltr);
    }
}
