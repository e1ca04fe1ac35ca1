/*
 * Turns single key presses into hotkey actions. KeyDown collects Ctrl, Shift and Alt as flag bits
 * in CurrentKeys until a non-modifier key arrives. That key adds its own bit, and the first
 * registered item whose flags equal the combined value runs. The state then resets. Escape is
 * dispatched even with no modifier held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Note_Carrier.Classes
{
    /// <summary>
    /// Each value is a distinct power of two, so a combination is one value: Ctrl|S is 2|16 = 18.
    /// </summary>
    [Flags]
    public enum HotKeys
    {      
        Ctrl =      2,
        Alt   =     4,
        Shift =     8,
        S         = 16,
        N         = 32,
        W         = 64,
        D         = 128,
        M         = 256,
        Y         = 512,
        T         = 1024,
        Escape    = 2048
    }

    public class HotKeyCtrl
    {
        /// <summary>
        /// Kept in registration order; duplicates are allowed, and only the first match for a
        /// combination runs.
        /// </summary>
        List<HotKeyItem> items = new List<HotKeyItem>();

        private class HotKeyItem
        {
            public HotKeys Keys { get; set; }

            public Action HotAction { get; set; }

            /// <summary>
            /// Needs exact equality, so an item registered as Ctrl|S does not fire for
            /// Ctrl|Shift|S.
            /// </summary>
            public static bool operator ==(HotKeyItem item, HotKeys key)
            {
                return item.Keys == key;                
            }   

            public static bool operator !=(HotKeyItem item, HotKeys key)
            {
                return item.Keys != key;
            }

            /// <summary>
            /// An item with no action does nothing when matched.
            /// </summary>
            public void Run()
            {
                if (HotAction != null)
                    HotAction();
            }
        }

        /// <summary>
        /// Flags gathered since the last dispatch or reset; starts at 0.
        /// </summary>
        HotKeys CurrentKeys;

        public void Add(HotKeys key, Action act)
        {
            HotKeyItem item = new HotKeyItem { Keys = key, HotAction = act };
            items.Add(item);
        }

        public void KeyDown(Key k)
        {
            if (k == Key.RightCtrl || k == Key.LeftCtrl)
            {
                CurrentKeys |= HotKeys.Ctrl;
                return;
            }
            if (k == Key.RightShift || k == Key.LeftShift)
            {
                CurrentKeys |= HotKeys.Shift;
                return;
            }
            if (k == Key.RightAlt || k == Key.LeftAlt)
            {
                CurrentKeys |= HotKeys.Alt;
                return;
            }

            // Letter keys pressed with no modifier pending are ignored.
            if (CurrentKeys != 0 || k == Key.Escape)
            {          
                // Each letter also accepts a second numeric Key value. Any other key clears the
                // pending modifiers.
                if (k == Key.Escape)
                    CurrentKeys |= HotKeys.Escape;
                else if (k == Key.D || k == (Key)1040)
                    CurrentKeys |= HotKeys.D;
                else if (k == Key.M || k == (Key)1068)
                    CurrentKeys |= HotKeys.M;
                else if (k == Key.Y || k == (Key)1053)
                    CurrentKeys |= HotKeys.Y;
                else if (k == Key.W || k == (Key)1062)
                    CurrentKeys |= HotKeys.W;
                else if (k == Key.N || k == (Key)1058)
                    CurrentKeys |= HotKeys.N;
                else if (k == Key.S || k == (Key)1067)
                    CurrentKeys |= HotKeys.S;
                else if (k == Key.T || k == (Key)1045)
                    CurrentKeys |= HotKeys.T;
                else
                    CurrentKeys = 0;

                // Example: Ctrl then S gives 18, and the first item with Keys 18 runs. The state
                // is cleared whether or not anything matched.
                if (CurrentKeys != 0)
                {                    
                    var act = items.Where(i => (i == CurrentKeys)).FirstOrDefault();
                    if (act != null)
                        act.Run();
                    CurrentKeys = 0;
                }
            }                    
        }
    }
}
