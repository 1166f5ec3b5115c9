/*
 * Shows a notice dialog whose text carries four markers, {0} to {3}. On load the text is cut at
 * them into five text blocks, and the window is then made taller if btnReference needs more than
 * the designed space. Agree ends ShowDialog with true; Cancel and Close end it with false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Input;

namespace VOP
{
    /// <summary>
    /// AgreementOnlineRemotePrintWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AgreementOnlineRemotePrintWindow : Window
    {
        public AgreementOnlineRemotePrintWindow()
        {
            InitializeComponent();

            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void AdjustWindowHeight()
        {
            int defaultHeight = 128;

            // Height in device-independent units, counting btnReference's top and bottom margins;
            // 128 is the space the layout was built for.
            double dcrHeight = this.btnReference.ActualHeight + this.btnReference.Margin.Top + this.btnReference.Margin.Bottom;

            int iHeight = (int)Math.Round(dcrHeight, 0);   // 元素的实际高度

            if (iHeight <= defaultHeight)
            {
                return;
            }
            else
            {
                IntPtr hWindow = new WindowInteropHelper(this).Handle;

                Win32Rect oWin32Rect = new Win32Rect();
                dll.GetClientRect(hWindow, out oWin32Rect);
                int w = oWin32Rect.right - oWin32Rect.left;
                int h = oWin32Rect.bottom - oWin32Rect.top;

                // fScale converts the offset from device-independent units into the pixel units
                // that GetClientRect and SetWindowPos use.
                float fScale = (float)dll.GetDpiForWindow(hWindow) / (float)dll.DpiBase;

                int iOffset = iHeight - defaultHeight;

                // Example: a 160-unit btnReference gives iOffset 32; with fScale 1.5 the client
                // height grows by 48 pixels while border.Height grows by 32 units, keeping both in
                // step.
                h += (int)Math.Round(iOffset * fScale);

                // Only the size changes; position, z-order and activation are left as they are.
                dll.SetWindowPos(hWindow, IntPtr.Zero, 0, 0, w, h, SetWindowPosFlags.NOZORDER | SetWindowPosFlags.NOMOVE | SetWindowPosFlags.NOACTIVATE);

                this.border.Height += iOffset;
            }
        }

        public Uri privaryUri = null;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 高亮
            string status = this.NoticeContent.Text;

            // Example: "A{0}B{1}C{2}D{3}E" splits into A to E. With fewer than four markers the
            // text, markers included, is left untouched, and any part past the fifth is dropped.
            string[] dataArray = status.Split(new string[] { "{0}", "{1}", "{2}", "{3}" }, StringSplitOptions.None);

            if (dataArray.Length > 4)
            {
                this.NoticeContent.Text = dataArray[0];
                this.content1.Text = dataArray[1];
                this.content2.Text = dataArray[2];
                this.content3.Text = dataArray[3];
                this.content4.Text = dataArray[4];
            }

            AdjustWindowHeight();
        }

        private void btnAgree_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                // Begin dragging the window
                if (e.OriginalSource is System.Windows.Controls.Border) DragMove();
            }
        }
    }
}
