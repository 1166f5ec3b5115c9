/*
 * Shows an agreement-update dialog whose two link captions and link targets depend on the
 * PrivacyType passed to the constructor. After layout, Window_Loaded splits the agreement text at
 * its placeholders into three text elements and then grows the window if the content is taller
 * than the fixed design height. The two links open an AgreementOnlineWindow modally, with a
 * winType code chosen by the same PrivacyType. Agree returns a dialog result of true; Cancel and
 * Close return false.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Interop;
using VOP.Cloud;

namespace VOP
{
    /// <summary>
    /// AgreementUpdateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AgreementUpdateWindow : Window
    {
        /// <summary>
        /// Fixed for the window's lifetime by the constructor; it chooses both the caption resource
        /// keys and the winType codes the links pass.
        /// </summary>
        private PrivacyType type = PrivacyType.Disclaimer;
        public AgreementUpdateWindow(PrivacyType privacyType)
        {
           type = privacyType;
            InitializeComponent();
           if (App.bFlowDirection_RightToLeft )
           {
               this.FlowDirection = FlowDirection.RightToLeft ;
           }

           // Disclaimer uses the general agreement strings; any other PrivacyType uses the
           // cloud-print labels.
           string lnkAboutAndStr = type == PrivacyType.Disclaimer ? "ResStr_user_agreement" : "ResStr_cloud_print_user_agreement_label";
           string lnkPrivacyStr = type == PrivacyType.Disclaimer ? "ResStr_about_agreement" : "ResStr_cloud_print_privacy_agreement_label";

           // TryFindResource returns null when a key is missing, so a missing key leaves the
           // caption empty instead of throwing.
           lnkAboutAnd1.Text = (string)this.TryFindResource(lnkAboutAndStr);
           txtPrivacy.Text = (string)this.TryFindResource(lnkPrivacyStr);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Runs from Window_Loaded so ActualHeight values are measured. For example, content
        /// measuring 150 against the 128 design height gives h0 = 22; at 1.5 times the base DPI the
        /// native height grows by 33 pixels, while the WPF border grows by 22 device-independent
        /// units.
        /// </summary>
        private void AdjustWindowHeight()
        {
            int originHeight = 128;
            double updateheight = btUpdateContent.ActualHeight + btnReference.ActualHeight +  btnReference.Margin.Top + btnReference.Margin.Bottom;
            int h = (int)System.Math.Round(updateheight, 0);
            
            // Content that fits in 128 leaves the window unchanged; the window never shrinks.
            if (h > originHeight)
            {
                IntPtr handle = new WindowInteropHelper(this).Handle;
                Win32Rect rcClient;
                dll.GetClientRect(handle, out rcClient);
                int width = rcClient.right - rcClient.left;
                int height = rcClient.bottom - rcClient.top;
                // GetClientRect works in physical pixels, so the DIP overflow is scaled by the
                // window's DPI relative to dll.DpiBase.
                float rate = (float)dll.GetDpiForWindow(handle) / (float)dll.DpiBase;
                int h0 = h - originHeight;
                height += (int)System.Math.Round(h0 * rate);
                dll.SetWindowPos(handle, IntPtr.Zero, 0, 0, width, height, SetWindowPosFlags.IgnoreMove | SetWindowPosFlags.IgnoreZOrder | SetWindowPosFlags.DoNotActivate);
                this.border.Height += h0;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string originContent = agreementContent.Text;

            // "A{0}B{1}C" becomes ["A","B","C"]. With no placeholders there is only one segment,
            // and the text is left untouched; segments after the third are dropped.
            string[] segments = originContent.Split(new string[] { "{0}", "{1}" }, StringSplitOptions.None);
            if (segments.Length > 2)
            {
                this.agreementContent.Text = segments[0];
                this.content1.Text = segments[1];
                this.content2.Text = segments[2];
            }
            AdjustWindowHeight();
        }
        private void btnAgree_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void lnkAboutAnd1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AgreementOnlineWindow agreementWindow = new AgreementOnlineWindow();
            agreementWindow.Owner = Window.GetWindow(this);
            // Disclaimer opens winType 2; the cloud-print variant opens 4.
            agreementWindow.winType = type == PrivacyType.Disclaimer ? 2 : 4;
            agreementWindow.ShowDialog();
        }

        private void Run_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AgreementOnlineWindow agreementWindow = new AgreementOnlineWindow();
            agreementWindow.Owner = Window.GetWindow(this);
            // Disclaimer opens winType 3; the cloud-print variant opens 5.
            agreementWindow.winType = type == PrivacyType.Disclaimer ? 3 : 5;
            agreementWindow.ShowDialog();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed){
                // Dragging starts only when the press lands directly on a Border, so presses on
                // text, links or buttons keep their own behaviour.
                if (e.OriginalSource is Border)
                    DragMove();
                else
                    return;
            }
        }
    }
}
