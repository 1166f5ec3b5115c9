using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using VOP.Controls;

namespace VOP
{
    /// <summary>
    /// Rotates a scanned page and sets its contrast and brightness through VopHelper.exe, which
    /// ships beside VOP.exe. Opened by a double-click on a thumbnail of the scan preview.
    /// </summary>
    public partial class ScanPreviewEditorPage : UserControl
    {
        public ImageItem m_img;
        public ScanFiles m_images;

        private MainWindow _MainWin;
        private int m_angle = 0;
        private string m_pathPreview = "";
        private bool m_ready = false;

        public MainWindow m_MainWin
        {
            get
            {
                if (_MainWin == null)
                {
                    return (MainWindow)Application.Current.MainWindow;
                }
                return _MainWin;
            }
            set
            {
                _MainWin = value;
            }
        }

        public ScanPreviewEditorPage()
        {
            InitializeComponent();
        }

        private void PageOnLoaded(object sender, RoutedEventArgs e)
        {
            // The sliders are reset before the page is ready, so no preview is made for it.
            m_ready = false;
            m_angle = 0;
            sliderContrast.Value = 0;
            sliderBrightness.Value = 0;
            m_pathPreview = Path.Combine(Path.GetDirectoryName(m_images.m_pathView), "vopEdit" + Path.GetFileName(m_images.m_pathView));
            ShowImage(m_images.m_pathView);
            m_ready = true;
        }

        private void OnRotateLeftClick(object sender, RoutedEventArgs e)
        {
            m_angle = (m_angle + 270) % 360;
            UpdatePreview();
        }

        private void OnRotateRightClick(object sender, RoutedEventArgs e)
        {
            m_angle = (m_angle + 90) % 360;
            UpdatePreview();
        }

        private void OnSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (m_ready)
            {
                UpdatePreview();
            }
        }

        private bool IsChanged()
        {
            return 0 != m_angle || 0 != (int)sliderContrast.Value || 0 != (int)sliderBrightness.Value;
        }

        /// <summary>
        /// The view picture is edited into a file of its own, which is shown.
        /// </summary>
        private void UpdatePreview()
        {
            if (!IsChanged())
            {
                ShowImage(m_images.m_pathView);
            }
            else if (RunVopHelper(m_images.m_pathView, m_pathPreview))
            {
                ShowImage(m_pathPreview);
            }
        }

        private void ShowImage(string path)
        {
            try
            {
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                image.UriSource = new Uri(path, UriKind.RelativeOrAbsolute);
                image.EndInit();
                imgPreview.Source = image;
            }
            catch (Exception)
            {
                imgPreview.Source = null;
            }
        }

        /// <summary>
        /// Runs VopHelper.exe src dst angle contrast brightness and waits for it.
        /// </summary>
        private bool RunVopHelper(string src, string dst)
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo();
                info.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VopHelper.exe");
                info.Arguments = string.Format("\"{0}\" \"{1}\" {2} {3} {4}", src, dst, m_angle, (int)sliderContrast.Value, (int)sliderBrightness.Value);
                info.UseShellExecute = false;
                info.CreateNoWindow = true;
                using (Process process = Process.Start(info))
                {
                    process.WaitForExit();
                    return 0 == process.ExitCode && File.Exists(dst);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The original that goes into the PDF and the view and thumbnail pictures are edited into
        /// new files of the cache folder (the original may still be held open by a PDF save); the
        /// JPEG in the scan folder is edited in place.
        /// </summary>
        private void ApplyButtonClick(object sender, RoutedEventArgs e)
        {
            if (IsChanged())
            {
                bool ok = true;
                string tick = (Environment.TickCount & int.MaxValue).ToString("D10");
                string[] sources = new string[] { m_images.m_pathOrig, m_images.m_pathView, m_images.m_pathThumb };
                string[] edited = new string[sources.Length];
                for (int i = 0; i < sources.Length && ok; i++)
                {
                    edited[i] = Path.Combine(Path.GetDirectoryName(sources[i]), "vopEdit" + i + tick + ".jpg");
                    ok = RunVopHelper(sources[i], edited[i]);
                }

                if (ok)
                {
                    m_images.m_pathOrig = edited[0];
                    m_images.m_pathView = edited[1];
                    m_images.m_pathThumb = edited[2];
                    if (File.Exists(m_images.m_vopScanPath))
                    {
                        ok = RunVopHelper(m_images.m_vopScanPath, m_images.m_vopScanPath);
                    }

                    // The setter loads the edited thumbnail.
                    m_img.m_images = m_images;
                }

                if (!ok)
                {
                    MessageBoxEx.Show(MessageBoxExStyle.Yes, m_MainWin, (string)this.FindResource("ResStr_Scan_Edit_Fail"), (string)this.FindResource("ResStr_Error"));
                }
            }
            BackToPreview();
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            BackToPreview();
        }

        private void OnBackArrowButtonClick(object sender, RoutedEventArgs e)
        {
            BackToPreview();
        }

        private void BackToPreview()
        {
            imgPreview.Source = null;
            try
            {
                if (File.Exists(m_pathPreview))
                {
                    File.Delete(m_pathPreview);
                }
            }
            catch
            {
            }
            m_MainWin.subPageView.Child = m_MainWin.winScanPreviewPage;
        }
    }
}
