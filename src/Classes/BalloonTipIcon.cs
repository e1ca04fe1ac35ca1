/*
 * Icon choices for a balloon tip: none, info, warning or error.
 */
namespace Note_Carrier.Classes
{
    public enum BalloonTipIcon
    {
        None,
        Info,
        Warning,
        Error
    }
}
