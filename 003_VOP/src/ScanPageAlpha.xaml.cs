/*
 * Runs the scan page. DoScanning turns the choices on the ScanSettingAlpha page into native scan
 * parameters, runs dll.ScanEx through an AsyncWorker into cache files, then broadcasts
 * WM_VOPSCAN_COMPLETED with the result code. WndProc is hooked into the window once the control is
 * loaded. It picks up that message on the UI thread, re-enables the preview page's buttons, and on
 * success adds an ImageItem for the new ScanFiles to the preview page's wrap panel, otherwise
 * shows the matching error. That wrap panel is the list of scanned pages, and selection,
 * numbering, deletion and PDF export all walk its children. m_shareObj carries the current scan's
 * file paths from DoScanning to WndProc under objLock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Resources;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WpfAnimatedGif;
using System.Windows.Media.Imaging;
using VOP.Controls;
using System.Printing;
using System.Windows.Interop;
using PdfEncoderClient;
using Installer;

namespace VOP
{
    public partial class ScanPageAlpha : UserControl
    {
        /// <summary>
        /// RegisterWindowMessage gives the same id for the same string everywhere in the session,
        /// so native code using these names sees these values. The progress id is handed to ScanEx,
        /// and the completed id is posted by DoScanning and handled in WndProc.
        /// </summary>
        static public uint WM_VOPSCAN_PROGRESS = Win32.RegisterWindowMessage("Galvorio_vop_scan_progress2");
        static public uint WM_VOPSCAN_COMPLETED = Win32.RegisterWindowMessage("Galvorio_vop_scan_completed");
        static public uint WM_VOPSCAN_ADF = Win32.RegisterWindowMessage("Galvorio_vop_scan_adf");

        /// <summary>
        /// Result codes returned by ScanEx. They travel as the wParam of WM_VOPSCAN_COMPLETED and
        /// are matched in WndProc.
        /// </summary>
        private const int RETSCAN_OK = 0;               //正确
        private const int RETSCAN_ERRORDLL = 1;         //驱动异常
        private const int RETSCAN_OPENFAIL = 2;         //离线
        private const int RETSCAN_ERRORPARAMETER = 3;   //参数错误
        private const int RETSCAN_NO_ENOUGH_SPACE = 5;  //缓存空间不足
        private const int RETSCAN_ERROR_PORT = 6;       //SSP_QueryStatus_1148端口异常
        private const int RETSCAN_CANCEL = 7;           //用户取消操作
        private const int RETSCAN_BUSY = 8;             //设备正在打印或扫描
        private const int RETSCAN_ERROR = 9;            //扫描仪异常
        private const int RETSCAN_ADF_EMPTY = 10;       //ADF为空
        private const int RETSCAN_ADF_JAM = 11;         //ADF卡纸
        private const int RETSCAN_ADF_COVER_OPEN = 12;  //ADF未关闭

        private EnumPaperSizeScan m_paperSize;
        /// <summary>
        /// Snapshot taken by UpdateLastSetting and put back by RestoreLastSetting, together with
        /// m_lastColor and m_lastScanResln.
        /// </summary>
        private EnumPaperSizeScan m_lastPaperSize;

        /// <summary>
        /// Set by UpdateLastSetting, which WndProc calls on RETSCAN_ERROR. Cleared by
        /// RestoreLastSetting and read through IsLastSettingNeed.
        /// </summary>
        private bool m_isLastSettingNeed;

        /// <summary>
        /// Written by the PDF worker thread in SaveFiles and read on the UI thread only after that
        /// thread has been joined.
        /// </summary>
        private ScanFileSaveError fileSaveStatus;

        /// <summary>
        /// Progress window for the PDF export. CallbackMethod closes it from the worker thread
        /// through its Dispatcher.
        /// </summary>
        private ProgressBarWindow pbw;

        /// <summary>
        /// ScanFiles of the scan in progress: created in DoScanning and taken into the new
        /// ImageItem in WndProc, both under objLock.
        /// </summary>
        ScanFiles m_shareObj = null;

        /// <summary>
        /// Loaded can fire again when the control is put back into the visual tree; this flag keeps
        /// WndProc from being hooked twice.
        /// </summary>
        bool m_bHooked = false;                         //是已挂钩程序
        /// <summary>
        /// Upper bound used by ImageItemDoubleClick when it gives an unnumbered item a number.
        /// </summary>
        public int m_maxImgNum = 99;
        public bool m_isScanning
        {
            get
            {
                return _isScanning;
            }
        }

        /// <summary>
        /// Falls back to the application's main window when no window has been assigned.
        /// </summary>
        public MainWindow m_MainWin
        {
            get
            {
                if (_MainWin != null)
                    return _MainWin;
                else
                    return Application.Current.MainWindow as MainWindow;

            }
            set { _MainWin = value; }
        }
        public Window ToastRootWindow { set { m_disabledToastHelper.RootWindow = value; } }

        EnumScanDocType m_docutype = EnumScanDocType.Graphic;
        EnumScanSrcType m_scantype = EnumScanSrcType.Speed;
        EnumScanResln m_scanResln = EnumScanResln._300x300;
        EnumColorType m_color = EnumColorType.color_24bit;

        int m_brightness = 50;
        int m_contrast = 50;
        byte m_toner = 0;

        bool _isScanning = false;

        EnumScanResln m_lastScanResln = EnumScanResln._600x600;

        EnumColorType m_lastColor = EnumColorType.color_24bit;
        WpfAnimatedGif.ImageAnimationController _controller;

        public string[] gifs;
        /// <summary>
        /// Current position in gifs, kept inside 0..gifs.Length-1 by SwitchPic.
        /// </summary>
        int m_curIndex = 0;
        /// <summary>
        /// Starts as Offline, so btnScan stays disabled until PassStatus reports another status.
        /// </summary>
        EnumStatus m_currentStatus = EnumStatus.Offline;

        /// <summary>
        /// Gate between the PDF worker and the progress window. It is reset before each export and
        /// set by pbw_Loaded, and CallbackMethod waits on it so the window is never closed before
        /// it has loaded.
        /// </summary>
        ManualResetEvent asyncEvent = new ManualResetEvent(false);

        List<ScanFiles> m_adfScanFileList = new List<ScanFiles>();
        object objLock = new object();
        string strInitalDirectory = "";

        public ScanSettingAlpha m_settingPage = new ScanSettingAlpha();

        private MainWindow _MainWin;

        private DisabledToastHelper m_disabledToastHelper = new DisabledToastHelper();

        int m_test = 1;

        public ScanPageAlpha()
        {
            InitializeComponent();
            // ResetToDefaultValue sets btnScan.IsEnabled, so it has to run after
            // InitializeComponent has created the button.
            ResetToDefaultValue();
        }

        /// <summary>
        /// 初始化显示不可用按钮提示信息的辅助类
        /// </summary>
        private void init_toast_helper()
        {
            // Shows the toast over the main window when the disabled ViewScannedFiles button is
            // clicked; the text comes from the ResStr_ScanFiles_Notification resource.
            ToastRootWindow = m_MainWin;
            m_disabledToastHelper.ToastText = TryFindResource("ResStr_ScanFiles_Notification") as string;

            //添加观察元素
            m_disabledToastHelper.AddObserveElement(ViewScannedFiles);
        }

        //鼠标抬起时响应事件
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //添加按钮不可用时的提示
            if (!ViewScannedFiles.IsEnabled)
            {
                // Only clicks on the disabled button raise the toast; when enabled, the button
                // handles its own click.
                m_disabledToastHelper.OnMouseClickEvent(e);
            }
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!m_bHooked)
            {
                // The HwndSource exists only once the control sits in a window, which is why the
                // hook is added here and not in the constructor. The broadcast completion message
                // reaches this window and so WndProc.
                HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;
                hwndSource.AddHook(new HwndSourceHook(this.WndProc));
                m_bHooked = true;
            }
            InitFontSize();
            InitSettingPage();

            // m_hadScan is set by WndProc on each completed scan, so scanned files can be viewed
            // as soon as any scan has finished.
            if (true == m_MainWin.vopSettings.m_hadScan)
            {
                ViewScannedFiles.IsEnabled = true;
                ViewScannedFiles.Opacity = 1.0;
            }
            else
            {
                ViewScannedFiles.IsEnabled = false;
                ViewScannedFiles.Opacity = 0.4;
            }

            init_toast_helper();
        }

        /// <summary>
        /// Records the colour, resolution and paper size of the last scan so they can be put back
        /// after a scanner error.
        /// </summary>
        public void UpdateLastSetting()
        {
            m_lastColor = m_color;
            m_lastScanResln = m_scanResln;
            m_lastPaperSize = m_paperSize;

            m_isLastSettingNeed = true;
        }

        /// <summary>
        /// Copies the snapshot back into both this page and the settings page, so the next
        /// DoScanning, which reads the settings page, uses it.
        /// </summary>
        public void RestoreLastSetting()
        {
            m_color = m_lastColor;
            m_scanResln = m_lastScanResln;
            m_paperSize = m_lastPaperSize;

            m_settingPage.m_color = m_color;
            m_settingPage.m_scanResln = m_scanResln;
            m_settingPage.m_paperSize = m_paperSize;
            m_isLastSettingNeed = false;
        }

        public bool IsLastSettingNeed()
        {
            return m_isLastSettingNeed;
        }

        /// <summary>
        /// Runs on every Loaded. Values edited on the settings page but never used in a scan are
        /// overwritten by the values from the last DoScanning, RestoreLastSetting or
        /// ResetToDefaultValue.
        /// </summary>
        public void InitSettingPage()
        {
            m_settingPage.m_MainWin = m_MainWin;
            scrollview.Content = (UIElement)m_settingPage;
            m_settingPage.m_color = m_color;
            m_settingPage.m_scanResln = m_scanResln;
            m_settingPage.m_scantype = m_scantype;
            m_settingPage.m_paperSize = m_paperSize;
            img.Source = new BitmapImage(new Uri("Images\\copy.png", UriKind.RelativeOrAbsolute));
        }

        public void ShowScanPreviewPage()
        {
            m_MainWin.subPageView.Child = m_MainWin.winScanPreviewPage;
        }

        private void InitFontSize()
        {
            // Chinese gets the larger guide text. The fa-AF culture gets its own button style.
            string cult = App.GetCultureStr();
            if (cult == "zh-CN")
            {
                tbGuide.FontSize = 14;
            }
            else
            {
                tbGuide.FontSize = 12;
            }

            //阿富汗字体小，用特定样式
            if (cult.Equals("fa-AF"))
            {
                ViewScannedFiles.Style = FindResource("ScanPageButtonStyleEx") as Style;
            }
            else
            {
                ViewScannedFiles.Style = FindResource("ScanPageButtonStyle") as Style;
            }
        }

        private void btnViewScannedFils_Click(object sender, RoutedEventArgs e)
        {
            ShowScanPreviewPage();
        }

        private void btnScan_Click(object sender, RoutedEventArgs e)
        {
            DoScanning();
        }

        /// <summary>
        /// Disables the preview page's buttons so the page list cannot change during the scan;
        /// WndProc turns them back on when the completion message arrives.
        /// </summary>
        public void DoScanning()
        {

            m_MainWin.winScanPreviewPage.btnOpenPath.IsEnabled = false;
            m_MainWin.winScanPreviewPage.btnScan.IsEnabled = false;
            m_MainWin.winScanPreviewPage.btnCancel.IsEnabled = false;
            m_MainWin.winScanPreviewPage.btnSave.IsEnabled = false;
            m_MainWin.winScanPreviewPage.DeleteButton.IsEnabled = false;
            m_MainWin.winScanPreviewPage.SelectAllButton.IsEnabled = false;

            // Masking clears the sign bit, so the tick count stays non-negative after it wraps.
            // For example, -5 becomes 2147483643, and "D10" pads to ten digits with no minus sign.
            // The result makes the cache file names of this scan unique.
            int tick = Environment.TickCount & int.MaxValue;
            string pid = tick.ToString("D10");
            if (false == System.IO.Directory.Exists(App.cacheFolder))
            {
                System.IO.Directory.CreateDirectory(App.cacheFolder);
            }

            // The .bmp path is only handed to ScanEx and is not stored in m_shareObj.
            string pathTemp = App.cacheFolder + "\\vopOrig" + pid + ".bmp";

            // WndProc reads m_shareObj under the same lock when the completion message is handled.
            lock (objLock)
            {
                m_shareObj = new ScanFiles();
                m_shareObj.m_colorMode = m_settingPage.m_color;
                m_shareObj.m_pathOrig = App.cacheFolder + "\\vopOrig" + pid + ".jpg";
                m_shareObj.m_pathView = App.cacheFolder + "\\vopView" + pid + ".jpg";
                m_shareObj.m_pathThumb = App.cacheFolder + "\\vopThum" + pid + ".jpg";

                string preFix = (string)this.FindResource("ResStr_Galvorio_scan");

                DateTime d = DateTime.Now;
                // Seventeen-digit stamp from year to milliseconds, so two saves in the same second
                // still get different names.
                string strDate = d.ToString("yyyyMMddHHmmssfff");

                // Final JPEG in the user's scan folder. DeleteAllImages removes this file when the
                // page is deleted.
                m_shareObj.m_vopScanPath = m_MainWin.vopSettings.m_scanPath + "\\" + preFix + "_" + strDate + ".jpg";

                if (false == System.IO.Directory.Exists(m_MainWin.vopSettings.m_scanPath))
                {
                    System.IO.Directory.CreateDirectory(m_MainWin.vopSettings.m_scanPath);
                }
            }

            byte colour = (byte)m_settingPage.m_color;
            int scanResln = (int)m_settingPage.m_scanResln;
            int scanWidth = 0;
            int scanHeigh = 0;
            int contrast = m_settingPage.m_contrast;
            int brightness = m_settingPage.m_brightness;
            byte docType = (byte)m_settingPage.m_docutype;
            int scanMode = 0;

            // Keeps the values actually used for this scan. UpdateLastSetting snapshots these, and
            // WndProc checks m_scantype when the scan completes.
            m_color = m_settingPage.m_color;
            m_scanResln = m_settingPage.m_scanResln;
            m_scantype = m_settingPage.m_scantype;
            m_paperSize = m_settingPage.m_paperSize;

            scanMode = 0x10;

            // Fills scanWidth and scanHeigh by reference for the chosen paper size.
            common.GetPaperSize(m_settingPage.m_paperSize, ref scanWidth, ref scanHeigh);
            // Stays true until WndProc handles the completion message.
            _isScanning = true;

            int nRes = 0;
            AsyncWorker scanWorker = new AsyncWorker(Application.Current.MainWindow);
            // ScanEx gets all cache paths, the final path and the progress message id, and returns
            // one of the RETSCAN codes.
            nRes = scanWorker.InvokeScanMethod(dll.ScanEx, m_MainWin.winFileSelectionPage.m_selectedPrinter, pathTemp, m_shareObj.m_pathOrig, m_shareObj.m_pathView, m_shareObj.m_pathThumb, m_shareObj.m_vopScanPath,
                scanMode, colour, scanResln, scanWidth, scanHeigh, contrast, brightness, docType, WM_VOPSCAN_PROGRESS);

            // 0xFFFF is HWND_BROADCAST, so the message goes to every top-level window, including
            // the one WndProc hooks. Being posted, it is handled later on the UI thread, after
            // this method has returned.
            Win32.PostMessage((IntPtr)0xFFFF, WM_VOPSCAN_COMPLETED, (IntPtr)nRes, IntPtr.Zero);

            // A successful scan reports 0 from either branch; any other result reports the raw
            // ScanEx code.
            if (App.gHWExecute && nRes == 0)
            {
                DataReport.VopReport(VOPMode.SCAN, RETSCAN_OK, "");
            }
            else
            {
                DataReport.VopReport(VOPMode.SCAN, nRes, "");
            }

        }

        /// <summary>
        /// Handles only WM_VOPSCAN_COMPLETED. Every other message leaves handled false and goes on
        /// to the window's default processing.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam,
                      IntPtr lParam, ref bool handled)
        {

            if (WM_VOPSCAN_COMPLETED == (uint)msg)
            {
                m_MainWin.vopSettings.m_hadScan = true;
                _isScanning = false;
                handled = true;

                m_MainWin.winScanPreviewPage.btnOpenPath.IsEnabled = true;
                m_MainWin.winScanPreviewPage.btnScan.IsEnabled = true;
                m_MainWin.winScanPreviewPage.btnCancel.IsEnabled = true;

                // Delete and Save are enabled only when some page is checked. Select All is
                // enabled whenever the panel holds any page.
                if (0 < GetSelectedItemCount())
                {
                    m_MainWin.winScanPreviewPage.DeleteButton.IsEnabled = true;
                    m_MainWin.winScanPreviewPage.btnSave.IsEnabled = true;
                }

                if (0 < m_MainWin.winScanPreviewPage.image_wrappanel.Children.Count)
                {
                    m_MainWin.winScanPreviewPage.SelectAllButton.IsEnabled = true;
                }
                else
                {
                    m_MainWin.winScanPreviewPage.SelectAllButton.IsEnabled = false;
                }
                // Based on the latest status from PassStatus, because the printer may have gone
                // offline during the scan.
                btnScan.IsEnabled = !common.IsOffline(m_currentStatus);
                if (RETSCAN_OK == (int)wParam)
                {
                    // Only the Speed scan type adds a page here. A successful scan of another type
                    // only restores the buttons.
                    if (m_scantype == EnumScanSrcType.Speed)
                    {
                        ImageItem imgItem = new ImageItem();
                        // Takes the ScanFiles written by DoScanning under the same lock.
                        lock (objLock)
                        {
                            imgItem.m_images = m_shareObj;
                        }

                        // When the item reports m_iSimgReady false, no page is added and the
                        // out-of-memory/disk message is shown.
                        if (imgItem.m_iSimgReady == true)
                        {
                            ShowScanPreviewPage();
                            {
                                imgItem.ImageSingleClick += new RoutedEventHandler(ImageItemSingleClick);
                                imgItem.ImageDoubleClick += new RoutedEventHandler(ImageItemDoubleClick);
                            }
                            // m_num is the item's 1-based position in the panel. With 3 pages
                            // present, the new one gets 4, matching UpdateImageNumber and the
                            // indexing in DeleteAllImages.
                            imgItem.m_num = m_MainWin.winScanPreviewPage.image_wrappanel.Children.Count + 1;
                            imgItem.Margin = new Thickness(1, 6, 10, 6);
                            m_MainWin.winScanPreviewPage.image_wrappanel.Children.Add(imgItem);
                            m_MainWin.winScanPreviewPage.scrollview.ScrollToEnd();

                            // The ScanFiles also goes into the application-wide App.scanFileList.
                            App.scanFileList.Add(imgItem.m_images);
                            m_MainWin.winScanPreviewPage.RefreshScannedPages();

                            // The new page starts checked, which is why Delete, Save and Select
                            // All are enabled right after.
                            imgItem.selectButton.IsChecked = true;
                            m_MainWin.winScanPreviewPage.DeleteButton.IsEnabled = true;
                            m_MainWin.winScanPreviewPage.btnSave.IsEnabled = true;
                            m_MainWin.winScanPreviewPage.SelectAllButton.IsEnabled = true;

                        }
                        else
                        {
                            MessageBoxEx.Show(MessageBoxExStyle.Yes, m_MainWin, (string)this.FindResource("ResStr_Operation_cannot_be_carried_out_due_to_insufficient_memory_or_hard_disk_space_Please_try_again_after_freeing_memory_or_hard_disk_space_"),
                                    (string)this.FindResource("ResStr_Error"));
                        }
                    }
                }
                else if (RETSCAN_CANCEL == (int)wParam)
                {
                    //不需要提示
                }
                else if (RETSCAN_NO_ENOUGH_SPACE == (int)wParam)
                {
                    MessageBoxEx.Show(MessageBoxExStyle.Yes, Application.Current.MainWindow, (string)this.FindResource("ResStr_insufficient_system_disk_space"), (string)this.FindResource("ResStr_Error"));
                }
                else if (RETSCAN_OPENFAIL == (int)wParam || RETSCAN_ERRORDLL == (int)wParam || RETSCAN_ERROR_PORT == (int)wParam)
                {
                    MessageBoxEx.Show(MessageBoxExStyle.Yes, m_MainWin,
                                    (string)this.FindResource("ResStr_can_not_be_carried_out_due_to_software_has_error__please_try__again_after_reinstall_the_Driver_and_Virtual_Operation_Panel_")
                                    , (string)this.FindResource("ResStr_Error"));
                }
                else if (RETSCAN_ERROR == (int)wParam)
                {
                    // No message is shown. The settings of this scan are stored and
                    // m_isLastSettingNeed is raised, so IsLastSettingNeed reports true until
                    // RestoreLastSetting runs.
                    UpdateLastSetting();                    
                }

                else if (RETSCAN_BUSY == (int)wParam)
                {
                    MessageBoxEx.Show(MessageBoxExStyle.Yes, m_MainWin, (string)this.FindResource("ResStr_The_machine_is_busy__please_try_later_"), (string)this.FindResource("ResStr_Error"));
                }
                // The ADF codes are tested after the else-if chain. That chain never matches 10 to
                // 12, so at most one of these three messages appears.
                if (RETSCAN_ADF_EMPTY == (int)wParam)
                {
                    MessageBoxEx.Show(MessageBoxExStyle.Yes, m_MainWin, (string)this.FindResource("ResStr_Scan_ADF_Empty"), (string)this.FindResource("ResStr_Error"));
                }
                if (RETSCAN_ADF_JAM == (int)wParam)
                {
                    MessageBoxEx.Show(MessageBoxExStyle.Yes, m_MainWin, (string)this.FindResource("ResStr_Scan_ADF_Jam"), (string)this.FindResource("ResStr_Error"));
                }
                if (RETSCAN_ADF_COVER_OPEN == (int)wParam)
                {
                    MessageBoxEx.Show(MessageBoxExStyle.Yes, m_MainWin, (string)this.FindResource("ResStr_Scan_ADF_Cover_Open"), (string)this.FindResource("ResStr_Error"));
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Brightness and contrast are set to 0 here, not the 50 of their initializers. DoScanning
        /// does not send these fields; it reads brightness and contrast from m_settingPage.
        /// </summary>
        public void ResetToDefaultValue()
        {
            m_docutype = EnumScanDocType.Graphic;
            m_scantype = EnumScanSrcType.Speed;
            m_scanResln = EnumScanResln._300x300;
            m_paperSize = EnumPaperSizeScan._A4;
            m_color = EnumColorType.color_24bit;
            m_brightness = 0;
            m_contrast = 0;
            btnScan.IsEnabled = !common.IsOffline(m_currentStatus);
        }
        /// <summary>
        /// Stores the toner level and machine status from the caller and re-evaluates whether
        /// scanning is allowed.
        /// </summary>
        public void PassStatus(EnumStatus st, EnumMachineJob job, byte toner)
        {
            m_toner = toner;
            m_currentStatus = st;
            btnScan.IsEnabled = !common.IsOffline(m_currentStatus);
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            m_MainWin.subPageView.Child = m_MainWin.winFileSelectionPage;
        }

        private void OnBackArrowButtonClick(object sender, RoutedEventArgs e)
        {
            m_MainWin.subPageView.Child = m_MainWin.winFileSelectionPage;
        }

        void AnimationCompleted(object sender, RoutedEventArgs e)
        {
            SwitchPic(true);
        }

        /// <summary>
        /// gifs must be non-null and non-empty, since % by a length of zero throws. C# % keeps the
        /// sign, so stepping back from 0 with 4 gifs gives -1 % 4 = -1, which becomes 3. Stepping
        /// forward from 3 gives 4 % 4 = 0.
        /// </summary>
        private void SwitchPic(bool bNext)
        {
            if (bNext == true)
            {
                m_curIndex++;
            }
            else
            {
                m_curIndex--;
            }
            m_curIndex %= gifs.Length;

            if (m_curIndex < 0)
            {
                m_curIndex += gifs.Length;
            }

            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.UriSource = new Uri(gifs[m_curIndex], UriKind.RelativeOrAbsolute);
            image.EndInit();
            ImageBehavior.SetAnimatedSource(img, image);
            // The controller is fetched after the new source is set, so it controls the new GIF,
            // which is restarted from its first frame.
            _controller=ImageBehavior.GetAnimationController(img);
            if (_controller != null)
            {
                _controller.GotoFrame(0);
                _controller.Play();
            }
        }

        private void ImageItemCloseIconClick(object sender, RoutedEventArgs e)
        {

            // Removes just the clicked item, found by reference, from the wrap panel once the user
            // confirms.
            if (MessageBoxExResult.Yes == MessageBoxEx.Show(MessageBoxExStyle.YesNo, m_MainWin,
                                                            (string)TryFindResource("ResStr_Are_you_sure_to_delete_the_selected_picture"),
                                                            (string)TryFindResource("ResStr_Prompt")))
            {
                ImageItem imgItem = (ImageItem)sender;
                int idx = 0;
                foreach (Object child in m_MainWin.winScanPreviewPage.image_wrappanel.Children)
                {
                    if (child == imgItem)
                    {
                        m_MainWin.winScanPreviewPage.image_wrappanel.Children.RemoveAt(idx);
                        break;
                    }
                    idx++;
                }
            }
        }
        /// <summary>
        /// Deletes the checked pages. GetSelectedNumber returns their m_num values in panel order,
        /// and m_num - 1 is the child index. Removing from the last to the first keeps earlier
        /// indices valid: for numbers [2, 4], index 3 goes first, then index 1.
        /// </summary>
        public void DeleteAllImages()
        {
            if (MessageBoxExResult.Yes == MessageBoxEx.Show(MessageBoxExStyle.YesNo, m_MainWin,
                                                 (string)TryFindResource("ResStr_Are_you_sure_to_delete_the_selected_picture"),
                                                 (string)TryFindResource("ResStr_Prompt")))
            {
                List<int> delList = new List<int>();
                GetSelectedNumber(delList);


                for (int i = delList.Count - 1; i >= 0; i--)
                {
                    ImageItem imgItem = m_MainWin.winScanPreviewPage.image_wrappanel.Children[delList[i] - 1] as ImageItem;
                    // A failure deleting the saved JPEG is ignored; the page is still removed from
                    // the panel.
                    try
                    {
                        if (File.Exists(imgItem.m_images.m_vopScanPath))
                        {
                            File.Delete(imgItem.m_images.m_vopScanPath);
                        }
                    }
                    catch
                    {
                    }

                    m_MainWin.winScanPreviewPage.image_wrappanel.Children.RemoveAt(delList[i] - 1);
                }


                // Restores m_num as the 1-based position after the removals, which the next delete
                // relies on.
                UpdateImageNumber();

                if (0 < GetSelectedItemCount())
                {
                    m_MainWin.winScanPreviewPage.DeleteButton.IsEnabled = true;
                    m_MainWin.winScanPreviewPage.btnSave.IsEnabled = true;
                }
                else
                {
                    m_MainWin.winScanPreviewPage.DeleteButton.IsEnabled = false;
                    m_MainWin.winScanPreviewPage.btnSave.IsEnabled = false;
                }

                if (0 < m_MainWin.winScanPreviewPage.image_wrappanel.Children.Count)
                {
                    m_MainWin.winScanPreviewPage.SelectAllButton.IsEnabled = true;
                }
                else
                {
                    m_MainWin.winScanPreviewPage.SelectAllButton.IsEnabled = false;
                }
            }
        }
        /// <summary>
        /// i advances for every child, even one that is not an ImageItem, so m_num always equals
        /// the child index plus one.
        /// </summary>
        public void UpdateImageNumber()
        {
            int i = 1;
            foreach (Object img in m_MainWin.winScanPreviewPage.image_wrappanel.Children)
            {
                ImageItem imgItem = img as ImageItem;
                if (null != imgItem)
                {
                    imgItem.m_num = i;
                }
                i++;
            }
        }
        /// <summary>
        /// Set to true just before this class changes SelectAllButton.IsChecked from an item click;
        /// nothing in this class sets it back.
        /// </summary>
        public bool IsImageItemClick; //记录是否是image_item_click点击选中
        /// <summary>
        /// Keeps Select All in step with the items. If every page is checked (say 3 of 3), Select
        /// All is checked; if fewer are, it is unchecked. An indeterminate (null) Select All is
        /// left alone.
        /// </summary>
        public void ImageItemSingleClick(object sender, RoutedEventArgs e)
        {

            ImageItem igImgitem = (ImageItem)sender;
            int selectedCount = GetSelectedItemCount();

            //模仿选择所有按钮的动作
            if (selectedCount == m_MainWin.winScanPreviewPage.image_wrappanel.Children.Count)
            {
                if (m_MainWin.winScanPreviewPage.SelectAllButton.IsChecked == false 
                    && m_MainWin.winScanPreviewPage.SelectAllButton.IsChecked != null)
                {
                    IsImageItemClick = true;
                    m_MainWin.winScanPreviewPage.SelectAllButton.IsChecked = true;
                }
            }
            else if(selectedCount >= 0 && selectedCount < m_MainWin.winScanPreviewPage.image_wrappanel.Children.Count)
            {
                if (m_MainWin.winScanPreviewPage.SelectAllButton.IsChecked == true && m_MainWin.winScanPreviewPage.SelectAllButton.IsChecked != null)
                {
                    IsImageItemClick = true;
                    m_MainWin.winScanPreviewPage.SelectAllButton.IsChecked = false;
                }
            }

            //按钮是否可用更新
            if (0 < selectedCount)
            {
                m_MainWin.winScanPreviewPage.DeleteButton.IsEnabled = true;
                m_MainWin.winScanPreviewPage.btnSave.IsEnabled = true;
            }
            else
            {
                m_MainWin.winScanPreviewPage.DeleteButton.IsEnabled = false;
                m_MainWin.winScanPreviewPage.btnSave.IsEnabled = false;
            }
        }

        /// <summary>
        /// An item with m_num 0 is numbered one past the current selection count, but only while
        /// that count is below m_maxImgNum. The item and its ScanFiles are then handed to the
        /// editor page, which is shown.
        /// </summary>
        public void ImageItemDoubleClick(object sender, RoutedEventArgs e)
        {
            ImageItem s = (ImageItem)sender;

            if (0 == s.m_num)
            {
                int nSelected = GetSelectedItemCount();
                if (nSelected < m_maxImgNum)
                {
                    s.m_num = nSelected + 1;
                }
            }

            m_MainWin.winScanPreviewEditorPage.m_img = s;
            m_MainWin.winScanPreviewEditorPage.m_images = s.m_images;
            m_MainWin.subPageView.Child = m_MainWin.winScanPreviewEditorPage;
        }
        /// <summary>
        /// Counts only ImageItems whose select button is exactly true; false and indeterminate are
        /// not counted.
        /// </summary>
        public int GetSelectedItemCount()
        {
            int selectedItemCount = 0;
            foreach (UIElement child in m_MainWin.winScanPreviewPage.image_wrappanel.Children)
            {

                ImageItem imgItem = child as ImageItem;
                if (null != imgItem)
                {
                    if (imgItem.selectButton.IsChecked == true)
                    {
                        selectedItemCount++;
                    }
                }
            }
            return selectedItemCount;
        }
        public void SaveFiles()
        {


            // The dialog opens in the scan folder with a default name built from the same prefix
            // and millisecond stamp as scanned files.
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.InitialDirectory = m_MainWin.vopSettings.m_scanPath;
            if (false == Directory.Exists(m_MainWin.vopSettings.m_scanPath))
            {
                Directory.CreateDirectory(m_MainWin.vopSettings.m_scanPath);
            }
            DateTime d = DateTime.Now;
            string strDate = d.ToString("yyyyMMddHHmmssfff");
            saveFileDialog.FileName = ((string)this.FindResource("ResStr_Galvorio_scan")) + "_" + strDate;

            if (1 < GetSelectedItemCount())
            {
                saveFileDialog.Filter = "PDF|*.pdf";
            }
            else
            {
                saveFileDialog.Filter = "PDF|*.pdf";
            }

            

            System.Windows.Forms.DialogResult result;
            result = saveFileDialog.ShowDialog();

            // Reset before the worker runs, so only errors from this save are reported afterwards.
            fileSaveStatus = ScanFileSaveError.FileSave_OK;

            if (result == System.Windows.Forms.DialogResult.OK)
            {

                {
                    // A name with no backslash, or one only at position 0, has no usable folder
                    // part and is rejected with the path-length message.
                    int dirEnd = saveFileDialog.FileName.LastIndexOf('\\');
                    if (0 < dirEnd)
                    {
                        strInitalDirectory = saveFileDialog.FileName.Substring(0, dirEnd);
                    }
                    else
                    {
                        MessageBoxEx.Show(MessageBoxExStyle.Yes, m_MainWin, (string)this.FindResource("ResStr_Operation_cannot_be_carried_out_due_to_path_length_out_of_limit_"), (string)this.FindResource("ResStr_Error"));
                        return;
                    }

                    // Runs before DoseHasEnoughSpace, which reads the length of the same files and
                    // would throw on a missing one.
                    if (false == IsTempImageExist())
                    {
                        MessageBoxEx.Show(MessageBoxExStyle.Yes, m_MainWin, (string)this.FindResource("ResStr_Image_file_not_found"), (string)this.FindResource("ResStr_Error"));
                        return;
                    }

                    if (false == DoseHasEnoughSpace(saveFileDialog.FileName))
                    {
                        MessageBoxEx.Show(MessageBoxExStyle.Yes, m_MainWin, (string)this.FindResource("ResStr_Operation_cannot_be_carried_out_due_to_insufficient_memory_or_hard_disk_space_Please_try_again_after_freeing_memory_or_hard_disk_space_"), (string)this.FindResource("ResStr_Error"));
                        return;
                    }

                    //Convert into PDF file
                    List<string> files = new List<string>();
                    // The paths are collected on the UI thread because the panel's controls may
                    // only be touched from the thread that owns them.
                    GetSelectedFile(files);
                    // Each selected file is decoded as a JPEG and its first frame added as a PDF
                    // page, in panel order. Any exception only sets fileSaveStatus, and
                    // CallbackMethod runs in every case.
                    Thread thread = new Thread(new ThreadStart(() =>
                    {
                        try
                        {
                            using (PdfHelper helper = new PdfHelper())
                            {
                                helper.Open(saveFileDialog.FileName);
                                foreach (string f in files)
                                {
                                    Uri uri = new Uri(f, UriKind.RelativeOrAbsolute);
                                    JpegBitmapDecoder decoder = new JpegBitmapDecoder(uri, BitmapCreateOptions.None, BitmapCacheOption.None);
                                    BitmapSource bitmap = decoder.Frames[0];
                                    if (null != bitmap)
                                    {
                                        helper.AddImage(bitmap, 0);
                                    }
                                }
                                helper.Close();
                            }
                        }
                        catch (System.ComponentModel.Win32Exception e1)
                        {
                            // Win32 and COM errors, and any unlisted exception, are reported as
                            // out-of-memory; IOException is reported as a file in use.
                            fileSaveStatus = ScanFileSaveError.FileSave_OutOfMemory;
                        }
                        catch (System.Runtime.InteropServices.COMException e2)
                        {
                            fileSaveStatus = ScanFileSaveError.FileSave_OutOfMemory;
                        }
                        catch (System.IO.IOException e3)
                        {
                            fileSaveStatus = ScanFileSaveError.FileSave_FileOccupied;
                        }
                        catch
                        {
							fileSaveStatus = ScanFileSaveError.FileSave_OutOfMemory;
                        }

                        // Blocks until the progress window has loaded, then closes it.
                        CallbackMethod(null);
                    }));
                    // Cleared before the thread starts, so a Set left from an earlier save cannot
                    // release CallbackMethod too early.
                    asyncEvent.Reset();
                    thread.SetApartmentState(ApartmentState.STA);
                    // A foreground thread keeps the process alive until the PDF is written and
                    // closed.
                    thread.IsBackground = false;
                    thread.Start();

                    // The worker always ends by waiting in CallbackMethod for asyncEvent, which
                    // only pbw_Loaded sets. So this join cannot return true, and the modal
                    // progress window is shown for every save. ShowDialog returns once
                    // CallbackMethod closes it.
                    if (!thread.Join(100))
                    {
                        pbw = new ProgressBarWindow();
                        pbw.Owner = Application.Current.MainWindow;
                        pbw.Loaded += new RoutedEventHandler(pbw_Loaded);
                        pbw.ShowDialog();
                    }

                    // After the window closes, waits for the worker to return before
                    // fileSaveStatus is read.
                    thread.Join();

                    if (fileSaveStatus == ScanFileSaveError.FileSave_OutOfMemory)
                    {
                        MessageBoxEx.Show(MessageBoxExStyle.Yes, m_MainWin, (string)this.FindResource("ResStr_Operation_cannot_be_carried_out_due_to_insufficient_memory_or_hard_disk_space_Please_try_again_after_freeing_memory_or_hard_disk_space_"), (string)this.FindResource("ResStr_Error"));
                    }
                    else if (fileSaveStatus == ScanFileSaveError.FileSave_FileOccupied)
                    {
                        MessageBoxEx.Show(MessageBoxExStyle.Yes, m_MainWin, (string)this.FindResource("ResStr_picture_file_occupied"), (string)this.FindResource("ResStr_Warning"));
                    }
                }
            }

        }

        private void GetSelectedFile(List<string> files)
        {
            // Returns the m_pathOrig files of the checked pages in panel order, which becomes the
            // page order of the PDF.
            files.Clear();
            int selectedItemCount = GetSelectedItemCount();
            if (0 < selectedItemCount)
            {
                foreach (UIElement child in m_MainWin.winScanPreviewPage.image_wrappanel.Children)
                {
                    ImageItem imgItem = child as ImageItem;
                    if (null != imgItem)
                    {
                        if (imgItem.selectButton.IsChecked == true)
                        {
                            files.Add(imgItem.m_images.m_pathOrig);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 获取选中ItemImage序列
        /// </summary>
        /// <param name="ls"></param>
        private void GetSelectedNumber(List<int> ls)
        {
            // A null list is ignored. Otherwise it is refilled with the m_num of each checked
            // item, in panel order.
            if (null != ls)
            {
                ls.Clear();
                foreach (UIElement child in m_MainWin.winScanPreviewPage.image_wrappanel.Children)
                {
                    ImageItem imgItem = child as ImageItem;
                    if (null != imgItem)
                    {
                        if (imgItem.selectButton.IsChecked == true)
                        {
                            ls.Add(imgItem.m_num);
                        }
                    }
                }
            }
        }
        private bool DoseHasEnoughSpace(string strPath)    //是否有足够的磁盘空间
        {
            bool bRet = true;
            // The first three characters are taken as the drive root, so "D:\scans\a.pdf" gives
            // "D:\". A path shorter than three characters skips the check and counts as enough
            // space.
            if (3 <= strPath.Length)
            {
                string driverName = strPath.Substring(0, 3);
                long free = GetTotalFreeSpace(driverName);
                long needSpace = 0;
                // Adds the sizes of the original files of every numbered page, not only the
                // checked ones.
                foreach (Object obj in m_MainWin.winScanPreviewPage.image_wrappanel.Children)
                {
                    ImageItem imgItem = obj as ImageItem;
                    if (null != imgItem && 0 < imgItem.m_num)
                    {
                        FileInfo fi = new FileInfo(imgItem.m_images.m_pathOrig);
                        needSpace += fi.Length;
                    }
                }

                // The comparison is strict. When GetTotalFreeSpace finds no match it returns -1,
                // which makes the result false, as for a UNC path whose prefix is not a drive
                // root.
                bRet = (free > needSpace);
            }
            return bRet;
        }


        /// <summary>
        /// Checks every numbered page's original file, not only the checked ones; the first missing
        /// file returns false.
        /// </summary>
        private bool IsTempImageExist()
        {
            foreach (UIElement child in m_MainWin.winScanPreviewPage.image_wrappanel.Children)
            {
                ImageItem imgItem = child as ImageItem;
                if (null != imgItem)
                {
                    if (0 < imgItem.m_num)
                    {
                        if (true != System.IO.File.Exists(imgItem.m_images.m_pathOrig))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        private long GetTotalFreeSpace(string driveName)
        {
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                // DriveInfo.Name has the form "C:\", matching the three-character prefix taken in
                // DoseHasEnoughSpace, in either case.
                if (drive.IsReady)
                {
                    if (string.Compare(drive.Name, driveName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return drive.TotalFreeSpace;
                    }
                }
            }

            // -1 when no ready drive matches the prefix.
            return -1;
        }

        /// <summary>
        /// Runs on the PDF worker thread; the IAsyncResult argument is not read. The close is
        /// dispatched because the progress window belongs to the UI thread.
        /// </summary>
        void CallbackMethod(IAsyncResult ar)
        {
            asyncEvent.WaitOne();
            if (pbw != null)
                pbw.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    pbw.Close();
                }));
        }

        /// <summary>
        /// Releases CallbackMethod only once the progress window exists, so it can be closed.
        /// </summary>
        void pbw_Loaded(object sender, RoutedEventArgs e)
        {
            asyncEvent.Set();
        }

    }
}
