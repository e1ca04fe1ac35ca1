/*
 * Choice between American and European time display formats.
 */
namespace Note_Carrier.Classes
{
    public enum TimeFormat
    {
        American,
        Evrope
    }
}
