/*
 * Shows a fixed-text agreement-update dialog, a variant without a PrivacyType, whose links open
 * AgreementWindow instead of AgreementOnlineWindow. Window_Loaded splits the agreement text at
 * three placeholders into four text elements and then grows the window when the reference area is
 * taller than the design height. The caller can set privaryUri before showing the dialog, and it
 * is passed on only by the privacy link. Agree returns true; Cancel and Close return false.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Interop;

namespace VOP
{
    /// <summary>
    /// AgreementUpdateWindowCN.xaml 的交互逻辑
    /// </summary>
    public partial class AgreementUpdateWindowCN : Window
    {
        /// <summary>
        /// Null unless the caller assigns it; copied into AgreementWindow.agreementUri when the
        /// privacy link is clicked.
        /// </summary>
        public Uri privaryUri = null;

        public AgreementUpdateWindowCN()
        {
            InitializeComponent();
            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }

            string lnkAboutAndStr = "ResStr_user_agreement";
            string lnkPrivacyStr = "ResStr_about_agreement";
          
            lnkAboutAnd1.Text = (string)this.TryFindResource(lnkAboutAndStr);
            txtPrivacy.Text = (string)this.TryFindResource(lnkPrivacyStr);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Unlike the PrivacyType variant, only btnReference and its margins count toward the
        /// height. A measured 140 gives h0 = 12, which is scaled by DPI for the native resize and
        /// added unscaled to the border.
        /// </summary>
        private void AdjustWindowHeight()
        {
            int originHeight = 128;
            double updateheight = btnReference.ActualHeight + btnReference.Margin.Top + btnReference.Margin.Bottom;
            int h = (int)System.Math.Round(updateheight, 0);

            if (h > originHeight)
            {
                IntPtr handle = new WindowInteropHelper(this).Handle;
                Win32Rect rcClient;
                dll.GetClientRect(handle, out rcClient);
                int width = rcClient.right - rcClient.left;
                int height = rcClient.bottom - rcClient.top;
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

            // "A{0}B{1}C{2}D" yields four segments filling agreementContent, content1, content2
            // and content3; fewer than three placeholders leaves the original text in place.
            string[] segments = originContent.Split(new string[] { "{0}", "{1}", "{2}" }, StringSplitOptions.None);
            if (segments.Length > 3)
            {
                this.agreementContent.Text = segments[0];
                this.content1.Text = segments[1];
                this.content2.Text = segments[2];
                this.content3.Text = segments[3];
            }
            // Called after the text split, so the measured heights reflect the laid-out content.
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

        private void lnkChangeDetail_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AgreementWindow agreementWindow = new AgreementWindow();
            agreementWindow.Owner = Window.GetWindow(this);
            // winType 4 is the change-detail view; no URI is passed.
            agreementWindow.winType = 4;
            agreementWindow.ShowDialog();
        }

        private void lnkAboutAnd1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AgreementWindow agreementWindow = new AgreementWindow();
            agreementWindow.Owner = Window.GetWindow(this);
            agreementWindow.winType = 2;
            agreementWindow.ShowDialog();
        }

        private void Run_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AgreementWindow agreementWindow = new AgreementWindow();
            agreementWindow.Owner = Window.GetWindow(this);
            // privaryUri may be null if the caller never set it.
            agreementWindow.agreementUri = this.privaryUri;
            agreementWindow.winType = 3;
            agreementWindow.ShowDialog();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                if (e.OriginalSource is Border)
                    DragMove();
                else
                    return;
            }
        }
    }
}
