/*
 * A modal firmware-update consent dialog returns agree or cancel through DialogResult and scales
 * its size by the app-wide rate. A check box writes the "don't notify again" choice straight into
 * the main window's vopSettings. The main window comes from m_MainWin, which falls back to the
 * application's main window when nothing was assigned.
 */
namespace VOP
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    
    
    /// <summary>
    /// FWUpdateAgreeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FWUpdateAgreeWindow
    {
        private MainWindow _MainWin;
        public MainWindow m_MainWin
        {
            get
            {
                // When no window was assigned, the application's main window is cast to
                // MainWindow; that cast throws if it is another type.
                if (null == _MainWin)
                {
                    return (MainWindow)App.Current.MainWindow;
                }
                else
                {
                    return _MainWin;
                }
            }
            set
            {
                _MainWin = value;
            }
        }

        /// <summary>
        /// 无参构造函数
        /// </summary>
        public FWUpdateAgreeWindow()
        {
            InitializeComponent();
            if (App.bFlowDirection_RightToLeft)
            {
                FlowDirection = FlowDirection.RightToLeft;
            }

            // The markup sizes are multiplied after InitializeComponent; a rate of 2 doubles both
            // dimensions.
            this.Width *= App.gScalingRate;
            this.Height *= App.gScalingRate;
        }

        /// <summary>
        /// 载入MainWindow窗口事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">RoutedEventArgs事件参数</param>
        public void LoadedMainWindow(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Title鼠标左击拖动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">MouseButtonEventArgs事件参数</param>
        public void MyMouseButtonEventHandler(object sender, MouseButtonEventArgs e)
        {
            DragMove();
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
                // Only btnClose sets a result; other buttons routed here leave the dialog open.
                if ("btnClose" == btn.Name)
                {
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
        /// 系统是否提示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSelectButtonChecked(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable, and the indeterminate state (null) matches neither branch, so
            // it leaves m_noNoticeAgain unchanged.
            if (selectButton.IsChecked == false && selectButton.IsChecked != null)
            {
                // The setting changes as soon as the box is toggled, even if the user later
                // cancels the dialog.
                m_MainWin.vopSettings.m_noNoticeAgain = false;
            }
            else if (selectButton.IsChecked == true)
            {
                m_MainWin.vopSettings.m_noNoticeAgain = true;
            }         
        }        
    }
}
