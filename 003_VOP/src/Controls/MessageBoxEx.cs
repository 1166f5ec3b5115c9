using System.Windows;

namespace VOP.Controls
{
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
