/*
 * A modal consent dialog returns agree or cancel through DialogResult, and its flow depends on the
 * country region. For REGION_DE it opens on a privacy panel with a Next button. Next then hides
 * that panel and shows the agreement panel with the Agree button. Every other region shows the
 * HonkongPrivacy content with Agree at once. On load, localized texts are split at "{0}" or "{1}"
 * markers into separate elements. Two mouse handlers open an AgreementOnlineWindow as an owned
 * modal child, with winType 2 or 3.
 */
namespace VOP
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// AgreeOnlineNotifyWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AgreeOnlineNotifyWindow
    {

        /// <summary>
        /// 无参构造函数
        /// </summary>
        public AgreeOnlineNotifyWindow()
        {
            InitializeComponent();
            if (App.bFlowDirection_RightToLeft)
            {
                FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {

            // The region is read on every load, so the step layout follows whatever
            // GetCountryRetion returns at that time.
            App.CountryRegion eRegion = App.GetCountryRetion();
            // REGION_DE shows Next instead of Agree, so consent takes two steps there.
            if (eRegion == App.CountryRegion.REGION_DE)
            {
                HonkongPrivacy.Visibility = Visibility.Collapsed;
                privacyPanel.Visibility = Visibility.Visible;
                btnAgree.Visibility = Visibility.Collapsed;
                btnNext.Visibility = Visibility.Visible;
            }
            else
            {
                HonkongPrivacy.Visibility = Visibility.Visible;
                privacyPanel.Visibility = Visibility.Collapsed;
                btnAgree.Visibility = Visibility.Visible;
                btnNext.Visibility = Visibility.Collapsed;
            }

            // Same split as the other texts: "A {0} B" becomes "A " and " B", and with no marker
            // the text stays whole.
            string privacyContent = this.privacyContent2.Text;
            string[] strContentArray = privacyContent.Split(new string[] { "{0}" }, StringSplitOptions.None); //将总内容根据字符“{0}”进行分割
            if (strContentArray.Length > 1)
            {
                this.privacyContent2.Text = strContentArray[0]; //给第一个run赋值
                this.content1.Text = strContentArray[1];  //给第二个run赋值
            }

            string agreeContent = this.agreementContent1.Text;
            string[] strContentArray1 = agreeContent.Split(new string[] { "{0}" }, StringSplitOptions.None);//将总内容根据字符“{0}”进行分割
            if (strContentArray1.Length > 1)
            {
                this.agreementContent1.Text = strContentArray1[0]; //给第一个run赋值
                this.content.Text = strContentArray1[1]; //给第二个run赋值
            }

            string _HonkongAgreementContent = this.HonkongAgreementContent.Text;
            // Both markers act as one kind of separator. "A {0} B {1} C" gives "A ", " B ", " C",
            // and so does "{1}" coming before "{0}".
            string[] strHonkongContentArray = _HonkongAgreementContent.Split(new string[] { "{0}", "{1}" }, StringSplitOptions.None);//将总内容根据字符“{0}”、“{1}”进行分割
            // With fewer than two markers there are at most two parts, and all three elements keep
            // their original text.
            if (strHonkongContentArray.Length > 2)
            {
                this.HonkongAgreementContent.Text = strHonkongContentArray[0];
                this.HonkongContent1.Text = strHonkongContentArray[1];
                this.HonkongContent2.Text = strHonkongContentArray[2];
            }

        }

        private void AgreeButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        /// <summary>
        /// Next does not close the dialog; it only swaps the privacy step for the agreement step
        /// shown in REGION_DE.
        /// </summary>
        private void nextButtonClick(object sender, RoutedEventArgs e)
        {
            privacyPanel.Visibility = Visibility.Collapsed;
            btnNext.Visibility = Visibility.Collapsed;
            btnAgree.Visibility = Visibility.Visible;
            agreementPanel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// False closes the dialog and tells the caller the user declined.
        /// </summary>
        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// 跳到服务用户协议单击事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lnkAboutAnd1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Any failure opening the child window is swallowed, and the click has no effect.
            try
            {
                // 创建协议窗口实例
                AgreementOnlineWindow _AgreementWindow = new AgreementOnlineWindow();
                _AgreementWindow.Owner = Window.GetWindow(this);
                _AgreementWindow.winType = 2;
                _AgreementWindow.ShowDialog();
            }
            catch (Exception) { return; }
        }

        /// <summary>
        /// 跳到隐私政策单击事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Run_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // 创建协议窗口实例
                AgreementOnlineWindow _AgreementWindow = new AgreementOnlineWindow();
                _AgreementWindow.Owner = Window.GetWindow(this);
                _AgreementWindow.winType = 3;
                // Unlike the other consent dialog, no URI is handed to the winType 3 window here.
                _AgreementWindow.ShowDialog();
            }
            catch (Exception) { return; }
        }
        /// <summary>
        /// Title鼠标左击拖动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">MouseButtonEventArgs事件参数</param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                // Only presses on a Border start a drag, so clicks on text or buttons are not
                // captured.
                if (e.OriginalSource is Border)
                {
                    DragMove();
                }
            }
        }
    }
}
