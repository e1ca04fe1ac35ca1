/*
 * Order of the year, month and day parts in displayed dates.
 */
namespace Note_Carrier.Classes
{
    public enum DateFormat
    {
        YYMMDD,
        DDMMYY,
        MMDDYY
    }
}
