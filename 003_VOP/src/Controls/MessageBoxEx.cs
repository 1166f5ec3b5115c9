using System.Windows;

namespace VOP.Controls
{
    /// <summary>
    /// The installer's styles (001_Installer/src/Controls/MessageBoxEx.cs) and the panel's RebootCancel.
    /// </summary>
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
        RebootCancel,
    }

    /// <summary>
    /// Yes = 6 and No = 7 match the Win32 IDYES and IDNO codes, and OK = 1 and Cancel = 2 match
    /// IDOK and IDCANCEL.
    /// </summary>
    public enum MessageBoxExResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7,
    }

    /// <summary>
    /// Shows the MessageBoxEx_* window for a style as a dialog and returns the button pressed.
    /// </summary>
    public static class MessageBoxEx
    {
        public static MessageBoxExResult Show(MessageBoxExStyle style, Window owner, string messageBoxText, string caption, object reserved = null)
        {
            switch (style)
            {
                case MessageBoxExStyle.RebootCancel:
                    {
                        MessageBoxEx_RebootCancel win = new MessageBoxEx_RebootCancel(messageBoxText, caption);
                        win.Owner = owner;
                        win.ShowDialog();
                        return win.messageBoxExResult;
                    }
                case MessageBoxExStyle.DeleteCancel:
                    {
                        MessageBoxEx_DeleteCancel win = new MessageBoxEx_DeleteCancel(messageBoxText, caption);
                        win.Owner = owner;
                        win.ShowDialog();
                        return win.messageBoxExResult;
                    }
                case MessageBoxExStyle.YesNo:
                case MessageBoxExStyle.YesNo_NoIcon:
                case MessageBoxExStyle.OKCancel:
                    {
                        MessageBoxEx_OKCancel win = new MessageBoxEx_OKCancel(messageBoxText, caption);
                        win.Owner = owner;
                        win.ShowDialog();
                        return win.messageBoxExResult;
                    }
                default:
                    {
                        MessageBoxEx_Yes win = new MessageBoxEx_Yes(messageBoxText, caption);
                        win.Owner = owner;
                        win.ShowDialog();
                        return win.messageBoxExResult;
                    }
            }
        }
    }
}
