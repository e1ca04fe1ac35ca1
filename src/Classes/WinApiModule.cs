/*
 * Declares native entry points: icon position lookup by window title and hook start and stop from
 * WinApiModule.dll, plus kernel32 calls that open a named event and wait on it.
 */
using System;
using System.Runtime.InteropServices;


namespace Note_Carrier.Classes
{
    public class WinApiModule
    {
        [DllImport("WinApiModule.dll", CharSet = CharSet.Unicode)]
        public static extern RECT GetIconPositionByTitle(String title);

        [DllImport("WinApiModule.dll")]
        public static extern void StartHook();
        [DllImport("WinApiModule.dll")]
        public static extern void EndHook();

        [DllImport("kernel32.dll")]
        public static extern IntPtr OpenEvent(int lpEventAttributes, Int32 bManualReset, String lpName);

        [DllImport("kernel32.dll")]
        public static extern int WaitForSingleObject(IntPtr hEvent, int time);
    }
}
