/*
 * Shows a cartridge notice whose text depends on App.gIsTonerEnd, then records the user's answer
 * in App.g_ShowTonerReplaceWin and closes. Buy, Neglect and Close all clear that flag and save
 * App.g_showTonerChangeTimes for the selected printer through StatusXmlHelper. Buy also first
 * opens the "cn_vmall" setting string. Bought sets the flag true and saves nothing. The m_MainWin
 * property supplies the printer selection the saves need.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using System.Xml; //XML
using System.Collections.ObjectModel;  //ObservableCollection

namespace VOP
{
    /// <summary>
    /// TonerEndBuyWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TonerEndBuyWindow : Window
    {
        /// <summary>
        /// Backing field for m_MainWin; it stays null unless a caller assigns it.
        /// </summary>
        MainWindow _MainWin;

        public MainWindow m_MainWin
        {
            set { _MainWin = value; }
            get
            {
                // With no assigned owner, the getter falls back to the application's main window,
                // so the save handlers can still reach winFileSelectionPage.
                if (_MainWin == null)
                    return (MainWindow)Application.Current.MainWindow;
                return _MainWin;
            }
        }
        
        public TonerEndBuyWindow()
        {
            InitializeComponent();

            // Mirrors the layout for right-to-left UI languages.
            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }

            // TryFindResource returns null for a missing key, so a missing string leaves the text
            // block empty instead of throwing.
            if (App.gIsTonerEnd)
            {
                txtTonerEnd.Text = (string)TryFindResource("ResStr_Drum_Cartridge_Exhaustion_Notice");
            }
            else
            {
                txtTonerEnd.Text = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_One");
            }
        }

        /// <summary>
        /// TitleBar事件处理函数
        /// </summary>
        public void Title_MouseButtonEventHandler(object sender, MouseButtonEventArgs e)
        {
            // DragMove lets the custom title bar move the window, and it needs the left mouse
            // button to be held down.
            this.DragMove();
        }
        
        private void btnBuy_Click(object sender, RoutedEventArgs e)
        {
            // Hands the setting string to Process.Start, so the flag and save steps below run only
            // if this call returns without throwing.
            Process.Start(MainWindow.GetSettingString("cn_vmall"));
            App.g_ShowTonerReplaceWin = false;

            // A false return only shows a message, and the window closes either way.
            if (StatusXmlHelper.SetShowTonerChangeTimes(m_MainWin.winFileSelectionPage.m_selectedPrinter, App.g_showTonerChangeTimes, App.pathShowTonerChangeTimesFile)==false)
            {
                MessageBox.Show("Save xml Document Failed..  ");
            }
          
            this.Close();

        }

        void btnBought_Click(object sender, RoutedEventArgs e)
        {
            // This is the only button here that sets the flag true, and it writes nothing to the
            // file.
            App.g_ShowTonerReplaceWin = true;
            this.Close();
        }

        void btnNeglect_Click(object sender, RoutedEventArgs e)
        {
            App.g_ShowTonerReplaceWin = false;
 

            if (StatusXmlHelper.SetShowTonerChangeTimes(m_MainWin.winFileSelectionPage.m_selectedPrinter, App.g_showTonerChangeTimes, App.pathShowTonerChangeTimesFile)==false)
            {
                MessageBox.Show("Save xml Document Failed..  ");
            }


            this.Close();
        }

        void btnClose_Click(object sender, RoutedEventArgs e)
        {
            App.g_ShowTonerReplaceWin = false;
         

            if ( StatusXmlHelper.SetShowTonerChangeTimes(m_MainWin.winFileSelectionPage.m_selectedPrinter, App.g_showTonerChangeTimes, App.pathShowTonerChangeTimesFile)==false)
            {
                MessageBox.Show("Save xml Document Failed..  ");
            }

            this.Close();
        }

    }
}
