/*
 * Drives a page that checks a printer's firmware version and runs a firmware update, moving
 * between the FWUIMode layouts that UpdateUI draws. A check runs on a worker thread through the
 * dll calls while a 100 ms timer spins the progress ring and gives up after about 20 seconds.
 * Device reports arrive as WM_DEVICEINFO_CHANGE window messages whose JSON payload may carry
 * version, introduction and progress keys, and WndProc turns them into mode changes and progress
 * values. During an update a polling thread and three timers watch for stalled progress, wait
 * about five minutes after 100 percent, and hold for 10 seconds after a new version is found.
 * Loaded must run before any UpdateUI call takes effect.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace VOP
{
    public partial class FWUpdatePage : UserControl
    {
        /// <summary>
        /// Set once the WndProc hook is added, so repeated Loaded events do not add the same hook
        /// again.
        /// </summary>
        private bool m_bHooked;
        /// <summary>
        /// Gate for UpdateUI: mode changes requested before the first Loaded are dropped. The shown
        /// code sets it true and never back to false.
        /// </summary>
        private bool IsUILoaded = false;
        /// <summary>
        /// Written by the FWCheck worker thread from the device info's fwv field; shown as the
        /// current version in most check layouts.
        /// </summary>
        public string m_fwOldVersion = "";
        /// <summary>
        /// Set from a non-empty "version" key in a device message; shown as the new version and in
        /// the update and error texts.
        /// </summary>
        public string m_fwNewVersion = "";
        public string m_fwIntroduction = "";
        // Thread signal.
        private ManualResetEvent asyncEvent = new ManualResetEvent(false);
        /// <summary>
        /// Animates the spinner and counts toward the check timeout every 100 ms while in Check
        /// mode.
        /// </summary>
        private DispatcherTimer dispatcherTimer = new DispatcherTimer();
        /// <summary>
        /// Stall timer for an update in progress: if it runs a full 60 seconds the page shows
        /// Update_Failed_Timeout.
        /// </summary>
        private DispatcherTimer dispatcherTimerUnchanged = new DispatcherTimer();
        /// <summary>
        /// Ticks once a second after progress reaches 100, waiting for the device to come back with
        /// its new firmware or for the timeout.
        /// </summary>
        private DispatcherTimer dispatcherTimerUpdateFW = new DispatcherTimer();
        /// <summary>
        /// One-shot 10-second hold after a new version is found; it moves NewVersion_wait to
        /// NewVersion, which re-enables the Check button.
        /// </summary>
        private DispatcherTimer dispatcherTimerCheckFW = new DispatcherTimer();
        /// <summary>
        /// Set by both failure layouts; while true WndProc ignores "progress" keys. Loaded clears
        /// it.
        /// </summary>
        private bool IsUpdateFailed = false;
        /// <summary>
        /// Spinner position, stepping 0, 5, ... 100 and wrapping back to 0.
        /// </summary>
        private double dIncrease = 0;
        // remove spinner
        private int waitCheckCount = 0;
        // update task
        private bool bRestartAndNewFW = false;
        /// <summary>
        /// Keeps the update polling loop running; cleared when progress reaches or passes 100 and
        /// when the page is left. WndProc also reads it to tell an up-to-date answer during a check
        /// (true) from one after a finished update (false).
        /// </summary>
        public bool isUpdateThreadRun = true;
        /// <summary>
        /// Seconds counted by dispatcherTimerUpdateFW since it was started; reaching 301 means the
        /// device never came back.
        /// </summary>
        private int iTimeoutCheckCount_OneSecond = 0;
        /// <summary>
        /// Latest progress reported by the device, read by the polling thread.
        /// </summary>
        private double progressValueNew = 0.0;
        /// <summary>
        /// Highest progress accepted so far; a report only moves the bar when it is above this
        /// value.
        /// </summary>
        private double progressValueOld = 0.0;
        /// <summary>
        /// The polling thread started by btnUpdate_Click.
        /// </summary>
        public Thread thread;
        private int _progressValue;
        /// <summary>
        /// Explicitly assigned main window; when null, m_MainWin falls back to the application's
        /// main window.
        /// </summary>
        private MainWindow _MainWin = null;

        /// <summary>
        /// Blocks the calling thread until asyncEvent is signalled; the event is created
        /// unsignalled.
        /// </summary>
        void CallbackMethod(IAsyncResult ar)
        {
            asyncEvent.WaitOne();
        }

		/// <summary>
		/// Each value names one layout drawn by UpdateUI. OldVersion and OldVersion_new differ only
		/// in which version string is shown as current, NewVersion_wait is NewVersion with the
		/// Check button disabled, and the two failure values draw the same layout.
		/// </summary>
		public enum FWUIMode
		{
			Check,
            Check_Failed,
            OldVersion,
            OldVersion_new,
            NewVersion,
            NewVersion_wait,
			Update,
			Updating,
			Update_Finish,
            Update_Failed,
            Update_Failed_Timeout,
		}
		/// <summary>
		/// Only sets up the four timers and their intervals; none is started here.
		/// </summary>
		public FWUpdatePage()
		{
			this.InitializeComponent();

            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);

            dispatcherTimerUnchanged.Tick += new EventHandler(dispatcherTimerUnchanged_Tick);
            dispatcherTimerUnchanged.Interval = new TimeSpan(0, 0, 60);

            dispatcherTimerUpdateFW.Tick += new EventHandler(dispatcherTimerUpdateFW_Tick);
            dispatcherTimerUpdateFW.Interval = new TimeSpan(0, 0, 0, 1, 0);

            dispatcherTimerCheckFW.Tick += new EventHandler(dispatcherTimerCheckFW_Tick);
            dispatcherTimerCheckFW.Interval = new TimeSpan(0, 0, 0, 10, 0);
        }

        /// <summary>
        /// Returns the assigned window or, if none was assigned, Application.Current.MainWindow
        /// cast to MainWindow; the explicit cast throws if that window is of another type.
        /// </summary>
        public MainWindow m_MainWin
        {
            get
            {
                if (null == _MainWin)
                    return (MainWindow)Application.Current.MainWindow;
                else
                    return _MainWin;
            }
            set { _MainWin = value; }
        }

        /// <summary>
        /// Runs every 100 ms during a check. Example: the ring value goes 95, 100, then 105 is over
        /// 100 so it resets to 0, one full turn of 21 ticks, about 2.1 seconds.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
		{
            // remove spinner
            this.waitCheckCount++;
            // With the 100 ms interval, 200 ticks is about 20 seconds of checking with no result
            // before the page falls back to Check_Failed.
            if (this.waitCheckCount > 200)
            {
                // Reset so the next check starts a fresh 20-second window; Check_Failed itself
                // stops this timer.
                this.waitCheckCount = 0;
                UpdateUI(FWUIMode.Check_Failed);
            }
            dIncrease += 5;
			if (dIncrease > 100)
				dIncrease = 0;
            cpb.Value = dIncrease;
		}
        private void dispatcherTimerUnchanged_Tick(object sender, EventArgs e)
        {
            // Fires once, 60 seconds after the update or the polling thread starts it, unless a
            // rising progress value stops it first.
            dispatcherTimerUnchanged.Stop();
            UpdateUI(FWUIMode.Update_Failed_Timeout);
        }
        /// <summary>
        /// Runs once a second after a 100 percent report. Example: an empty version report sets
        /// bRestartAndNewFW, so the next tick stops the timer and shows OldVersion_new with the new
        /// version as current; with no such report, tick 301 clears the progress display and shows
        /// the timeout failure.
        /// </summary>
        private void dispatcherTimerUpdateFW_Tick(object sender, EventArgs e)
        {
            this.iTimeoutCheckCount_OneSecond++;
            if (true == this.bRestartAndNewFW)
            {
                dispatcherTimerUpdateFW.Stop();
                this.iTimeoutCheckCount_OneSecond = 0;
                UpdateUI(FWUIMode.OldVersion_new);
            }
            // The counter was reset just above when the restart case fired, so both branches
            // cannot fire on the same tick.
            if (this.iTimeoutCheckCount_OneSecond > 300)
            {
                dispatcherTimerUpdateFW.Stop();
                this.iTimeoutCheckCount_OneSecond = 0;
                progressValueOld = 0;
                cpb.Value = 0;
                tbPercentRun.Text = "0";
                UpdateUI(FWUIMode.Update_Failed_Timeout);
            }            
        }
        /// <summary>
        /// Stopped on its first tick so the NewVersion layout is applied only once.
        /// </summary>
        private void dispatcherTimerCheckFW_Tick(object sender, EventArgs e)
        {
            dispatcherTimerCheckFW.Stop();
            UpdateUI(FWUIMode.NewVersion);
        }

        /// <summary>
        /// Window-procedure hook on the page's host window. Only WM_DEVICEINFO_CHANGE is handled;
        /// wParam points to a JSON string that is read as a flat string-to-string dictionary. Any
        /// exception, including bad JSON or a missing payload, is swallowed and the message is
        /// still marked handled.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if ((uint)MainWindow.WM_DEVICEINFO_CHANGE == msg)
            {
                try
                {
                    string payload = Marshal.PtrToStringAuto(wParam);
                    JavaScriptSerializer ser = new JavaScriptSerializer();
                    Dictionary<string, string> Info = ser.Deserialize<Dictionary<string, string>>(payload);
                    if (Info.ContainsKey("version"))
                    {
                        string new_fwver = Info["version"];
                        // An empty version means no newer firmware. During a check
                        // isUpdateThreadRun is true, so the page says it is up to date; after a
                        // 100 percent report it is false, so the finish layout is shown.
                        if (new_fwver.Trim() == "")
                        {
                            if (true == this.isUpdateThreadRun)
                            {
                                UpdateUI(FWUIMode.OldVersion);
                            }
                            else
                            {
                                UpdateUI(FWUIMode.Update_Finish);
                            }
                            // Picked up by the next dispatcherTimerUpdateFW tick, if that timer is
                            // running, to show the new version as current.
                            this.bRestartAndNewFW = true;
                        }
                        else
                        {
                            // A newer version was offered: show it with Check disabled, and
                            // re-enable Check 10 seconds later through dispatcherTimerCheckFW.
                            m_fwNewVersion = new_fwver;
                            UpdateUI(FWUIMode.NewVersion_wait);
                            dispatcherTimerCheckFW.Start();
                        }
                    }
                    if (Info.ContainsKey("introduction"))
                    {
                        m_fwIntroduction = Info["introduction"];
                    }
                    if (Info.ContainsKey("progress"))
                    {
                        // After a failure layout, progress is dropped, and this early return skips
                        // marking the message handled.
                        if (IsUpdateFailed)
                            return IntPtr.Zero;
                        double progress = 0;
                        // An unparsable value leaves progress at 0, which changes neither the bar
                        // nor the mode.
                        double.TryParse(Info["progress"], out progress);
                        // The first positive report while the new-version card is shown switches
                        // to Updating; Updating collapses that card, so later reports do not
                        // switch again.
                        if (cardNewVersion.Visibility == Visibility.Visible && progress > 0)
                        {
                            UpdateUI(FWUIMode.Updating);
                        }
                        // Stored for the polling thread, which compares it with progressValueOld
                        // to spot a stall.
                        progressValueNew = progress;
                        // At 100 the transfer is done: stop stall detection and polling, show 100,
                        // and start the once-a-second wait for the device to come back.
                        if (progress == 100)
                        {
                            dispatcherTimerUnchanged.Stop();
                            this.isUpdateThreadRun = false;
                            progressValueOld = 100;
                            cpb.Value = progress;
                            tbPercentRun.Text = progress.ToString();
                            tbDescription.Text = (string)this.FindResource("ResStr_FW_Installing") + "\n\n" + m_fwNewVersion;
                            bRestartAndNewFW = false;
                            dispatcherTimerUpdateFW.Start();
                        }
                        else if (progress > 100)
                        {
                            // Any value above 100 ends the update with the Update_Failed layout
                            // and stops polling.
                            dispatcherTimerUnchanged.Stop();
                            this.isUpdateThreadRun = false;
                            progressValueOld = 100;
                            cpb.Value = 0;
                            tbPercentRun.Text = "0";
                            UpdateUI(FWUIMode.Update_Failed);
                        }
                        else if (progress > progressValueOld)
                        {
                            // Example: with progressValueOld at 30, a report of 45 stops the stall
                            // timer and moves the bar to 45; a second 45, or a lower value,
                            // changes nothing here.
                            dispatcherTimerUnchanged.Stop();
                            progressValueOld = progress;
                            cpb.Value = progress;
                            tbPercentRun.Text = progress.ToString();
                        }
                    }
                }
                catch (Exception)
                {
                }
                // Marking the message handled keeps later hooks and the window's own procedure
                // from seeing it.
                handled = true;
            }
            return IntPtr.Zero;
        }
        /// <summary>
        /// Runs each time the page is shown. Resets the failure flag, polling flag, error panel and
        /// Finish button text that the failure layouts change, picks the printer image by model,
        /// then either shows the already-known new version or starts a fresh check.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
            if (m_bHooked == false)
            {
                // The hook is attached to the host window, so it stays in place after the page is
                // swapped out; m_bHooked keeps a later Loaded from adding it twice.
                HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
                source.AddHook(new HwndSourceHook(this.WndProc));
                m_bHooked = true;
            }
            IsUILoaded = true;
            IsUpdateFailed = false;
            this.isUpdateThreadRun = true;
            spErrorPanel.Visibility = Visibility.Collapsed;
            tbDescription.Visibility = Visibility.Visible;
            btnFinish.Content = (string)this.FindResource("ResStr_finish");

            if (common.IsModel_Gray(m_MainWin.winFileSelectionPage.m_selectedPrinter))
                imgPrinter.Source = new BitmapImage(new Uri("Images\\Dark_392.png", UriKind.RelativeOrAbsolute));
            else
                imgPrinter.Source = new BitmapImage(new Uri("Images\\Light_392.png", UriKind.RelativeOrAbsolute));

			// The dot is set visible by the new-version layouts and hidden by Update_Finish, so it
			// records that a newer version is already known and the check can be skipped.
			if (m_MainWin.winFileSelectionPage.FWUpdatedDot.Visibility == Visibility.Visible)
			{
				UpdateUI(FWUIMode.NewVersion);
			}
			else
			{
				FWCheck();
			}

        }
        /// <summary>
        /// Sets visibility, texts and button states for one mode and starts or stops the timers
        /// that mode owns. Calls before the first Loaded are ignored.
        /// </summary>
        void UpdateUI(FWUIMode ui)
        {
            if (this.IsUILoaded == false)
                return;

			switch (ui)
			{
				// The only mode that starts the spinner timer; every other mode stops it.
				case FWUIMode.Check:
                    borderIntroduction.Visibility = Visibility.Hidden;
                    tbPercent.Visibility = Visibility.Hidden;
                    btnCheck.Visibility = Visibility.Visible;
                    btnUpdate.Visibility = Visibility.Collapsed;
                    btnFinish.Visibility = Visibility.Collapsed;
                    cpb.Visibility = Visibility.Visible;
                    cardOldVersion.Visibility = Visibility.Visible;
                    cardNewVersion.Visibility = Visibility.Collapsed;
                    tbDescription.Text = (string)this.FindResource("ResStr_is_checking");
                    dispatcherTimer.Start();

                    // Check is disabled while a check is in flight and re-enabled by the layouts
                    // that end it.
                    btnCheck.IsEnabled = false;
                    imgPrinter.Visibility = Visibility.Visible;
                    imgPrinter.Height = 80;
                    BackArrowButton.IsEnabled = true;
                    break;
                case FWUIMode.Check_Failed:
                    borderIntroduction.Visibility = Visibility.Hidden;
                    tbPercent.Visibility = Visibility.Hidden;
                    cpb.Visibility = Visibility.Collapsed;
                    cardOldVersion.Visibility = Visibility.Visible;
                    cardNewVersion.Visibility = Visibility.Collapsed;
                    imgPrinter.Visibility = Visibility.Visible;
                    imgPrinter.Height = 80;
                    tbDescription.Text = (string)this.FindResource("ResStr_no_new_version");
                    dispatcherTimer.Stop();
                    btnCheck.Visibility = Visibility.Visible;
                    btnUpdate.Visibility = Visibility.Collapsed;
                    btnFinish.Visibility = Visibility.Collapsed;
                    btnCheck.IsEnabled = true;
                    tbOldVersion.Text = m_fwOldVersion;
                    BackArrowButton.IsEnabled = true;
                    break;

                case FWUIMode.OldVersion:
                    borderIntroduction.Visibility = Visibility.Hidden;
                    tbPercent.Visibility = Visibility.Hidden;
                    cpb.Visibility = Visibility.Collapsed;

                    cardOldVersion.Visibility = Visibility.Visible;
                    cardNewVersion.Visibility = Visibility.Collapsed;
                    imgPrinter.Visibility = Visibility.Visible;
                    imgPrinter.Height = 80;

                    tbDescription.Text = (string)this.FindResource("ResStr_is_most_updated");
                    dispatcherTimer.Stop();
                    btnCheck.Visibility = Visibility.Visible;
                    btnUpdate.Visibility = Visibility.Collapsed;
                    btnFinish.Visibility = Visibility.Collapsed;
                    btnCheck.IsEnabled = true;
                    tbOldVersion.Text = m_fwOldVersion;
                    BackArrowButton.IsEnabled = true;
                    break;

                // Reached from dispatcherTimerUpdateFW after the device comes back: the new
                // version is now shown as the current one.
                case FWUIMode.OldVersion_new:
                    borderIntroduction.Visibility = Visibility.Hidden;
                    tbPercent.Visibility = Visibility.Hidden;
                    cpb.Visibility = Visibility.Collapsed;

                    cardOldVersion.Visibility = Visibility.Visible;
                    cardNewVersion.Visibility = Visibility.Collapsed;
                    imgPrinter.Visibility = Visibility.Visible;
                    imgPrinter.Height = 80;

                    tbDescription.Text = (string)this.FindResource("ResStr_is_most_updated");
                    dispatcherTimer.Stop();
                    btnCheck.Visibility = Visibility.Visible;
                    btnUpdate.Visibility = Visibility.Collapsed;
                    btnFinish.Visibility = Visibility.Collapsed;
                    btnCheck.IsEnabled = true;
                    tbOldVersion.Text = m_fwNewVersion;
                    BackArrowButton.IsEnabled = true;
                    break;

                case FWUIMode.NewVersion:
                    borderIntroduction.Visibility = Visibility.Hidden;
                    tbPercent.Visibility = Visibility.Hidden;
                    cpb.Visibility = Visibility.Collapsed;
                    cardOldVersion.Visibility = Visibility.Visible;
                    cardNewVersion.Visibility = Visibility.Visible;
                    imgPrinter.Visibility = Visibility.Visible;
                    imgPrinter.Height = 80;

                    tbDescription.Text = (string)this.FindResource("ResStr_found_new_version");
                    tbOldVersion.Text = m_fwOldVersion;
                    tbNewVersion.Text = m_fwNewVersion;
                    dispatcherTimer.Stop();
                    btnCheck.Visibility = Visibility.Visible;
                    btnUpdate.Visibility = Visibility.Collapsed;
                    btnFinish.Visibility = Visibility.Collapsed;
                    btnCheck.IsEnabled = true;
                    // The dot on the file selection page lets the next Loaded go straight to this
                    // layout.
                    m_MainWin.winFileSelectionPage.FWUpdatedDot.Visibility = Visibility.Visible;
                    BackArrowButton.IsEnabled = true;

                    break;

                case FWUIMode.NewVersion_wait:
                    borderIntroduction.Visibility = Visibility.Hidden;
                    tbPercent.Visibility = Visibility.Hidden;
                    cpb.Visibility = Visibility.Collapsed;
                    cardOldVersion.Visibility = Visibility.Visible;
                    cardNewVersion.Visibility = Visibility.Visible;
                    imgPrinter.Visibility = Visibility.Visible;
                    imgPrinter.Height = 80;

                    tbDescription.Text = (string)this.FindResource("ResStr_found_new_version");
                    tbOldVersion.Text = m_fwOldVersion;
                    tbNewVersion.Text = m_fwNewVersion;
                    dispatcherTimer.Stop();
                    btnCheck.Visibility = Visibility.Visible;
                    btnUpdate.Visibility = Visibility.Collapsed;
                    btnFinish.Visibility = Visibility.Collapsed;
                    // Held disabled until dispatcherTimerCheckFW moves to NewVersion 10 seconds
                    // later.
                    btnCheck.IsEnabled = false;
                    m_MainWin.winFileSelectionPage.FWUpdatedDot.Visibility = Visibility.Visible;
                    BackArrowButton.IsEnabled = true;

                    break;

				// Reached from the right-arrow button. Stops the 10-second hold so it cannot
				// replace this screen with NewVersion, and shows the introduction text and the
				// Update button.
				case FWUIMode.Update:
                    dispatcherTimerCheckFW.Stop();
                    borderIntroduction.Visibility = Visibility.Visible;
                    tbIntroduction.Text = m_fwIntroduction;
                    dispatcherTimer.Stop();
                    cpb.Visibility = Visibility.Collapsed;
                    tbPercent.Visibility = Visibility.Hidden;
                    cardOldVersion.Visibility = Visibility.Collapsed;
                    cardNewVersion.Visibility = Visibility.Collapsed;
                    btnCheck.Visibility = Visibility.Collapsed;
                    btnUpdate.Visibility = Visibility.Visible;
                    btnFinish.Visibility = Visibility.Collapsed;
                    tbDescription.Text = m_fwNewVersion;
                    imgPrinter.Visibility = Visibility.Visible;
                    BackArrowButton.IsEnabled = true;
                    break;

                // Finish and Back stay disabled until a later layout re-enables them. The percent
                // text is reset to 0 here, before WndProc writes the value of the report that
                // caused the switch.
                case FWUIMode.Updating:
                    dispatcherTimer.Stop();
                    borderIntroduction.Visibility = Visibility.Hidden;
                    cpb.Visibility = Visibility.Visible;
                    cardOldVersion.Visibility = Visibility.Collapsed;
                    cardNewVersion.Visibility = Visibility.Collapsed;
                    btnCheck.Visibility = Visibility.Collapsed;
                    btnUpdate.Visibility = Visibility.Collapsed;
                    btnFinish.Visibility = Visibility.Visible;
                    btnFinish.IsEnabled = false;
					tbDescription.Text = (string)this.FindResource("ResStr_FW_Updating2") + "\n\n" + m_fwNewVersion; ;
					imgPrinter.Visibility = Visibility.Hidden;
					tbPercent.Visibility = Visibility.Visible;
					tbPercentRun.Text = "0";
					BackArrowButton.IsEnabled = false;
					break;

				case FWUIMode.Update_Finish:
                    dispatcherTimer.Stop();
                    borderIntroduction.Visibility = Visibility.Hidden;
                    cpb.Visibility = Visibility.Visible;
                    cardOldVersion.Visibility = Visibility.Collapsed;
                    cardNewVersion.Visibility = Visibility.Collapsed;
                    btnCheck.Visibility = Visibility.Collapsed;
                    btnUpdate.Visibility = Visibility.Collapsed;
                    btnFinish.Visibility = Visibility.Visible;
                    btnFinish.IsEnabled = true;
					tbDescription.Text = (string)this.FindResource("ResStr_FW_update_finish");
					imgPrinter.Visibility = Visibility.Hidden;
					tbPercent.Visibility = Visibility.Visible;
					// Hiding the dot makes the next Loaded run a fresh check instead of showing
					// the found version.
					m_MainWin.winFileSelectionPage.FWUpdatedDot.Visibility = Visibility.Hidden;
					BackArrowButton.IsEnabled = true;
					break;

                // Sets IsUpdateFailed so later progress messages are ignored, turns Finish into
                // Exit, and swaps the description for the error panel; Loaded undoes all three.
                case FWUIMode.Update_Failed:
                    dispatcherTimer.Stop();
                    IsUpdateFailed = true;
                    borderIntroduction.Visibility = Visibility.Hidden;
                    cpb.Visibility = Visibility.Visible;
                    cardOldVersion.Visibility = Visibility.Collapsed;
                    cardNewVersion.Visibility = Visibility.Collapsed;
                    btnCheck.Visibility = Visibility.Collapsed;
                    btnUpdate.Visibility = Visibility.Collapsed;
                    btnFinish.Visibility = Visibility.Visible;
                    btnFinish.Content = (string)this.FindResource("ResStr_Exit");
                    btnFinish.IsEnabled = true;
                    imgPrinter.Visibility = Visibility.Hidden;
                    tbPercent.Visibility = Visibility.Visible;
                    BackArrowButton.IsEnabled = true;

                    spErrorPanel.Visibility = Visibility.Visible;
                    tbErrorDescription.Text = (string)this.FindResource("ResStr_device_no_responed");
                    tbVersion.Text = m_fwNewVersion;
                    tbDescription.Visibility = Visibility.Collapsed;
                    break;

                // Reached from the 60-second stall timer or the 300-second wait after 100 percent.
                case FWUIMode.Update_Failed_Timeout:
                    dispatcherTimer.Stop();
                    IsUpdateFailed = true;
                    borderIntroduction.Visibility = Visibility.Hidden;
                    cpb.Visibility = Visibility.Visible;
                    cardOldVersion.Visibility = Visibility.Collapsed;
                    cardNewVersion.Visibility = Visibility.Collapsed;
                    btnCheck.Visibility = Visibility.Collapsed;
                    btnUpdate.Visibility = Visibility.Collapsed;
                    btnFinish.Visibility = Visibility.Visible;
                    btnFinish.Content = (string)this.FindResource("ResStr_Exit");
                    btnFinish.IsEnabled = true;
                    imgPrinter.Visibility = Visibility.Hidden;
                    tbPercent.Visibility = Visibility.Visible;
                    BackArrowButton.IsEnabled = true;

                    spErrorPanel.Visibility = Visibility.Visible;
                    tbErrorDescription.Text = (string)this.FindResource("ResStr_device_no_responed");
                    tbVersion.Text = m_fwNewVersion;
                    tbDescription.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Starts a version check: shows the Check layout, resets the 20-second spinner window,
        /// then queries the device on a foreground STA worker thread. The thread itself does not
        /// call UpdateUI; without a version report through WndProc the spinner timeout ends the
        /// check with Check_Failed.
        /// </summary>
        void FWCheck()
        {
            Thread thread = new Thread(() =>
            {
                {
                    // When App.gHWExecute is false nothing is queried and the check ends only
                    // through the spinner timeout.
                    if (App.gHWExecute == true)
                    {
                        hwHilinkDeviceInfo info = new hwHilinkDeviceInfo();
                        // Up to three reads, stopping early once fwv holds non-whitespace text;
                        // after three empty reads the last value is kept as is.
                        for (int i = 0; i < 3; i++)
                        {
                            dll.GetHilinkDeviceInfoByID(App.g_deviceID, info);
                            if (info.fwv.Trim().Length > 0)
                            {
                                break;
                            }
                        }
                        // Written from the worker thread; UpdateUI reads it on the UI thread when
                        // a later layout shows the current version.
                        m_fwOldVersion = info.fwv;
                        dll.GetFWUpdateInfoByID(App.g_deviceID);
                    }
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = false;
            this.isUpdateThreadRun = true;
            this.waitCheckCount = 0;
            // The layout is applied before the thread starts, so the spinner is already running
            // when the query begins.
            UpdateUI(FWUIMode.Check);
            thread.Start();
        }

        /// <summary>
        /// Starts the update on the device, then arms stall detection. ExecuteFWUpdateByID runs on
        /// the UI thread before the polling thread starts.
        /// </summary>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            this.isUpdateThreadRun = true;
            UpdateUI(FWUIMode.Updating);
            {
                dll.ExecuteFWUpdateByID(App.g_deviceID);
            }
            // Progress from a previous run must not hide the first reports of this one.
            progressValueOld = 0;
            // Armed now as well, so an update that never reports progress above 0 also times out.
            dispatcherTimerUnchanged.Start();
            // Polls every 500 ms until isUpdateThreadRun is cleared by a 100 or over-100 report or
            // by leaving the page. When the latest report is non-zero and equal to the last
            // accepted value, the stall timer is started so a percentage that stays stuck can end
            // in Update_Failed_Timeout.
            thread = new Thread(() =>
            {
                while (this.isUpdateThreadRun) {
                    {
                        if (this.isUpdateThreadRun == false)
                        {
                            break;
                        }

                        // The first two tests reduce to the equality: the condition holds only
                        // when progressValueNew is non-zero and equals progressValueOld. Example:
                        // reports 30 then 30 leave both at 30, so the timer is started; a report
                        // of 0 never starts it here.
                        if (!(progressValueNew > progressValueOld)&&progressValueNew!=0 && progressValueNew == progressValueOld)
                        {
                            dispatcherTimerUnchanged.Start();
                        }
                        Thread.Sleep(500);
                    }
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = false;
            thread.Start();
        }

        /// <summary>
        /// Moves from the found-version screen to the introduction and Update button.
        /// </summary>
        private void OnRightArrowButtonClick(object sender, RoutedEventArgs e)
        {
            UpdateUI(FWUIMode.Update);
        }

        private void btnCheck_Click(object sender, RoutedEventArgs e)
        {
            FWCheck();
        }

        public int ProgressValue
        {
            get { return _progressValue; }
            set {_progressValue=value;}
        }

        /// <summary>
        /// Cancel, Back and Finish all stop the polling loop and return to the file selection page;
        /// timers already running are not stopped here.
        /// </summary>
        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            this.isUpdateThreadRun = false;
            m_MainWin.subPageView.Child = m_MainWin.winFileSelectionPage;
        }

        private void OnBackArrowButtonClick(object sender, RoutedEventArgs e)
        {
            this.isUpdateThreadRun = false;
            m_MainWin.subPageView.Child = m_MainWin.winFileSelectionPage;
        }

        private void btnFinish_Click(object sender, RoutedEventArgs e)
        {
            this.isUpdateThreadRun = false;
            m_MainWin.subPageView.Child = m_MainWin.winFileSelectionPage;
        }
	}
}
