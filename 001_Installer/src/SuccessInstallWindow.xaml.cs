/*
 * Shows the final success dialog, where the user can print a test page or close. The constructor
 * applies right-to-left layout and the app scaling factor, and hooks windowLoaded, which wires up
 * a one-second timer. A test-page click first kills the newest splwow64 process on 64-bit systems.
 * It then launches a test page program on a worker thread and starts the timer, whose tick allows
 * clicking again. Both finish handlers set DialogResult to false, so the dialog returns false
 * whichever one is used.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Threading;
using System.Net.NetworkInformation;
using System.Windows.Threading;
using System.Diagnostics;
using System.IO;

namespace Installer
{
    public partial class SuccessInstallWindow : Window
    {
        public SuccessInstallWindow()
        {
            InitializeComponent();
            if (true == App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }

            // Scales the XAML size; for example, a 500 × 300 window at a rate of 1.5 becomes 750 ×
            // 450.
            this.Width = this.Width * App.gScalingRate;
            this.Height = this.Height * App.gScalingRate;

            this.Loaded += new RoutedEventHandler(windowLoaded);
        }
        #region variable
        private bool isEnableClick = true;//检测"testpage"按钮是否可以检查
        DispatcherTimer timer = new DispatcherTimer();
        #endregion variable

        /// <summary>
        /// Finds the TitleBar border in the window template so that dragging it moves the window.
        /// In update mode the test-page button is hidden and the finish button gets a 220 left
        /// margin in its place.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Border selectTitle = this.Template.FindName("TitleBar", this) as System.Windows.Controls.Border;
            selectTitle.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(title_MouseLeftButtonDown);

            if (RunAppType.APP_Update == App.gRunApMode)
            {
                btn_testPage.Visibility = System.Windows.Visibility.Hidden;
                btn_finish.Margin = new System.Windows.Thickness(220, 0, 0, 0);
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
        /// Both finish variants close the dialog with a false result, so the caller cannot tell
        /// them apart by DialogResult.
        /// </summary>
        private void btnFinish_Click_now(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void btnFinish_Click_later(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// "testpage"按钮的一些设定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void windowLoaded(object sender, RoutedEventArgs e)
        {
            // Sets only the interval and the handler; btn_testPage_Click starts the timer, and
            // timer_Tick stops it after one tick.
            timer.Interval = new TimeSpan(0, 0, 0, 1);
            timer.Tick += new EventHandler(timer_Tick);
        }
        private void timer_Tick(object sender, EventArgs e)
        {
            isEnableClick = true;
            timer.Stop();
        }


        /// <summary>
        /// 打印"TestPage"页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_testPage_Click(object sender, RoutedEventArgs e)
        {
            // isEnableClick works as a debounce: it is cleared here and set again only by
            // timer_Tick, so repeat clicks are ignored until the timer fires.
            if (!isEnableClick)
                return;
            isEnableClick = false;

            //如果是64位操作系统则执行杀掉splwow64.exe的进程并且睡眼3秒：解决Win7 64位下打印测试页失败的问题
            if (Environment.Is64BitOperatingSystem)
            {
                // The kill and the 3-second sleep run on the UI thread before the worker and the
                // timer start. On 64-bit Windows the button therefore stays locked for about 4
                // seconds: 3 s of sleep plus the 1 s timer.
                KillRecentProcess("splwow64");
                Thread.Sleep(3000);
            }

            Thread t = new Thread(() =>
            {
                ProcessStartInfo info = new ProcessStartInfo();
                info.FileName = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\Temp\CyroTro\TestPage.exe";
                Win32.OutputDebugString("TestPage Path = " + info.FileName);
                // If the program is missing, the worker just returns, and the timer still
                // re-enables the button a second later.
                if (!File.Exists(info.FileName))
                {
                    Win32.OutputDebugString("System.IO.File.Exists(info.FileName) = False");
                    return;//如果文件不存在,直接退出函数
                }

                info.CreateNoWindow = true;
                info.WindowStyle = ProcessWindowStyle.Hidden;
                info.UseShellExecute = false;

                // A Win32Exception from Process.Start is swallowed, and the started process is not
                // waited on.
                try
                {
                    Process.Start(info);
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    return;
                }
                return;
            });
            t.Start();
            timer.Start();

        }

        //用于关闭打印测试页进程
        private void KillRecentProcess(string processName)
        {
            // Kills only the one instance with the latest StartTime. startTime starts at
            // DateTime.MinValue, so the first readable process replaces it. For example, instances
            // started at 09:00 and 09:05 leave iLast on the 09:05 one. Any exception, such as an
            // unreadable StartTime, is swallowed and nothing further is killed.
            try
            {
                Process[] processes = Process.GetProcessesByName(processName);
                DateTime startTime = new DateTime();
                int iLast = -1;
                if (0 != processes.Length)
                {
                    for (int i = 0; i < processes.Length; i++)
                    {
                        if (startTime < processes[i].StartTime)
                        {
                            startTime = processes[i].StartTime;
                            iLast = i;
                        }
                    }
                    if (-1 != iLast)
                    {
                        if (!processes[iLast].HasExited)
                        {
                            processes[iLast].Kill();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

    }

}
