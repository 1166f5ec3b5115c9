/*
 * Holds the print options for the selected printer and keeps the panel's combo boxes, spinners and
 * radio buttons in step with them. On its first load it reads every option from the native library
 * by reference, builds the fixed option lists, and then selects the stored values. Selecting those
 * values fires the selection handlers, which write the chosen values back into the m_ fields. The
 * handlers also keep rules across lists: two-sided items are disabled for any paper or media index
 * above 1, and while two-sided printing is chosen, Thick media and paper sizes other than A4 and
 * Letter are disabled. SaveSettings copies the spinner values and the copy count into the fields,
 * then passes everything back to the native library along with the current print type.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Linq;
using VOP.Controls;
using System.Windows.Controls.Primitives;

namespace VOP
{
    /// <summary>
    /// Interaction logic for PrintSettingPageAlpha.xaml
    /// </summary>
    public partial class PrintSettingPageAlpha : UserControl
    {
        /// <summary>
        /// These option fields mirror the native settings record. GetDataFromPrinterInfo fills them
        /// by reference, and the selection handlers overwrite them as the user changes the lists.
        /// SaveSettings passes them back in the same order; the initial values here hold only until
        /// that read.
        /// </summary>
        public sbyte m_paperOrientation = (sbyte)EnumOrientation.Portrait;
        public sbyte m_paperOrder;
        public sbyte m_reversePrint = 1;
        public sbyte m_duplexPrint = (sbyte)EnumDuplexCopyType.Off;
        public sbyte m_documentStyle;
        public sbyte m_scalingType;
        /// <summary>
        /// m_scalingRatio comes from the scaling spinner and is saved through
        /// SaveFixToPaperSizeData. m_drvScalingRatio belongs to the main settings record, and most
        /// layout choices reset it to 100.
        /// </summary>
        public short m_scalingRatio = 100;
        public short m_drvScalingRatio = 100;
        public sbyte m_fixToPaperSize;
        public sbyte m_paperSize;
        /// <summary>
        /// This is the driver's paper-size index, kept before the lists are rebuilt.
        /// InitCboPaperSize selects it, and falls back to A4 or Letter when it is outside 0 to 7.
        /// </summary>
        public sbyte m_prePaperSize;
        public sbyte m_mediaType;
        public sbyte m_printQuality;
        public sbyte m_tonerSaving;
        public sbyte m_posterType;
        public sbyte m_typeofPB;
        public sbyte m_densityValue = 1;
        /// <summary>
        /// This is the layout last chosen in cboMultiplePagePrint; InitCboNin1 selects the item
        /// whose enum value equals it.
        /// </summary>
        private EnumNin1 m_preNin1;
        private sbyte m_preduplexPrint = (sbyte)EnumDuplexCopyType.ShortEdge;
        public sbyte m_colorBalanceTo;
        public sbyte m_ADJColorBalance;
        public sbyte m_booklet;
        public sbyte m_watermark;
        public sbyte m_header_footer;
        public sbyte m_CropMarks;
        public sbyte m_NupPageOrder;
        public sbyte m_NupFlags;
        public sbyte m_nupNum = 1;
        public short m_copies = 1;
        /// <summary>
        /// Holds paper dimensions from the driver, X as width and Y as height. Only the first
        /// m_paperCount entries are filled, and cboPaperSize_SelectionChanged reads them by list
        /// index to size the preview.
        /// </summary>
        private POINT[] m_paperSizes = new POINT[100];
        /// <summary>
        /// Holds the enum value of the selected media item, unlike m_mediaType, which is the list
        /// index sent to the driver. InitCboMediaType selects the item whose enum equals this
        /// value.
        /// </summary>
        public EnumMediaType m_MediaType;
        /// <summary>
        /// The print page and the file-selection page are reached through this reference. It must
        /// be set before the control loads, because the driver calls take the selected printer from
        /// it.
        /// </summary>
        public MainWindow m_MainWin { get; set; }

        /// <summary>
        /// Decides which controls InitSettings shows and enables, and SaveSettings passes it to
        /// SetPrinterInfo as a signed byte.
        /// </summary>
        public PrintPage.PrintType m_CurrentPrintType { get; set; }

        /// <summary>
        /// This is the number of valid entries in m_paperSizes as reported by the driver. A list
        /// index at or above it leaves the preview size unchanged.
        /// </summary>
        private int m_paperCount;
        private bool m_isLoaded = false;

        /// <summary>
        /// Registers Copies as a dependency property with default 1, and its change callback does
        /// nothing. SaveSettings reads the copy count from the tbCopies text, not from this
        /// property.
        /// </summary>
        private static readonly DependencyProperty CopiesProperty =
             DependencyProperty.Register("Copies", typeof(int), typeof(PrintSettingPageAlpha), new PropertyMetadata(1, new PropertyChangedCallback(OnFormattedValueChanged)));

        private static void OnFormattedValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
        }

        public int Copies
        {
            get { return (int)GetValue(CopiesProperty); }
            set { SetValue(CopiesProperty, value); }
        }
        public PrintSettingPageAlpha()
        {
            // DataContext is set to this control before InitializeComponent, so bindings in the
            // XAML resolve against its own properties, such as Copies.
            DataContext = this;

            InitializeComponent();

            // Scaling comes after InitializeComponent, so it multiplies the size set in the XAML
            // by the application's scaling rate.
            Width *= App.gScalingRate;
            Height *= App.gScalingRate;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded comes again each time the print page is shown (after the preview); the choices
            // made since must stay. PrintPage makes a new page for new files or another printer.
            if (m_isLoaded)
                return;
            m_isLoaded = true;
            // The driver read comes first because it overwrites the option fields, and the list
            // setup below depends on those values.
            GetDataFromPrinterInfo();
            // The list resets below write 0 and then -1 to m_paperSize through the selection
            // handler, so the driver's saved size is kept here for InitCboPaperSize. Selecting the
            // first media type and layout rewrites m_mediaType and m_nupNum the same way, so the
            // saved ones are put back before InitSettings selects them.
            m_prePaperSize = m_paperSize;
            sbyte mediaType = m_mediaType, nupNum = m_nupNum;
            GetPaperNamesFromDriver();
            // Loads the driver's paper dimensions before InitCboPaperSize makes its selection;
            // with a count of 0, the paper handler would never size the preview.
            GetPaperSizesFromDriver();
            InitCboMediaType();
            InitCboDuplexMode();
            InitCboNin1();
            InitCboPrintQuality();
            InitcboOrientation();
            InitCboPaperSize();
            m_mediaType = mediaType;
            m_nupNum = nupNum;
            // InitSettings runs last because its selections fire the handlers that set the final
            // field values, and it then applies the per-type control state.
            InitSettings();
        }

        /// <summary>
        /// Checks the typed copy count and updates the print page's validity flag and Print button.
        /// The count is valid only as a whole number from 1 to 99: "5" is valid, while "0", "100"
        /// or "abc" are not. The early return makes calls do nothing while tbCopies or m_MainWin is
        /// still null.
        /// </summary>
        public void handler_text_changed(object sender, TextChangedEventArgs e)
        {
            if (tbCopies == null || m_MainWin == null)
                return;

            int c = 1;
            if (int.TryParse(tbCopies.Text, out c))
            {
                if (c >= 1 && c <= 99)
                {
                    m_MainWin.winPrintPage.IsCopiesValidate = true;
                }
                else
                {
                    m_MainWin.winPrintPage.IsCopiesValidate = false;
                }
            }
            else
            {
                m_MainWin.winPrintPage.IsCopiesValidate = false;
            }

            // An offline printer disables Print whatever the count is. IsCopiesValidate is still
            // updated above, so the print page keeps the validity state for later.
            if (!common.IsOffline(m_MainWin.winPrintPage.m_currentStatus))
            {
                if (m_MainWin.winPrintPage.IsCopiesValidate)
                {
                    m_MainWin.winPrintPage.PrintButton.IsEnabled = true;
                }
                else
                {
                    m_MainWin.winPrintPage.PrintButton.IsEnabled = false;
                }
            }
            else
            {
                m_MainWin.winPrintPage.PrintButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Pushes the stored values into the controls, which fires their selection handlers. It
        /// then sets which controls are visible and enabled for the current print type.
        /// </summary>
        private void InitSettings()
        {
            // The list was just rebuilt with nothing selected, so choosing index 0 fires
            // cboDuplexPrint_SelectionChanged. That handler sets one-sided printing, replacing the
            // duplex value read from the driver.
            cboDuplexPrint.SelectedIndex = 0; // get from printer
            // Setting the text runs handler_text_changed, which checks the count and updates the
            // Print button.
            tbCopies.Text = m_copies.ToString();
            cboMediaType.SelectedIndex = m_mediaType;
            cboPrintQuality.SelectedIndex = m_printQuality;
            // Maps the stored page count to the list index: 2 gives 1, 4 gives 2 and 9 gives 3.
            // Any other count, such as 1 or 16, gives 0, the 1-in-1 item, and its handler then
            // sets m_nupNum to 1.
            cboMultiplePagePrint.SelectedIndex = (m_nupNum == 2) ? 1 : (m_nupNum == 4) ? 2 : (m_nupNum == 9) ? 3 : 0;
            // The list index is the stored orientation minus one. Every print type in the switch
            // below then selects index 0, portrait, anyway.
            cboOrientation.SelectedIndex = (m_paperOrientation - 1);
            // The spinner shows density as an offset from Density3: with both balance flags at 1
            // and an offset of 2, it shows Density3 plus 2. Otherwise it shows Density3, which
            // GetDensityValues later reads back as offset 0 with balance turned off.
            if (m_ADJColorBalance == 1 && m_colorBalanceTo == 1)
            {
                spinnerDensityAdjustment.IsEnabled = true;
                spinnerDensityAdjustment.Value = m_densityValue + (int)EnumDensity.Density3;
            } else
            {
                spinnerDensityAdjustment.Value = (int)EnumDensity.Density3;
            }

            // Print types with no case here, such as PrintIdCard, keep the controls as they are.
            // Every listed type selects portrait, enables density and checks the 123123 page
            // order.
            switch (m_CurrentPrintType)
            {
                // For PrintOfficeDoc, paper size, orientation, scaling and page order are locked.
                // Layout, quality, media and density stay editable.
                case PrintPage.PrintType.PrintOfficeDoc:
                    tbMulPage.Visibility = Visibility.Visible;
                    cboMultiplePagePrint.Visibility = Visibility.Visible;
                    tbPageOrder.Visibility = Visibility.Visible;
                    gridPageOrder.Visibility = Visibility.Visible;
                    cboPrintQuality.IsEnabled = true;
                    cboPaperSize.IsEnabled = false;
                    cboMediaType.IsEnabled = true;
                    cboOrientation.IsEnabled = false;
                    cboOrientation.SelectedIndex = 0;
                    cboMultiplePagePrint.IsEnabled = true;
                    spinnerDensityAdjustment.IsEnabled = true;
                    spinnerScaling.IsEnabled = false;
                    rdBtnPagerOrder112233.IsEnabled = false;
                    rdBtnPagerOrder123123.IsEnabled = false;
                    rdBtnPagerOrder123123.IsChecked = true;
                    break;

                // For image printing, the pages-per-sheet and page-order controls are hidden and
                // the layout is reset to 1-in-1. Paper size, orientation and scaling can be
                // changed.
                case PrintPage.PrintType.PrintImages:
                case PrintPage.PrintType.PrintFile_Image:
                    tbMulPage.Visibility = Visibility.Hidden;
                    cboMultiplePagePrint.Visibility = Visibility.Hidden;
                    cboMultiplePagePrint.SelectedIndex = 0;
                    tbPageOrder.Visibility = Visibility.Hidden;
                    gridPageOrder.Visibility = Visibility.Hidden;
                    rdBtnPagerOrder123123.IsChecked = true;
                    cboPrintQuality.IsEnabled = true;
                    cboPaperSize.IsEnabled = true;
                    cboMediaType.IsEnabled = true;
                    cboOrientation.IsEnabled = true;
                    cboOrientation.SelectedIndex = 0;
                    cboMultiplePagePrint.IsEnabled = true;
                    spinnerDensityAdjustment.IsEnabled = true;
                    spinnerScaling.IsEnabled = true;
                    rdBtnPagerOrder112233.IsEnabled = true;
                    rdBtnPagerOrder123123.IsEnabled = true;
                    rdBtnPagerOrder123123.IsChecked = true;
                    break;

                // For PrintFile_Txt, the lock-down is the same as for PrintOfficeDoc.
                case PrintPage.PrintType.PrintFile_Txt:
                    tbMulPage.Visibility = Visibility.Visible;
                    cboMultiplePagePrint.Visibility = Visibility.Visible;
                    tbPageOrder.Visibility = Visibility.Visible;
                    gridPageOrder.Visibility = Visibility.Visible;
                    cboPrintQuality.IsEnabled = true;
                    cboPaperSize.IsEnabled = false;
                    cboMediaType.IsEnabled = true;
                    cboOrientation.IsEnabled = false;
                    cboOrientation.SelectedIndex = 0;
                    cboMultiplePagePrint.IsEnabled = true;
                    spinnerDensityAdjustment.IsEnabled = true;
                    spinnerScaling.IsEnabled = false;
                    rdBtnPagerOrder112233.IsEnabled = false;
                    rdBtnPagerOrder123123.IsEnabled = false;
                    rdBtnPagerOrder123123.IsChecked = true;
                    break;

                // For PrintFile_Pdf and PrintFile_PPT, the lock-down is like PrintOfficeDoc,
                // except that the paper size stays editable.
                case PrintPage.PrintType.PrintFile_Pdf:
                case PrintPage.PrintType.PrintFile_PPT:
                    tbMulPage.Visibility = Visibility.Visible;
                    cboMultiplePagePrint.Visibility = Visibility.Visible;
                    tbPageOrder.Visibility = Visibility.Visible;
                    gridPageOrder.Visibility = Visibility.Visible;
                    cboPrintQuality.IsEnabled = true;
                    cboPaperSize.IsEnabled = true;
                    cboMediaType.IsEnabled = true;
                    cboOrientation.IsEnabled = false;
                    cboOrientation.SelectedIndex = 0;
                    cboMultiplePagePrint.IsEnabled = true;
                    spinnerDensityAdjustment.IsEnabled = true;
                    spinnerScaling.IsEnabled = false;
                    rdBtnPagerOrder112233.IsEnabled = false;
                    rdBtnPagerOrder123123.IsEnabled = false;
                    rdBtnPagerOrder123123.IsChecked = true;
                    break;
            }
        }

        private void InitFontSize()
        {
            short langId = App.LangId;
        }

        /// <summary>
        /// Maps the list index to the duplex type and document style: 0 is one-sided, 1 long edge
        /// and 2 short edge, in the order InitCboDuplexMode adds them. Any other index, including
        /// -1 while the list is cleared, falls back to one-sided.
        /// </summary>
        private void cboDuplexPrint_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (cboDuplexPrint.SelectedIndex)
            {
                case 0:
                    m_duplexPrint = (sbyte)EnumDuplexCopyType.Off;
                    m_preduplexPrint = (sbyte)EnumDuplexCopyType.Off;
                    m_documentStyle = (sbyte)EnumDocumentStyle.OnOneSide;
                    break;
                case 1:
                    m_duplexPrint = (sbyte)EnumDuplexCopyType.LongEdge;
                    m_preduplexPrint = (sbyte)EnumDuplexCopyType.LongEdge;
                    m_documentStyle = (sbyte)EnumDocumentStyle.LongEdgeFlip;
                    break;
                case 2:
                    m_duplexPrint = (sbyte)EnumDuplexCopyType.ShortEdge;
                    m_preduplexPrint = (sbyte)EnumDuplexCopyType.ShortEdge;
                    m_documentStyle = (sbyte)EnumDocumentStyle.ShortEdgeFlip;
                    break;
                default:
                    m_duplexPrint = (sbyte)EnumDuplexCopyType.Off;
                    m_preduplexPrint = (sbyte)EnumDuplexCopyType.Off;
                    m_documentStyle = (sbyte)EnumDocumentStyle.OnOneSide;
                    break;
            }

            // The checks run only when the selected item carries an enum value, as
            // InitCboDuplexMode's items do. While a two-sided item is chosen, Thick media and
            // every paper size other than A4 and Letter are disabled, and one-sided enables them
            // again. The paper and media handlers apply the reverse rule.
            var curItem = cboDuplexPrint.SelectedItem as ComboBoxItem;
            if (curItem != null && curItem.DataContext != null)
            {
                foreach (ComboBoxItem item in cboMediaType.Items)
                {
                    if (item.DataContext != null)
                    {
                        var enummediatype = (EnumMediaType)item.DataContext;
                        if (enummediatype == EnumMediaType.Thick && cboDuplexPrint.SelectedIndex > 0)
                        {
                            item.IsEnabled = false;
                        }
                        else
                        {
                            item.IsEnabled = true;
                        }
                    }
                }

                foreach (ComboBoxItem item in cboPaperSize.Items)
                {
                    if (item.DataContext != null)
                    {
                        var enumpapetsize = (EnumPaperSizeOutput)item.DataContext;
                        if ((enumpapetsize != EnumPaperSizeOutput._A4 && enumpapetsize != EnumPaperSizeOutput._Letter)
                            && cboDuplexPrint.SelectedIndex > 0)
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

        /// <summary>
        /// Index 0 is Normal and 1 is Fine, in the order InitCboPrintQuality adds them. An index of
        /// -1 during a list reset leaves m_printQuality unchanged.
        /// </summary>
        private void cboPrintQuality_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (cboPrintQuality.SelectedIndex)
            {
                case 0:
                    m_printQuality = (sbyte)EnumPrintQuality.Normal;
                    break;
                case 1:
                    m_printQuality = (sbyte)EnumPrintQuality.Fine;
                    break;
            }
        }

        /// <summary>
        /// Replaces the paper list with eight fixed sizes, each carrying its output enum, then
        /// selects the driver's saved index. An index in this list is also the index into
        /// m_paperSizes for the preview, so the two must list sizes in the same order.
        /// </summary>
        private void InitCboPaperSize()
        {
            cboPaperSize.Items.Clear();

            ComboBoxItem cboItem = null;
            cboItem = new ComboBoxItem();
            cboItem.Content = (string)this.FindResource(consts.RES_A4_210_297mm_);
            cboItem.DataContext = EnumPaperSizeOutput._A4;
            cboItem.MinWidth = 145;
            cboItem.Style = this.FindResource("customComboBoxItem") as System.Windows.Style;
            cboPaperSize.Items.Add(cboItem);

            cboItem = new ComboBoxItem();
            cboItem.Content = (string)this.FindResource(consts.RES_Letter_8_5_x_11);
            cboItem.DataContext = EnumPaperSizeOutput._Letter;
            cboItem.MinWidth = 145;
            cboItem.Style = this.FindResource("customComboBoxItem") as System.Windows.Style;
            cboPaperSize.Items.Add(cboItem);

            cboItem = new ComboBoxItem();
            cboItem.Content = (string)this.FindResource(consts.RES_A5_148_x_210mm_);
            cboItem.DataContext = EnumPaperSizeOutput._A5;
            cboItem.MinWidth = 145;
            cboItem.Style = this.FindResource("customComboBoxItem") as System.Windows.Style;
            cboPaperSize.Items.Add(cboItem);

            cboItem = new ComboBoxItem();
            cboItem.Content = (string)this.FindResource(consts.RES_A6_105_x_148);
            cboItem.DataContext = EnumPaperSizeOutput._A6;
            cboItem.MinWidth = 145;
            cboItem.Style = this.FindResource("customComboBoxItem") as System.Windows.Style;
            cboPaperSize.Items.Add(cboItem);

            cboItem = new ComboBoxItem();
            cboItem.Content = (string)this.FindResource(consts.RES_B5_182_x_257mm_);
            cboItem.DataContext = EnumPaperSizeOutput._B5;
            cboItem.MinWidth = 145;
            cboItem.Style = this.FindResource("customComboBoxItem") as System.Windows.Style;
            cboPaperSize.Items.Add(cboItem);

            cboItem = new ComboBoxItem();
            cboItem.Content = (string)this.FindResource(consts.RES_B6_128_x_182);
            cboItem.DataContext = EnumPaperSizeOutput._B6;
            cboItem.MinWidth = 145;
            cboItem.Style = this.FindResource("customComboBoxItem") as System.Windows.Style;
            cboPaperSize.Items.Add(cboItem);

            cboItem = new ComboBoxItem();
            cboItem.Content = (string)this.FindResource(consts.RES_Executive_7_25_x_10_5);
            cboItem.DataContext = EnumPaperSizeOutput._Executive;
            cboItem.MinWidth = 145;
            cboItem.Style = this.FindResource("customComboBoxItem") as System.Windows.Style;
            cboPaperSize.Items.Add(cboItem);

            cboItem = new ComboBoxItem();
            cboItem.Content = (string)this.FindResource(consts.RES_16K_184_x_260);
            cboItem.DataContext = EnumPaperSizeOutput._16K;
            cboItem.MinWidth = 145;
            cboItem.Style = this.FindResource("customComboBoxItem") as System.Windows.Style;
            cboPaperSize.Items.Add(cboItem);

            // Index 0 is A4 and index 1 is Letter.
            bool metricCountry = dll.IsMetricCountry();

            // Selecting fires cboPaperSize_SelectionChanged, which stores the index in m_paperSize
            // and updates the preview size and the duplex items.
            cboPaperSize.SelectedIndex = m_prePaperSize;
            // A saved index outside 0 to 7 has no item in this list. For example, a saved 12
            // selects A4 when IsMetricCountry returns true, and Letter otherwise.
            if (m_prePaperSize < 0 || m_prePaperSize > 7)
            {
                //if country = USA, select letter first.
                if (metricCountry)
                {
                    cboPaperSize.SelectedIndex = 0;
                }
                else
                {
                    cboPaperSize.SelectedIndex = 1;
                }
            }
        } 
        
        /// <summary>
        /// Fills the paper list with the names the driver returns for the selected printer, each
        /// name used as both text and data, then selects the first item. A null result leaves the
        /// list empty. Selecting fires cboPaperSize_SelectionChanged.
        /// </summary>
        private void GetPaperNamesFromDriver()
        {
            string[] retPaperNames = null;
            dll.GetPaperNames(m_MainWin.winFileSelectionPage.m_selectedPrinter, out retPaperNames);

            cboPaperSize.Items.Clear();

            if (retPaperNames != null)
            {
                for (int i = 0; i < retPaperNames.Length; i++)
                {
                    ComboBoxItem cboItem = null;
                    cboItem = new ComboBoxItem();
                    cboItem.Content = (string)retPaperNames[i];
                    cboItem.DataContext = retPaperNames[i];
                    cboItem.MinWidth = 145;
                    cboItem.Style = this.FindResource("customComboBoxItem") as System.Windows.Style;
                    cboPaperSize.Items.Add(cboItem);
                }
            }

            cboPaperSize.SelectedIndex = 0;
        }

        /// <summary>
        /// Fills m_paperSizes and m_paperCount for the selected printer; the array has room for 100
        /// entries.
        /// </summary>
        private void GetPaperSizesFromDriver()
        {
            dll.GetPaperSizes(m_MainWin.winFileSelectionPage.m_selectedPrinter, m_paperSizes, ref m_paperCount);
        }

        /// <summary>
        /// Stores the list index as the paper size, which is -1 while the list is cleared. For the
        /// preview, -1 is clamped to 0, and m_paperSizes is read only below the driver's count.
        /// With a count of 8, index 3 uses the fourth entry, while index 9 leaves the preview as it
        /// was.
        /// </summary>
        private void cboPaperSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_paperSize = (sbyte)cboPaperSize.SelectedIndex;
            // set the paper size to preview
            int s = cboPaperSize.SelectedIndex;
            if (s < 0) s = 0;
            if (s < m_paperCount)
            {
                ImagePreview.PaperWidth = m_paperSizes[s].X;
                ImagePreview.PaperHeight = m_paperSizes[s].Y;
            }

            // The long-edge and short-edge items stay enabled only for indices 0 and 1, which are
            // A4 and Letter in the fixed list. The one-sided item is always enabled.
            foreach (ComboBoxItem item in cboDuplexPrint.Items)
            {
                if (item.DataContext != null)
                {
                    var enumDuplexCopyType = (EnumDuplexCopyType)item.DataContext;
                    if (enumDuplexCopyType == EnumDuplexCopyType.LongEdge ||
                        enumDuplexCopyType == EnumDuplexCopyType.ShortEdge)
                    {
                        if (cboPaperSize.SelectedIndex > 1)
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

        /// <summary>
        /// Stores the list index as m_mediaType for the driver. Except for PrintIdCard, it also
        /// records the item's enum value. For index 2, Thick in the fixed list, it resets the
        /// duplex list to one-sided, which fires cboDuplexPrint_SelectionChanged, and clears the
        /// booklet and duplex fields.
        /// </summary>
        private void cboMediaType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_mediaType = (sbyte)cboMediaType.SelectedIndex;
            var selectedItem = cboMediaType.SelectedItem as ComboBoxItem;
            if (m_CurrentPrintType != PrintPage.PrintType.PrintIdCard)
            {
                if (selectedItem != null && selectedItem.DataContext != null)
                {
                    m_MediaType = (EnumMediaType)selectedItem.DataContext;
                }

                if (2 == m_mediaType)
                {
                    cboDuplexPrint.SelectedIndex = 0;
                    m_booklet = (sbyte)EnumBooklet.Off;
                    m_duplexPrint = (sbyte)EnumDuplexCopyType.Off;
                }
            }


            // The long-edge and short-edge items are disabled for any media index above 1, so
            // Thick media rules out two-sided printing.
            foreach (ComboBoxItem item in cboDuplexPrint.Items)
            {
                if (item.DataContext != null)
                {
                    var enumDuplexCopyType = (EnumDuplexCopyType)item.DataContext;
                    if (enumDuplexCopyType == EnumDuplexCopyType.LongEdge ||
                        enumDuplexCopyType == EnumDuplexCopyType.ShortEdge)
                    {
                        if (cboMediaType.SelectedIndex > 1)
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

        /// <summary>
        /// Builds the three duplex items in the order cboDuplexPrint_SelectionChanged expects. Each
        /// carries its enum value, so the paper and media handlers can tell two-sided items apart.
        /// </summary>
        private void InitCboDuplexMode()
        {
            cboDuplexPrint.Items.Clear();

            ComboBoxItem cboItem = null;
            cboItem = new ComboBoxItem();
            cboItem.Content = (string)this.FindResource(consts.RES_One_Side_Print);
            cboItem.DataContext = EnumDuplexCopyType.Off;
            cboItem.MinWidth = 145;
            cboItem.Style = this.FindResource("customComboBoxItem") as System.Windows.Style;
            cboDuplexPrint.Items.Add(cboItem);

            cboItem = new ComboBoxItem();
            cboItem.Content = (string)this.FindResource(consts.RES_Flip_on_long_edge);
            cboItem.DataContext = EnumDuplexCopyType.LongEdge;
            cboItem.MinWidth = 145;
            cboItem.Style = this.FindResource("customComboBoxItem") as System.Windows.Style;
            cboDuplexPrint.Items.Add(cboItem);

            cboItem = new ComboBoxItem();
            cboItem.Content = (string)this.FindResource(consts.RES_Flip_on_short_edge);
            cboItem.DataContext = EnumDuplexCopyType.ShortEdge;
            cboItem.MinWidth = 145;
            cboItem.Style = this.FindResource("customComboBoxItem") as System.Windows.Style;
            cboDuplexPrint.Items.Add(cboItem);
        }

        /// <summary>
        /// Builds the pages-per-sheet list, where indices 0 to 3 stand for 1, 2, 4 and 9 pages. It
        /// then selects the item matching m_preNin1, which fires
        /// cboMultiplePagePrint_SelectionChanged.
        /// </summary>
        private void InitCboNin1()
        {
            cboMultiplePagePrint.Items.Clear();
            
            ComboBoxItem cboItem = null;
            cboItem = new ComboBoxItem();
            cboItem.Content = (string)this.FindResource(consts.RES_1_in_1);
            cboItem.DataContext = EnumNin1._1up;
            cboItem.MinWidth = 145;
            cboItem.Style = this.FindResource("customComboBoxItem") as System.Windows.Style;
            cboMultiplePagePrint.Items.Add(cboItem);
            
            cboItem = new ComboBoxItem();
            cboItem.Content = (string)this.FindResource(consts.RES_2_in_1);
            cboItem.DataContext = EnumNin1._2up;
            cboItem.MinWidth = 145;
            cboItem.Style = this.FindResource("customComboBoxItem") as System.Windows.Style;
            cboMultiplePagePrint.Items.Add(cboItem);

            cboItem = new ComboBoxItem();
            cboItem.Content = (string)this.FindResource(consts.RES_4_in_1);
            cboItem.DataContext = EnumNin1._4up;
            cboItem.MinWidth = 145;
            cboItem.Style = this.FindResource("customComboBoxItem") as System.Windows.Style;
            cboMultiplePagePrint.Items.Add(cboItem);

            cboItem = new ComboBoxItem();
            cboItem.Content = (string)this.FindResource(consts.RES_9_in_1);
            cboItem.DataContext = EnumNin1._9up;
            cboItem.MinWidth = 145;
            cboItem.Style = this.FindResource("customComboBoxItem") as System.Windows.Style;
            cboMultiplePagePrint.Items.Add(cboItem);

            foreach (ComboBoxItem item in cboMultiplePagePrint.Items)
            {
                if (item.DataContext != null && m_preNin1 == (EnumNin1)item.DataContext)
                {
                    item.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Builds two quality items without enum data; their positions are the indices that
        /// cboPrintQuality_SelectionChanged maps to Normal and Fine.
        /// </summary>
        private void InitCboPrintQuality()
        {
            cboPrintQuality.Items.Clear();

            ComboBoxItem cboItem = null;
            cboItem = new ComboBoxItem();
            cboItem.Content = (string)this.FindResource(consts.RES_Normal_600_300);
            cboItem.MinWidth = 145;
            cboItem.Style = this.FindResource("customComboBoxItem") as System.Windows.Style;
            cboPrintQuality.Items.Add(cboItem);

            cboItem = new ComboBoxItem();
            cboItem.Content = (string)this.FindResource(consts.RES_Fine_600_600);
            cboItem.MinWidth = 145;
            cboItem.Style = this.FindResource("customComboBoxItem") as System.Windows.Style;
            cboPrintQuality.Items.Add(cboItem);
        }

        /// <summary>
        /// Portrait is at index 0 and landscape at 1, matching cboOrientation_SelectionChanged and
        /// the minus-one mapping in InitSettings.
        /// </summary>
        private void InitcboOrientation()
        {
            cboOrientation.Items.Clear();

            ComboBoxItem cboItem = null;
            cboItem = new ComboBoxItem();
            cboItem.Content = (string)this.FindResource(consts.RES_Portrait);
            cboItem.MinWidth = 145;
            cboItem.Style = this.FindResource("customComboBoxItem") as System.Windows.Style;
            cboOrientation.Items.Add(cboItem);

            cboItem = new ComboBoxItem();
            cboItem.Content = (string)this.FindResource(consts.RES_Landscape);
            cboItem.MinWidth = 145;
            cboItem.Style = this.FindResource("customComboBoxItem") as System.Windows.Style;
            cboOrientation.Items.Add(cboItem);
        }

        /// <summary>
        /// Builds the media items Plain, Recycled and Thick at indices 0 to 2. It selects the one
        /// whose enum equals m_MediaType, which fires cboMediaType_SelectionChanged.
        /// </summary>
        private void InitCboMediaType()
        {
            cboMediaType.Items.Clear();

            ComboBoxItem cboItem = null;
            cboItem = new ComboBoxItem();
            cboItem.Content = (string)this.FindResource(consts.RES_Plain_Paper);
            cboItem.DataContext = EnumMediaType.Plain;
            cboItem.MinWidth = 145;
            cboItem.Style = this.FindResource("customComboBoxItem") as System.Windows.Style;
            cboMediaType.Items.Add(cboItem);

            cboItem = new ComboBoxItem();
            cboItem.Content = (string)this.FindResource(consts.RES_Recycled_Paper);
            cboItem.DataContext = EnumMediaType.Recycled;
            cboItem.MinWidth = 145;
            cboItem.Style = this.FindResource("customComboBoxItem") as System.Windows.Style;
            cboMediaType.Items.Add(cboItem);

            cboItem = new ComboBoxItem();
            cboItem.Content = (string)this.FindResource(consts.RES_Thick_Paper);
            cboItem.DataContext = EnumMediaType.Thick;
            cboItem.MinWidth = 145;
            cboItem.Style = this.FindResource("customComboBoxItem") as System.Windows.Style;
            cboMediaType.Items.Add(cboItem);

            // If a two-sided item is already chosen, a stored media type other than Plain or
            // Recycled is replaced by Plain before selecting, so Thick is not paired with duplex
            // here.
            if (cboDuplexPrint.SelectedIndex > 0 && m_MediaType != EnumMediaType.Plain
                && m_MediaType != EnumMediaType.Recycled)
            {
                m_MediaType = EnumMediaType.Plain;
            }
            foreach (ComboBoxItem item in cboMediaType.Items)
            {
                if (item.DataContext != null && (EnumMediaType)item.DataContext == m_MediaType)
                {
                    item.IsSelected = true;
                }
            }

            // Applies the same Thick rule as cboDuplexPrint_SelectionChanged.
            foreach (ComboBoxItem item in cboMediaType.Items)
            {
                if (item.DataContext != null)
                {
                    var enummediatype = (EnumMediaType)item.DataContext;
                    if (enummediatype == EnumMediaType.Thick && cboDuplexPrint.SelectedIndex > 0)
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

        /// <summary>
        /// Index 0 is portrait and 1 is landscape; -1 during a reset leaves the field unchanged.
        /// </summary>
        private void cboOrientation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (cboOrientation.SelectedIndex)
            {
                case 0:
                    m_paperOrientation = (sbyte)EnumOrientation.Portrait;
                    break;
                case 1:
                    m_paperOrientation = (sbyte)EnumOrientation.Landscape;
                    break;
            }
        }

        /// <summary>
        /// Each layout sets the page count and remembers its enum for InitCboNin1, turns booklet
        /// printing off and uses fit-to-paper scaling. For example, index 2 gives 4 pages per sheet
        /// and resets the driver scaling ratio to 100. An index of -1 during a reset changes none
        /// of these fields.
        /// </summary>
        private void cboMultiplePagePrint_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (cboMultiplePagePrint.SelectedIndex)
            {
                case 0:
                    m_nupNum = 1;
                    m_preNin1 = EnumNin1._1up;
                    m_typeofPB = (sbyte)EnumBooklet.Off;
                    m_scalingType = (sbyte)EnumScalingType.FitToPaperSize;
                    m_drvScalingRatio = 100;
                    break;
                case 1:
                    m_nupNum = 2;
                    m_preNin1 = EnumNin1._2up;
                    m_typeofPB = (sbyte)EnumBooklet.Off;
                    m_scalingType = (sbyte)EnumScalingType.FitToPaperSize;
                    m_drvScalingRatio = 100;
                    break;
                case 2:
                    m_nupNum = 4;
                    m_preNin1 = EnumNin1._4up;
                    m_typeofPB = (sbyte)EnumBooklet.Off;
                    m_scalingType = (sbyte)EnumScalingType.FitToPaperSize;
                    m_drvScalingRatio = 100;
                    break;
                case 3:
                    m_nupNum = 9;
                    m_preNin1 = EnumNin1._9up;
                    m_typeofPB = (sbyte)EnumBooklet.Off;
                    m_scalingType = (sbyte)EnumScalingType.FitToPaperSize;
                    break;
                case 4:
                    m_nupNum = 16;
                    m_preNin1 = EnumNin1._9up;
                    m_typeofPB = (sbyte)EnumBooklet.Off;
                    m_scalingType = (sbyte)EnumScalingType.FitToPaperSize;
                    m_drvScalingRatio = 100;
                    break;
            }

            if (3 == m_mediaType)
            {
                cboDuplexPrint.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Turns the spinner into an offset from Density3 and sets the balance flags from it.
        /// Offset 0 turns balance adjustment off with no target, and any other offset turns it on
        /// with the Scanner target; a spinner at Density3 minus 1 stores -1 with balance on.
        /// Nothing changes while the spinner is null.
        /// </summary>
        public void GetDensityValues()
        {
            if (spinnerDensityAdjustment != null)
            {
                m_densityValue = (sbyte)(spinnerDensityAdjustment.Value - (int)EnumDensity.Density3);

                if (0 == m_densityValue)
                {
                    m_ADJColorBalance = (int)EnumOnOff.Off;
                    m_colorBalanceTo = (sbyte)EnumColorBalanceTo.None;
                }
                else
                {
                    m_ADJColorBalance = (int)EnumOnOff.On;
                    m_colorBalanceTo = (sbyte)EnumColorBalanceTo.Scanner;
                }
            }
        }

        /// <summary>
        /// Stores the spinner in m_scalingRatio, which SaveSettings sends through
        /// SaveFixToPaperSizeData rather than in the main settings record.
        /// </summary>
        public void GetScalingValues()
        {
            if (spinnerScaling != null)
            {
                m_scalingRatio = (short)(spinnerScaling.Value);
            }
        }

        /// <summary>
        /// Each page-order radio button writes its own value into m_paperOrder when checked.
        /// </summary>
        private void rdBtnPagerOrder112233_Checked(object sender, RoutedEventArgs e)
        {
            m_paperOrder = (sbyte)EnumPagerOrder._112233;
        }

        private void rdBtnPagerOrder123123_Checked(object sender, RoutedEventArgs e)
        {
            m_paperOrder = (sbyte)EnumPagerOrder._123123;
        }

        public void SaveSettings()
        {
            // Slider values and the copy count are copied into the fields before the native call.
            // Otherwise the saved density, balance flags, scaling ratio and copies would be the values
            // loaded from the driver.
            GetDensityValues();
            GetScalingValues();
            // If the text does not parse as a short, TryParse sets m_copies to 0, and that 0 is
            // what gets saved.
            short.TryParse(tbCopies.Text, out m_copies);

            // The arguments follow the same order as the by-reference list in
            // GetDataFromPrinterInfo, so keep the two in step when adding or moving a field.
            dll.SavePrinterSettingsData(m_paperSize,
                    m_paperOrientation,
                    m_mediaType,
                    m_paperOrder,
                    m_printQuality,
                    m_scalingType,
                    m_drvScalingRatio,
                    m_nupNum,
                    m_typeofPB,
                    m_posterType,
                    m_ADJColorBalance,
                    m_colorBalanceTo,
                    m_densityValue,
                    m_duplexPrint,
                    m_documentStyle,
                    m_reversePrint,
                    m_tonerSaving,
                    m_copies,
                    m_booklet,
                    m_watermark,
                    m_header_footer,
                    m_CropMarks,
                    m_NupPageOrder,
                    m_NupFlags);//min m_nupNum=1

                // The fit-to-paper flag and the spinner's scaling ratio are saved apart from the
                // main record.
                dll.SaveFixToPaperSizeData(m_fixToPaperSize, m_scalingRatio);

                // Last, the current print type is stored against the selected printer.
                dll.SetPrinterInfo(m_MainWin.winFileSelectionPage.m_selectedPrinter, (sbyte)m_CurrentPrintType);
        }

        /// <summary>
        /// Reads every option for the selected printer from the native library straight into the
        /// fields by reference. It runs once per control, on the first load, before any list is
        /// built.
        /// </summary>
        private void GetDataFromPrinterInfo()
        {
            dll.GetPrinterInfo(m_MainWin.winFileSelectionPage.m_selectedPrinter,
                        ref m_paperSize,
                        ref m_paperOrientation,
                        ref m_mediaType,
                        ref m_paperOrder,
                        ref m_printQuality,
                        ref m_scalingType,
                        ref m_drvScalingRatio,
                        ref m_nupNum,
                        ref m_typeofPB,
                        ref m_posterType,
                        ref m_ADJColorBalance,
                        ref m_colorBalanceTo,
                        ref m_densityValue,
                        ref m_duplexPrint,
                        ref m_documentStyle,
                        ref m_reversePrint,
                        ref m_tonerSaving,
                        ref m_copies,
                        ref m_booklet,
                        ref m_watermark,
                        ref m_header_footer,
                        ref m_CropMarks,
                        ref m_NupPageOrder,
                        ref m_NupFlags);
        }
    }
}
