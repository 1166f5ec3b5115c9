/*
 * Runs a two-step consent dialog: Next swaps the privacy panel for the agreement panel and its
 * Agree button, and Agree or Cancel ends ShowDialog with true or false. On load, the privacy text
 * comes from a resource chosen by country region. Two text blocks are also split at a "{0}" marker
 * into neighbouring blocks. The link handlers open AgreementOnlineWindow as an owned modal dialog.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace VOP
{
    /// <summary>
    /// AgreementCloudPrintWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AgreementCloudPrintWindow : Window
    {
        public Uri privacyAgreementUri = null;
        public Uri userAgreementUri = null;

        public AgreementCloudPrintWindow()
        {
            InitializeComponent();

            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }
        }

        private void nextButtonClick(object sender, RoutedEventArgs e)
        {
            // Hidden keeps the panels' layout space, so the window size does not change between
            // the two steps.
            this.privacyPanel.Visibility = Visibility.Hidden;
            this.btnNext.Visibility = Visibility.Hidden;

            this.btnAgree.Visibility = Visibility.Visible;
            this.agreementPanel.Visibility = Visibility.Visible;
        }

        private void btnAgree_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it and makes
            // ShowDialog return this value.
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void lnkUserAgreement_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                AgreementOnlineWindow aow = new AgreementOnlineWindow();
                aow.Owner = GetWindow(this);
                // Only winType differs from the privacy link handler (4 here, 5 there); any
                // exception is swallowed so the consent dialog stays open.
                aow.winType = 4;
                aow.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        private void lnkPrivacyAgreement_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                AgreementOnlineWindow aow = new AgreementOnlineWindow();
                aow.Owner = GetWindow(this);
                aow.winType = 5;
                aow.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            App.CountryRegion crType = App.GetCountryRetion();

            string targetID = string.Empty;
            // Only REGION_DE gets the first key; every other region falls back to the second.
            if (crType == App.CountryRegion.REGION_DE)
            {
                targetID = "ResStr_Privacy_Galvorio_Cloud_Data_Controller_Ixnetia";
            }
            else
            {
                targetID = "ResStr_Privacy_Galvorio_Cloud_Data_Controller_HK";
            }

            this.privacyContent1.Text = (string)TryFindResource(targetID);

            string agreementContent = this.agreementContent1.Text;

            // Example: "Read {0}terms" gives "Read " for agreementContent1 and "terms" for
            // content; with no marker the text is left as is, and any text after a second marker
            // is dropped.
            string[] dataArray = agreementContent.Split(new string[] { "{0}" }, StringSplitOptions.None);

            if (dataArray.Length > 1)
            {
                this.agreementContent1.Text = dataArray[0];
                this.content.Text = dataArray[1];
            }

            string privacyContent = this.privacyContent2.Text;

            string[] dataArray2 = privacyContent.Split(new string[] { "{0}" }, StringSplitOptions.None);

            if (dataArray2.Length > 1)
            {
                this.privacyContent2.Text = dataArray2[0];
                this.content1.Text = dataArray2[1];
            }
        }

        void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button to be down, and requiring a Border as the original
            // source keeps clicks on buttons and links from starting a drag.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                // Begin dragging the window
                if (e.OriginalSource is System.Windows.Controls.Border) DragMove();
            }
        }
    }
}
