/*
 * Shows the copy page, holds the copy settings and sends one copy job to the selected printer. The
 * settings live in this control's fields. They are pushed into a shared CopySettingAlpha instance
 * whenever the control loads, and read back from it when the copy button is clicked. The click
 * path checks toner, the printer driver and the duplex rules before CopyAction sends the command
 * through an AsyncWorker and turns the result into messages. PassStatus receives printer status
 * from outside. With empty toner it can raise the toner dialogs, and a two-minute timer later
 * re-arms that prompt through App flags.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using VOP.Controls;
using System.Windows.Threading;
using WpfAnimatedGif;

namespace VOP
{
    /// <summary>
    /// Interaction logic for CopyPage_plus_D.xaml
    /// </summary>
    public partial class CopyPage_plus_D : UserControl
    {
        /// <summary>
        /// Copy settings are kept here between visits to the page. InitSettingPage copies them into
        /// settingPage, and Button_Click copies them back.
        /// </summary>
        internal EnumCopyScanMode m_scanMode;
        internal ushort m_scaling = 100;
        internal EnumPaperSizeInput m_docSize;
        internal EnumPaperSizeOutput m_outputSize;
        public EnumNin1 m_nin1;
        internal EnumCopyResln m_dpi;
        internal bool m_isAbcPlusModel = true;
        internal EnumMediaType m_mediaType;
        public EnumDuplexCopyType m_duplexCopy;
        internal EnumIDCardModeType m_IDCardMode;
        public EnumStatus m_currentStatus = EnumStatus.Offline;
        /// <summary>
        /// Backing value for m_density, starting at 3, the same value ResetToDefaultValue sets.
        /// </summary>
        byte _density = 3;
        /// <summary>
        /// The last job that PassStatus saw, used to detect when a normal copy job has given way to
        /// another job.
        /// </summary>
        private EnumMachineJob m_oldJob = EnumMachineJob.None;
        public byte m_density
        {
            get { return _density; }
            set { _density = value; }
        }
        /// <summary>
        /// Makes the font setup in UserControl_Loaded run only once.
        /// </summary>
        bool m_isLoaded = false;
        /// <summary>
        /// Toner level from the latest PassStatus call. It starts at 0, so a click before any
        /// PassStatus call takes the empty-toner path.
        /// </summary>
        byte m_toner;
        /// <summary>
        /// Copy count mirrored to and from settingPage. CopyAction sends the parsed tbCopies text
        /// instead of this field.
        /// </summary>
        int Copies = 1;
        /// <summary>
        /// One settings control is created with this page and reused on every load, so its state
        /// carries over between visits.
        /// </summary>
        public CopySettingAlpha settingPage = new CopySettingAlpha();
        private int _ADFPaperIn;
        public MainWindow m_MainWin
        {
            // When no window was assigned, the application's main window is returned instead.
            get
            {
                if (_MainWin == null)
                    return (MainWindow)Application.Current.MainWindow;
                return _MainWin;
            }
            set { _MainWin = value; }
        }

        private WpfAnimatedGif.ImageAnimationController _controller;
        public string[] gifs;
        /// <summary>
        /// Index into gifs of the image that SwitchPic shows.
        /// </summary>
        private int m_curIndex = 0;
        private MainWindow _MainWin;
        /// <summary>
        /// After toner replacement it fires once to allow the try-again prompt again; see
        /// dispatcherTimer_Tick.
        /// </summary>
        private DispatcherTimer dispatcherTimer = new DispatcherTimer();
        public CopyPage_plus_D()
        {
            InitializeComponent();
            // Defaults must be in place before the button state is computed and before the first
            // load pushes them to settingPage.
            ResetToDefaultValue();
            // PassStatus recomputes this on every status update. Here it uses the initial Offline
            // status.
            btnCopy.IsEnabled = !common.IsOffline(m_currentStatus) && settingPage.m_bValidate;
        }



        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree. The font setup
            // therefore runs once, while the settings are pushed on every load.
            if (!m_isLoaded)
            {
                InitFontSize();
                m_isLoaded = true;
            }
            InitSettingPage();

        }

        public void InitSettingPage()
        {           
            // Hands over the same window this page resolves, including the fallback.
            settingPage.m_MainWin = m_MainWin;
            scrollview.Content = settingPage;
            img.Source = new BitmapImage(new Uri(@"Images\copy.png", UriKind.RelativeOrAbsolute));
            settingPage.m_scanMode = m_scanMode;
            settingPage.m_docSize = m_docSize;
            settingPage.m_outputSize = m_outputSize;
            settingPage.m_mediaType = m_mediaType;
            settingPage.m_duplexCopy = m_duplexCopy;            
            settingPage.m_nin1 = m_nin1;
            settingPage.m_IDCardMode = m_IDCardMode;
            // Density and scaling are written to the slider and spinner controls, not to fields,
            // so Button_Click reads them back from those controls.
            settingPage.sliderDensity.Value = m_density;
            settingPage.spinnerScaling.Value = m_scaling;
            settingPage.m_dpi = m_dpi;
            settingPage.Copies = Copies;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The spinner and slider hold doubles. The casts here truncate any fraction before the
            // value is stored in ushort and byte fields.
            m_scaling = (ushort)settingPage.spinnerScaling.Value;
            m_scanMode = settingPage.m_scanMode;
            m_docSize = settingPage.m_docSize;
            m_outputSize = settingPage.m_outputSize;
            m_nin1 = settingPage.m_nin1;
            m_dpi = settingPage.m_dpi;
            m_mediaType = settingPage.m_mediaType;
            m_IDCardMode = settingPage.m_IDCardMode;
            m_duplexCopy = settingPage.m_duplexCopy;
            m_density = (byte)settingPage.sliderDensity.Value;
            Copies = settingPage.Copies;
            // The settings are stored back first, so they survive a return to the page. With empty
            // toner no copy is sent. The user only gets the toner dialogs.
            if (m_toner == 0)
            {
                ShowTonerReplaceWin();
                return;
            }
            

            //1.检查驱动是否安装
            string drvName = "";
            // If no driver name can be found for the selected printer, the click ends with an
            // error message and no job is sent.
            if (!common.GetPrinterDrvName(m_MainWin.winFileSelectionPage.m_selectedPrinter, ref drvName))
            {
                m_MainWin.winFileSelectionPage.ShowMessage((string)this.TryFindResource("ResStr_Copy_Fail"), Brushes.Red);
                MessageBoxEx.Show(MessageBoxExStyle.Yes, m_MainWin, (string)this.FindResource("ResStr_can_not_be_carried_out_due_to_software_has_error__please_try__again_after_reinstall_the_Driver_and_Virtual_Operation_Panel_"), (string)this.FindResource("ResStr_Error"));
                return;
            }

            // Duplex copy forces 1-up layout, so the command never pairs N-in-1 with duplex.
            if (m_duplexCopy != EnumDuplexCopyType.Off)
            {
                ResetValueForDuplexCopy();
                m_nin1 = EnumNin1._1up;
            }
            else { m_duplexCopy = EnumDuplexCopyType.Off; }
            bool bCopyAction = true;

            // general Copy job
            if (bCopyAction)
            {
                if (CopyAction())
                {
                    string ttipshow1;
                    ttipshow1 = (string)this.FindResource("ResStr_Toast_Copy_Job");
                    ToastWindow showtime = new ToastWindow(ttipshow1, 5);
                    showtime.WindowStartupLocation = WindowStartupLocation.Manual;
                    // Worked case: a 2-up job or any duplex job goes to the confirm page, and a
                    // plain 1-up simplex job returns to file selection.
                    if (m_nin1 != EnumNin1._1up || m_duplexCopy != EnumDuplexCopyType.Off)
                    {
                        m_MainWin.subPageView.Child = m_MainWin.winCopyConfirm;
                        // The toast is centred horizontally on the main window and placed 380
                        // units below its top, scaled by App.gScalingRate. ShowDialog blocks until
                        // the toast closes.
                        showtime.Left = m_MainWin.Left + ((m_MainWin.Width - showtime.Width) / 2);
                        showtime.Top = m_MainWin.Top + (380) * App.gScalingRate;
                        showtime.ShowDialog();

                    }
                    else
                    {
                        m_MainWin.subPageView.Child = m_MainWin.winFileSelectionPage;
                        showtime.Left = m_MainWin.Left + ((m_MainWin.Width - showtime.Width) / 2);
                        showtime.Top = m_MainWin.Top + (380) * App.gScalingRate;
                        showtime.ShowDialog();
                    }
                }
            }
        }
        private void ShowTryAgainwineWin()
        {
            // This path sets page 1 before showing TonerEndWindow, while ShowTonerReplaceWin sets
            // 0 for the same window.
            App.g_TonerEndPage = 1;
            new TonerEndWindow
            {
                Owner = Window.GetWindow(this),
                m_MainWin = m_MainWin

            }.ShowDialog();
            // App flags, read after each dialog closes, decide whether the replace dialog follows
            // and whether recovery is timed.
            if (App.g_ShowTonerReplaceWin)
            {
                new TonerReplaceWindow
                {
                    Owner = Window.GetWindow(this),
                    winPage = 1,
                    m_MainWin = m_MainWin
                }.ShowDialog();
                if (App.g_CheckTonerRecovery)
                {
                    dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                    // The arguments are hours, minutes and seconds, so the tick comes after two
                    // minutes.
                    dispatcherTimer.Interval = new TimeSpan(0, 2, 0);
                    dispatcherTimer.Start();
                }
            }
        }
        private void ShowTonerReplaceWin()
        {
            // A non-overseas build with a model that is not gray gets the buy dialog. An overseas
            // build or a gray model gets TonerEndWindow.
            if (!App.gIsOverseaVer && !common.IsModel_Gray(m_MainWin.winFileSelectionPage.m_selectedPrinter))
            {
                new TonerEndBuyWindow
                {
                    Owner = Window.GetWindow(this),
                    m_MainWin = m_MainWin

                }.ShowDialog();
            }
            else
            {
                App.g_TonerEndPage = 0;
                new TonerEndWindow
                {
                    Owner = Window.GetWindow(this),
                    m_MainWin = m_MainWin

                }.ShowDialog();
            }

            if (App.g_ShowTonerReplaceWin)
            {
                new TonerReplaceWindow
                {
                    Owner = Window.GetWindow(this),
                    m_MainWin = m_MainWin,
                    winPage = 1
                }.ShowDialog();
                if (App.g_CheckTonerRecovery)
                {
                    dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                    dispatcherTimer.Interval = new TimeSpan(0, 2, 0);
                    dispatcherTimer.Start();
                }
            }
        }
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the tick fire only once. Setting g_ShowTryAgainwin lets the
            // next PassStatus with empty toner show the prompt again.
            dispatcherTimer.Stop();
            App.g_CheckTonerRecovery = false;
            App.g_ShowTryAgainwin = true;
        }
        public bool CopyAction()
        {
            bool bCopyAction = true;            
            int copies = 1;
            // If the text does not parse, int.TryParse writes 0 to copies.
            int.TryParse(settingPage.tbCopies.Text, out copies);
            AsyncWorker worker = new AsyncWorker(Application.Current.MainWindow);
            // Each setting is cast to its byte code for the native call, except scaling, which is
            // passed as a ushort.
            EnumCmdResult ret = (EnumCmdResult)worker.InvokeCopyMethodCPath(dll.SendCopyCmdCPath, m_MainWin.winFileSelectionPage.m_selectedPrinter,
                    m_density, (byte)copies, (byte)m_scanMode, (byte)m_docSize, (byte)m_outputSize, (byte)m_nin1,
                    (byte)m_dpi, m_scaling, (byte)m_mediaType, (byte)m_duplexCopy, (byte)m_IDCardMode);
            // Only _ACK counts as success. Every other result shows a failure message and reports
            // a code: 3 for unsupported, 4 for busy, and the raw result value otherwise.
            switch (ret)
            {
                case EnumCmdResult._Do_not_support_this_function:
                    DataReport.VopReport(VOPMode.COPY, 3);
                    m_MainWin.winFileSelectionPage.ShowMessage((string)this.TryFindResource("ResStr_Copy_Fail"), Brushes.Red);
                    MessageBoxEx.Show(MessageBoxExStyle.Yes, m_MainWin, (string)this.FindResource("ResStr_Unsupported"), (string)this.FindResource("ResStr_Error"));
                    bCopyAction = false;
                    break;
                case EnumCmdResult._Printer_busy:
                    DataReport.VopReport(VOPMode.COPY, 4);
                    m_MainWin.winFileSelectionPage.ShowMessage((string)this.TryFindResource("ResStr_Copy_Fail"), Brushes.Red);
                    MessageBoxEx.Show(MessageBoxExStyle.Yes, m_MainWin, (string)this.FindResource("ResStr_The_machine_is_busy__please_try_later_"), (string)this.FindResource("ResStr_Error"));
                    bCopyAction = false;
                    break;
                case EnumCmdResult._ACK:
                    break;
                default:
                    DataReport.VopReport(VOPMode.COPY, (int)ret);
                    m_MainWin.winFileSelectionPage.ShowMessage((string)this.TryFindResource("ResStr_Copy_Fail"), Brushes.Red);
                    MessageBoxEx.Show(MessageBoxExStyle.Yes, m_MainWin, (string)this.FindResource("ResStr_Operation_can_not_be_carried_out_due_to_machine_malfunction_"), (string)this.FindResource("ResStr_Error"));
                    bCopyAction = false;
                    break;
            }
            // Success is reported with code 0 only when App.gHWExecute is set.
            if (App.gHWExecute)
            {
                if (bCopyAction == true)
                {
                    DataReport.VopReport(VOPMode.COPY, 0);
                }
            }
            return bCopyAction;
        }
        /// <summary>
        /// Applies the ID card copy defaults: 100 percent, 1-up, 300x300 dpi, and A4 or Letter by
        /// locale unless A5 output was chosen.
        /// </summary>
        private void ResetValueForIDCardCopy()
        {
            m_scaling = 100;
            m_nin1 = EnumNin1._1up;
            if (m_isAbcPlusModel)
                m_dpi = EnumCopyResln._300x300;
            else
                m_dpi = EnumCopyResln._300x300;

            bool bMetric = dll.IsMetricCountry();
            if (m_outputSize != EnumPaperSizeOutput._A5)
            {
                if (bMetric)
                    m_outputSize = EnumPaperSizeOutput._A4;
                else
                    m_outputSize = EnumPaperSizeOutput._Letter;
            }
        }

        private void ResetValueForDuplexCopy()
        {
            m_nin1 = EnumNin1._1up;
        }

        /// <summary>
        /// Resets layout, quality, density and paper fields. Duplex, ID card mode and copy count
        /// keep their values.
        /// </summary>
        public void ResetToDefaultValue()
        {
            bool bMetric = dll.IsMetricCountry();
            m_scaling = 100;
            m_scanMode = EnumCopyScanMode.Photo;
            m_nin1 = EnumNin1._1up;
            m_dpi = EnumCopyResln._300x300;
            m_mediaType = EnumMediaType.Plain;
            m_density = 3;

            // Metric locales default to A4 for both document and output, and other locales to
            // Letter.
            if (bMetric)
            {
                m_docSize = EnumPaperSizeInput._A4;
                m_outputSize = EnumPaperSizeOutput._A4;
            }
            else
            {
                m_docSize = EnumPaperSizeInput._Letter;
                m_outputSize = EnumPaperSizeOutput._Letter;
            }
        }


        /// <summary>
        /// Called on each status update. It stores the toner level and status, recomputes the copy
        /// button and may show the toner prompt.
        /// </summary>
        public void PassStatus(EnumStatus st, EnumMachineJob job, byte toner)
        {
            m_toner = toner;
            // Once a normal copy job gives way to another job, the duplex selection returns to its
            // first entry.
            if (m_oldJob == EnumMachineJob.NormalCopyJob && m_oldJob != job)
                settingPage.cboDuplexMode.SelectedIndex = 0;

            m_oldJob = job;
            m_currentStatus = st;
            btnCopy.IsEnabled = !common.IsOffline(m_currentStatus) && settingPage.m_bValidate;
            // The prompt needs all of these: empty toner, an enabled button, this page on screen,
            // a status not in the excluded list, a port other than PT_HWCPort, and
            // g_ShowTryAgainwin set.
            if (m_toner == 0 && btnCopy.IsEnabled == true)
            {
                if (m_MainWin.subPageView.Child == m_MainWin.winCopyPage_plus_D &&
                (m_currentStatus != EnumStatus.Offline && m_currentStatus != EnumStatus.PowerOff
             && m_currentStatus != EnumStatus.Unknown && m_currentStatus != EnumStatus.WarmingUp
             && m_currentStatus != EnumStatus.Printing && m_currentStatus != EnumStatus.PrintCanceling
             && m_currentStatus != EnumStatus.Processing && m_currentStatus != EnumStatus.Restart
             && m_currentStatus != EnumStatus.CopyScanning && m_currentStatus != EnumStatus.CopyScanNextPage
             && m_currentStatus != EnumStatus.CopyPrinting && m_currentStatus != EnumStatus.CopyCanceling
             && m_currentStatus != EnumStatus.IDCardMode && m_currentStatus != EnumStatus.DuplexCopyMode
             && m_currentStatus != EnumStatus.ScanScanning && m_currentStatus != EnumStatus.ScanSending
             && m_currentStatus != EnumStatus.ScanCanceling && m_currentStatus != EnumStatus.ScannerBusy
             && m_currentStatus != EnumStatus.ManualFeedRequired && m_currentStatus != EnumStatus.FWUpdate && MainWindow.currentPortType != EnumPortType.PT_HWCPort
              && App.g_ShowTryAgainwin == true))
                {
                    // g_ShowTryAgainwin is cleared before the modal dialogs, so status updates
                    // that arrive while they are open fail the check. g_GetTotalCount is off only
                    // while the dialogs are open.
                    App.g_GetTotalCount = false;
                    App.g_ShowTryAgainwin = false;
                    ShowTryAgainwineWin();
                    App.g_GetTotalCount = true;

                }
            }
        }

        private void InitFontSize()
        {
            string cultStr = App.GetCultureStr();
            // A Chinese UI gets a larger guide font, 14 instead of 12.
            if (cultStr == @"zh-CN")
            {
                tbGuide.FontSize = 14;
            }
            else
            {
                tbGuide.FontSize = 12;
            }
        }
        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            // Leaving the page clears the flag, so the toner prompt stays off until something sets
            // it again, such as the recovery timer tick.
            App.g_ShowTryAgainwin = false;
            m_MainWin.subPageView.Child = m_MainWin.winFileSelectionPage;
        }
        private void OnBackArrowButtonClick(object sender, RoutedEventArgs e)
        {
            App.g_ShowTryAgainwin = false;
            m_MainWin.subPageView.Child = m_MainWin.winFileSelectionPage;
        }
        private void AnimationCompleted(object sender, RoutedEventArgs e)
        {
            // Each finished animation moves on to the next gif, so the images play in a loop.
            SwitchPic(true);
        }
        private void SwitchPic(bool bNext)
        {
            if (bNext)
            {
                m_curIndex++;
            }
            else
            {
                m_curIndex--;
            }
            // The C# remainder keeps the sign, so the correction maps negatives to the end. With 3
            // gifs, going back from 0 gives -1 and then 2, and going forward from 2 gives 3 % 3 =
            // 0. gifs must hold at least one path, because a zero length makes the remainder
            // throw.
            m_curIndex %= gifs.Length;
            if (m_curIndex < 0)
            {
                m_curIndex += gifs.Length;
            }
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.UriSource = new System.Uri(gifs[m_curIndex], System.UriKind.RelativeOrAbsolute);
            image.EndInit();

            // When a controller exists for the new source, playback restarts from the first frame.
            ImageBehavior.SetAnimatedSource(img, image);
            _controller = ImageBehavior.GetAnimationController(img);
            if (_controller != null)
            {
                _controller.GotoFrame(0);
                _controller.Play();
            }
        }
    }
}
