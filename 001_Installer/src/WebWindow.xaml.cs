using System.IO;
using System.Windows;

namespace Installer
{
    /// <summary>
    /// A frameless page view that shows the stream it is given (LicenseWindow places it over its
    /// own body).
    /// </summary>
    public partial class WebWindow : Window
    {
        public Stream stream;

        public WebWindow()
        {
            InitializeComponent();
            if (App.bFlowDirection_RightToLeft)
                this.FlowDirection = FlowDirection.RightToLeft;

            this.Width *= App.gScalingRate;
            this.Height *= App.gScalingRate;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (stream != null)
            {
                wbAbout.NavigateToStream(stream);
            }
        }
    }
}
