/*
 * Shows a confirmation step in the copy flow. On load it sets title and guide text for duplex or
 * N-in-1 copying and a static picture. The back and completed buttons swap the main window's
 * sub-page view to the copy page or the file selection page. PassStatus enables the completed
 * button only when the machine is not offline. The gif paths in gifs can be cycled in the same
 * image, moving forward when an animation completes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WpfAnimatedGif;

namespace VOP {
    /// Interaction logic for CopyConfirmAlpha.xaml
    public partial class CopyConfirmAlpha : UserControl {

        /// <summary>
        /// Starts as Offline until PassStatus supplies a real status.
        /// </summary>
        private EnumStatus m_currentStatus = EnumStatus.Offline;
        private bool m_isCopyAction = false;
        private MainWindow _MainWin = null;
        /// <summary>
        /// Falls back to the application's main window whenever no window has been assigned.
        /// </summary>
        public MainWindow m_MainWin {
            get {
                if(  _MainWin == null) {
                    return (MainWindow)(Application.Current.MainWindow);
                }
                return _MainWin;

            }
            set {
                _MainWin = value;
            }
        }
        public CopyPage_plus_D m_copyPage = null;
        private byte m_toner = 0;

        private EnumMachineJob m_oldJob = EnumMachineJob.NormalCopyJob;
        private WpfAnimatedGif.ImageAnimationController _controller = null;
        public string[] gifs;
        private int m_curIndex = 0;

        public CopyConfirmAlpha() {
            InitializeComponent();
        }
        private void InitFontSize() {
            String culter = App.GetCultureStr();
            if ( culter == "zh-CN") {
                tbGuide.FontSize = 14;
                return;                     
            }
            tbGuide.FontSize = 12;
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            InitFontSize();
            this.m_isCopyAction = false;

            // m_copyPage must be set before loading. Duplex wins over N-in-1; if neither is set,
            // the texts from the markup stay.
            if (  this.m_copyPage.m_duplexCopy != default(EnumDuplexCopyType)  ) {
                this.tbTitle.Text = (string)this.TryFindResource("ResStr_duplex_copy");
                this.tbGuide.Text = (string)this.TryFindResource("ResStr_duplex_copy_Msg_2");
            } else if (  this.m_copyPage.m_nin1 != default(EnumNin1) ) {
                this.tbTitle.Text = (string)this.TryFindResource("ResStr_N_in_1_Copy_Title");
                this.tbGuide.Text = (string)this.TryFindResource("ResStr_duplex_copy_Msg_3");
            }

            img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("Images\\copy_2.png", UriKind.RelativeOrAbsolute));
        }

        private void OnBackArrowButtonClick(object sender, RoutedEventArgs e) {
            this.m_MainWin.subPageView.Child = this.m_MainWin.winCopyPage_plus_D;
        }

        private void CompletedButtonClick(object sender, RoutedEventArgs e) {
            m_MainWin.subPageView.Child = m_MainWin.winFileSelectionPage;
        }
        public void PassStatus(EnumStatus st, EnumMachineJob job, byte toner) {
            this.m_toner = toner;
            this.m_oldJob = job;
            this.m_currentStatus = st;
            // Completed is enabled only when PassStatus reports a status that is not offline.
            btnCompleted.IsEnabled = !common.IsOffline(m_currentStatus);
        }

        private void AnimationCompleted(object sender, RoutedEventArgs e) {
            SwitchPic(true);
        }

        private void SwitchPic(bool bNext) {
            if ( bNext )
                ++m_curIndex;
            else
                --m_curIndex;
            // The index wraps in both directions. With 3 gifs, moving forward from 2 gives 3 % 3 =
            // 0; moving back from 0 gives -1 % 3 = -1, then adding 3 gives 2.
            m_curIndex %= gifs.Length;
            if ( m_curIndex < 0 )
                m_curIndex += gifs.Length;

            var image = new System.Windows.Media.Imaging.BitmapImage();
            image.BeginInit();
            image.UriSource = new System.Uri(gifs[m_curIndex], UriKind.RelativeOrAbsolute);
            image.EndInit();

            ImageBehavior.SetAnimatedSource(img, image);
            // The controller is read after the new source is set, so playback restarts from frame
            // 0 of the new gif.
            _controller = ImageBehavior.GetAnimationController(img);
            if ( _controller != null ) {
                _controller.GotoFrame(0);
                _controller.Play();
            }
        }

    }
}
