/*
 * A modal WPF dialog with two mutually exclusive Yes/No check boxes. Next reports the choice
 * through Result with DialogResult true, while Exit picks nextStateId from App.gRunApMode with
 * DialogResult false. Callers should read Result or nextStateId depending on what ShowDialog
 * returned.
 */
using System.Windows.Controls;
using System.ServiceProcess;

using Installer.States;

using System.Windows;
using System.Windows.Input;

namespace Installer
{
    public partial class NetworkSettingWindow : Window
    {
        /// <summary>
        /// Only BtnExit_Click assigns this, so after Next it keeps its default value.
        /// </summary>
        public StateId nextStateId { get; set; }

        /// <summary>
        /// Meaningful only when the dialog returned true, since only BtnNext_Click sets it.
        /// </summary>
        public SelectType Result;

        public NetworkSettingWindow()
        {
            InitializeComponent();
            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }

            // Scales the XAML size, e.g. a width of 400 at rate 1.5 becomes 600.
            this.Width *= App.gScalingRate;
            this.Height *= App.gScalingRate;
        }

        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            if (checkBox_Yes.IsChecked == true)
            {
                Result = SelectType.YES;
            }
            else
            {
                Result = SelectType.NO;
            }
            DialogResult = true;
        }

        private void BtnExit_Click(object sender, RoutedEventArgs e)
        {
            // Startup is the default. Only APP_AddPrinter overrides it, and the other branch
            // reassigns the same value.
            nextStateId = Installer.States.StateId.State_Startup;
            if (App.gRunApMode == RunAppType.APP_AddPrinter_Without_BackBtn)
            {
                nextStateId = States.StateId.State_Startup;
            }
            else if (App.gRunApMode == RunAppType.APP_AddPrinter)
            {
                Win32.IsSupportWin7();

                // Skip spooler installation page because demand spooler already installed & running
                nextStateId = StateId.State_CatalogsEx3;
            }
            // Setting DialogResult closes the modal dialog and makes ShowDialog return false.
            DialogResult = false;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The window template must contain a Border named TitleBar, or the next line
            // dereferences null.
            Border title = this.Template.FindName("TitleBar", this) as Border;
            title.MouseLeftButtonDown += title_MouseLeftButtonDown;

            // Yes starts checked on every load, so Result is YES unless No is clicked.
            checkBox_No.IsChecked = false;
            checkBox_Yes.IsChecked = true;

        }

        private void checkBox_Yes_Click(object sender, RoutedEventArgs e)
        {
            checkBox_No.IsChecked = false;
            checkBox_Yes.IsChecked = true;
            // A dynamic resource reference, so the text follows later changes to the resource
            // dictionary.
            this.Setting_Info.SetResourceReference(TextBlock.TextProperty, "ResStr_ConnectyourprinterandcomputerwithaUSBcable_");
        }

        private void checkBox_No_Click(object sender, RoutedEventArgs e)
        {
            checkBox_Yes.IsChecked = false;
            checkBox_No.IsChecked = true;
            this.Setting_Info.SetResourceReference(TextBlock.TextProperty, "ResStr_NetWork_Infor");
        }

        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button to be down, which this handler's event guarantees.
            this.DragMove();
        }

        private void NetworkSettingWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void checkBox_Yes_Checked(object sender, RoutedEventArgs e)
        {

        }
    }
}
