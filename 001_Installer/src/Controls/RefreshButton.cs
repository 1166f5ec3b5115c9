using System.Windows;
using System.Windows.Controls;

namespace Installer
{
    /// <summary>
    /// A button showing a refresh arrow. IsRefresh is true while a search runs; the arrow is
    /// dimmed then. Clicks are raised as ButtonBase.Click.
    /// </summary>
    public class RefreshButton : Button
    {
        public static readonly DependencyProperty IsRefreshProperty = DependencyProperty.Register("IsRefresh", typeof(bool), typeof(RefreshButton),
            new PropertyMetadata(false, (d, e) => ((RefreshButton)d).Opacity = (bool)e.NewValue ? 0.4 : 1.0));

        public bool IsRefresh
        {
            get { return (bool)GetValue(IsRefreshProperty); }
            set { SetValue(IsRefreshProperty, value); }
        }

        public RefreshButton()
        {
            Content = "\u21BB";
            FontSize = 16;
        }
    }
}
