/*
 * Shows a cartridge notice whose text and button labels are picked by App.g_TonerEndPage, and
 * returns the user's choice through App.g_ShowTonerReplaceWin. Page 1 shows the retry wording.
 * Every other value shows the first notice, which is "exhausted" or "replace" according to
 * App.gIsTonerEnd. Bought sets the flag true and closes without saving. Neglect first saves
 * App.g_showTonerChangeTimes for the printer selected on the main window's file selection page,
 * then clears the flag and closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml; //XML
using System.Collections.ObjectModel;  //ObservableCollection

namespace VOP
{
    /// <summary>
    /// TonerEndWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TonerEndWindow : Window
    {
        /// <summary>
        /// Backing field for m_MainWin; it is null until a caller assigns it.
        /// </summary>
        MainWindow _MainWin;

        public MainWindow m_MainWin
        {
            set { _MainWin = value; }
            get
            {
                // Falls back to the application's main window, which the Neglect handler needs in
                // order to read the selected printer.
                if (_MainWin == null)
                    return (MainWindow)Application.Current.MainWindow;
                return _MainWin;
            }
        }
      

        public TonerEndWindow()
        {
            InitializeComponent();

            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }

            // For example, a page of 1 gives the retry text. A page of 0, 2 or -1 all give the
            // first notice, because the default branch repeats case 0.
            switch (App.g_TonerEndPage)
            {
                case 0:
                    if (App.gIsTonerEnd)
                    {
                        txtTonerEnd.Text = (string)TryFindResource("ResStr_Drum_Cartridge_Exhaustion_Notice");
                    }
                    else
                    {
                        txtTonerEnd.Text = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_One");
                    }

                    // Only the labels change per page; the click handlers below never read
                    // g_TonerEndPage.
                    btn_Bought.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Bought");
                    btn_Neglect.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Cancel");
                    break;
                case 1:
                    // Page 1 ignores gIsTonerEnd, so the exhausted and replace cases get the same
                    // retry text.
                    txtTonerEnd.Text = (string)TryFindResource("ResStr_Replace_Cartridge_Retry_Notice");
                    btn_Bought.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Again");
                    btn_Neglect.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Cancel");
					break;
				default:
                    if (App.gIsTonerEnd)
                    {
                        txtTonerEnd.Text = (string)TryFindResource("ResStr_Drum_Cartridge_Exhaustion_Notice");
                    }
                    else
                    {
                        txtTonerEnd.Text = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_One");
                    }

                    btn_Bought.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Bought");
                    btn_Neglect.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Cancel");
                    break;
            }
        }

        /// <summary>
        /// TitleBar事件处理函数
        /// </summary>
        public void Title_MouseButtonEventHandler(object sender, MouseButtonEventArgs e)
        {
            // Lets the custom title bar drag the window, and it needs the left mouse button to be
            // held down.
            this.DragMove();
        }

        void btnBought_Click(object sender, RoutedEventArgs e)
        {
            // Sets the flag true and persists nothing, unlike Neglect.
            App.g_ShowTonerReplaceWin = true;
            this.Close();
        }

        void btnNeglect_Click(object sender, RoutedEventArgs e)
        {
            // The save happens before the flag is cleared. A failed save only shows a message, so
            // the flag is still cleared and the window still closes.
            if (StatusXmlHelper.SetShowTonerChangeTimes(m_MainWin.winFileSelectionPage.m_selectedPrinter, App.g_showTonerChangeTimes, App.pathShowTonerChangeTimesFile)==false)
            {
                MessageBox.Show("Save xml Document Failed..  ");
            }


            App.g_ShowTonerReplaceWin = false;

            this.Close();
        }

    }
}
