/*
 * Code-behind for a WPF copy-settings panel that fills six combo boxes (original size, resolution,
 * output size, media type, duplex, pages per sheet) from resource strings and keeps the chosen
 * values in public fields. Window_Loaded builds every list from the current field values, sets
 * m_isWindowLoaded, and then applies the cross-list restrictions. After that, each
 * SelectionChanged handler stores its value and enables or disables items in the other lists, so
 * incompatible combinations cannot be picked. The m_outputSize and m_nin1 setters have side
 * effects on the lists, so assignments to them can trigger further selection changes. The panel
 * also clamps the copies text box to 1..99, enables the main window's copy button, and derives a
 * scaling percentage from the paper dimensions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Text.RegularExpressions;


namespace VOP
{
	/// <summary>
	/// CopySettingAlpha.xaml 的交互逻辑
	/// </summary>
	public partial class CopySettingAlpha : UserControl
	{
		private string culture = "en-US";
		/// <summary>
		/// Set by handler_lose_focus after it clamps the copies text; together with the printer
		/// status, it decides whether the main window's copy button is enabled.
		/// </summary>
		public bool m_bValidate = true;
        private bool m_isAbcPlusModel;

		public bool m_popupDlgIDCardCopy = true;
		public bool m_popupDlgNIn1Copy = true;
		public bool m_popupDlgDuplexCopy = true;

		private SolidColorBrush m_brDisable = new SolidColorBrush();
		private SolidColorBrush m_brEnable = new SolidColorBrush();

		/// <summary>
		/// Registers Copies as a dependency property with a default of 1, so the Copies property
		/// reads and writes through the WPF property system instead of a field.
		/// </summary>
		private static readonly DependencyProperty CopiesProperty =
			DependencyProperty.Register("Copies", typeof(int), typeof(CopySettingAlpha),
				new PropertyMetadata(1, OnFormattedValueChanged));

		/// <summary>
		/// Backing field for m_outputSize. Assign through the property instead, so that the
		/// pages-per-sheet combo is updated as well.
		/// </summary>
		private EnumPaperSizeOutput _outputSize = EnumPaperSizeOutput._A4;
		public EnumCopyScanMode m_scanMode;
		public EnumPaperSizeInput m_docSize;
		/// <summary>
		/// The setter stores the size and then adjusts cboMultiplePagePrint, because which N-in-1
		/// layouts are possible depends on the output paper.
		/// </summary>
		public EnumPaperSizeOutput m_outputSize
		{
            get 
            {
                return _outputSize;
            }
			set
			{
				_outputSize = value;
				// Only A4 and Letter permit N-in-1. Every other listed size forces one page per
				// sheet and locks the pages-per-sheet combo.
				switch (value)
				{
					case EnumPaperSizeOutput._A4:
					case EnumPaperSizeOutput._Letter:
						// The combo is unlocked only when ID card copy is off and duplex is off.
						// Otherwise its enabled state is left as it was.
						if (!m_isIDCardCopy && m_duplexCopy == EnumDuplexCopyType.Off)
						{
							cboMultiplePagePrint.IsEnabled = true;
							m_disable4or9in1 = false;
						}
						// With duplex off, every N-in-1 item is enabled again. Items that
						// cboDuplexMode_SelectionChanged disabled stay disabled while duplex is
						// on.
						foreach (ComboBoxItem item in cboMultiplePagePrint.Items)
						{
							if (item.DataContext != null && m_duplexCopy == EnumDuplexCopyType.Off)
								item.IsEnabled = true;
						}
						break;
					case EnumPaperSizeOutput._A5:
					case EnumPaperSizeOutput._A6:
					case EnumPaperSizeOutput._B5:
					case EnumPaperSizeOutput._B6:
					case EnumPaperSizeOutput._Executive:
					case EnumPaperSizeOutput._16K:
						// Assigning m_nin1 runs its setter, which re-checks the original and
						// output lists. That can select A4 or Letter in cboOutputSize, and so
						// re-enter this setter through cboOutputSize_SelectionChanged.
						m_nin1 = EnumNin1._1up;
						cboMultiplePagePrint.IsEnabled = false;
						break;
				}

			}
		}
		public EnumCopyResln m_dpi;
		public EnumMediaType m_mediaType;
		public EnumIDCardModeType m_IDCardMode;
		public EnumDuplexCopyType m_duplexCopy;

		/// <summary>
		/// False until Window_Loaded has filled the lists. SetDocSizeViaNin1 and
		/// SetOutputSizeViaNin1 return at once while it is false, so m_nin1 can be assigned before
		/// the combo boxes hold items.
		/// </summary>
		private bool m_isWindowLoaded;
		/// <summary>
		/// The pages-per-sheet value that CalculateScaling checks; the scaling percentage is
		/// recomputed only while this is _1up.
		/// </summary>
		private EnumNin1 m_preNin1;
		/// <summary>
		/// When true, InitCboDocSize locks the original size, InitCboResolution allows only
		/// 300x300, SetUIConflict limits the output to the locale's default size, and Window_Loaded
		/// disables the scaling spinner.
		/// </summary>
		public bool m_isIDCardCopy;
		private bool m_disable4or9in1;
		private EnumNin1 _nin1;

		private MainWindow _MainWin;

		public int Copies
		{
			get { return (int)GetValue(CopiesProperty); }
			set { SetValue(CopiesProperty, value); }
		}

		private static void OnFormattedValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
		}

		/// <summary>
		/// The setter re-applies the size restrictions that depend on pages per sheet, checking the
		/// original list before the output list.
		/// </summary>
		public EnumNin1 m_nin1
		{
			get 
			{
				return _nin1;
			}
			set
			{
                _nin1 = value;

				SetDocSizeViaNin1();
				SetOutputSizeViaNin1();
			}
		}
		
		/// <summary>
		/// Returns the window assigned through the setter, or the application's main window cast to
		/// MainWindow when none was assigned.
		/// </summary>
		public MainWindow m_MainWin
		{
			get
			{
				if (_MainWin == null)
					return (MainWindow)Application.Current.MainWindow;
				else
					return _MainWin;
			}
			set { _MainWin = value; }
		}
		
		public CopySettingAlpha()
		{
			InitializeComponent();
		}

		#region All handlers
		/// <summary>
		/// Accepts the typed text only if the box's text, with it inserted at the caret, still
		/// matches the pattern: digits with at most one dot, or a dot followed by digits. For
		/// example, typing "." after "12" gives "12." and passes, while a second "." giving "12.."
		/// is rejected.
		/// </summary>
		private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
            var reg = new Regex(@"^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
			e.Handled = !(reg.IsMatch(((TextBox)sender).Text.Insert(((TextBox)sender).SelectionStart, e.Text)));
		}

		/// <summary>
		/// Any key pressed with Shift held is swallowed first, so shifted digits such as Shift+1
		/// never get through. Otherwise only top-row and number-pad digits, Delete, Backspace, Tab
		/// and Enter pass.
		/// </summary>
		private void handler_key_down(Object sender, KeyEventArgs e)
		{
			if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
			{
				e.Handled = true;
				return;
			}

			if (((e.Key >= Key.D0) && (e.Key <= Key.D9)) ||
				((e.Key >= Key.NumPad0) && (e.Key <= Key.NumPad9)) ||
				e.Key == Key.Delete ||
				e.Key == Key.Back ||
				e.Key == Key.Tab ||
				e.Key == Key.Return
			)
				e.Handled = false;
			else
				e.Handled = true;
		}//handler_key_down

		/// <summary>
		/// Clamps the copies text when focus leaves. Non-numeric text becomes "1", "0" or a
		/// negative number becomes "1", and "150" becomes "99"; a value from 1 to 99 is kept as
		/// typed.
		/// </summary>
		private void handler_lose_focus(Object sender, RoutedEventArgs e)
		{
			if (tbCopies != null && m_MainWin != null)
			{
				int value = 1;
				if (!Int32.TryParse(tbCopies.Text, out value))
				{
					tbCopies.Text = "1"; m_bValidate = true;
				}
				else
				{
					if (value >= 1 && value <= 99)
						m_bValidate = true;
					else if (value < 1)
					{
						tbCopies.Text = "1";
						m_bValidate = true;
					}
					else if (value > 99)
					{
						tbCopies.Text = "99";
						m_bValidate = true;
					}
					else
						m_bValidate = false;
				}
				// The copy button follows m_bValidate only while the copy page's status does not
				// count as offline; when offline, the button is disabled whatever the input.
				if (!common.IsOffline(m_MainWin.winCopyPage_plus_D.m_currentStatus))
				{
					if (m_bValidate)
					{
						m_MainWin.winCopyPage_plus_D.btnCopy.IsEnabled = true;
					}
					else
					{
						m_MainWin.winCopyPage_plus_D.btnCopy.IsEnabled = false;
					}
				}
				else
				{
					m_MainWin.winCopyPage_plus_D.btnCopy.IsEnabled = false;
				}
			}
		}

		private void cboDocSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            var combo = cboDocSize.SelectedItem 
                        as ComboBoxItem;
                        
			if (combo != null && combo.DataContext != null)
			{ 
				m_docSize = (EnumPaperSizeInput)combo.DataContext;

				// Index 1 of cboMultiplePagePrint is 2-in-1 in InitNin1's order. With 2-in-1 and
				// an A5 original, Letter output is disabled and the output jumps to index 0, which
				// is A4 in InitCboOutputSize's order; with any other original, Letter is enabled
				// again.
				if (cboMultiplePagePrint.SelectedIndex == 1)
				{
					if (m_docSize == EnumPaperSizeInput._A5)
					{
						foreach (ComboBoxItem item in cboOutputSize.Items)
						{
							if (item.DataContext != null)
							{
								EnumPaperSizeOutput value = (EnumPaperSizeOutput) item.DataContext;
								if (value == EnumPaperSizeOutput._Letter)
								{
									item.IsEnabled = false;
									cboOutputSize.SelectedIndex = 0;
								}
							}
						}
					}
					else
					{
						foreach (ComboBoxItem item in cboOutputSize.Items)
						{
							if (item.DataContext != null)
							{
								EnumPaperSizeOutput value = (EnumPaperSizeOutput) item.DataContext;
								if (value == EnumPaperSizeOutput._Letter)
								{
									item.IsEnabled = true;
								}
							}
						}
					}
				}

				// The scaling percentage depends on the original size, so it is recomputed after
				// every change here.
				CalculateScaling();

			}
		}

		private void cboResolution_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            var combo = cboResolution.SelectedItem 
                        as ComboBoxItem;

			if (combo != null && combo.DataContext != null)
			{
				m_dpi = (EnumCopyResln)combo.DataContext; 
			}
		}
		/// <summary>
		/// Stores the size through the m_outputSize setter, which may lock N-in-1, and then
		/// recomputes the scaling before the duplex and media lists are updated.
		/// </summary>
		private void cboOutputSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            var combo = cboOutputSize.SelectedItem 
                        as ComboBoxItem;

			if (combo != null && combo.DataContext != null)
			{
				m_outputSize = (EnumPaperSizeOutput)combo.DataContext;
                CalculateScaling();

				foreach (ComboBoxItem item in cboDuplexMode.Items)
				{
					if (item.DataContext != null)
					{
						EnumDuplexCopyType value = (EnumDuplexCopyType)item.DataContext;
						// Two-sided copying needs A4 or Letter output, media other than index 2
						// (Thick in InitCboMediaType), and 1-in-1. If any of these fails, both
						// duplex items are disabled and the selection is forced to index 0, which
						// is one-sided.
						if (value == EnumDuplexCopyType.LongEdge || value == EnumDuplexCopyType.ShortEdge)
						{
							if (
                                (m_outputSize != EnumPaperSizeOutput._A4 && m_outputSize != EnumPaperSizeOutput._Letter) ||
								cboMediaType.SelectedIndex == 2 ||
								cboMultiplePagePrint.SelectedIndex > 0
							)
							{
								item.IsEnabled = false;
								cboDuplexMode.SelectedIndex = 0;
							}
							else
							{
								item.IsEnabled = true;
							}
						}
						else
						{
							item.IsEnabled = true;
						}
					}
                }

                // Thick media is blocked for A6 and B6 output only while duplex is off. With
                // duplex on, the media list keeps the state set by cboDuplexMode_SelectionChanged.
                if (m_duplexCopy == EnumDuplexCopyType.Off)
                {
				    foreach (ComboBoxItem item in cboMediaType.Items)
				    {
					    if (item.DataContext != null)
					    {
						    EnumMediaType value = (EnumMediaType)item.DataContext;
						    if (
                                (m_outputSize == EnumPaperSizeOutput._A6 ||
							     m_outputSize == EnumPaperSizeOutput._B6))
                            {
							    if (value == EnumMediaType.Thick)
							    {
								    item.IsEnabled = false;
							    }
							    else
							    {
								    item.IsEnabled = true;
							    }
						    }
						    else
						    {
							    item.IsEnabled = true;
						    }
					    }
				    }
                }
            }
        }

		private void cboMediaType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            var combo = cboMediaType.SelectedItem 
                        as ComboBoxItem;

			if (combo != null && combo.DataContext != null)
			{
				m_mediaType = (EnumMediaType)combo.DataContext;

				foreach (ComboBoxItem item in cboDuplexMode.Items)
				{
					if (item.DataContext != null)
					{
						EnumDuplexCopyType value = (EnumDuplexCopyType)item.DataContext;
						// The duplex items are disabled if the output is not A4 or Letter, the
						// media index is above 1 (Thick), or N-in-1 is above 1-in-1. Unlike the
						// output-size handler, this one does not change the duplex selection
						// itself.
						if (
							(value == EnumDuplexCopyType.LongEdge || value == EnumDuplexCopyType.ShortEdge) && 
                            (m_outputSize != EnumPaperSizeOutput._A4 && m_outputSize != EnumPaperSizeOutput._Letter) || 
							(value == EnumDuplexCopyType.LongEdge || value == EnumDuplexCopyType.ShortEdge) && 
							(cboMediaType.SelectedIndex > 1 || cboMultiplePagePrint.SelectedIndex > 0)
                        )
						{
							item.IsEnabled = false;
						}
						else
						{
							item.IsEnabled = true;
						}
					}
                }

				// This runs after m_mediaType is stored, so choosing Thick disables A6 and B6
				// output. If the selected output becomes disabled, it falls back to A4 or Letter.
				SetOutputSizeViaNin1();
			}
		}

		/// <summary>
		/// A SelectedIndex above 0 means long or short edge, following InitCboDuplexMode's order.
		/// Two-sided copying disables Thick media, every N-in-1 except 1-in-1, and every output
		/// size except A4 and Letter; choosing one-sided enables every item in those three lists
		/// again. Only IsEnabled changes here; the current selections stay as they are.
		/// </summary>
		private void cboDuplexMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            var combo = cboDuplexMode.SelectedItem 
                        as ComboBoxItem;

			if (combo != null && combo.DataContext != null)
			{
				m_duplexCopy = (EnumDuplexCopyType)combo.DataContext;
				foreach (ComboBoxItem item in cboMediaType.Items)
				{
					if (item.DataContext != null)
					{
						EnumMediaType value = (EnumMediaType)item.DataContext;
						if (value == EnumMediaType.Thick && cboDuplexMode.SelectedIndex > 0)
						{
							item.IsEnabled = false;
						}
						else
						{
							item.IsEnabled = true;
						}
					}
				}

				foreach (ComboBoxItem item in cboMultiplePagePrint.Items)
				{
					if (item.DataContext != null)
					{
						EnumNin1 value = (EnumNin1)item.DataContext;
						if (value != EnumNin1._1up && cboDuplexMode.SelectedIndex > 0)
						{
							item.IsEnabled = false;
						}
						else
						{
							item.IsEnabled = true;
						}
					}
				}

				foreach (ComboBoxItem item in cboOutputSize.Items)
				{
					if (item.DataContext != null)
					{
						EnumPaperSizeOutput value = (EnumPaperSizeOutput)item.DataContext;
						if (value !=  EnumPaperSizeOutput._A4 && value != EnumPaperSizeOutput._Letter && cboDuplexMode.SelectedIndex > 0)
						{
							item.IsEnabled = false;
						}
						else
						{
							item.IsEnabled = true;
						}
					}
				}
			}
		}

		#endregion

		#region All buttons
		/// <summary>
		/// Restores the defaults. The fields are set first, then the Init methods rebuild each list
		/// and select the item that matches the new field values, so the two blocks must keep this
		/// order.
		/// </summary>
		private void btnDefault_Click(object sender, RoutedEventArgs e)
		{
			cboDocSize.Items.Clear();
			cboResolution.Items.Clear();
			cboOutputSize.Items.Clear();
			cboMediaType.Items.Clear();
			cboDuplexMode.Items.Clear();

			// Metric locales default to A4 for both the original and the output; all other locales
			// default to Letter.
			bool m_isMetricCountry = dll.IsMetricCountry();
            spinnerScaling.Value = 100;
			m_scanMode = EnumCopyScanMode.Photo;
			if (m_isMetricCountry)
			{
				m_docSize = EnumPaperSizeInput._A4;
				// This goes through the m_outputSize setter, which also updates the
				// pages-per-sheet combo.
				m_outputSize = EnumPaperSizeOutput._A4;
			}
			else
			{
				m_docSize = EnumPaperSizeInput._Letter;
				m_outputSize = EnumPaperSizeOutput._Letter;
			}
			// The m_nin1 setter calls the Set*ViaNin1 methods. At this point the original and
			// output lists have just been cleared, so those methods find no items to change.
			m_nin1 = EnumNin1._1up;
			m_IDCardMode = EnumIDCardModeType.A4_Center;
            // The default is 300x300 on every model; an ID card copy allows only 300x300.
            if( m_isAbcPlusModel )
            m_dpi = m_isIDCardCopy==true?EnumCopyResln._300x300:EnumCopyResln._300x300;
            else
            m_dpi = m_isIDCardCopy==true?EnumCopyResln._300x300:EnumCopyResln._300x300;
			m_mediaType = EnumMediaType.Plain;
			// While m_preNin1 is not _1up, CalculateScaling does nothing, until
			// cboMultiplePagePrint_SelectionChanged sets m_preNin1 from the N-in-1 selection.
			m_preNin1 = EnumNin1._2up;
			m_duplexCopy = EnumDuplexCopyType.Off;

			InitCboDocSize();
			InitCboResolution();
			InitCboOutputSize();
			InitCboMediaType();
			InitNin1();
			InitIdCopyMode();
			InitCboDuplexMode();

			// Keeps the two radio buttons in step with m_scanMode, which was reset to Photo above.
			if (EnumCopyScanMode.Text == m_scanMode)
			{
				rdBtnScanModeTxt.IsChecked = true;
				rdBtnScanModePhoto.IsChecked = false;
			}
			else if (EnumCopyScanMode.Photo == m_scanMode)
			{
				rdBtnScanModeTxt.IsChecked = false;
				rdBtnScanModePhoto.IsChecked = true;
			}
		}

		private void rdBtnScanModePhoto_Checked(object sender, RoutedEventArgs e)
		{
			m_scanMode = EnumCopyScanMode.Photo;
		}

		private void rdBtnScanModeTxt_Checked(object sender, RoutedEventArgs e)
		{
			m_scanMode = EnumCopyScanMode.Text;
		}


		#endregion

		#region DataChanged and update UI

		/// <summary>
		/// Builds every list from whatever the public fields hold when the control loads, then
		/// applies the restrictions between the lists.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
            culture = App.GetCultureStr();
			if (EnumCopyScanMode.Text == m_scanMode)
			{
				rdBtnScanModeTxt.IsChecked = true;
				rdBtnScanModePhoto.IsChecked = false;
			}
			else if (EnumCopyScanMode.Photo == m_scanMode)
			{
				rdBtnScanModeTxt.IsChecked = false;
				rdBtnScanModePhoto.IsChecked = true;
			}

			InitCboDocSize();
			InitCboResolution();
			InitCboOutputSize();
			InitCboMediaType();
			InitNin1();
			InitIdCopyMode();
			InitCboDuplexMode();

			// Seeds m_preNin1 from the loaded layout, so CalculateScaling runs only if that layout
			// is 1-in-1.
			m_preNin1 = m_nin1;

			// This must be set before the Set*ViaNin1 calls below, which otherwise return
			// immediately.
			m_isWindowLoaded = true;
			SetDocSizeViaNin1();
			SetOutputSizeViaNin1();
            // ID card copy locks the spinner at 100.
            if (true == m_isIDCardCopy)
            {
				spinnerScaling.Value = 100; //100% -> 100, 50% -> 50
				spinnerScaling.IsEnabled = false;
            }
            else
            {
                spinnerScaling.Value = 100; //100% -> 100, 50% -> 50
                spinnerScaling.IsEnabled = true;
            }
            // This check comes second and can override the result above. Any layout except 1-in-1
            // locks the spinner at 100, and 1-in-1 enables it only when neither ID card copy nor
            // duplex is active.
            if (EnumNin1._1up != m_nin1)
            {
                spinnerScaling.Value = 100; //100% -> 100, 50% -> 50
                spinnerScaling.IsEnabled = false;
            }
            else
                spinnerScaling.IsEnabled = !m_isIDCardCopy && EnumDuplexCopyType.Off == m_duplexCopy;

            InitFontSize();
            // When not in ID card mode and with 1-in-1, CalculateScaling replaces the 100 written
            // above with the computed percentage.
            CalculateScaling();
            // SetUIConflict runs last, so its restrictions apply to the fully built lists.
            SetUIConflict();
        }

		/// <summary>
		/// Applies the restrictions that come from ID card mode, duplex, media and N-in-1 to the
		/// lists built in Window_Loaded.
		/// </summary>
		private void SetUIConflict()
		{
			bool m_isMetricCountry = dll.IsMetricCountry();
			// ID card copy allows only the locale's default output size: A4 in metric locales,
			// Letter elsewhere.
			if (m_isIDCardCopy)
			{
				foreach (ComboBoxItem item in cboOutputSize.Items)
				{
					if (item.DataContext != null)
					{
						EnumPaperSizeOutput value = (EnumPaperSizeOutput)item.DataContext;
						if ((m_isMetricCountry && EnumPaperSizeOutput._A4 == value) || (!m_isMetricCountry && EnumPaperSizeOutput._Letter == value))
						{
							item.IsEnabled = true;
						}
						else
						{
							item.IsEnabled = false;
						}
					}
				}
            }
            else if (m_duplexCopy != EnumDuplexCopyType.Off)
            {
                // With duplex on, and outside ID card mode, only A4 and Letter output are allowed.
                foreach (ComboBoxItem item in cboOutputSize.Items)
                {
                    if (item.DataContext != null)
                    {
                        EnumPaperSizeOutput value = (EnumPaperSizeOutput)item.DataContext;
                        if (EnumPaperSizeOutput._A4 == value || EnumPaperSizeOutput._Letter == value)
                        {
                            item.IsEnabled = true;
                        }
                        else
                        {
                            item.IsEnabled = false;
                        }
                    }
                }
            }

			// With duplex on, only Plain and Recycled media are allowed.
			if (m_duplexCopy != EnumDuplexCopyType.Off)
			{
				foreach (ComboBoxItem item in cboMediaType.Items)
				{
					if (item.DataContext != null)
					{
						EnumMediaType value = (EnumMediaType)item.DataContext;
						if (EnumMediaType.Plain == value || EnumMediaType.Recycled == value)
						{
							item.IsEnabled = true;
						}
						else
						{
							item.IsEnabled = false;
						}
					}
				}
			}

			// This pass runs only when an N-in-1 item is selected. It disables two-sided copying
			// for layouts above 1-in-1 or media above index 1.
			foreach (ComboBoxItem item in cboDuplexMode.Items)
			{
				if (item.DataContext != null && -1 != cboMultiplePagePrint.SelectedIndex)
				{
					EnumDuplexCopyType value = (EnumDuplexCopyType)item.DataContext;
					if (value == EnumDuplexCopyType.LongEdge || value == EnumDuplexCopyType.ShortEdge)
					{
						if (cboMultiplePagePrint.SelectedIndex > 0 || cboMediaType.SelectedIndex > 1)
						{
							item.IsEnabled = false;
						}
						else
						{
							item.IsEnabled = true;
						}
					}
					else
					{
						item.IsEnabled = true;
					}
				}
			}

			// This pass sets IsEnabled on every duplex item again, so its rule decides the final
			// state. Whenever two-sided copying is not allowed, the selection is also forced to
			// index 0, one-sided.
			foreach (ComboBoxItem item in cboDuplexMode.Items)
			{
				if (item.DataContext != null)
				{
					EnumDuplexCopyType value = (EnumDuplexCopyType)item.DataContext;
					if (value == EnumDuplexCopyType.LongEdge || value == EnumDuplexCopyType.ShortEdge)
					{
						if (
							(m_outputSize != EnumPaperSizeOutput._A4 && m_outputSize != EnumPaperSizeOutput._Letter) ||
							cboMediaType.SelectedIndex == 2 ||
							cboMultiplePagePrint.SelectedIndex > 0
						)
						{
							item.IsEnabled = false;
							cboDuplexMode.SelectedIndex = 0;
						}
						else
						{
							item.IsEnabled = true;
						}
					}
					else
					{
						item.IsEnabled = true;
					}
				}
			}
        }

		/// <summary>
		/// The my-MM culture gets the customComboBoxSmaller style on the duplex, resolution and
		/// media combos; every other culture gets customComboBox.
		/// </summary>
		private void InitFontSize()
		{
		    string m_culture = App.GetCultureStr();
		    if (m_culture == "my-MM")
			{
				cboDuplexMode.Style = FindResource("customComboBoxSmaller") as Style;
				cboResolution.Style = FindResource("customComboBoxSmaller") as Style;
				cboMediaType.Style = FindResource("customComboBoxSmaller") as Style;
			}
			else
			{
				cboDuplexMode.Style = FindResource("customComboBox") as Style;
				cboResolution.Style = FindResource("customComboBox") as Style;
				cboMediaType.Style = FindResource("customComboBox") as Style;
			}
		}

		/// <summary>
		/// Rebuilds the original-size list in the order A4, A5, B5, Letter. Each item carries its
		/// enum in DataContext, which the handlers read back, and the item equal to m_docSize is
		/// selected.
		/// </summary>
		private void InitCboDocSize()
		{
			cboDocSize.Items.Clear();
			ComboBoxItem x = null;
			x = new ComboBoxItem();
			x.Content = (string)FindResource("ResStr_A4_210_297mm_");
			x.DataContext = EnumPaperSizeInput._A4;
			x.Style = FindResource("customComboBoxItem") as Style;
			cboDocSize.Items.Add(x);

			x = new ComboBoxItem();
			x.Content = (string)FindResource("ResStr_A5_148_x_210mm_");
			x.DataContext = EnumPaperSizeInput._A5;
			x.Style = FindResource("customComboBoxItem") as Style;
			cboDocSize.Items.Add(x);

			x = new ComboBoxItem();
			x.Content = (string)FindResource("ResStr_B5_182_x_257mm_");
			x.DataContext = EnumPaperSizeInput._B5;
			x.Style = FindResource("customComboBoxItem") as Style;
			cboDocSize.Items.Add(x);

			x = new ComboBoxItem();
			x.Content = (string)FindResource("ResStr_Letter_8_5_x_11");
			x.DataContext = EnumPaperSizeInput._Letter;
			x.Style = FindResource("customComboBoxItem") as Style;
			cboDocSize.Items.Add(x);

			foreach (ComboBoxItem item in cboDocSize.Items)
			{
				if (item.DataContext != null)
				{
					EnumPaperSizeInput value = (EnumPaperSizeInput) item.DataContext;
					if (value == m_docSize)
					{
						item.IsSelected = true;
					}
				}
			}
			// In ID card mode the whole original-size combo is disabled, not single items.
			if (m_isIDCardCopy)
			{
				cboDocSize.IsEnabled = false;
			}
		}

		/// <summary>
		/// Two items, 300x300 and 600x600. The one matching m_dpi is selected, and in ID card mode
		/// every item except 300x300 is disabled.
		/// </summary>
		private void InitCboResolution()
		{
			cboResolution.Items.Clear();
			ComboBoxItem x = null;
			x = new ComboBoxItem();
			x.Content = (string)FindResource("ResStr_Normal_600_300");
			x.DataContext = EnumCopyResln._300x300;
			x.Style = FindResource("customComboBoxItem") as Style;
			cboResolution.Items.Add(x);
			x = new ComboBoxItem();
			x.Content = (string)FindResource("ResStr_Fine_600_600");
			x.DataContext = EnumCopyResln._600x600;
			x.Style = FindResource("customComboBoxItem") as Style;
			cboResolution.Items.Add(x);
			foreach (ComboBoxItem item in cboResolution.Items)
			{
				if (item.DataContext != null)
				{
					EnumCopyResln value = (EnumCopyResln) item.DataContext;
					if (value == m_dpi)
					{
						item.IsSelected = true;
					}
				}
			}
			if (m_isIDCardCopy)
			{
				foreach (ComboBoxItem item in cboResolution.Items)
				{
                    if ((EnumCopyResln)item.DataContext != EnumCopyResln._300x300)
                        item.IsEnabled = false;
				}
			}
		}

		/// <summary>
		/// Builds the output list in the order A4, A5, A6, B5, B6, Letter, Executive, 16K. The
		/// handlers that force SelectedIndex to 0 rely on A4 being first.
		/// </summary>
		private void InitCboOutputSize()
		{
			cboOutputSize.Items.Clear();
			ComboBoxItem x = null;
			x = new ComboBoxItem();
			x.Content = (string)FindResource("ResStr_A4_210_297mm_");
			x.DataContext = EnumPaperSizeOutput._A4;
			x.Style = FindResource("customComboBoxItem") as Style;
			cboOutputSize.Items.Add(x);

			x = new ComboBoxItem();
			x.Content = (string)FindResource("ResStr_A5_148_x_210mm_");
			x.DataContext = EnumPaperSizeOutput._A5;
			x.Style = FindResource("customComboBoxItem") as Style;
			cboOutputSize.Items.Add(x);

			x = new ComboBoxItem();
			x.Content = (string)FindResource("ResStr_A6_105_x_148");
			x.DataContext = EnumPaperSizeOutput._A6;
			x.Style = FindResource("customComboBoxItem") as Style;
			cboOutputSize.Items.Add(x);

			x = new ComboBoxItem();
			x.Content = (string)FindResource("ResStr_B5_182_x_257mm_");
			x.DataContext = EnumPaperSizeOutput._B5;
			x.Style = FindResource("customComboBoxItem") as Style;
			cboOutputSize.Items.Add(x);

            x = new ComboBoxItem();
            x.Content = (string)FindResource("ResStr_B6_128_x_182");
            x.DataContext = EnumPaperSizeOutput._B6;
            x.Style = FindResource("customComboBoxItem") as Style;
            cboOutputSize.Items.Add(x);

            x = new ComboBoxItem();
			x.Content = (string)FindResource("ResStr_Letter_8_5_x_11");
            x.DataContext = EnumPaperSizeOutput._Letter;
            x.Style = FindResource("customComboBoxItem") as Style;
            cboOutputSize.Items.Add(x);
            
            x = new ComboBoxItem();
			x.Content = (string)FindResource("ResStr_Executive_7_25_x_10_5");
			x.DataContext = EnumPaperSizeOutput._Executive;
			x.Style = FindResource("customComboBoxItem") as Style;
			cboOutputSize.Items.Add(x);

            x = new ComboBoxItem();
            x.Content = (string)FindResource("ResStr_16K_184_x_260");
            x.DataContext = EnumPaperSizeOutput._16K;
            x.Style = FindResource("customComboBoxItem") as Style;
            cboOutputSize.Items.Add(x);

			bool m_isMetricCountry = dll.IsMetricCountry();
			// With duplex on, only A4 and Letter are valid, so any other stored size is replaced
			// by the locale default before the matching item is selected.
			if (EnumDuplexCopyType.Off != m_duplexCopy &&
				m_outputSize != EnumPaperSizeOutput._A4 &&
				m_outputSize != EnumPaperSizeOutput._Letter)
			{
				if (m_isMetricCountry)
					m_outputSize = EnumPaperSizeOutput._A4;
				else
					m_outputSize = EnumPaperSizeOutput._Letter;
			}

			foreach (ComboBoxItem item in cboOutputSize.Items)
			{
				if (item.DataContext != null)
				{
					EnumPaperSizeOutput value = (EnumPaperSizeOutput)item.DataContext;
					if (value == m_outputSize)
					{
						item.IsSelected = true;
					}
				}
			}
		}

		/// <summary>
		/// Passing true picks A4 or Letter by locale, and false picks A5. The matching item is
		/// selected, and in ID card mode every other output item is disabled, leaving only the
		/// chosen size.
		/// </summary>
		private void EnableIdCopyModeA4(bool enable)
		{
			bool m_isMetricCountry = dll.IsMetricCountry();
			if (enable)
			{
				if (m_isMetricCountry)
					m_outputSize = EnumPaperSizeOutput._A4;
				else
					m_outputSize = EnumPaperSizeOutput._Letter;
			}
			else
			{
				m_outputSize = EnumPaperSizeOutput._A5;
			}

			foreach (ComboBoxItem item in cboOutputSize.Items)
			{
				if (item.DataContext != null)
				{
					EnumPaperSizeOutput value = (EnumPaperSizeOutput)item.DataContext;
					if (value == m_outputSize)
					{
						item.IsSelected = true;
					}
				}
			}

			if (m_isIDCardCopy)
			{
				foreach (ComboBoxItem item in cboOutputSize.Items)
				{
					if (item.DataContext != null)
					{
						EnumPaperSizeOutput value = (EnumPaperSizeOutput)item.DataContext;
						if (enable)
						{
							if ((m_isMetricCountry && EnumPaperSizeOutput._A4 == value) || (!m_isMetricCountry && EnumPaperSizeOutput._Letter == value))
							{
								item.IsEnabled = true;
							}
							else
							{
								item.IsEnabled = false;
							}
						}
						else if (EnumPaperSizeOutput._A5 == value)
						{
							item.IsEnabled = true;
						}
						else
						{
							item.IsEnabled = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds the media list as Plain, Recycled, Thick. Handlers elsewhere test SelectedIndex
		/// 2, or above 1, to mean Thick.
		/// </summary>
		private void InitCboMediaType()
		{
			cboMediaType.Items.Clear();
			ComboBoxItem x = null;
			x = new ComboBoxItem();
			x.Content = (string)FindResource("ResStr_Plain_Paper");
			x.DataContext = EnumMediaType.Plain;
			x.Style = FindResource("customComboBoxItem") as Style;
			cboMediaType.Items.Add(x);
			x = new ComboBoxItem();
			x.Content = (string)FindResource("ResStr_Recycled_Paper");
			x.DataContext = EnumMediaType.Recycled;
			x.Style = FindResource("customComboBoxItem") as Style;
			cboMediaType.Items.Add(x);
			x = new ComboBoxItem();
			x.Content = (string)FindResource("ResStr_Thick_Paper");
			x.DataContext = EnumMediaType.Thick;
			x.Style = FindResource("customComboBoxItem") as Style;
			cboMediaType.Items.Add(x);

			// Duplex allows only Plain or Recycled, so a stored Thick value becomes Plain before
			// selection.
			if (EnumDuplexCopyType.Off != m_duplexCopy &&
				EnumMediaType.Plain != m_mediaType &&
				EnumMediaType.Recycled != m_mediaType)
				m_mediaType = EnumMediaType.Plain;

			foreach (ComboBoxItem item in cboMediaType.Items)
			{
				if (item.DataContext != null)
				{
					EnumMediaType value = (EnumMediaType)item.DataContext;
					if (value == m_mediaType)
					{
						item.IsSelected = true;
					}
				}
			}
		}

		/// <summary>
		/// Builds the duplex list as Off, LongEdge, ShortEdge, so index 0 is one-sided and any
		/// index above 0 is two-sided.
		/// </summary>
		private void InitCboDuplexMode()
		{
			cboDuplexMode.Items.Clear();
			ComboBoxItem x = null;
			x = new ComboBoxItem();

				x.Content = (string)FindResource("ResStr_One_Side_Print");
				x.DataContext = EnumDuplexCopyType.Off;
				x.Style = FindResource("customComboBoxItem") as Style;
				cboDuplexMode.Items.Add(x);

				x = new ComboBoxItem();
				x.Content = (string)FindResource("ResStr_Flip_on_long_edge");
				x.DataContext = EnumDuplexCopyType.LongEdge;
				x.Style = FindResource("customComboBoxItem") as Style;
				cboDuplexMode.Items.Add(x);
				x = new ComboBoxItem();
				x.Content = (string)FindResource("ResStr_Flip_on_short_edge");
				x.DataContext = EnumDuplexCopyType.ShortEdge;
				x.Style = FindResource("customComboBoxItem") as Style;
				cboDuplexMode.Items.Add(x);

			foreach (ComboBoxItem item in cboDuplexMode.Items)
			{
				if (item.DataContext != null)
				{
					EnumDuplexCopyType value = (EnumDuplexCopyType)item.DataContext;
					if (value == m_duplexCopy)
					{
						item.IsSelected = true;
					}
				}
			}
		}
		/// <summary>
		/// Builds the pages-per-sheet list as 1, 2, 4 and 9 up, matching SelectedIndex 0 to 3 in
		/// cboMultiplePagePrint_SelectionChanged.
		/// </summary>
		private void InitNin1()
		{
			cboMultiplePagePrint.Items.Clear();
			ComboBoxItem x = null;

			x = new ComboBoxItem();
			x.Content = (string) FindResource("ResStr_1_in_1");
			x.DataContext = EnumNin1._1up;
			x.Style = FindResource("customComboBoxItem") as Style;
			cboMultiplePagePrint.Items.Add(x);

			x = new ComboBoxItem();
			x.Content = (string) FindResource("ResStr_2_in_1");
			x.DataContext = EnumNin1._2up;
			x.Style = FindResource("customComboBoxItem") as Style;
			cboMultiplePagePrint.Items.Add(x);
			x = new ComboBoxItem();
			x.Content = (string) FindResource("ResStr_4_in_1");
			x.DataContext = EnumNin1._4up;
			x.Style = FindResource("customComboBoxItem") as Style;
			cboMultiplePagePrint.Items.Add(x);
			x = new ComboBoxItem();
			x.Content = (string) FindResource("ResStr_9_in_1");
			x.DataContext = EnumNin1._9up;
			x.Style = FindResource("customComboBoxItem") as Style;
			cboMultiplePagePrint.Items.Add(x);

			foreach (ComboBoxItem item in cboMultiplePagePrint.Items)
			{
				if (item.DataContext != null)
				{
					EnumNin1 value = (EnumNin1)item.DataContext;
					if (value == m_nin1)
					{
						item.IsSelected = true;
					}
				}
			}

			// With duplex on, the spinner is locked at 100. Otherwise it is enabled here, and
			// Window_Loaded may disable it again afterwards.
			if (cboMultiplePagePrint != null && spinnerScaling != null)
			{
				if (m_duplexCopy != EnumDuplexCopyType.Off)
				{
					spinnerScaling.Value = 100;
					spinnerScaling.IsEnabled = false;
				}
				else
                    spinnerScaling.IsEnabled = true;
			}
		}

		private void InitIdCopyMode()
		{			
		}

		/// <summary>
		/// Sets the scaling spinner to the largest percentage at which the selected original, less
		/// its margins, fits on the selected output paper.
		/// </summary>
		private void CalculateScaling()
		{
			// Skipped in ID card mode and whenever m_preNin1 is not 1-in-1; in those cases the
			// spinner keeps its current value.
			if (cboDocSize != null && cboOutputSize != null && !m_isIDCardCopy && EnumNin1._1up == m_preNin1)
			{
				// The widths and heights are in millimetres; each table row pairs a size enum with
				// its dimensions.
				PaperSizeInputST[] objPaperSizeInput = 
				{
					new PaperSizeInputST(EnumPaperSizeInput._A4,210,297),
					new PaperSizeInputST(EnumPaperSizeInput._A5,148,210),
					new PaperSizeInputST(EnumPaperSizeInput._B5,182,257),
					new PaperSizeInputST(EnumPaperSizeInput._Letter,216,279), 
					new PaperSizeInputST(EnumPaperSizeInput._Executive,184,267)
				};
				PaperSizeOutputST[] objPaperSizeOutput = 
				{
					new PaperSizeOutputST(EnumPaperSizeOutput._A4,210,297),
					new PaperSizeOutputST(EnumPaperSizeOutput._A5,148,210),
					new PaperSizeOutputST(EnumPaperSizeOutput._B5,182,257), 
					new PaperSizeOutputST(EnumPaperSizeOutput._A6,105,148),
					new PaperSizeOutputST(EnumPaperSizeOutput._B6,128,182), 
					new PaperSizeOutputST(EnumPaperSizeOutput._Letter,216,279),
					new PaperSizeOutputST(EnumPaperSizeOutput._Executive,184,267),
                    new PaperSizeOutputST(EnumPaperSizeOutput._16K,185,260)
				};

				// If the selected size is not found in a table, its index stays at 0, which is A4
				// in both tables; an empty selection is also treated as A4.
				int m_input_index = 0;
				int m_output_index = 0;

				EnumPaperSizeInput selected_paper_input = EnumPaperSizeInput._A4;
				ComboBoxItem selectedInputItem = (ComboBoxItem)cboDocSize.SelectedItem;
				if (selectedInputItem != null && selectedInputItem.DataContext != null)
				{
					selected_paper_input = (EnumPaperSizeInput) selectedInputItem.DataContext;
				}

				EnumPaperSizeOutput selected_paper_output = EnumPaperSizeOutput._A4;
				ComboBoxItem selectedOutputItem = (ComboBoxItem) cboOutputSize.SelectedItem;
				if (selectedOutputItem != null && selectedOutputItem.DataContext != null)
				{
					selected_paper_output = (EnumPaperSizeOutput) selectedOutputItem.DataContext;
				}

				for (int i = 0; i < objPaperSizeInput.Length; i++)
				{
					if (selected_paper_input == objPaperSizeInput[i].m_papersize_id)
					{
						m_input_index = i;
						break;
					}
				}

				for (int i = 0; i < objPaperSizeOutput.Length; i++)
				{
					if (selected_paper_output == objPaperSizeOutput[i].m_papersize_id)
					{
						m_output_index = i;
						break;
					}
				}

				// page margin
				const double X = 4.2;

				// The margin is removed from both sides of each dimension. For an A4 original on
				// A5 output, width gives (148-8.4)/(210-8.4) ≈ 0.692 and height gives
				// (210-8.4)/(297-8.4) ≈ 0.699.
				double dWidthScale = (objPaperSizeOutput[m_output_index].m_width - X * 2) / (objPaperSizeInput[m_input_index].m_width - X * 2);
				double dHeightScale = (objPaperSizeOutput[m_output_index].m_height - X * 2) / (objPaperSizeInput[m_input_index].m_height - X * 2);

				// The smaller ratio is taken so that both dimensions fit. A4 onto A5 gives about
				// 69.2, and Letter onto A4 gives min(201.6/207.6, 288.6/270.6) ≈ 97.1.
				double dScale = (dWidthScale < dHeightScale ? dWidthScale : dHeightScale);
				spinnerScaling.Value = dScale * 100;
			}
		}

		/// <summary>
		/// Enables original sizes by pages per sheet: A4 and Letter always, A5 for 1-in-1 or
		/// 2-in-1, and B5 and Executive only for 1-in-1. Runs only after load, outside ID card
		/// mode, with duplex off.
		/// </summary>
		private void SetDocSizeViaNin1()
		{
			if (true == m_isWindowLoaded && false == m_isIDCardCopy && EnumDuplexCopyType.Off == m_duplexCopy)
			{
				bool m_docChangeFlag = false;
				foreach (ComboBoxItem i in cboDocSize.Items)
				{
					if (i.DataContext != null)
					{
						EnumPaperSizeInput paperSize = (EnumPaperSizeInput)i.DataContext;
						switch (paperSize)
						{
							case EnumPaperSizeInput._Letter:
								i.IsEnabled = true;
								break;
							case EnumPaperSizeInput._A4:
								i.IsEnabled = true;
								break;
							case EnumPaperSizeInput._A5:
                                i.IsEnabled = m_nin1 == EnumNin1._1up || m_nin1 == EnumNin1._2up;
								break;
							case EnumPaperSizeInput._B5:
								i.IsEnabled = m_nin1 == EnumNin1._1up;
								break;
							case EnumPaperSizeInput._Executive:
								i.IsEnabled = m_nin1 == EnumNin1._1up;
								break;
							default:
								i.IsEnabled = true;
								break;
						}

						// Notes whether the currently selected original has just been disabled.
						// For example, a B5 original with 4-in-1 sets the flag.
						if (i.IsSelected && i.IsEnabled == false)
						{
							m_docChangeFlag = true;
						}
					}
				}// foreach

				// A selected original that has been disabled is replaced by A4 in metric locales
				// and Letter otherwise, which fires cboDocSize_SelectionChanged.
				if (m_docChangeFlag)
				{
					bool m_isMetricCountry = dll.IsMetricCountry();
					foreach (ComboBoxItem i in cboDocSize.Items)
					{
						if ((m_isMetricCountry && (EnumPaperSizeInput._A4 == (EnumPaperSizeInput)i.DataContext)) ||
							(!m_isMetricCountry && (EnumPaperSizeInput._Letter == (EnumPaperSizeInput)i.DataContext)))
						{
							i.IsSelected = true;
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Enables output sizes the same way: A4 and Letter always; every other size only for
		/// 1-in-1, and A6 and B6 additionally only when the media is not Thick.
		/// </summary>
		private void SetOutputSizeViaNin1()
		{
			if (true == m_isWindowLoaded && false == m_isIDCardCopy && EnumDuplexCopyType.Off == m_duplexCopy)
			{
				bool m_docChangeFlag = false;
				foreach (ComboBoxItem i in cboOutputSize.Items)
				{
					if (i.DataContext != null)
					{
						EnumPaperSizeOutput paperSize = (EnumPaperSizeOutput) i.DataContext;
						switch (paperSize)
						{
								case EnumPaperSizeOutput._Letter:
								i.IsEnabled = true;
								break;
							case EnumPaperSizeOutput._A4:
								i.IsEnabled = true;
								break;
							case EnumPaperSizeOutput._A5:
								i.IsEnabled = m_nin1 == EnumNin1._1up;
								break;
							case EnumPaperSizeOutput._A6:
								i.IsEnabled = m_nin1 == EnumNin1._1up && m_mediaType != EnumMediaType.Thick;
								break;
							case EnumPaperSizeOutput._B5:
								i.IsEnabled = m_nin1 == EnumNin1._1up;
								break;
							case EnumPaperSizeOutput._B6:
								i.IsEnabled = m_nin1 == EnumNin1._1up && m_mediaType != EnumMediaType.Thick;
								break;
							case EnumPaperSizeOutput._Executive:
								i.IsEnabled = m_nin1 == EnumNin1._1up;
								break;
                            case EnumPaperSizeOutput._16K:
                                i.IsEnabled = m_nin1 == EnumNin1._1up;
                                break;
							default:
								i.IsEnabled = true;
								break;
						}

						if (true == i.IsSelected && false == i.IsEnabled)
						{
							m_docChangeFlag = true;
						}
					}
				}// foreach

				// If the selected output has been disabled, the locale default is selected, which
				// runs the m_outputSize setter through cboOutputSize_SelectionChanged.
				if (m_docChangeFlag)
				{
					bool m_isMetricCountry = dll.IsMetricCountry();
					foreach (ComboBoxItem i in cboOutputSize.Items)
					{
						if ((m_isMetricCountry && (EnumPaperSizeOutput._A4 == (EnumPaperSizeOutput) i.DataContext)) ||
							(!m_isMetricCountry && (EnumPaperSizeOutput._Letter == (EnumPaperSizeOutput) i.DataContext)))

						{
							i.IsSelected = true;
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets m_nin1 first; when m_isIDCardCopy is already true, its setter leaves the lists
		/// alone. An A5 output is kept, and any other size becomes the locale default.
		/// </summary>
		private void ResetValueForIDCardCopy()
		{
			m_nin1 = EnumNin1._1up;
			m_dpi = EnumCopyResln._300x300;

			bool m_isMetricCountry = dll.IsMetricCountry();
			if (m_outputSize != EnumPaperSizeOutput._A5)
			{
				if (m_isMetricCountry)
					m_outputSize = EnumPaperSizeOutput._A4;
				else
					m_outputSize = EnumPaperSizeOutput._Letter;
			}
		}

		/// <summary>
		/// Duplex allows only 1-in-1. Once m_duplexCopy is not Off, the setter skips its list
		/// updates.
		/// </summary>
		private void ResetValueForDuplexCopy()
		{
			m_nin1 = EnumNin1._1up;
		}

		private void cboMultiplePagePrint_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            // The duplex selection is read up front and only gates the final step that updates the
            // duplex list.
            var combo = cboDuplexMode.SelectedItem 
                        as ComboBoxItem;
            // SelectedIndex 0 to 3 maps to 1, 2, 4 and 9 up. Index -1, seen while the list is
            // cleared, leaves both fields unchanged.
            if (cboMultiplePagePrint.SelectedIndex == 0)
			{
				m_preNin1 = EnumNin1._1up;
                m_nin1 = EnumNin1._1up;
                // Only 1-in-1 recomputes the scaling; the other layouts force the spinner to 100
                // below.
                CalculateScaling();
            }
			else if (cboMultiplePagePrint.SelectedIndex == 1)
			{
				m_preNin1 = EnumNin1._2up;
				m_nin1 = EnumNin1._2up;
                // This repeats the A5 rule from cboDocSize_SelectionChanged, so the rule holds
                // whichever of the two combos changes last: Letter output is disabled and the
                // selection moves to index 0, A4.
                if (m_docSize == EnumPaperSizeInput._A5)
                {
                    foreach (ComboBoxItem item in cboOutputSize.Items)
                    {
                        if (item.DataContext != null)
                        {
                            EnumPaperSizeOutput value = (EnumPaperSizeOutput)item.DataContext;
                            if (value == EnumPaperSizeOutput._Letter)
                            {
                                item.IsEnabled = false;
                                cboOutputSize.SelectedIndex = 0;
                            }
                        }
                    }
                }
            }
			else if (cboMultiplePagePrint.SelectedIndex == 2)
			{
				m_preNin1 = EnumNin1._4up;
				m_nin1 = EnumNin1._4up;
			}
			else if (cboMultiplePagePrint.SelectedIndex == 3)
			{
				m_preNin1 = EnumNin1._9up;
				m_nin1 = EnumNin1._9up;
			}

			if (spinnerScaling != null)
			{
				// The spinner is usable only for 1-in-1. Locking it also resets it to 100, meaning
				// 100%.
				spinnerScaling.IsEnabled = EnumNin1._1up == m_nin1;
				if (!spinnerScaling.IsEnabled)
				{
					spinnerScaling.Value = 100;
				}
			}            

            // Two-sided copying is disabled for any N-in-1 above 1-in-1 or for media above index 1
            // (Thick). This is skipped when no duplex item or no N-in-1 item is selected.
            if (combo != null && combo.DataContext != null && -1 != cboMultiplePagePrint.SelectedIndex)
			{
                foreach (ComboBoxItem item in cboDuplexMode.Items)
                {
                    if (item.DataContext != null)
                    {
                        EnumDuplexCopyType value = (EnumDuplexCopyType)item.DataContext;
                        if (value == EnumDuplexCopyType.LongEdge || value == EnumDuplexCopyType.ShortEdge)
                        {
                            if (cboMultiplePagePrint.SelectedIndex > 0 || cboMediaType.SelectedIndex > 1)
                            {
                                item.IsEnabled = false;
                            }
                            else
                            {
                                item.IsEnabled = true;
                            }
                        }
                        else
                        {
                            item.IsEnabled = true;
                        }
                    }
                }
            }
		}
        #endregion

	}
}
