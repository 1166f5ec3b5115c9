using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace VOP
{
    /// <summary>
    /// One scanned page in the preview: its thumbnail and the check box that selects it.
    /// </summary>
    public partial class ImageItem : UserControl
    {
        /// <summary>
        /// Raised whenever the check box changes, so the preview can update its buttons.
        /// </summary>
        public event RoutedEventHandler ImageSingleClick;
        public event RoutedEventHandler ImageDoubleClick;

        /// <summary>
        /// 1-based position in the preview panel.
        /// </summary>
        public int m_num = 0;

        /// <summary>
        /// False when the thumbnail could not be loaded.
        /// </summary>
        public bool m_iSimgReady = false;

        private ScanFiles _images;
        private bool m_skipMouseUp = false;

        public ImageItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting the files loads the thumbnail. The picture is read into memory and the cache is
        /// skipped, so an edited file of the same name is shown and stays free to be rewritten.
        /// </summary>
        public ScanFiles m_images
        {
            get
            {
                return _images;
            }
            set
            {
                _images = value;
                m_iSimgReady = false;
                try
                {
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                    image.UriSource = new Uri(value.m_pathThumb, UriKind.RelativeOrAbsolute);
                    image.EndInit();
                    imgThumb.Source = image;
                    m_iSimgReady = true;
                }
                catch (Exception)
                {
                    imgThumb.Source = null;
                }
            }
        }

        private void OnSelectButtonChanged(object sender, RoutedEventArgs e)
        {
            if (ImageSingleClick != null)
            {
                ImageSingleClick(this, e);
            }
        }

        private void OnImageMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_skipMouseUp = false;
            if (2 == e.ClickCount)
            {
                // The first click already toggled the check box; the up of the second one does not.
                m_skipMouseUp = true;
                if (ImageDoubleClick != null)
                {
                    ImageDoubleClick(this, e);
                }
            }
        }

        private void OnImageMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (m_skipMouseUp)
            {
                m_skipMouseUp = false;
                return;
            }
            selectButton.IsChecked = (selectButton.IsChecked != true);
        }
    }
}
