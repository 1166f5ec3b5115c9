/*
 * Lets the user edit a print preview and then return to the print page. Back and Cancel discard
 * the edits through RestoreSettings, while Apply keeps them by saving the zoom scale and the
 * settings. m_MainWin must be assigned before any button is used.
 */
using System.IO.Packaging;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Runtime;
using VOP.Properties;
using System.Windows.Threading;

namespace VOP
{
    public partial class PrintPreviewEditorPage : System.Windows.Controls.UserControl
    {
        public MainWindow m_MainWin { get; set; }
        public PrintPreviewEditorPage()
        {
            InitializeComponent();
        }

        void PageOnLoaded(object sender, RoutedEventArgs e)
        {
        }

        void OnBackArrowButtonClick(object sender, RoutedEventArgs e)
        {
            myImagePreview.RestoreSettings();
            m_MainWin.subPageView.Child = m_MainWin.winPrintPage;
        }

        void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            myImagePreview.RestoreSettings();
            m_MainWin.subPageView.Child = m_MainWin.winPrintPage;
        }

        void ApplyButtonClick(object sender, RoutedEventArgs e)
        {
            // 将当前的设置遗留给全局。
            myImagePreview.SaveUIZoomScale();
            // Settings are stored before switching back to the print page.
            myImagePreview.SaveSettings();
            m_MainWin.subPageView.Child = m_MainWin.winPrintPage;
        }

        public void PassStatus(EnumStatus st, EnumMachineJob job, byte toner)
        {
        }
    }

}
