/*
 * A WPF status banner whose look is driven by the TypeId dependency property. Each change of
 * TypeId runs a callback that picks the banner's colors, its icon and whether the border, details
 * button and arrow are shown. The public CurrentStatus field, set from outside, does two jobs: it
 * decides whether the firmware-restart branch overrides TypeId, and it chooses the support article
 * that the details button opens. That URL is built from two settings strings plus the language and
 * culture codes, then handed to Process.Start.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace VOP
{
    public partial class StatusTextBlockEx : UserControl
    {

        /// <summary>
        /// Backing CLR wrapper for TextProperty; the same text is reused as the message body of the
        /// fallback dialog in OnClickViewDetails.
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// WPF raises the changed callback only when the stored value actually changes, so
        /// assigning the same TypeId twice does not restyle the banner.
        /// </summary>
        public StatusDisplayType TypeId
        {
            get { return (StatusDisplayType)GetValue(TypeIdProperty); }
            set { SetValue(TypeIdProperty, value); }
        }

        /// <summary>
        /// Plain field, not a dependency property, so changing it alone never refreshes the banner;
        /// assign it before TypeId so TypeId_Changed and GetSupportLink see the new status.
        /// </summary>
        public EnumStatus CurrentStatus = EnumStatus.Offline;

        // Using a DependencyProperty as the backing store for Text.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string),
              typeof(StatusTextBlockEx));

        /// <summary>
        /// No default value is given, so the property starts at the enum's zero value without
        /// firing the callback; the banner keeps its XAML look until the first real change.
        /// </summary>
        public static readonly DependencyProperty TypeIdProperty =
          DependencyProperty.Register("TypeId", typeof(StatusDisplayType),
            typeof(StatusTextBlockEx), new FrameworkPropertyMetadata(OnTypeId_Changed));


        /// <summary>
        /// Property-changed callbacks must be static, so this casts the sender back to the control
        /// and forwards to the instance method.
        /// </summary>
        private static void OnTypeId_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            StatusTextBlockEx stb = (StatusTextBlockEx)sender;
            stb.TypeId_Changed();
        }
        /// <summary>
        /// on selects the blue information look and off the red error look; hideButton is only
        /// honored in the blue look, while the red look always shows the details button and arrow.
        /// New brushes and a new BitmapImage are created on every call.
        /// </summary>
        private void SetInfoStyle(bool on, bool hideButton = true)
        {
            if (on)
            {
                textblock.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0A59F7"));
                imageErr.Source = new BitmapImage(new Uri("..\\Images\\Publicic_public_fail_blue.png", UriKind.RelativeOrAbsolute));
                borderStatus.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dae7fa"));

                if (hideButton)
                {
                    btnViewDetails.Visibility = System.Windows.Visibility.Hidden;
                    imageArrow.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    btnViewDetails.Visibility = System.Windows.Visibility.Visible;
                    imageArrow.Visibility = System.Windows.Visibility.Visible;
                }
            }
            else
            {

                textblock.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E84026"));
                imageErr.Source = new BitmapImage(new Uri("..\\Images\\Publicic_public_fail.png", UriKind.RelativeOrAbsolute));

                borderStatus.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FEF4F2"));
                btnViewDetails.Visibility = System.Windows.Visibility.Visible;
                imageArrow.Visibility = System.Windows.Visibility.Visible;
            }
        }
        /// <summary>
        /// When App.gHWExecute is true and CurrentStatus is Restart, TypeId is ignored and
        /// FileSelectionPage.isRebootOK decides the banner. OK hides it, Fail shows the blue look
        /// without a button, and Prepare leaves the current appearance untouched.
        /// </summary>
        private void TypeId_Changed()
        {
            if (App.gHWExecute==true && this.CurrentStatus==EnumStatus.Restart)
            {
                if (FileSelectionPage.isRebootOK == FWRebootMsgType.OK)
                {
                    borderStatus.Visibility = System.Windows.Visibility.Hidden;
                }
                else if (FileSelectionPage.isRebootOK == FWRebootMsgType.Fail)
                {
                    SetInfoStyle(true, true);
                    borderStatus.Visibility = System.Windows.Visibility.Visible;
                }
                else if (FileSelectionPage.isRebootOK == FWRebootMsgType.Prepare)
                {
                    // nothing to do 
                }
            }else{
                // The border is shown only for Ready_Info, Ready_Info_Show, Busy_Copying_Info
                // (blue), Warning and Error (red, with button). Every hidden case still resets to
                // the red style, so the next visible state starts from a known look. For example,
                // Warning gives a red foreground, a light red background and a visible button.
                switch (TypeId)
                {
                    case StatusDisplayType.Ready:
                        SetInfoStyle(false, true);
                        borderStatus.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case StatusDisplayType.Ready_Info:
                        SetInfoStyle(true, true);
                        borderStatus.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case StatusDisplayType.Ready_Info_Show:
                        SetInfoStyle(true, false);
                        borderStatus.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case StatusDisplayType.Sleep:
                        SetInfoStyle(false, true);
                        borderStatus.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case StatusDisplayType.Offline:
                        SetInfoStyle(false, true);
                        borderStatus.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case StatusDisplayType.Warning:
                        SetInfoStyle(false, true);
                        borderStatus.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case StatusDisplayType.Busy:
                        SetInfoStyle(false, true);
                        borderStatus.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case StatusDisplayType.Busy_Scaning:
                        SetInfoStyle(false, true);
                        borderStatus.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case StatusDisplayType.Busy_Copying:
                        SetInfoStyle(false, true);
                        borderStatus.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case StatusDisplayType.Busy_Copying_Info:
                        SetInfoStyle(true, true);
                        borderStatus.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case StatusDisplayType.Busy_Printing:
                        SetInfoStyle(false, true);
                        borderStatus.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case StatusDisplayType.Busy_FWUpdate:
                        SetInfoStyle(false, true);
                        borderStatus.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case StatusDisplayType.Error:
                        SetInfoStyle(false, true);
                        borderStatus.Visibility = System.Windows.Visibility.Visible;
                        break;
                    // Catches any enum value not listed above, treating it like a hidden Ready.
                    default:
                        SetInfoStyle(false, true);
                        borderStatus.Visibility = System.Windows.Visibility.Hidden;
                        break;
                }
            }
        }

        /// <summary>
        /// InitializeComponent must run first because Init touches imageArrow, which the XAML
        /// creates.
        /// </summary>
        public StatusTextBlockEx()
        {
            InitializeComponent();
            Init();
        }
        private void Init()
        {
            string culture = App.GetCultureStr();
            if (culture.Equals("fa-AF"))
            {
                // Turns the arrow a half turn about the point (5,12) in its own coordinates, so it
                // points the opposite way for the fa-AF culture.
                RotateTransform myRotateTransform = new RotateTransform(180, 5, 12);
                imageArrow.RenderTransform = myRotateTransform;
            }
        }

        /// <summary>
        /// Builds support_content + lang + support_content_detail + lowercased culture + content id
        /// + "/". For example, with lang "en", culture "en-US" and CoverOpen, the result is link1 +
        /// "en" + link2 + "en-us" + "15847317" + "/".
        /// </summary>
        private string GetSupportLink()
        {
            string linkStr = "";
            string link1 = MainWindow.GetSettingString("support_content");
            string link2 = MainWindow.GetSettingString("support_content_detail");
            // These initial values are always replaced, because GetSupportCultureStr assigns its
            // out parameters.
            string culture = "en-us";
            string lang = "en";
            App.GetSupportCultureStr(out culture,out lang);
            string contentid = "";
            // Statuses are grouped so that related faults share one article id; only CurrentStatus
            // is consulted, never TypeId.
            switch (this.CurrentStatus)
            {
                case EnumStatus.PaperNotReachDuplexEntrySensor:
                case EnumStatus.DuplexTrayNoFeedJam:
                case EnumStatus.NofeedJam:
                case EnumStatus.NoPaper:
                    contentid = "15847321";
                    break;

                case EnumStatus.OPCNearEnd:
                case EnumStatus.OPCEnd:
                    // The OPC article id depends on language: cn, zh, en and bh get one id, and
                    // every other language gets the other.
                    if (lang == "cn" || lang == "zh" || lang == "en" || lang == "bh")
                    {
                        contentid = "15847320";
                    }
                    else
                    {
                        contentid = "15843389";
                    }
                    break;
                case EnumStatus.InitializeJam:
                case EnumStatus.JamAtRegistStayOn:
                case EnumStatus.JamAtExitNotReach:
                case EnumStatus.JamAtExitStayOn:
                    contentid = "15845539";
                    break;
                case EnumStatus.TonerEnd1:
                case EnumStatus.TonerEnd2:
                case EnumStatus.TonerNearEnd:
                case EnumStatus.NoTonerCartridge:
                case EnumStatus.TonerUnmatch:
                    contentid = "15843395";
                    break;
                case EnumStatus.CoverOpen:
                    contentid = "15847317";
                    break;
                case EnumStatus.OverHeat:
                case EnumStatus.MotorThermistorError:
                    contentid = "15847739";
                    break;
                case EnumStatus.HighTemperatureErrorSoft:
                case EnumStatus.HighTemperatureErrorHard:
                    contentid = "15847323";
                    break;
                case EnumStatus.PDLMemoryOver:
                case EnumStatus.PolygomotorOnTimeoutError:
                case EnumStatus.PolygomotorOffTimeoutError:
                case EnumStatus.PolygomotorLockSignalError:
                case EnumStatus.BeamSynchronizeError:
                case EnumStatus.BiasLeak:
                case EnumStatus.PlateActionError:
                case EnumStatus.MainmotorError:
                case EnumStatus.MainFanMotorEorror:
                case EnumStatus.LowVoltageJoinerReloadError:
                case EnumStatus.EEPROMCommunicationError:
                case EnumStatus.CTL_PRREQ_NSignalNoCome:
                case EnumStatus.ScanMotorError:
                case EnumStatus.SCAN_DRV_CALIB_FAIL:
                case EnumStatus.DMAError:
                    contentid = "15849164";
                    break;
                case EnumStatus.NetWirelessDongleCfgFail:
                    contentid = "15849774";
                    break;
                case EnumStatus.JoinerThermistorError:
                case EnumStatus.JoinerReloadError:
                case EnumStatus.JoinerFullHeaterError:
                case EnumStatus.Joiner3timesJamError:
                    contentid = "15852156";
                    break;
                // Unlisted statuses fall back to the same id as the general hardware-error group
                // above.
                default:
                    contentid = "15849164";
                    break;
            }
            // No separators are inserted, so the settings strings must already contain any slashes
            // or path pieces the URL needs.
            string raw2 = link1 + lang + link2;
            linkStr = raw2 + culture.ToLower() + contentid + "/";

            return linkStr;
        }
        /// <summary>
        /// Opens the support page for the current status; if GetSupportLink yields an empty string,
        /// a modal dialog shows Text instead.
        /// </summary>
        private void OnClickViewDetails(object sender, RoutedEventArgs e)
        {
            string link = GetSupportLink();
            if (link != "")
            {
                try
                {
                    // Any exception from launching the URL is swallowed, so a failed launch gives
                    // the user no feedback.
                    System.Diagnostics.Process.Start(link);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // The title comes from the ResStr_Error resource, and FindResource throws if that
                // key cannot be found. Setting Owner ties the dialog to the main window.
                VOP.Controls.MessageBoxEx_Yes msgboxYes =
                    new VOP.Controls.MessageBoxEx_Yes(this.Text,
                        (string)this.FindResource("ResStr_Error"))
                    {
                        Owner = Application.Current.MainWindow
                    };
                msgboxYes.ShowDialog();
            }
        }
    }
}
