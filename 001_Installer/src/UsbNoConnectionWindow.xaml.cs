using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Installer
{
    /// <summary>
    /// Shown when no printer answers on USB. Next checks the cable again; the link goes to the
    /// network search; Back returns to the start. IsUsbTrue tells the state which way was taken.
    /// </summary>
    public partial class UsbNoConnectionWindow : Window
    {
        public UsbType IsUsbTrue = UsbType.Usb_NO;

        // Opened for a USB install: a connected cable means the USB install can run.
        private bool m_bInstallUsb;
        // The Wi-Fi set-up is offered: Next leads to it, btnUsbOnly installs over USB alone.
        private bool m_bWifi;

        public UsbNoConnectionWindow(bool bInstallUsb, bool bWifi)
        {
            InitializeComponent();
            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
            this.Width = this.Width * App.gScalingRate;
            this.Height = this.Height * App.gScalingRate;

            m_bInstallUsb = bInstallUsb;
            m_bWifi = bWifi;
            if (!m_bWifi)
            {
                btnUsbOnly.Visibility = Visibility.Collapsed;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Border title = this.Template.FindName("TitleBar", this) as Border;
            title.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);
        }

        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private bool IsUsbConnected()
        {
            if (Win32.CheckUSBConnectionUSB(true) == 0)
            {
                txtNoUsb.Visibility = Visibility.Visible;
                return false;
            }
            return true;
        }

        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            if (!IsUsbConnected())
                return;

            IsUsbTrue = (m_bInstallUsb && !m_bWifi) ? UsbType.USB_COMPLEDTED : UsbType.Usb_WiFI;
            DialogResult = true;
        }

        private void BtnUsbOnly_Click(object sender, RoutedEventArgs e)
        {
            if (!IsUsbConnected())
                return;

            IsUsbTrue = UsbType.USB_NOWIFI;
            DialogResult = true;
        }

        private void Network_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsUsbTrue = UsbType.USB_NETWORK;
            DialogResult = true;
        }

        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            IsUsbTrue = UsbType.Usb_NO;
            DialogResult = true;
        }
    }
}
