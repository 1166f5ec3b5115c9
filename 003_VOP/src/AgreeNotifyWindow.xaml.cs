/*
 * A modal dialog asks the user to agree or decline, and the caller gets the answer from ShowDialog
 * through DialogResult. On load, two texts are each split at the "{0}" marker: the part before it
 * stays in the original element and the part after it moves to a second element. Two mouse
 * handlers each open an AgreementWindow as an owned modal child, with winType 2 or 3. The winType
 * 3 window also receives privaryUri, so the caller has to set that field before the user can
 * click. Dragging starts only when the press lands on a Border.
 */
namespace VOP
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// AgreeNotifyWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AgreeNotifyWindow
    {
        /// <summary>
        /// Handed to the winType 3 AgreementWindow in Run_MouseLeftButtonUp; stays null unless the
        /// creator assigns it.
        /// </summary>
        public Uri privaryUri;

        /// <summary>
        /// 无参构造函数
        /// </summary>
        public AgreeNotifyWindow()
        {
            InitializeComponent();
            // The right-to-left flag is read once at construction, so later changes to it do not
            // affect an open window.
            if (App.bFlowDirection_RightToLeft)
            {
                FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {

            string desc = this.agreementDescription.Text;
            // For example, "Read {0} now" splits into "Read " and " now". Text after a second
            // marker is dropped because only indexes 0 and 1 are used.
            string[] strContentArray = desc.Split(new string[] { "{0}" }, StringSplitOptions.None); //将总内容根据字符“{0}”进行分割
            // With no marker the array has one element and the text is left as it is.
            if (strContentArray.Length > 1)
            {
                this.agreementDescription.Text = strContentArray[0]; //给第一个run赋值
                this.content1.Text = strContentArray[1];  //给第二个run赋值
            }

            string agreeContent = this.agreementContent.Text;
            string[] strContentArray1 = agreeContent.Split(new string[] { "{0}" }, StringSplitOptions.None);//将总内容根据字符“{0}”进行分割
            if (strContentArray1.Length > 1)
            {
                this.agreementContent.Text = strContentArray1[0]; //给第一个run赋值
                this.content2.Text = strContentArray1[1]; //给第二个run赋值
            }
        }
        #region 窗口关闭操作函数

        /// <summary>
        /// 关闭窗口按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">RoutedEventArgs事件参数</param>
        private void ControlBtnClick(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn != null)
            {
                // Only a button named btnClose sets a result; any other button routed here does
                // nothing.
                if ("btnClose" == btn.Name)
                {
                    // On a window shown with ShowDialog, setting DialogResult closes it and makes
                    // ShowDialog return this value.
                    this.DialogResult = false;

                }
            }
        }

        private void AgreeButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        #endregion

        /// <summary>
        /// 跳到用户协议单击事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lnkAboutAnd1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Any exception while creating or showing the child window is swallowed, and the click
            // then has no effect.
            try
            {
                // 创建协议窗口实例
                AgreementWindow _AgreementWindow = new AgreementWindow();
                // Window.GetWindow(this) makes the hosting window the owner, so the child stays
                // above it.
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
                AgreementWindow _AgreementWindow = new AgreementWindow();
                _AgreementWindow.Owner = Window.GetWindow(this);
                _AgreementWindow.winType = 3;
                _AgreementWindow.agreementUri = privaryUri;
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
                // Presses whose original source is not a Border, such as text or buttons, do not
                // start a drag.
                if (e.OriginalSource is Border)
                {
                    // DragMove needs the left button held down; the Pressed check above keeps that
                    // true.
                    DragMove();
                }
            }
        }
    }
}
