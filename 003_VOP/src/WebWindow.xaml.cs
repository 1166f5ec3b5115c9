/*
 * Shows a web page in an embedded WebBrowser, either from a supplied stream or from a URI, and
 * switches between loading, error and browser panels as navigation proceeds. When the window loads
 * it starts navigation, and it also follows its owner window if there is one. The Navigating,
 * Navigated and LoadCompleted handlers then update the panels, silence script error dialogs and
 * hide horizontal scrolling. Pop-up requests are sent to the system browser, and Retry navigates
 * to targetUri again.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Diagnostics;
using System.ComponentModel;
using System.IO;
using Microsoft.Win32;
using WpfAnimatedGif;
using System.Reflection;

namespace VOP
{
    public partial class WebWindow : Window
    {
        /// <summary>
        /// Navigated to on load only when stream is null; Retry_click also uses it, so retry does
        /// nothing for stream-only content.
        /// </summary>
        public Uri targetUri;
        /// <summary>
        /// Set true only by the LOADING layout and false by the ERROR and BROWSER layouts; it keeps
        /// repeated Navigating events from re-applying the layout and blocks Retry during a load.
        /// </summary>
        bool loading = false;
        private MainWindow _MainWin;
        /// <summary>
        /// Takes precedence over targetUri in LoadedMainWindow and must be assigned before the
        /// window loads.
        /// </summary>
        public Stream stream;
        
        // set the ref to the App's MainWin - if it's null then return the App's.
        public MainWindow m_MainWin
        {
        get { return this._MainWin ?? (MainWindow)Application.Current.MainWindow; }
        set { this._MainWin = value; }
        }

        public WebWindow()
        {
            InitializeComponent();
            if (App.bFlowDirection_RightToLeft)
                this.FlowDirection = FlowDirection.RightToLeft;

            // Scales the XAML size, e.g. width 600 at rate 1.25 becomes 750.
            this.Width *= App.gScalingRate;
            this.Height *= App.gScalingRate;
        }

        private void SetLayoutVisible(LayoutType layoutType)
        {
            // Each known case leaves exactly one of the three panels visible; any other value
            // changes nothing, including the loading flag.
            switch (layoutType)
            {
                case LayoutType.LOADING:
                    wbAbout.Visibility = System.Windows.Visibility.Hidden;
                    networkErrorLayout.Visibility = System.Windows.Visibility.Hidden;
                    loadingLayout.Visibility = System.Windows.Visibility.Visible;
                    loading = true;
                    break;
                case LayoutType.ERROR:
                    wbAbout.Visibility = System.Windows.Visibility.Hidden;
                    networkErrorLayout.Visibility = System.Windows.Visibility.Visible;
                    loadingLayout.Visibility = System.Windows.Visibility.Hidden;
                    loading = false;
                    break;
                case LayoutType.BROWSER:
                    wbAbout.Visibility = System.Windows.Visibility.Visible;
                    networkErrorLayout.Visibility = System.Windows.Visibility.Hidden;
                    loadingLayout.Visibility = System.Windows.Visibility.Hidden;
                    loading = false;
                    break;
            }
        }



        public void LoadedMainWindow(Object sender, RoutedEventArgs e)
        {
            if (Owner != null)
            {
                Window owner = Owner;
                // Keeps this window at a fixed offset from its owner, e.g. owner at Top 100, Left
                // 200 gives Top 157, Left 245; this runs only when the owner moves, not at first
                // show.
                EventHandler onOwnerMoved = (sender2, args) =>
                {
                    Top = owner.Top + 57;
                    Left = owner.Left + 45;
                };
                owner.LocationChanged += onOwnerMoved;
                // Detaches the handler on close so the owner stops repositioning a closed window.
                Closed += (sender3, args3) => owner.LocationChanged -= onOwnerMoved;
            }

            try  //media link에서 URL 링크타입으로 인해 익셉션 처리 추가
            {
                if (stream != null)
                {
                    wbAbout.NavigateToStream(stream);
                    // The new-window handler is attached only for stream content, not for
                    // targetUri navigation.
                    WebBrowserHelper helper = new WebBrowserHelper(wbAbout);
                    helper.NewWindow += WebBrowserOnNewWindow;
                }
                else if (targetUri != null)
                {
                    wbAbout.Navigate(targetUri);
                }
            }
            catch (Exception)
            {
                SetLayoutVisible(LayoutType.ERROR);
            }
        }


        public void SuppressScriptErrors(System.Windows.Controls.WebBrowser wb, bool Hide)
        {
            // Reads the WPF control's private field holding the underlying COM browser; if the
            // field is absent or not yet set, nothing is changed.
            FieldInfo fiComWebBrowser = typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);
            if (fiComWebBrowser == null)
                return;

            object objComWebBrowser = fiComWebBrowser.GetValue(wb);
            if (objComWebBrowser == null)
                return;
            // Setting the COM Silent property to true suppresses script error dialogs.
            objComWebBrowser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, objComWebBrowser, new object[] { Hide });
        }

        private void webBrowser1_Navigated(object sender, NavigationEventArgs e)
        {
            // Reapplied after every navigation.
            SuppressScriptErrors(wbAbout, true);
        }


        private void wbAbout_LoadCompleted(object sender, NavigationEventArgs e)
        {
            dynamic doc = wbAbout.Document;

            // A loaded document whose url contains "res:" counts as a failed load, so the error
            // panel is shown instead of the page.
            if (doc != null && doc.url.Contains("res:"))
            {
                
                SetLayoutVisible(LayoutType.ERROR);

            }
            else
            {
                SetLayoutVisible(LayoutType.BROWSER);
            }

            // Runs for both outcomes, including when the error panel was chosen.
            string hideXScrollCode = @"document.body.style.overflowX ='hidden'";
            WebBrowser browser = (WebBrowser)sender;
            browser.InvokeScript("execScript", new Object[] { hideXScrollCode, "JavaScript" });

        }


        private void WebBrowserOnNewWindow(object sender, CancelEventArgs e)
        {
            dynamic browser = sender;
            string target = browser.Document.activeElement.ToString();
            Uri link;
            // Only an absolute http or https address is opened in the default browser; anything
            // else is ignored.
            if (Uri.TryCreate(target, UriKind.Absolute, out link)
                && (link.Scheme == Uri.UriSchemeHttp || link.Scheme == Uri.UriSchemeHttps))
            {
                Process.Start(link.AbsoluteUri);
            }
            // The pop-up is always cancelled so no separate browser window opens inside the app.
            e.Cancel = true;
        }




        private void wbAbout_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            // Switch to the loading panel only once per load, since redirects raise Navigating
            // again.
            if (loading == false)
            {
                this.SetLayoutVisible(LayoutType.LOADING);
            }
        }

        private void Retry_click(object sender, RoutedEventArgs e)
        {
            if (targetUri != null)
            {
                // Ignored while a load is in progress; a failed Navigate call shows the error
                // panel again.
                if (loading == false)
                {
                    try
                    {
                        wbAbout.Navigate(targetUri);
                    }
                    catch (Exception)
                    {
                        SetLayoutVisible(LayoutType.ERROR);
                    }
                }
            }
        }

    }
}
