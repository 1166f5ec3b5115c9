/*
 * Shows a success dialog that prints its test page through Win32.PrintTestPage on a worker thread.
 * The constructor scales the window, applies right-to-left layout and stores the install type.
 * Window_Loaded uses that type to hide the test-page button for software-only installs. A click
 * clears isEnableClick and starts the print thread and the one-second timer set up in
 * windowLoaded. The timer's tick restores isEnableClick and stops itself. Every finish handler
 * closes the dialog with a false result.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Threading;
using System.Net.NetworkInformation;
using System.Windows.Threading;
using System.Diagnostics;

namespace Installer
{
    public partial class SuccessInstallWindow_2 : Window
    {
        public _INSTALL_TYPE curInstallType;

        /// <summary>
        /// The install type defaults to INSTALL_UNKNOWN_TYPE, and in that case the test-page button
        /// stays visible.
        /// </summary>
        public SuccessInstallWindow_2(_INSTALL_TYPE _curInstallType = _INSTALL_TYPE.INSTALL_UNKNOWN_TYPE)
        {
            InitializeComponent();
            if (true == App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }

            this.Width = this.Width * App.gScalingRate;
            this.Height = this.Height * App.gScalingRate;

            this.Loaded += new RoutedEventHandler(windowLoaded);
            curInstallType = _curInstallType;
        }

        #region variable
        private bool isEnableClick = true;
        DispatcherTimer timer = new DispatcherTimer();
        #endregion variable

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Border selectTitle = this.Template.FindName("TitleBar", this) as System.Windows.Controls.Border;
            selectTitle.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(title_MouseLeftButtonDown);

            // Only INSTALL_SOFTWARE_TYPE hides the button, and the finish button keeps its XAML
            // margin.
            if (_INSTALL_TYPE.INSTALL_SOFTWARE_TYPE == curInstallType)
            {
                btn_testPage.Visibility = System.Windows.Visibility.Hidden;
            }

            BitmapImage imgPortrain = new BitmapImage();
            imgPortrain.BeginInit();
            imgPortrain.UriSource = new Uri("Pic\\Publicic_public_todo_filled.png", UriKind.Relative);
            imgPortrain.EndInit();

            PrinterImage.Source = imgPortrain;
        }

        private void title_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// All three finish handlers set DialogResult to false, so each closes the dialog with the
        /// same result.
        /// </summary>
        private void btnFinish_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void btnFinish_Click_now(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void btnFinish_Click_later(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void windowLoaded(object sender, RoutedEventArgs e)
        {
            timer.Interval = new TimeSpan(0, 0, 0, 1);
            timer.Tick += new EventHandler(timer_Tick);
        }
        /// <summary>
        /// Fires one second after a click and stops itself, so each click re-enables the button
        /// once.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            Win32.OutputDebugString("isEnableClick = true; ");
            isEnableClick = true;
            timer.Stop();
        }

        private void btn_testPage_Click(object sender, RoutedEventArgs e)
        {
            if (!isEnableClick)
                return;

            isEnableClick = false;

            Win32.OutputDebugString("isEnableClick = false; ");

            Win32.OutputDebugString("SuccessInstallWindow_2:      btn_testPage_Click");


            // The print call runs off the UI thread. Only a Win32Exception from it is caught, and
            // the thread is never joined.
            Thread t = new Thread(() =>
            {
                ProcessStartInfo info = new ProcessStartInfo();
                info.FileName = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\Temp\CyroTro\TCPTestPage.exe";

                info.CreateNoWindow = true;
                info.WindowStyle = ProcessWindowStyle.Hidden;
                info.UseShellExecute = false;

                try
                {
                    Win32.PrintTestPage(false);
                }
                catch (System.ComponentModel.Win32Exception)
                {
                }
                return;
            });

            t.Start();

            timer.Start();
        }
    }
}
