/*
 * Weekday flags, one bit each from Mn = 2 to Sn = 128, combinable with OR.
 */
using System;

namespace Note_Carrier.Classes
{
    [Flags]
    public enum Weeks
    {
        Mn = 2,
        Tu = 4,
        Wd = 8,
        Th = 16,
        Fr = 32,
        St = 64,
        Sn = 128
    }
}
