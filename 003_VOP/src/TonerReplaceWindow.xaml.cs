/*
 * Runs a four-page wizard that walks the user through replacing a toner cartridge. The integer
 * winPage records which page is on screen. Each page is drawn by the same set of assignments: an
 * image, an instruction string from resources, the Back/Next captions, visibility and margins, and
 * a page counter. The Next and Back handlers draw the neighbouring page and then move winPage,
 * while InitDefaultWin draws whatever page winPage already names. The window passes its outcome to
 * the rest of the app through static App flags: g_CheckTonerRecovery becomes true only when Finish
 * is pressed on the last page, and every other way out leaves it false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace VOP
{
    public partial class TonerReplaceWindow : Window
    {
        //parent windows setting
        private MainWindow _MainWin = null;

        /// <summary>
        /// Returns the explicitly assigned window if one was set, otherwise the application's main
        /// window cast to MainWindow; the save in btnBack_Click and btnClose_Click reads the
        /// selected printer through it.
        /// </summary>
        public MainWindow m_MainWin
        {
            get { return _MainWin ?? (MainWindow)Application.Current.MainWindow; }
            set { _MainWin = value; }
        }

        /// <summary>
        /// Current wizard page, 1 to 4. The field initializer runs before the constructor body, so
        /// the InitDefaultWin call in the constructor always sees 1; to open on another page, set
        /// this field and call InitDefaultWin again.
        /// </summary>
        public int winPage = 1;

        public TonerReplaceWindow()
        {
            InitializeComponent();

            // Mirrors the whole window layout for right-to-left languages; the page counters below
            // are also written reversed in that mode.
            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }

            // Draws the page named by winPage, which is page 1 at this point.
            InitDefaultWin();

            // Starts with recovery checking off, so only an explicit Finish on page 4 can turn it
            // on.
            App.g_CheckTonerRecovery = false;
        }

        #region //window dragmove method

        /// <summary>
        /// Lets the user drag the window by its title area; DragMove requires the left mouse button
        /// to be down when it is called.
        /// </summary>
        public void Title_MouseButtonEventHandler(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        #endregion

        /// <summary>
        /// Each case draws the page after the one currently shown and then advances winPage, so the
        /// case label is the page being left, not the page being drawn. Example: on page 2 (winPage
        /// == 2), case 2 loads TonerChange3.png, shows "3/4" and sets winPage to 3.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            switch (this.winPage)
            {
                // Draws page 1 but leaves winPage at 0, so a further Next click lands here again.
                case 0:
                    this.imgTonerChange.Source = new BitmapImage(new Uri("..\\Images\\TonerChange1.png", UriKind.RelativeOrAbsolute));
                    this.imgTonerChange.Margin = new Thickness(0, 0, 0, 0);
                    this.txtTonerChange.Text = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Two");
                    // Page 1 has nothing to go back to, so Back is hidden. Hidden still reserves
                    // its layout space, which is why both margins are reset to zero here.
                    this.btn_Back.Visibility = System.Windows.Visibility.Hidden;
                    this.btn_Back.Margin = new System.Windows.Thickness(0, 0, 0, 0);
                    this.btn_Next.Margin = new System.Windows.Thickness(0, 0, 0, 0);
                    this.btn_Back.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Back");
                    this.btn_Next.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Next");
                    // In right-to-left mode the counter is written reversed, for example "4/1"
                    // instead of "1/4", so it reads correctly when mirrored.
                    if (App.bFlowDirection_RightToLeft)
                    {
                        this.txtPage.Text = "4/1";
                    }
                    else
                    {
                        this.txtPage.Text = "1/4";
                    }
                    break;
                case 1:
                    this.imgTonerChange.Source = new BitmapImage(new Uri("..\\Images\\TonerChange2.png", UriKind.RelativeOrAbsolute));
                    this.imgTonerChange.Margin = new Thickness(0, 0, 0, 0);
                    this.txtTonerChange.Text = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Three");
                    this.btn_Back.Visibility = System.Windows.Visibility.Visible;
                    // Once Back is visible, the 200-unit right margin on Back and the 200-unit
                    // left margin on Next push the two buttons apart.
                    this.btn_Back.Margin = new System.Windows.Thickness(0, 0, 200, 0);
                    this.btn_Next.Margin = new System.Windows.Thickness(200, 0, 0, 0);
                    this.btn_Back.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Back");
                    this.btn_Next.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Next");
                    
                    if (App.bFlowDirection_RightToLeft)
                    {
                        this.txtPage.Text = "4/2";
                    }
                    else 
                    {
                        this.txtPage.Text = "2/4";
                    }
                    this.winPage = 2;
                    break;
                case 2:
                    this.imgTonerChange.Source = new BitmapImage(new Uri("..\\Images\\TonerChange3.png", UriKind.RelativeOrAbsolute));
                    this.imgTonerChange.Margin = new Thickness(0, 0, 0, 0);
                    this.txtTonerChange.Text = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Four");
                    this.btn_Back.Visibility = System.Windows.Visibility.Visible;
                    this.btn_Back.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Back");
                    this.btn_Next.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Next");
                    this.btn_Back.Margin = new System.Windows.Thickness(0, 0, 200, 0);
                    this.btn_Next.Margin = new System.Windows.Thickness(200, 0, 0, 0);

                    if (App.bFlowDirection_RightToLeft)
                    {
                        this.txtPage.Text = "4/3";
                    }
                    else
                    {
                        this.txtPage.Text = "3/4";
                    }
                    this.winPage = 3;
                    break;
                case 3:
                    this.imgTonerChange.Source = new BitmapImage(new Uri("..\\Images\\TonerChange4.png", UriKind.RelativeOrAbsolute));
                    // The last image is offset 60 units from the left, unlike pages 1 to 3, which
                    // use zero margins.
                    this.imgTonerChange.Margin = new Thickness(60, 0, 0, 0);
                    this.txtTonerChange.Text = (string)TryFindResource("ResStr_Cartridge_Reset_Detection");
                    this.btn_Back.Visibility = System.Windows.Visibility.Visible;
                    this.btn_Back.Margin = new System.Windows.Thickness(0, 0, 200, 0);
                    this.btn_Next.Margin = new System.Windows.Thickness(200, 0, 0, 0);
                    // On the final page the buttons change meaning: Back becomes a "try next"
                    // option that btnBack_Click handles as a close without recovery check, and
                    // Next becomes Finish.
                    this.btn_Back.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Try_Next");
                    this.btn_Next.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Finish");
                
                    if (App.bFlowDirection_RightToLeft)
                    {
                        // "4/4" reads the same in both directions, so both branches assign the
                        // same text.
                        this.txtPage.Text = "4/4";
                    }
                    else
                    {
                        this.txtPage.Text = "4/4";
                    }
                    this.winPage = 4;
                    break;
                // Finish on page 4 is the only path that sets g_CheckTonerRecovery to true before
                // the window closes.
                case 4:
                    App.g_CheckTonerRecovery = true;
                    this.Close();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Draws the page that winPage already names without changing winPage. Any value outside 1
        /// to 4, including 0, falls to the default branch and shows page 1 content while winPage
        /// keeps its value.
        /// </summary>
        public void InitDefaultWin()
        {
            // Clears the request flag whenever the wizard is drawn this way, including during
            // construction.
            App.g_ShowTonerReplaceWin = false;
            switch (this.winPage)
            {
                case 1:
                    this.imgTonerChange.Source = new BitmapImage(new Uri("..\\Images\\TonerChange1.png", UriKind.RelativeOrAbsolute));
                    this.imgTonerChange.Margin = new Thickness(0, 0, 0, 0); 
                    this.txtTonerChange.Text = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Two");
                    this.btn_Back.Visibility = System.Windows.Visibility.Hidden;
                    this.btn_Back.Margin = new System.Windows.Thickness(0, 0, 0, 0);
                    this.btn_Next.Margin = new System.Windows.Thickness(0, 0, 0, 0);
                    this.btn_Back.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Back");
                    this.btn_Next.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Next");
                    if (App.bFlowDirection_RightToLeft)
                    {
                        this.txtPage.Text = "4/1";
                    }
                    else
                    {
                        this.txtPage.Text = "1/4";
                    }
                    break;
                case 2:
                    this.imgTonerChange.Source = new BitmapImage(new Uri("..\\Images\\TonerChange2.png", UriKind.RelativeOrAbsolute));
                    this.imgTonerChange.Margin = new Thickness(0, 0, 0, 0);
                    this.txtTonerChange.Text = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Three");
                    this.btn_Back.Visibility = System.Windows.Visibility.Visible;
                    this.btn_Back.Margin = new System.Windows.Thickness(0, 0, 200, 0);
                    this.btn_Next.Margin = new System.Windows.Thickness(200, 0, 0, 0);
                    this.btn_Back.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Back");
                    this.btn_Next.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Next");

                    if (App.bFlowDirection_RightToLeft)
                    {
                        this.txtPage.Text = "4/2";
                    }
                    else
                    {
                        this.txtPage.Text = "2/4";
                    }
                    break;
                case 3:
                    this.imgTonerChange.Source = new BitmapImage(new Uri("..\\Images\\TonerChange3.png", UriKind.RelativeOrAbsolute));
                    this.imgTonerChange.Margin = new Thickness(0, 0, 0, 0);
                    this.txtTonerChange.Text = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Four");
                    this.btn_Back.Visibility = System.Windows.Visibility.Visible;
                    this.btn_Back.Margin = new System.Windows.Thickness(0, 0, 200, 0);
                    this.btn_Next.Margin = new System.Windows.Thickness(200, 0, 0, 0);
                    this.btn_Back.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Back");
                    this.btn_Next.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Next");

                    if (App.bFlowDirection_RightToLeft)
                    {
                        this.txtPage.Text = "4/3";
                    }
                    else
                    {
                        this.txtPage.Text = "3/4";
                    }
                    break;
                case 4:
                    // The margin is set before the image source, and UpdateLayout forces an
                    // immediate measure and arrange pass so the new image and offset take effect
                    // right away rather than on the next layout cycle.
                    this.imgTonerChange.Margin = new Thickness(60, 0, 0, 0);
                    this.imgTonerChange.Source = new BitmapImage(new Uri("..\\Images\\TonerChange4.png", UriKind.Relative));
                    this.imgTonerChange.UpdateLayout();
                    this.txtTonerChange.Text = (string)TryFindResource("ResStr_Cartridge_Reset_Detection");
                    this.btn_Back.Visibility = System.Windows.Visibility.Visible;
                    this.btn_Back.Margin = new System.Windows.Thickness(0, 0, 200, 0);
                    this.btn_Next.Margin = new System.Windows.Thickness(200, 0, 0, 0);
                    this.btn_Back.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Try_Next");
                    this.btn_Next.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Finish");
                    if (App.bFlowDirection_RightToLeft)
                    {
                        this.txtPage.Text = "4/4";
                    }
                    else
                    {
                        this.txtPage.Text = "4/4";
                    }
                    break;
                // Same content as case 1; it keeps the window usable when winPage holds an
                // unexpected value.
                default:
                    this.imgTonerChange.Source = new BitmapImage(new Uri("..\\Images\\TonerChange1.png", UriKind.RelativeOrAbsolute));
                    this.imgTonerChange.Margin = new Thickness(0, 0, 0, 0);
                    this.txtTonerChange.Text = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Two");
                    this.btn_Back.Visibility = System.Windows.Visibility.Hidden;
                    this.btn_Back.Margin = new System.Windows.Thickness(0, 0, 0, 0);
                    this.btn_Next.Margin = new System.Windows.Thickness(0, 0, 0, 0);
                    this.btn_Back.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Back");
                    this.btn_Next.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Next");
                    if (App.bFlowDirection_RightToLeft)
                    {
                        this.txtPage.Text = "4/1";
                    }
                    else
                    {
                        this.txtPage.Text = "1/4";
                    }
                    break;
            }
        }

        /// <summary>
        /// Draws the previous page and moves winPage back by one. Page 1 has no case because Back
        /// is hidden there. Page 4 has its own case because its Back button is the "try next"
        /// option rather than a step back.
        /// </summary>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            switch (this.winPage)
            {
                // Going from page 2 to page 1 hides Back again and resets both margins to zero,
                // matching the page-1 layout used elsewhere.
                case 2:
                    this.imgTonerChange.Source = new BitmapImage(new Uri("..\\Images\\TonerChange1.png", UriKind.RelativeOrAbsolute));
                    this.imgTonerChange.Margin = new Thickness(0, 0, 0, 0);
                    this.txtTonerChange.Text = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Two");
                    this.btn_Back.Visibility = System.Windows.Visibility.Hidden;
                    this.btn_Back.Margin = new System.Windows.Thickness(0, 0, 0, 0);
                    this.btn_Next.Margin = new System.Windows.Thickness(0, 0, 0, 0);
                    this.btn_Back.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Back");
                    this.btn_Next.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Next");
                    if (App.bFlowDirection_RightToLeft)
                    {
                        this.txtPage.Text = "4/1";
                    }
                    else
                    {
                        this.txtPage.Text = "1/4";
                    }
                    this.winPage = 1;
                    break;
                case 3:
                    this.imgTonerChange.Source = new BitmapImage(new Uri("..\\Images\\TonerChange2.png", UriKind.RelativeOrAbsolute));
                    this.imgTonerChange.Margin = new Thickness(0, 0, 0, 0);
                    this.txtTonerChange.Text = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Three");
                    this.btn_Back.Visibility = System.Windows.Visibility.Visible;
                    this.btn_Back.Margin = new System.Windows.Thickness(0, 0, 200, 0);
                    this.btn_Next.Margin = new System.Windows.Thickness(200, 0, 0, 0);
                    this.btn_Back.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Back");
                    this.btn_Next.Content = (string)TryFindResource("ResStr_Replace_Cartridge_Notice_Next");

                    if (App.bFlowDirection_RightToLeft)
                    {
                        this.txtPage.Text = "4/2";
                    }
                    else
                    {
                        this.txtPage.Text = "2/4";
                    }
                    this.winPage = 2;
                    break;
                // Leaves the wizard without asking for a recovery check: the flag is cleared, the
                // counter is saved, and the window closes.
                case 4:
                    App.g_CheckTonerRecovery = false;
                    // Writes App.g_showTonerChangeTimes for the printer selected on the main
                    // window's file selection page to the file at
                    // App.pathShowTonerChangeTimesFile. If the helper returns false, a message box
                    // is shown, and closing still goes ahead.
                    if (!StatusXmlHelper.SetShowTonerChangeTimes(m_MainWin.winFileSelectionPage.m_selectedPrinter, App.g_showTonerChangeTimes, App.pathShowTonerChangeTimesFile))
                    {
                        MessageBox.Show("Save xml Document Failed..  ");
                    }
                    // Resets the page so a later InitDefaultWin on this instance starts from page
                    // 1.
                    this.winPage = 1;
                    this.Close();
                    break;
                default:
                    break;
            }            
        }

        /// <summary>
        /// Closing from any page saves the counter in the same way as "try next" on page 4 and ends
        /// with no recovery check, whatever page was showing.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // A failed save only produces a message box; the flag reset and the close below still
            // run.
            if (!StatusXmlHelper.SetShowTonerChangeTimes(m_MainWin.winFileSelectionPage.m_selectedPrinter, App.g_showTonerChangeTimes, App.pathShowTonerChangeTimesFile))
            {
                MessageBox.Show("Save xml Document Failed..  ");
            }
            App.g_CheckTonerRecovery = false;
            // Returns winPage to its starting value before closing, for the same reason as the
            // reset in btnBack_Click.
            this.winPage = 1;
            this.Close();
        }
    }
}
