/*
 * Wraps the frmMessageBox dialog in static Show overloads. Each one builds the form with a
 * message, a title and a button set, and shows it modally. The overloads that take buttons then
 * return the pressed button from btnResult. When no title is passed, it comes from the localized
 * key MsgBoxTitleDefault.
 */
using Note_Carrier.Localization;
using Note_Carrier.Windows;

namespace Note_Carrier.Classes
{
    public class MsgBox
    {
        public static void Show(string Message)
        {
            frmMessageBox msgBox = new frmMessageBox(Message, Localize.GetData("MsgBoxTitleDefault"), MessageBoxBtns.OK);
            msgBox.ShowDialog();
        }

        public static void Show(string Message, string Title)
        {
            frmMessageBox msgBox = new frmMessageBox(Message, Title, MessageBoxBtns.OK);
            msgBox.ShowDialog();
        }

        public static MessageBoxBtns Show(string Message, MessageBoxBtns btns)
        {
            frmMessageBox msgBox = new frmMessageBox(Message, Localization.Localize.GetData("MsgBoxTitleDefault"), btns);
            msgBox.ShowDialog();
            return msgBox.btnResult;
        }

        /// <summary>
        /// Works like the untitled Show with buttons, but sets the dialog to 450 by 220 before
        /// showing it, leaving room for longer messages.
        /// </summary>
        public static MessageBoxBtns ShowBig(string Message, MessageBoxBtns btns)
        {
            frmMessageBox msgBox = new frmMessageBox(Message, Localization.Localize.GetData("MsgBoxTitleDefault"), btns);
            msgBox.Width = 450;
            msgBox.Height = 220;
            msgBox.ShowDialog();
            return msgBox.btnResult;
        }

        public static MessageBoxBtns Show(string Message, string Title, MessageBoxBtns btns)
        {
            frmMessageBox msgBox = new frmMessageBox(Message, Title, btns);
            msgBox.ShowDialog();
            return msgBox.btnResult;
        }
    }
}
