/*
 * Hooks the ActiveX control under a WPF WebBrowser so a handler can veto pop-up windows. The
 * constructor attaches at once or, failing that, retries on each Navigated event and unhooks after
 * the first success. Attaching reads the control through a non-public property by reflection and
 * registers an EventSink on the connection point. The sink's NewWindow2 calls RaiseNewWindow and
 * hands its Cancel flag back to the browser.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace VOP
{
    /// <summary>
    /// Raises NewWindow (sender: the WebBrowser) when the page inside a WPF WebBrowser asks for
    /// a new window; setting Cancel stops the pop-up. It listens to the browser's
    /// DWebBrowserEvents2 connection point, which the WPF control does not expose.
    /// </summary>
    public class WebBrowserHelper
    {
        private readonly WebBrowser m_webBrowser;
        private IConnectionPoint m_connectionPoint;
        private int m_cookie;

        public event CancelEventHandler NewWindow;

        public WebBrowserHelper(WebBrowser webBrowser)
        {
            m_webBrowser = webBrowser;
            // The ActiveX browser may be created only on the first navigation.
            if (!Attach())
            {
                m_webBrowser.Navigated += OnNavigated;
            }
        }

        private void OnNavigated(object sender, NavigationEventArgs e)
        {
            if (Attach())
            {
                m_webBrowser.Navigated -= OnNavigated;
            }
        }

        private bool Attach()
        {
            // A held connection point makes later calls return at once, so the sink is registered
            // at most once.
            if (m_connectionPoint != null)
            {
                return true;
            }

            PropertyInfo pi = typeof(WebBrowser).GetProperty("AxIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);
            // Null when the property is missing, the control does not exist yet, or the object is
            // not a connection-point container.
            IConnectionPointContainer container = (pi != null ? pi.GetValue(m_webBrowser, null) : null) as IConnectionPointContainer;
            if (container == null)
            {
                return false;
            }

            Guid guid = typeof(DWebBrowserEvents2).GUID;
            container.FindConnectionPoint(ref guid, out m_connectionPoint);
            m_connectionPoint.Advise(new EventSink(this), out m_cookie);
            return true;
        }

        private bool RaiseNewWindow()
        {
            CancelEventArgs e = new CancelEventArgs();
            CancelEventHandler handler = NewWindow;
            if (handler != null)
            {
                handler(m_webBrowser, e);
            }
            // With no handler attached, Cancel stays false and the pop-up goes ahead; handlers
            // share one args object, so the value left by the last one is returned.
            return e.Cancel;
        }

        [ComImport, Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
        public interface DWebBrowserEvents2
        {
            /// <summary>
            /// 251 is the browser's dispatch id for NewWindow2, so the call reaches this method
            /// only under that id.
            /// </summary>
            [DispId(251)]
            void NewWindow2([In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object ppDisp, [In, Out] ref bool Cancel);
        }

        [ClassInterface(ClassInterfaceType.None)]
        public class EventSink : DWebBrowserEvents2
        {
            private readonly WebBrowserHelper m_owner;

            internal EventSink(WebBrowserHelper owner)
            {
                m_owner = owner;
            }

            public void NewWindow2(ref object ppDisp, ref bool Cancel)
            {
                Cancel = m_owner.RaiseNewWindow();
            }
        }
    }
}
