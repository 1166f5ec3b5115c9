/*
 * Places and shows a ToastWindow. When a root window (RootWindow, or else the main window) is
 * visible, the toast is owned by it and placed over it; otherwise ToastWindow keeps its own
 * placement.
 */
using System.Windows;

namespace VOP
{
    /// <summary>
    /// Shows a ToastWindow centred over RootWindow, a little below its middle.
    /// </summary>
    public class ToastHelper
    {
        private Window m_rootWindow = null;

        public Window RootWindow
        {
            set { m_rootWindow = value; }
        }

        public void ShowToast(string text, int seconds = 3)
        {
            ToastWindow toast = new ToastWindow(text, seconds);
            Window root = m_rootWindow ?? Application.Current.MainWindow;
            if (root != null && root.IsVisible)
            {
                toast.Owner = root;
                toast.WindowStartupLocation = WindowStartupLocation.Manual;
                // Example: with a root 800 wide and a toast 300 wide, Left is root.Left + 250, and
                // Top sits at 60% of the root's height.
                toast.Left = root.Left + (root.ActualWidth - toast.Width) / 2.0;
                toast.Top = root.Top + root.ActualHeight * 0.6;
            }
            toast.Show();
        }
    }
}
