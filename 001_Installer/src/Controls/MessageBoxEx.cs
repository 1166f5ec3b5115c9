/*
 * Message box layouts and the button results they return.
 */
namespace Installer.Controls
{
    public enum MessageBoxExStyle
    {
        Simple = 0,
        Simple_NoIcon,
        Simple_Busy,
        Yes,
        YesNo,
        YesNo_NoIcon,
        OKCancel,
        DeleteCancel,
    }

    public enum MessageBoxExResult
    {
        None = 0,
        /// <summary>
        /// These numbers equal the Win32 MessageBox IDOK, IDCANCEL, IDYES and IDNO codes.
        /// </summary>
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7,
    }
}
