using System.Windows;
using System.Windows.Controls;

namespace Installer.Controls
{
    /// <summary>
    /// Kept apart from MessageBoxEx.cs, whose enums the panel (003_VOP) links in.
    /// </summary>
    public static class MessageBoxEx
    {
        /// <summary>
        /// The box's accepting button (Yes or OK) returns Yes; closing it any other way returns
        /// None. The fifth argument is always passed as null and is not used.
        /// </summary>
        public static MessageBoxExResult Show(MessageBoxExStyle style, Window owner, string text, string caption, object unused = null)
        {
            MessageBoxExResult result = MessageBoxExResult.None;
            switch (style)
            {
                case MessageBoxExStyle.YesNo:
                case MessageBoxExStyle.YesNo_NoIcon:
                case MessageBoxExStyle.OKCancel:
                    MessageBoxEx_OKCancel okCancel = new MessageBoxEx_OKCancel(text, caption) { Owner = owner };
                    if (style != MessageBoxExStyle.OKCancel)
                    {
                        okCancel.btn_Yes.SetResourceReference(ContentControl.ContentProperty, "ResStr_Yes");
                        okCancel.btn_No.SetResourceReference(ContentControl.ContentProperty, "ResStr_No");
                    }
                    okCancel.ShowDialog();
                    result = okCancel.messageBoxExResult;
                    break;
                default:
                    // Simple and the other one-button styles.
                    MessageBoxEx_Yes yes = new MessageBoxEx_Yes(text, caption) { Owner = owner };
                    yes.ShowDialog();
                    result = yes.messageBoxExResult;
                    break;
            }
            return result;
        }
    }
}
