using System.Windows;
using System.Windows.Controls;

namespace VOP.Controls
{
    /// <summary>
    /// The close button of a dialog's title bar: a click closes the window that holds it.
    /// </summary>
    public class MinimizeCloseButton : Button
    {
        public MinimizeCloseButton()
        {
            Content = "\u2715";
            Width = 30;
            Height = 30;
            Background = null;
            BorderThickness = new Thickness(0);
        }

        protected override void OnClick()
        {
            base.OnClick();
            Window win = Window.GetWindow(this);
            if (win != null)
            {
                win.Close();
            }
        }
    }
}
