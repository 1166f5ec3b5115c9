using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Media.TextFormatting;
using System.Windows.Navigation;
using System.Windows.Shell;
using System.Windows.Threading;
using VOP.Controls;

namespace VOP
{
	public partial class DeviceInfoView : UserControl
	{
		public MainWindow m_MainWin
		{
			get
			{
				bool flag = this._MainWin == null;
				MainWindow arg_18_0;
				if (flag)
				{
					arg_18_0 = (MainWindow)Application.Current.MainWindow;
				}
				else
				{
					arg_18_0 = this._MainWin;
				}
				return arg_18_0;
			}
			set
			{
				this._MainWin = value;
			}
		}

		private void CallbackMethod(IAsyncResult ar)
		{
			this.asyncEvent.WaitOne();
			bool flag = this.pbw != null;
			if (flag)
			{
				this.pbw.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
				{
					this.pbw.Close();
				}));
			}
		}

		private void pbw_Loaded(object sender, RoutedEventArgs e)
		{
			this.asyncEvent.Set();
		}

		public Window ToastRootWindow
		{
			set
			{
				this.m_NormalToastHelper.RootWindow = value;
				this.m_OfflineDisabledToastHelper.RootWindow = value;
				this.m_CloudDisabledToastHelper.RootWindow = value;
			}
		}

		public DeviceInfoView()
		{
			this.InitializeComponent();
		}

		private void DoPrintTestPage()
		{
			PrintError printError = PrintError.Print_OK;
			string selectedPrinter = this.m_MainWin.winFileSelectionPage.m_selectedPrinter;
			Uri uri = new Uri("pack://application:,,,/Images/打印测试页.jpg");
			bool flag = common.IsModel_XinChuang(selectedPrinter);
			if (flag)
			{
				uri = new Uri("pack://application:,,,/Images/信创版本测试页.jpg");
			}
			else
			{
				bool flag2 = common.IsModel_Gray(selectedPrinter);
				if (flag2)
				{
					uri = new Uri("pack://application:,,,/Images/2B版本测试页.jpg");
				}
				else
				{
					uri = new Uri("pack://application:,,,/Images/打印测试页.jpg");
				}
			}
			Thread workerThread = new Thread(delegate()
			{
				dll.InitPrinterData(selectedPrinter);
				dll.SetPrinterSettingsInitData(true);
				dll.SetPrinterInfo(selectedPrinter, 2);
				bool flag4 = dll.PrintInit(selectedPrinter, "GALVORIO_Test_Picture", 11, null, true, 0, true, 100);
				if (flag4)
				{
					IdCardPrintHelper idcard_print_helper = new IdCardPrintHelper();
					JpegBitmapDecoder jpegBitmapDecoder = new JpegBitmapDecoder(uri, BitmapCreateOptions.None, BitmapCacheOption.None);
					BitmapSource source = jpegBitmapDecoder.Frames[0];
					idcard_print_helper.AddImage(source);
					printError = (PrintError)dll.DoPrintIdCard();
					idcard_print_helper.Dispose();
				}
				else
				{
					printError = PrintError.Print_Operation_Fail;
				}
				this.CallbackMethod(null);
			});
			this.asyncEvent.Reset();
			workerThread.SetApartmentState(ApartmentState.STA);
			workerThread.IsBackground = false;
			workerThread.Start();
			bool flag3 = !workerThread.Join(10);
			if (flag3)
			{
				this.pbw = new ProgressBarWindow();
				this.pbw.Owner = Window.GetWindow(this);
				this.pbw.Loaded += new RoutedEventHandler(this.pbw_Loaded);
				this.pbw.ShowDialog();
			}
			workerThread.Join();
			bool flag5 = printError != PrintError.Print_OK;
			if (flag5)
			{
				this.m_NormalToastHelper.ShowToast(base.TryFindResource("ResStr_Print_Result_Fail") as string);
			}
			else
			{
				this.m_NormalToastHelper.ShowToast(base.TryFindResource("ResStr_Print_Result_Success") as string);
			}
		}

		private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			this.DoPrintTestPage();
		}

		public int Init()
		{
			bool gHWExecute = App.gHWExecute;
			if (gHWExecute)
			{
				hwHilinkDeviceInfo hilink_device_info = new hwHilinkDeviceInfo();
				dll.GetHilinkDeviceInfoByID(App.g_deviceID, hilink_device_info);
				this.m_deviceName = hilink_device_info.devName;
				bool flag = hilink_device_info.devName.Trim() == "";
				if (flag)
				{
					this.m_deviceName = this.strDrvName;
				}
				this.m_roomId = hilink_device_info.roomId;
				this.m_roomName = hilink_device_info.roomName;
				this.m_fwVersion = hilink_device_info.fwv;
				this.m_deviceSN = App.g_deviceSN;
				bool flag2 = this.m_fwVersion.Trim() == "";
				if (flag2)
				{
					StringBuilder vmn = new StringBuilder(128);
					StringBuilder mv = new StringBuilder(128);
					uint vmn__size = 0U;
					dll.GetFWInfo(this.m_PrinterName, vmn, mv, ref vmn__size);
					this.m_fwVersion = mv.ToString();
				}
			}
			else
			{
				StringBuilder vmn2 = new StringBuilder(128);
				StringBuilder mv2 = new StringBuilder(128);
				uint vmn__size2 = 0U;
				dll.GetFWInfo(this.m_PrinterName, vmn2, mv2, ref vmn__size2);
				this.m_fwVersion = mv2.ToString();
				this.m_deviceSN = vmn2.ToString();
				bool flag3 = vmn2.ToString() == "";
				if (flag3)
				{
					dll.USBGetSerialNumber(this.m_PrinterName, vmn2);
					this.m_deviceSN = vmn2.ToString();
				}
			}
			return 1;
		}

		public int Apply()
		{
			bool gHWExecute = App.gHWExecute;
			int result;
			if (gHWExecute)
			{
				bool flag = dll.HilinkModifyDeviceRoomName(this.m_roomId, this.m_roomName, App.g_deviceID);
				if (flag)
				{
					result = 1;
				}
				else
				{
					result = 0;
				}
			}
			else
			{
				result = 1;
			}
			return result;
		}

		private void InitFontSize()
		{
			string cultureStr = App.GetCultureStr();
			if ((cultureStr == "de-DE"))
			{
				this.tbPowerSaveDes.FontSize = 13.0;
				this.tbInfoPageDes.FontSize = 12.0;
			}
			else
			{
				this.tbPowerSaveDes.FontSize = 14.0;
				this.tbInfoPageDes.FontSize = 12.0;
			}

			if ((cultureStr == "si-LK"))
			{
				this.spinnerControl1.Template= (this.FindResource("HorizontalSliderPowerSaveEx") as ControlTemplate);
			}
			else
			{
				this.spinnerControl1.Template = (this.FindResource("HorizontalSliderPowerSave") as ControlTemplate);
			}
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			this.InitFontSize();
			bool gIsOverseaVer = App.gIsOverseaVer;
			if (gIsOverseaVer)
			{
				this.borderPrintTestPage.Visibility = Visibility.Collapsed;
				this.borderLanguageSetting.Visibility = Visibility.Visible;
				this.InitCboLanguage();
			}
			else
			{
				this.borderPrintTestPage.Visibility = Visibility.Visible;
				this.borderLanguageSetting.Visibility = Visibility.Collapsed;
			}
			bool gHWExecute = App.gHWExecute;
			if (gHWExecute)
			{
				this.borderDeviceName.Visibility = Visibility.Visible;
			}
			else
			{
				this.borderDeviceName.Visibility = Visibility.Collapsed;
			}
			this.tbSoftVersion.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
			this.m_PrinterName = this.m_MainWin.winFileSelectionPage.m_selectedPrinter;
			common.GetPrinterDrvName(this.m_PrinterName, ref this.strDrvName);
			this.tbModelName.Text = this.strDrvName;
			AsyncWorker async_worker = new AsyncWorker(Window.GetWindow(this));
			int res_01 = async_worker.InvokeDoWorkMethod(new DoWorkDelegate(this.Init));
			bool flag = res_01 == 1;
			if (flag)
			{
				this.tbDeviceName.Text = this.m_deviceName;
				this.tbFWVersion.Text = this.m_fwVersion;
				this.tbDeviceSN.Text = this.m_deviceSN;
				bool flag2 = this.m_roomName == "" || this.m_roomId == "0";
				if (flag2)
				{
					this.tbRoom.Text = (string)base.FindResource("ResStr_default_room");
				}
				else
				{
					this.tbRoom.Text = this.m_roomName;
				}
			}
			this.Init_PowerSave(true);
			bool gIsOverseaVer2 = App.gIsOverseaVer;
			if (gIsOverseaVer2)
			{
				this.Init_LanguageCode(true);
			}
			this.init_toast_helper();
			this.OnStatusUpdate();
		}

		private void btnApply_Click(object sender, RoutedEventArgs e)
		{
			bool flag_room_setting = this.tbRoom.Text == "";
			if (flag_room_setting)
			{
				MessageBoxEx.Show(MessageBoxExStyle.Yes, Window.GetWindow(this), (string)base.FindResource("ResStr_room_setting_null"), (string)base.FindResource("ResStr_Warning"), null);
			}
			else
			{
				bool flag_set_powersave_success = false;
				bool flag_set_language_code_success = false;
				this.m_roomName = this.tbRoom.Text;
				bool flag = this.m_roomId != "" || (this.m_roomName.Trim() != "" && !(this.m_roomName == (string)base.FindResource("ResStr_default_room")));
				if (flag)
				{
					AsyncWorker async_worker0 = new AsyncWorker(Window.GetWindow(this));
					int setroom_res = async_worker0.InvokeDoWorkMethod(new DoWorkDelegate(this.Apply));
					bool flag2 = setroom_res != 1;
					if (flag2)
					{
						MessageBoxEx.Show(MessageBoxExStyle.Yes, Window.GetWindow(this), (string)base.FindResource("ResStr_room_setting_fail"), (string)base.FindResource("ResStr_Warning"), null);
						return;
					}
				}
				byte tmp_psavetime = 254;
				tmp_psavetime = Convert.ToByte(this.spinnerControl1.Value);
				bool flag3 = 1 > tmp_psavetime || 30 < tmp_psavetime;
				if (flag3)
				{
					tmp_psavetime = 1;
				}
				PowerSaveTimeRecord record = new PowerSaveTimeRecord(((MainWindow)Application.Current.MainWindow).winFileSelectionPage.m_selectedPrinter, tmp_psavetime, true);
				AsyncWorker async_worker1 = new AsyncWorker(Window.GetWindow(this));
				bool bRes = async_worker1.InvokeMethod<PowerSaveTimeRecord>(((MainWindow)Application.Current.MainWindow).winFileSelectionPage.m_selectedPrinter, ref record, DllMethodType.SetPowerSaveTime, this);
				bool flag4 = bRes;
				if (flag4)
				{
					bool flag5 = record != null && record.CmdResult == 0;
					if (flag5)
					{
						flag_set_powersave_success = true;
						this.m_psavetime = tmp_psavetime;
					}
					else
					{
						flag_set_powersave_success = false;
					}
				}
				bool gIsOverseaVer = App.gIsOverseaVer;
				if (gIsOverseaVer)
				{
					ComboBoxItem item = this.cboLanguageSetting.SelectedItem as ComboBoxItem;
					bool flag6 = item != null && item.DataContext != null;
					if (flag6)
					{
						this.m_langCode = item.DataContext.ToString();
					}
					LanguageCodeRecord languagecoderecord = new LanguageCodeRecord(((MainWindow)Application.Current.MainWindow).winFileSelectionPage.m_selectedPrinter, this.m_langCode);
					bool bLanguageRes = async_worker1.InvokeMethod<LanguageCodeRecord>(((MainWindow)Application.Current.MainWindow).winFileSelectionPage.m_selectedPrinter, ref languagecoderecord, DllMethodType.SetLanguageCode, this);
					bool flag7 = bLanguageRes;
					if (flag7)
					{
						bool flag8 = languagecoderecord != null && languagecoderecord.CmdResult == 0;
						if (flag8)
						{
							flag_set_language_code_success = true;
						}
						else
						{
							flag_set_language_code_success = false;
						}
					}
				}
				bool gIsOverseaVer2 = App.gIsOverseaVer;
				if (gIsOverseaVer2)
				{
					if ((flag_set_powersave_success & flag_set_language_code_success))
					{
						this.m_NormalToastHelper.ShowToast(base.TryFindResource("ResStr_Setting_Apply_Result_Success") as string);
					}
					else
					{
						this.m_NormalToastHelper.ShowToast(base.TryFindResource("ResStr_Setting_Apply_Result_Fail") as string);
					}
				}
				else
				{
					bool flag9 = flag_set_powersave_success;
					if (flag9)
					{
						this.m_NormalToastHelper.ShowToast(base.TryFindResource("ResStr_Setting_Apply_Result_Success") as string);
					}
					else
					{
						this.m_NormalToastHelper.ShowToast(base.TryFindResource("ResStr_Setting_Apply_Result_Fail") as string);
					}
				}
			}
		}

		private void handler_text_changed(object sender, TextChangedEventArgs e)
		{
			TextBox textbox = sender as TextBox;
			string content = textbox.Text;
		}

		private EnumStatus m_currentStatus = EnumStatus.Offline;

		public void PassStatus(EnumStatus st, EnumMachineJob job, byte toner)
		{
			this.m_currentStatus = st;
			this.OnStatusUpdate();
		}

		private void OnStatusUpdate()
		{
			bool flag = common.IsOffline(this.m_currentStatus);
			if (flag)
			{
				this.btnApply.IsEnabled = false;
				this.borderSleepTimer.IsEnabled = false;
				this.borderPrintTestPage.IsEnabled = false;
				this.borderFirmwareVesion.IsEnabled = false;
				this.tbRoom.IsEnabled = false;
				this.tbRoom.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("Black"));
			}
			else
			{
				bool flag2 = App.gHWExecute && MainWindow.currentPortType == EnumPortType.PT_HWCPort;
				if (flag2)
				{
					this.borderSleepTimer.IsEnabled = false;
					this.borderPrintTestPage.IsEnabled = false;
					this.borderFirmwareVesion.IsEnabled = false;
				}
				else
				{
					this.borderSleepTimer.IsEnabled = true;
					this.borderPrintTestPage.IsEnabled = true;
					this.borderFirmwareVesion.IsEnabled = true;
				}
				this.btnApply.IsEnabled = true;
				this.tbRoom.IsEnabled = true;
			}
		}

		private void init_toast_helper()
		{
			this.m_OfflineDisabledToastHelper.ToastText = (base.TryFindResource("ResStr_toast_action_disabled_due_to_printer_offline") as string);
			this.m_OfflineDisabledToastHelper.AddObserveElement(this.spinnerControl1);
			this.m_OfflineDisabledToastHelper.AddObserveElement(this.btnPrintTest);
			this.m_OfflineDisabledToastHelper.AddObserveElement(this.btnApply);
			this.m_OfflineDisabledToastHelper.AddObserveElement(this.tbRoom);
			this.m_CloudDisabledToastHelper.ToastText = (base.TryFindResource("ResStr_toast_action_disabled_due_to_printer_not_in_local_network") as string);
			this.m_CloudDisabledToastHelper.AddObserveElement(this.spinnerControl1);
			this.m_CloudDisabledToastHelper.AddObserveElement(this.btnPrintTest);
		}

		public void Init_PowerSave(bool _bDisplayProgressBar = true)
		{
			this.m_psavetime = 254;
			PowerSaveTimeRecord powersave_record = null;
			AsyncWorker async_worker = new AsyncWorker(Window.GetWindow(this));
			bool flag = _bDisplayProgressBar;
			if (flag)
			{
				async_worker.InvokeMethod<PowerSaveTimeRecord>(((MainWindow)Application.Current.MainWindow).winFileSelectionPage.m_selectedPrinter, ref powersave_record, DllMethodType.GetPowerSaveTime, this);
			}
			else
			{
				powersave_record = async_worker.GetPowerSaveTime(((MainWindow)Application.Current.MainWindow).winFileSelectionPage.m_selectedPrinter);
			}
			bool flag2 = powersave_record != null && powersave_record.CmdResult == 0;
			if (flag2)
			{
				this.m_psavetime = powersave_record.Time;
			}
			bool flag3 = this.m_psavetime == 254;
			if (flag3)
			{
				this.m_psavetime = 1;
			}
			else
			{
				bool flag4 = this.m_psavetime == 255;
				if (!flag4)
				{
					this.spinnerControl1.Value = (double)this.m_psavetime;
				}
			}
		}

		private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			bool flag = common.IsOffline(this.m_currentStatus);
			if (flag)
			{
				this.m_OfflineDisabledToastHelper.OnMouseClickEvent(e);
			}
			else
			{
				bool flag2 = App.gHWExecute && MainWindow.currentPortType == EnumPortType.PT_HWCPort;
				if (flag2)
				{
					this.m_CloudDisabledToastHelper.OnMouseClickEvent(e);
				}
			}
		}

		private void InitCboLanguage()
		{
			this.cboLanguageSetting.Items.Clear();
			ComboBoxItem item = null;
			item = new ComboBoxItem();
			item.Content = "English";
			item.DataContext = "en";
			item.Style = (this.FindResource("customComboBoxItem") as Style);
			this.cboLanguageSetting.Items.Add(item);
			item = new ComboBoxItem();
			item.Content = "Deutsch";
			item.DataContext = "de";
			item.Style = (this.FindResource("customComboBoxItem") as Style);
			this.cboLanguageSetting.Items.Add(item);
			item = new ComboBoxItem();
			item.Content = "Français";
			item.DataContext = "fr";
			item.Style = (this.FindResource("customComboBoxItem") as Style);
			this.cboLanguageSetting.Items.Add(item);
			item = new ComboBoxItem();
			item.Content = "Italiano";
			item.DataContext = "it";
			item.Style = (this.FindResource("customComboBoxItem") as Style);
			this.cboLanguageSetting.Items.Add(item);
			item = new ComboBoxItem();
			item.Content = "Español";
			item.DataContext = "es";
			item.Style = (this.FindResource("customComboBoxItem") as Style);
			this.cboLanguageSetting.Items.Add(item);
			item = new ComboBoxItem();
			item.Content = "Русский";
			item.DataContext = "ru";
			item.Style = (this.FindResource("customComboBoxItem") as Style);
			this.cboLanguageSetting.Items.Add(item);
			item = new ComboBoxItem();
			item.Content = "العربية";
			item.DataContext = "ar";
			item.Style = (this.FindResource("customComboBoxItem") as Style);
			this.cboLanguageSetting.Items.Add(item);
			item = new ComboBoxItem();
			item.Content = "日本語";
			item.DataContext = "ja";
			item.Style = (this.FindResource("customComboBoxItem") as Style);
			this.cboLanguageSetting.Items.Add(item);
		}

		public void Init_LanguageCode(bool _bDisplayProgressBar = true)
		{
			LanguageCodeRecord languagecode_record = null;
			AsyncWorker async_worker = new AsyncWorker(Window.GetWindow(this));
			bool flag = _bDisplayProgressBar;
			if (flag)
			{
				async_worker.InvokeMethod<LanguageCodeRecord>(((MainWindow)Application.Current.MainWindow).winFileSelectionPage.m_selectedPrinter, ref languagecode_record, DllMethodType.GetLanguageCode, this);
			}
			else
			{
				languagecode_record = async_worker.GetLanguageCode(((MainWindow)Application.Current.MainWindow).winFileSelectionPage.m_selectedPrinter);
			}
			bool flag2 = languagecode_record != null && languagecode_record.CmdResult == 0;
			if (flag2)
			{
				this.m_langCode = languagecode_record.Code;
				foreach (object obj in this.cboLanguageSetting.Items)
				{
					ComboBoxItem comboBoxItem = (ComboBoxItem)obj;
					bool flag3 = comboBoxItem.DataContext != null && (string)comboBoxItem.DataContext == this.m_langCode;
					if (flag3)
					{
						comboBoxItem.IsSelected = true;
					}
				}
			}
		}

		private void cboLanguageSetting_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
		}

		private MainWindow _MainWin;

		private ProgressBarWindow pbw;

		private byte m_psavetime = 254;

		private string m_langCode = "en";

		private string strDrvName = "";

		public string m_PrinterName = "";

		public string m_deviceName = "";

		public string m_roomId = "";

		public string m_roomName = "";

		public string m_fwVersion = "";

		public string m_deviceSN = "";

		public string m_ModelName = "";

		private ManualResetEvent asyncEvent = new ManualResetEvent(false);

		private ToastHelper m_NormalToastHelper = new ToastHelper();

		private DisabledToastHelper m_OfflineDisabledToastHelper = new DisabledToastHelper();

		private DisabledToastHelper m_CloudDisabledToastHelper = new DisabledToastHelper();

	}
}
