/*
 * Message box button flags; combine with OR, e.g. Yes|No gives 0x0C.
 */
using System;

namespace Note_Carrier.Classes
{
    [Flags]
    public enum MessageBoxBtns
    {
        OK = 0x02, 
        Yes = 0x04, 
        No = 0x08, 
        Exception = 0x10,
        Delete = 0x20,
        Cancel = 0x40,
        Buy = 0x80,
        OkLater = 0x100        
    }   
}
