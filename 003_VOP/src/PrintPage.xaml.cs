using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using VOP.Controls;

namespace VOP
{
    /// <summary>
    /// The print page: the files chosen on the home page, their settings (PrintSettingPageAlpha),
    /// the picture editor (PrintPreviewEditorPage) and the print. Pictures go through the device
    /// DLL's image print job, documents through the program Windows registers to print them.
    /// </summary>
    public partial class PrintPage : UserControl
    {
        /// <summary>
        /// The kind of job; it goes to dll.SetPrinterInfo as sbyte (DeviceInfoView's test picture sends 2).
        /// </summary>
        public enum PrintType
        {
            PrintFile = 0,
            PrintFile_Image = 1,
            PrintImages = 2,
            PrintIdCard = 3,
            PrintFile_Txt = 4,
            PrintFile_Pdf = 5,
            PrintFile_PPT = 6,
            PrintOfficeDoc = 7,
        }

        // The device DLL's job type for pictures, as DeviceInfoView's test page starts it.
        private const int c_pictureJob = 11;

        public EnumStatus m_currentStatus = EnumStatus.Offline;
        public bool IsCopiesValidate = true;
        public PrintSettingPageAlpha settingPage = null;
        public PrintPreviewEditorPage previewEditorPage = new PrintPreviewEditorPage();
        private List<string> m_filePaths = new List<string>();
        private MainWindow _MainWin = null;

        /// <summary>
        /// Falls back to the application's main window when no window has been assigned.
        /// </summary>
        public MainWindow m_MainWin
        {
            get
            {
                if (_MainWin == null)
                    return (MainWindow)Application.Current.MainWindow;
                return _MainWin;
            }
            set { _MainWin = value; }
        }

        public PrintType CurrentPrintType { get; set; }

        public List<string> FilePaths
        {
            get { return m_filePaths; }
            set
            {
                m_filePaths = value;
                ImagePreview.ClearSettings();
                lstFiles.Items.Clear();
                foreach (string path in m_filePaths)
                    lstFiles.Items.Add(Path.GetFileName(path));
                lstFiles.SelectedIndex = 0;
            }
        }

        public PrintPage()
        {
            InitializeComponent();
        }

        private bool IsPictureJob
        {
            get { return CurrentPrintType == PrintType.PrintImages || CurrentPrintType == PrintType.PrintFile_Image; }
        }

        private void PrintPageOnLoaded(object sender, RoutedEventArgs e)
        {
            // New files or another printer: a new settings page reads the driver's settings when it loads.
            if (settingPage == null || FileSelectionPage.IsInitPrintSettingPage)
            {
                settingPage = new PrintSettingPageAlpha();
                FileSelectionPage.IsInitPrintSettingPage = false;
            }
            settingPage.m_MainWin = m_MainWin;
            settingPage.m_CurrentPrintType = CurrentPrintType;
            settingView.Content = settingPage;
            btnPreview.IsEnabled = IsPictureJob;
            ShowSelectedFile();
            PrintButton.IsEnabled = !common.IsOffline(m_currentStatus) && IsCopiesValidate;
        }

        private void lstFiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ShowSelectedFile();
        }

        private string SelectedPath
        {
            get { return lstFiles.SelectedIndex >= 0 && lstFiles.SelectedIndex < m_filePaths.Count ? m_filePaths[lstFiles.SelectedIndex] : null; }
        }

        /// <summary>
        /// A picture is shown turned as edited; a document as its name, type and size.
        /// </summary>
        private void ShowSelectedFile()
        {
            string path = SelectedPath;
            imgPreview.Source = null;
            imgPreview.Visibility = IsPictureJob ? Visibility.Visible : Visibility.Collapsed;
            filePreview.Visibility = IsPictureJob ? Visibility.Collapsed : Visibility.Visible;
            if (path == null)
                return;
            if (IsPictureJob)
            {
                imgPreview.Source = Rotate(ImagePreview.LoadImage(path, 400), ImagePreview.GetRotation(path));
            }
            else
            {
                filePreview.FileTitle = Path.GetFileName(path);
                filePreview.FileType = Path.GetExtension(path).TrimStart('.').ToUpper();
                filePreview.FileInfo = (new FileInfo(path).Length + 1023) / 1024 + " KB";
            }
        }

        private static BitmapSource Rotate(BitmapSource source, int angle)
        {
            return angle == 0 ? source : new TransformedBitmap(source, new RotateTransform(angle));
        }

        private void OnPreviewButtonClick(object sender, RoutedEventArgs e)
        {
            // The settings go to the driver first; the settings page reads them back on return.
            if (IsCopiesValidate)
                settingPage.SaveSettings();
            previewEditorPage.m_MainWin = m_MainWin;
            previewEditorPage.myImagePreview.ImagePath = SelectedPath;
            m_MainWin.subPageView.Child = previewEditorPage;
        }

        private void OnBackArrowButtonClick(object sender, RoutedEventArgs e)
        {
            m_MainWin.subPageView.Child = m_MainWin.winFileSelectionPage;
        }

        private void OnPrintButtonClick(object sender, RoutedEventArgs e)
        {
            string printer = m_MainWin.winFileSelectionPage.m_selectedPrinter;
            List<string> files = new List<string>(m_filePaths);
            List<int> rotations = files.Select(ImagePreview.GetRotation).ToList();
            bool pictures = IsPictureJob;
            int duplex = settingPage.m_duplexPrint;
            bool portrait = settingPage.m_paperOrientation == (sbyte)EnumOrientation.Portrait;

            // The settings saved here, not the driver's initial ones (the test page passes true).
            dll.SetPrinterSettingsInitData(false);
            settingPage.SaveSettings();
            int scaling = settingPage.m_scalingRatio;

            PrintError result = PrintError.Print_OK;
            ProgressBarWindow pbw = new ProgressBarWindow();
            pbw.Owner = Window.GetWindow(this);
            pbw.Loaded += delegate
            {
                Thread workerThread = new Thread(delegate()
                {
                    try
                    {
                        result = pictures ? PrintPictures(printer, files, rotations, duplex, portrait, scaling) : PrintDocuments(printer, files);
                    }
                    catch (Exception)
                    {
                        // A file gone, unreadable, or with no program registered to print it.
                        result = PrintError.Print_Operation_Fail;
                    }
                    pbw.Dispatcher.BeginInvoke(new Action(pbw.Close));
                });
                workerThread.SetApartmentState(ApartmentState.STA);
                workerThread.Start();
            };
            pbw.ShowDialog();

            if (result != PrintError.Print_OK)
            {
                MessageBoxEx.Show(MessageBoxExStyle.Yes, m_MainWin, (string)this.TryFindResource("ResStr_Print_Fail"), (string)this.TryFindResource("ResStr_Error"));
                return;
            }
            m_MainWin.subPageView.Child = m_MainWin.winFileSelectionPage;
            ToastWindow toast = new ToastWindow((string)this.TryFindResource("ResStr_Print_Job_Sent"), 5);
            toast.WindowStartupLocation = WindowStartupLocation.Manual;
            toast.Left = m_MainWin.Left + ((m_MainWin.Width - toast.Width) / 2);
            toast.Top = m_MainWin.Top + (380) * App.gScalingRate;
            toast.ShowDialog();
        }

        /// <summary>
        /// The device DLL's image job, as DeviceInfoView's test page runs it: every page of every
        /// picture, turned as edited in the preview.
        /// </summary>
        private static PrintError PrintPictures(string printer, List<string> files, List<int> rotations, int duplex, bool portrait, int scaling)
        {
            if (!dll.PrintInit(printer, Path.GetFileName(files[0]), c_pictureJob, null, true, duplex, portrait, scaling))
                return PrintError.Print_Operation_Fail;
            using (IdCardPrintHelper helper = new IdCardPrintHelper())
            {
                for (int i = 0; i < files.Count; i++)
                {
                    BitmapDecoder decoder = BitmapDecoder.Create(new Uri(files[i]), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                    foreach (BitmapFrame frame in decoder.Frames)
                        helper.AddImage(Rotate(frame, rotations[i]));
                }
                return (PrintError)dll.DoPrintIdCard();
            }
        }

        /// <summary>
        /// Hands each document to the program Windows registers to print it, on the chosen printer
        /// where that program offers "printto"; the driver holds the saved settings.
        /// </summary>
        private static PrintError PrintDocuments(string printer, List<string> files)
        {
            foreach (string path in files)
            {
                ProcessStartInfo info = new ProcessStartInfo(path);
                info.UseShellExecute = true;
                info.WindowStyle = ProcessWindowStyle.Hidden;
                if (info.Verbs.Any(v => string.Equals(v, "printto", StringComparison.OrdinalIgnoreCase)))
                {
                    info.Verb = "printto";
                    info.Arguments = "\"" + printer + "\"";
                }
                else
                {
                    info.Verb = "print";
                }
                Process.Start(info);
            }
            return PrintError.Print_OK;
        }

        public void PassStatus(EnumStatus st, EnumMachineJob job, byte toner)
        {
            m_currentStatus = st;
            PrintButton.IsEnabled = !common.IsOffline(m_currentStatus) && IsCopiesValidate;
        }
    }
}
