/*
 * Shows scanned pages as ImageItem thumbnails in a wrap panel and lets the user select, delete,
 * save and reorder them by drag and drop, or leave the view. Scanning, saving, deleting and
 * renumbering are handed to m_scanPage, and navigation swaps MainWindow.subPageView.Child to
 * another page. On each Loaded event the control sets the empty-state view and the button states
 * from the current selection. It also shows a success toast once and registers btnSave with the
 * toast helper that explains why Save is disabled. The select-all handlers read the scan page's
 * IsImageItemClick flag to decide whether to change the items.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Diagnostics;

namespace VOP
{
    /// <summary>
    /// ScanPreviewAlpha.xaml 的交互逻辑
    /// </summary>
    public partial class ScanPreviewAlpha : UserControl
    {
        /// <summary>
        /// Falls back to the application's main window, cast to MainWindow, until a window is
        /// assigned.
        /// </summary>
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
        public ScanPageAlpha m_scanPage;
        private MainWindow _MainWin;
        private ToastHelper m_NormalToastHelper = new ToastHelper();
        private DisabledToastHelper m_disabledToastHelper = new DisabledToastHelper();
        /// <summary>
        /// There is no getter; the setter passes the same window to both toast helpers.
        /// </summary>
        public Window ToastRootWindow
        {
            set
            {
                m_NormalToastHelper.RootWindow = value;
                m_disabledToastHelper.RootWindow = value;
            }
        }
        /// <summary>
        /// Set to true on the first Loaded event so the success toast is not shown again; nothing
        /// in this class resets it.
        /// </summary>
        public bool hasToastShowed;
        public ScanPreviewAlpha()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The click is passed to the disabled-toast helper only while Save is disabled.
        /// </summary>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!btnSave.IsEnabled)
            {
                m_disabledToastHelper.OnMouseClickEvent(e);
            }
        }
        /// <summary>
        /// Runs on every Loaded event, after the one-time toast.
        /// </summary>
        private void init_toast_helper()
        {
            m_disabledToastHelper.ToastText = this.TryFindResource("ResStr_SelectFile_Notification") as string;
            m_disabledToastHelper.AddObserveElement(btnSave);
        }


        /// <summary>
        /// Chooses between the thumbnail panel and the empty placeholder by child count, so it must
        /// run after anything adds or removes children.
        /// </summary>
        public void RefreshScannedPages()
        {
            if (image_wrappanel.Children.Count > 0)
            {
                image_wrappanel.Visibility = System.Windows.Visibility.Visible;
                emptyGrid.Visibility = System.Windows.Visibility.Collapsed;
                emptyGridText.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                image_wrappanel.Visibility = System.Windows.Visibility.Collapsed;
                emptyGrid.Visibility = System.Windows.Visibility.Visible;
                emptyGridText.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Delete and Save are enabled when at least one item is checked. For example, with
            // three thumbnails and one checked, cnt is 1 and both buttons are enabled.
            int cnt = 0;//判断列表内是否有已选图片，显示删除与保存按钮
            RefreshScannedPages();
            foreach (UIElement curImg in image_wrappanel.Children)
            {
                ImageItem imageitem = curImg as ImageItem;
                if (imageitem != null)
                {
                    if (imageitem.selectButton.IsChecked == true)
                    {
                        cnt++;
                    }
                }
            }
            if (cnt > 0)
            {
                DeleteButton.IsEnabled = true;
                btnSave.IsEnabled = true;
            }
            else
            {
                DeleteButton.IsEnabled = false;
                btnSave.IsEnabled = false;
            }
            //全选按钮是否显示
            if (image_wrappanel.Children.Count > 0)
            {
                SelectAllButton.IsEnabled = true;
            }
            else
            {
                SelectAllButton.IsEnabled = false;
            }
            //toast
            if (!hasToastShowed)
            {
                // The flag is set before the toast is shown, so a later Loaded event skips this
                // block.
                hasToastShowed = true;

                this.ToastRootWindow = m_MainWin;
                m_NormalToastHelper.ShowToast(this.TryFindResource("ResStr_ScanSuccess_Notification") as string, 3);
            }
            init_toast_helper();
        }


        private void ScanClick(object sender, RoutedEventArgs e)
        {
            if (m_scanPage != null)
            {
                m_scanPage.DoScanning();
            }
        }


        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            // Unlike the Completed handler, this leaves the thumbnails in the panel.
            m_MainWin.subPageView.Child = m_MainWin.winFileSelectionPage;
        }

        //窗口左上角箭头 回到扫描主界面
        private void OnBackArrowButtonClick(object sender, RoutedEventArgs e)
        {
            m_MainWin.subPageView.Child = m_MainWin.winScanPage;
        }

        private void CompletedButtonClick(object sender, RoutedEventArgs e)
        {
            // The thumbnails are cleared before the view returns to file selection.
            image_wrappanel.Children.Clear();
            m_MainWin.subPageView.Child = m_MainWin.winFileSelectionPage;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (m_scanPage != null)
            {
                m_scanPage.SaveFiles();
            }
        }

        private void OnDeleteButtonClick(object sender, RoutedEventArgs e)
        {
            // The panel visibility is refreshed afterwards because the scan page may have removed
            // children; the refresh runs even when m_scanPage is null.
            if (m_scanPage != null)
            {
                m_scanPage.DeleteAllImages();
            }
            RefreshScannedPages();
        }

        private void OnSelectAllButtonChecked(object sender, RoutedEventArgs e)
        {
            // When the scan page has set IsImageItemClick, the flag is cleared and the items are
            // left unchanged; otherwise every ImageItem is checked. m_scanPage is used here
            // without a null check.
            if (m_scanPage.IsImageItemClick)
            {
                m_scanPage.IsImageItemClick = false;
            }
            else
            {
                foreach (UIElement curImg in image_wrappanel.Children)
                {
                    ImageItem imageitem = curImg as ImageItem;
                    if (imageitem != null)
                    {
                        imageitem.selectButton.IsChecked = true;
                    }
                }
            }
        }

        private void OnSelectAllButtonUnChecked(object sender, RoutedEventArgs e)
        {
            // This mirrors the checked handler: the flag is cleared, or else every item is
            // unchecked.
            if (m_scanPage.IsImageItemClick)
            {
                m_scanPage.IsImageItemClick = false;
            }
            else
            {
                foreach (UIElement curImg in image_wrappanel.Children)
                {
                    ImageItem imageitem = curImg as ImageItem;
                    if (imageitem != null)
                    {
                        imageitem.selectButton.IsChecked = false;
                    }
                }
            }
        }

        //打开输出路径
        private void btnOpenPath_Click(object sender, RoutedEventArgs e)
        {
            // Any exception from starting Explorer is swallowed, so a missing path does nothing
            // visible.
            try
            {
                Process.Start("explorer.exe", m_MainWin.vopSettings.m_scanPath);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Set on the preview left-button-down event and measured against the window root, because
        /// GetPosition(null) is used in both handlers.
        /// </summary>
        Point startPoint;
        private void List_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            startPoint = e.GetPosition(null);
        }
        private void List_MouseMove(object sender, MouseEventArgs e)
        {
            Point mousePos = e.GetPosition(null);
            Vector diff = startPoint - mousePos;

            // A drag begins only while the left button is held and the pointer has moved beyond
            // the system minimum distance on either axis. For example, if the minimum is 4 px, a 5
            // px horizontal move starts it.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Get the dragged ImageItem
                WrapPanel listView = sender as WrapPanel;
                ImageItem listViewItem = FindAnchestor<ImageItem>((DependencyObject)e.OriginalSource);

                // Initialize the drag & drop operation
                if ((Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                     Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance) && listView != null && listViewItem != null)
                {
                    // The format key "myFormat" must match the checks in DragEnter and Drop.
                    DataObject dragData = new DataObject("myFormat", listViewItem);
                    DragDrop.DoDragDrop(listView, dragData, DragDropEffects.Move);
                }
            }
        }
        private void DropList_DragEnter(object sender, DragEventArgs e)
        {
            // Drop is refused when the custom format is missing or when the sender is the event
            // source.
            if (!e.Data.GetDataPresent("myFormat") ||
                sender == e.Source)
            {
                e.Effects = DragDropEffects.None;
            }
        }

        private void DropList_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("myFormat"))
            {
                // Get the drop ImageItem destination
                ImageItem listViewItemDest = FindAnchestor<ImageItem>((DependencyObject)e.OriginalSource);
                // Get the ImageItem object that is being dragged
                ImageItem dataSource = e.Data.GetData("myFormat") as ImageItem;

                // Get the WrapPanel
                WrapPanel wpResorted = sender as WrapPanel;

                if (listViewItemDest != null && dataSource != null && wpResorted != null)
                {
                    wpResorted.Children.Remove(dataSource);
                    // The target's m_num is used as a 1-based position, and the insert happens
                    // after the removal. With A B C D, dropping D on B (m_num 2) gives A B C, then
                    // the insert at index 1 gives A D B C. Dropping A on C (m_num 3) gives B C A
                    // D.
                    wpResorted.Children.Insert(listViewItemDest.m_num-1, dataSource);
                    if (m_scanPage != null)
                    {
                        // The scan page is asked to update image numbers after the order changes.
                        m_scanPage.UpdateImageNumber();
                    }
                }
            }
        }

        /// <summary>
        /// Walks up the visual parents from the hit element and returns the first element of type
        /// T, or null if the root is reached without one.
        /// </summary>
        private static T FindAnchestor<T>(DependencyObject current) where T : DependencyObject
        {
            do
            {
                if (current is T)
                {
                    return (T)current;
                }
                current = VisualTreeHelper.GetParent(current);
            }
            while (current != null);
            return null;
        }
    }
}
