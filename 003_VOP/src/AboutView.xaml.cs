/*
 * Provides the About view and the two dialogs it works with. AboutView fills in the version and
 * shows or hides links according to the culture and App flags. Its hyperlink handler maps each
 * link name to a winType number and hands it to a modal AgreementWindow or AgreementOnlineWindow.
 * AgreementWindow reads winType, and for type 3 also agreementUri, then opens a WebWindow over
 * itself with the matching HTML resource or URL. SettingsWindow hosts a single SettingPage that it
 * keeps across hides.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Documents;
using System.Reflection;

namespace VOP
{
    public partial class AboutView : UserControl
    {
        /// <summary>
        /// Explicit main window reference; stays null until the setter is used.
        /// </summary>
        private MainWindow _MainWin;
        /// <summary>
        /// Returns the assigned window when one was set, otherwise casts
        /// Application.Current.MainWindow, so callers get a window even if nobody assigned one.
        /// </summary>
        public MainWindow m_MainWin
        {
            get
            {
                if (_MainWin == null)
                {
                    return (MainWindow)Application.Current.MainWindow;
                }
                else
                {
                    return _MainWin;
                }
            }
            set
            {
                _MainWin = value;
            }
        }
        public AboutView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only the exact culture string zh-CN gets size 14 for the six link texts; every other
        /// culture, including other Chinese variants, gets 10.
        /// </summary>
        private void InitFontSize()
        {
            String culture = App.GetCultureStr();
            if (culture == "zh-CN")
            {
                this.txtOpenSrc.FontSize = 14;
                this.txtOpenFWSrc.FontSize = 14;
                this.txtUserAgree.FontSize = 14;
                this.txtAboutAnd.FontSize = 14;
                this.tbAnd.FontSize = 14;
                this.txtOpenCollectList.FontSize = 14;
            }
            else
            {
                this.txtOpenSrc.FontSize = 10;
                this.txtOpenFWSrc.FontSize = 10;
                this.txtUserAgree.FontSize = 10;
                this.txtAboutAnd.FontSize = 10;
                this.tbAnd.FontSize = 10;
                this.txtOpenCollectList.FontSize = 10;
            }
        }
        /// <summary>
        /// Sets the version text and the visibility of several elements from App state each time it
        /// runs.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            InitFontSize();

            // The shown version is the four-part version of the assembly this code runs in, for
            // example 1.2.0.5.
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            Version curVersion = assembly.GetName().Version;
            this.tbSoftVersion.Text = curVersion.ToString();

            // blockCollection is shown only when App.IsHwHome() returns true.
            if (App.IsHwHome())
            {
                blockCollection.Visibility = Visibility.Visible;
            }
            else
            {
                blockCollection.Visibility = Visibility.Collapsed;
            }

            // hotLine is hidden for devices flagged as overseas and shown otherwise.
            if (App.g_deviceOversea)
            {
                this.hotLine.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.hotLine.Visibility = Visibility.Visible;
            }

            // Without gHWExecute, the privacy link and its joining word are emptied and collapsed,
            // and the user agreement link is widened to three columns and centred so it stands
            // alone in its row; with the flag set nothing here changes.
            if (!App.gHWExecute)
            {
                this.tbUserAgree.Visibility = Visibility.Visible;
                Grid.SetColumnSpan(tbUserAgree, 3);
                this.tbUserAgree.HorizontalAlignment = HorizontalAlignment.Center;

                this.tbAnd.Text = "";
                this.tbAboutAnd.Text = "";
                this.tbAnd.Visibility = Visibility.Collapsed;
                this.tbAboutAnd.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Dispatches on the Name of the clicked Hyperlink; each name opens a modal window whose
        /// winType tells AgreementWindow or AgreementOnlineWindow which document to show. A sender
        /// that is not a Hyperlink, or an unlisted name, does nothing.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Hyperlink hlItemSrc = sender as Hyperlink;
            if (hlItemSrc == null) return;

            if (hlItemSrc.Name == "lnkOpenSrc")
            {
                // winType 0 requests the open-source notice; setting Owner keeps the dialog above
                // the window that holds this view.
                bool? result = new AgreementWindow()
                {
                    Owner = Window.GetWindow(this),
                    winType = 0,
                    m_MainWin = this.m_MainWin
                }.ShowDialog();
                if (result == true)
                    return;
            }
            else if (hlItemSrc.Name == "lnkOpenFWSrc")
            {
                // winType 1 requests the firmware source notice, which depends on the printer
                // selected in the main window, so m_MainWin is passed along.
                bool? result = new AgreementWindow()
                {
                    Owner = Window.GetWindow(this),
                    winType = 1,
                    m_MainWin = this.m_MainWin
                }.ShowDialog();
                if (result == true)
                    return;
            }
            else if (hlItemSrc.Name == "lnkUserAgree")
            {
                // Overseas devices get the online window for the user agreement instead of the
                // local HTML one.
                if (App.g_deviceOversea == true)
                {
                    new AgreementOnlineWindow()
                    {
                        Owner = Window.GetWindow(this),
                        winType = 2,
                        m_MainWin = this.m_MainWin
                    }.ShowDialog();
                    return;
                }
                bool? result = new AgreementWindow()
                {
                    Owner = Window.GetWindow(this),
                    winType = 2,
                    m_MainWin = this.m_MainWin
                }.ShowDialog();
                if (result == true)
                    return;
            }
            else if (hlItemSrc.Name == "lnkAboutAnd")
            {
                // The privacy statement follows the same split, but the online window here gets no
                // main window reference.
                if (App.g_deviceOversea == true)
                {
                    new AgreementOnlineWindow()
                    {
                        Owner = Window.GetWindow(this),
                        winType = 3,
                    }.ShowDialog();
                    return;
                }
                // The local privacy statement needs agreementUri set before ShowDialog, because
                // AgreementWindow reads it when handling winType 3; only zh-CN gets the Chinese
                // page, all other cultures the English one.
                bool? result = null;
                AgreementWindow winAgreement = new AgreementWindow();
                winAgreement.Owner = Window.GetWindow(this);
                winAgreement.winType = 3;
                String culture = App.GetCultureStr();
                if (culture.Equals("zh-CN"))
                {
                    winAgreement.agreementUri = new Uri("pack://application:,,,/Media/privacy_cn.html", UriKind.Absolute);
                }
                else
                {
                    winAgreement.agreementUri = new Uri("pack://application:,,,/Media/privacy_en.html", UriKind.Absolute);
                }
                result = winAgreement.ShowDialog();
                if (result == true)
                    return;
            }
            else if (hlItemSrc.Name == "lnkCloudUserAgree")
            {
                // Types 4 and 5 always go to the online window, whatever the overseas flag says.
                new AgreementOnlineWindow()
                {
                    Owner = Window.GetWindow(this),
                    winType = 4,
                }.ShowDialog();
                return;
            }
            else if (hlItemSrc.Name == "lnkCloudAboutAnd")
            {
                new AgreementOnlineWindow()
                {
                    Owner = Window.GetWindow(this),
                    winType = 5,
                }.ShowDialog();
                return;
            }
            else if (hlItemSrc.Name == "lnkOpenCollectList")
            {
                // winType 6 requests the collection list, which AgreementWindow builds from two
                // settings strings.
                bool? result = new AgreementWindow()
                {
                    Owner = Window.GetWindow(this),
                    winType = 6,
                    m_MainWin = this.m_MainWin
                }.ShowDialog();
                if (result == true)
                    return;
            }
        }
    }

    public partial class AgreementWindow : System.Windows.Window
    {
        /// <summary>
        /// Selects what LoadedMainWindow opens: 0 open-source notice, 1 firmware source, 2 user
        /// agreement, 3 the page in agreementUri, 4 change log, 6 collection list; any other value,
        /// including 5, leaves panelAgree visible and opens nothing.
        /// </summary>
        public int winType = 0;
        /// <summary>
        /// Read only for winType 3; left null, that type opens an empty viewer.
        /// </summary>
        public Uri agreementUri = null;
        private MainWindow _MainWin;
        public MainWindow m_MainWin
        {
            get
            {
                if (_MainWin == null)
                {
                    return (MainWindow)Application.Current.MainWindow;
                }
                else
                {
                    return _MainWin;
                }
            }
            set
            {
                _MainWin = value;
            }
        }
        /// <summary>
        /// Mirrors the layout for right-to-left languages and scales the size from the markup, for
        /// example 600 by 400 at a scaling rate of 1.25 becomes 750 by 500.
        /// </summary>
        public AgreementWindow()
        {
            InitializeComponent();
            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
            this.Width = this.Width * App.gScalingRate;
            this.Height = this.Height * App.gScalingRate;
        }

        /// <summary>
        /// Each branch hides panelAgree and opens a non-modal WebWindow 57 units below and 45 units
        /// right of this window's top-left corner. It is owned by this window, so it stays above it
        /// and closes with it. An exception in a branch is caught, and the dialog stays open
        /// without a viewer.
        /// </summary>
        public void LoadedMainWindow(object sender, RoutedEventArgs e)
        {
            if (this.winType == 0) //view OpenSource
            {
                //open file stream
                this.panelAgree.Visibility = Visibility.Hidden;
                try
                {
                    string openpath = "pack://application:,,,/Media/Galvorio_OpenSrc.html";
                    // The starting value already matches the gHWExecute case, so only the else
                    // branch changes the path.
                    if (App.gHWExecute == true)
                    {
                        openpath = "pack://application:,,,/Media/Galvorio_OpenSrc.html";
                    }
                    else
                    {
                        openpath = "pack://application:,,,/Media/OpenSrc.html";
                    }
                    Uri resourceUri = new Uri(openpath, UriKind.Absolute);
                    System.Windows.Resources.StreamResourceInfo sri = Application.GetResourceStream(resourceUri);
                    WebWindow wi = new WebWindow();
                    wi.Top = this.Top + 57;
                    wi.Left = this.Left + 45;
                    wi.stream = sri.Stream;
                    wi.Owner = this;
                    wi.Show();
                }
                catch (Exception ex)
                { }
            }
            else if (this.winType == 1) //view open FW Source
            {
                //open file stream
                this.panelAgree.Visibility = Visibility.Hidden;
                try
                {
                    Uri resourceUri = new Uri("pack://application:,,,/Media/OpenFWSrc.html", UriKind.Absolute);

                    // Reads the printer chosen on the main window's file selection page; if that
                    // window or page is missing, the resulting exception is caught and no viewer
                    // opens.
                    string printerName = this.m_MainWin.winFileSelectionPage.m_selectedPrinter;
                    // For printers that common.IsModel_XinChuang accepts, the default OpenFWSrc
                    // page stays; for the rest, gIsOverseaVer chooses between OpenFWSrcOver and
                    // OpenFWSrc.
                    if (!common.IsModel_XinChuang(printerName))
                    {
                        if (App.gIsOverseaVer)
                            resourceUri = new Uri("pack://application:,,,/Media/OpenFWSrcOver.html");
                        else
                            resourceUri = new Uri("pack://application:,,,/Media/OpenFWSrc.html");
                    }
                    System.Windows.Resources.StreamResourceInfo sri = Application.GetResourceStream(resourceUri);
                    WebWindow wi = new WebWindow();
                    wi.Top = this.Top + 57;
                    wi.Left = this.Left + 45;
                    wi.stream = sri.Stream;
                    wi.Owner = this;
                    wi.Show();
                }
                catch (Exception ex)
                {
                }
            }
            else if (this.winType == 2) //view user agree
            {
                this.panelAgree.Visibility = Visibility.Hidden;
                try
                {
                    // Starts from the English page so that any culture not listed below, for
                    // example fr-FR, keeps the English agreement.
                    string openpath = "pack://application:,,,/Media/Galvorio_UserAgree_en.html";
                    string culture = App.GetCultureStr();
                    if (App.gHWExecute == true)
                    {
                        if (culture == "ar-SA")
                        {
                            openpath = "pack://application:,,,/Media/UserAgree_ar.html";
                        }
                        else if (culture == "de-DE")
                        {
                            openpath = "pack://application:,,,/Media/UserAgree_de.html";
                        }
                        else if (culture == "ru-RU")
                        {
                            openpath = "pack://application:,,,/Media/UserAgree_ru.html";
                        }
                        else if (culture == "en-US")
                        {
                            openpath = "pack://application:,,,/Media/Galvorio_UserAgree_en.html";
                        }
                        else if (culture == "zh-CN")
                        {
                            openpath = "pack://application:,,,/Media/Galvorio_UserAgree_cn.html";
                        }
                        Uri resourceUri = new Uri(openpath, UriKind.Absolute);
                        System.Windows.Resources.StreamResourceInfo sri = Application.GetResourceStream(resourceUri);
                        WebWindow wi = new WebWindow();
                        wi.Top = this.Top + 57;
                        wi.Left = this.Left + 45;
                        wi.stream = sri.Stream;
                        wi.Owner = this;
                        wi.Show();
                    }
                    else
                    {
                        // Outside gHWExecute the path comes from App.GetTermHtmlPath() and is
                        // passed as targetUri instead of a stream; it must form an absolute URI,
                        // or the constructor throws into the catch.
                        String _openpath = App.GetTermHtmlPath();
                        Uri resourceUri = new Uri(_openpath, UriKind.Absolute);
                        WebWindow wi = new WebWindow();
                        wi.Top = this.Top + 57;
                        wi.Left = this.Left + 45;
                        wi.targetUri = resourceUri;
                        wi.Owner = this;
                        wi.Show();
                    }

                }
                catch (Exception ex)
                { }
            }
            else if (this.winType == 3)
            {
                try
                {
                    this.panelAgree.Visibility = Visibility.Hidden;
                    WebWindow wi = new WebWindow();
                    wi.Top = this.Top + 57;
                    wi.Left = this.Left + 45;
                    // With agreementUri unset, the viewer still opens, only without a stream.
                    if (agreementUri != null)
                    {
                        System.Windows.Resources.StreamResourceInfo sri = Application.GetResourceStream(this.agreementUri);
                        wi.stream = sri.Stream;
                    }
                    wi.Owner = this;
                    wi.Show();
                }
                catch (Exception ex)
                { }

            }
            else if (this.winType == 4) //show change log
            {
                try
                {
                    this.panelAgree.Visibility = Visibility.Hidden;
                    WebWindow wi = new WebWindow();
                    String culture = App.GetCultureStr();
                    wi.Top = this.Top + 57;
                    wi.Left = this.Left + 45;
                    Uri resourceUri = null;
                    // Only exact zh-CN gets the Chinese change log; one of the two branches always
                    // sets resourceUri.
                    if (culture.Equals("zh-CN"))
                    {
                        resourceUri = new Uri("pack://application:,,,/Media/change_cn.html", UriKind.Absolute);
                    }
                    else
                    {
                        resourceUri = new Uri("pack://application:,,,/Media/change_en.html", UriKind.Absolute);
                    }
                    if (resourceUri != null)
                    {
                        System.Windows.Resources.StreamResourceInfo sri = Application.GetResourceStream(resourceUri);
                        wi.stream = sri.Stream;
                    }
                    wi.Owner = this;
                    wi.Show();
                }
                catch (Exception ex)
                { }

            }
            else if (this.winType == 6)
            {
                try
                {
                    this.panelAgree.Visibility = Visibility.Hidden;
                    WebWindow wi = new WebWindow();

                    wi.Top = this.Top + 57;
                    wi.Left = this.Left + 45;
                    // Outside gHWExecute the viewer opens with neither a stream nor a target.
                    if (App.gHWExecute)
                    {
                        string szPrefix = MainWindow.GetSettingString("collectionListPrefix");
                        string szCollectionList = MainWindow.GetSettingString("collectionListDetail");
                        // Concatenating two null strings yields an empty string, so the check
                        // below catches both settings being absent as well as both being empty.
                        string szUrl = szPrefix + szCollectionList;
                        if (string.IsNullOrEmpty(szUrl))
                        {
                            // Closing without a DialogResult makes the caller's ShowDialog return
                            // false.
                            this.Close();
                            return;
                        }
                        // A non-empty value that is not an absolute URI makes this constructor
                        // throw, and the catch absorbs it.
                        wi.targetUri = new Uri(szUrl);
                    }
                    wi.Owner = this;
                    wi.Show();
                }
                catch (Exception ex)
                { }

            }
        }

        /// <summary>
        /// Moves the window while the left mouse button is held on the element wired to this
        /// handler.
        /// </summary>
        public void MyMouseButtonEventHandler(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// Only the button named btnClose reacts; setting DialogResult on a window opened with
        /// ShowDialog closes it, and that value becomes what ShowDialog returns.
        /// </summary>
        private void ControlBtnClick(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Button btn = sender as System.Windows.Controls.Button;
            if (btn != null)
            {
                if ("btnClose" == btn.Name)
                {
                    this.DialogResult = false; //close = false
                }
            }
        }

        private void AgreeButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true; //close = true
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false; //close = false
        }

        /// <summary>
        /// True only for the exact culture string zh-CN.
        /// </summary>
        bool IsLangugeCn()
        {
            bool result = false;

            String culture = App.GetCultureStr();
            if (culture.Equals("zh-CN"))
            {
                result = true;
            }

            return result;
        }
    }

    public partial class SettingsWindow : System.Windows.Window
    {
        /// <summary>
        /// Explicit main window reference; the getter falls back to the application's main window
        /// while it is null.
        /// </summary>
        private MainWindow _MainWin;
        public MainWindow m_MainWin
        {
            get
            {
                if (_MainWin == null)
                {
                    return (MainWindow)Application.Current.MainWindow;
                }
                else
                {
                    return _MainWin;
                }
            }
            set
            {
                _MainWin = value;
                // Forwards the window to the hosted page so both use the same main window; this
                // relies on the field initializer having created winSettingPage before any caller
                // can assign m_MainWin.
                winSettingPage.m_MainWin = value;
            }
        }
        /// <summary>
        /// Created once with the window and reused, because the close button only hides the window.
        /// </summary>
        public SettingPage winSettingPage = new SettingPage();
        public SettingsWindow()
        {
            InitializeComponent();
            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
            this.Width = this.Width * App.gScalingRate;
            this.Height = this.Height * App.gScalingRate;
            // Gives the page a reference back to the window that hosts it.
            winSettingPage.RootWindow = this;
            this.KeyDown += SettingWindow_KeyDown;
        }
        private void SettingWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Alt+F4 reaches KeyDown as Key.System with F4 in SystemKey; marking it handled keeps
            // that shortcut from closing the window, leaving the close button's hide as the way
            // out.
            if (e.Key == System.Windows.Input.Key.System && e.SystemKey == System.Windows.Input.Key.F4)
            {
                e.Handled = true;
            }
        }

        public void LoadedMainWindow(object sender, RoutedEventArgs e)
        {
            // Places the shared page into subPageView.
            subPageView.Child = winSettingPage;
        }

        public void MyMouseButtonEventHandler(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
        public void CheckDefaultButton()
        {
            if (winSettingPage != null)
            {
                winSettingPage.CheckDefaultButton();
            }
        }
        private void ControlBtnClick(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Button btn = sender as System.Windows.Controls.Button;
            if (btn != null)
            {
                if ("btnClose" == btn.Name)
                {
                    // Hides rather than closes, so the window and its page keep their state and
                    // can be shown again.
                    this.Hide();
                }
            }
        }
    }
}
