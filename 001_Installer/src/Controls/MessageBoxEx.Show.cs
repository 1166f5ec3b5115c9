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
            MessageBoxEx_Yes box = new MessageBoxEx_Yes(text, caption) { Owner = owner };
            switch (style)
            {
                case MessageBoxExStyle.YesNo:
                case MessageBoxExStyle.YesNo_NoIcon:
                    box.btn_Yes.SetResourceReference(ContentControl.ContentProperty, "ResStr_Yes");
                    box.btn_No.SetResourceReference(ContentControl.ContentProperty, "ResStr_No");
                    box.btn_No.Visibility = Visibility.Visible;
                    break;
                case MessageBoxExStyle.OKCancel:
                    box.btn_No.Visibility = Visibility.Visible;
                    break;
            }
            // Simple and the other one-button styles keep the one OK button.
            box.ShowDialog();
            return box.messageBoxExResult;
        }
    }
}
