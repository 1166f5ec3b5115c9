/*
 * Lets the user pick scan settings through three combo boxes, keeping each choice in a public
 * field on the control. When the control loads, each combo is rebuilt from string resources, and
 * each item's DataContext holds the enum value it stands for. The item whose value equals the
 * current field is then selected. Selection-change handlers copy the chosen item's value back into
 * its field. The default button resets the fields and rebuilds the combos so the two stay in step.
 */
using System.Windows;
using System.Windows.Controls;

namespace VOP
{
    public partial class ScanSettingAlpha : UserControl
    {
        public MainWindow m_MainWin { get; set; }

        /// <summary>
        /// Has no initializer, so it starts at the enum's default value until a size is picked or
        /// defaults are applied.
        /// </summary>
        public EnumPaperSizeScan m_paperSize;
        public EnumScanDocType m_docutype = EnumScanDocType.Graphic;
        public EnumScanSrcType m_scantype = EnumScanSrcType.Speed;
        public EnumScanResln m_scanResln = EnumScanResln._300x300;
        public EnumColorType m_color = EnumColorType.color_24bit;
        /// <summary>
        /// Brightness and contrast have no control here; only btnDefault writes them, setting both
        /// back to 50.
        /// </summary>
        public int m_brightness = 50, m_contrast = 50;
        
        public ScanSettingAlpha() 
        {
            InitializeComponent();
        }//--------------------------------------------

        /// <summary>
        /// Each call clears and refills every combo, so running it again gives no duplicate items.
        /// The font-size step comes last and sets only the combo styles.
        /// </summary>
        public void handler_loaded(object sender, RoutedEventArgs e)
        {
            InitColorMode();
            InitScanResln();
            InitScanSize();
            InitFontSize();
        }
        //---------------------------------------------
        //  Scan Size combo
        private void cbo_selchg_scansize(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem item = cboScanSize.SelectedItem as ComboBoxItem;
            // Clearing Items during a rebuild also raises this event with no selected item, so the
            // null check stops a null DataContext from being cast.
            if (item != null && item.DataContext != null)
            {
                m_paperSize = (EnumPaperSizeScan)item.DataContext;
            }
        }
        //---------------------------------------------
        //  Scan Resolution combo
        private void combo_sel_change(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem item = cboScanResln.SelectedItem as ComboBoxItem;
            if (item != null && item.DataContext != null)
            {
                m_scanResln = (EnumScanResln)item.DataContext;
            }
        }
        //---------------------------------------------
        //  color mode combo
        private void cbo_selchg_colorMode(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem item = cboColorMode.SelectedItem as ComboBoxItem;
            if (item != null && item.DataContext != null)
            {
                m_color = (EnumColorType)item.DataContext;
            }
        }
        //----
        private void btnDefault_Click(object sender, RoutedEventArgs e)
        {
            // The fields are set first because the Init calls below choose their selected item by
            // reading these fields.
            m_docutype = EnumScanDocType.Graphic;
            m_scanResln = EnumScanResln._300x300;
            m_paperSize = EnumPaperSizeScan._A4;
            m_color = EnumColorType.color_24bit;
            m_brightness = 50;
            m_contrast = 50;

            InitColorMode();
            InitScanResln();
            InitScanSize();
        }
     
        private void InitColorMode()
        {
            // Clearing first makes the method safe to call on both load and reset without stacking
            // items.
            cboColorMode.Items.Clear();

            ComboBoxItem item = null;
            item = new ComboBoxItem();
            // FindResource throws if the key is missing, and the cast throws if the resource is
            // not a string.
            item.Content = (string)FindResource("ResStr_Color");
            item.DataContext = EnumColorType.color_24bit;
            item.Style = FindResource("customComboBoxItem") as Style;
            cboColorMode.Items.Add(item);

            item = new ComboBoxItem();
            item.Content = (string)FindResource("ResStr_Grayscale2");
            item.DataContext = EnumColorType.grayscale_8bit;
            item.Style = FindResource("customComboBoxItem") as Style;
            cboColorMode.Items.Add(item);

            item = new ComboBoxItem();
            item.Content = (string)FindResource("ResStr_Black_White");
            item.DataContext = EnumColorType.black_white;
            item.Style = FindResource("customComboBoxItem") as Style;
            cboColorMode.Items.Add(item);

            // Selecting an item here raises the selection handler, which writes the same value
            // back to m_color, so the field does not change.
            foreach (ComboBoxItem i in cboColorMode.Items)
            {
                if (i.DataContext != null && (EnumColorType)i.DataContext == m_color)
                {
                    i.IsSelected = true;
                }
            }
        }
        //---------------------------------------------
        private void InitScanResln()
        {
            cboScanResln.Items.Clear();

            ComboBoxItem item = null;
            item = new ComboBoxItem();
            item.Content = (string)FindResource("ResStr_Fine_600_600");
            // The scan uses the DataContext value, so it must match the dpi the label states.
            item.DataContext = EnumScanResln._600x600;
            item.Style = FindResource("customComboBoxItem") as Style;
            cboScanResln.Items.Add(item);

            item = new ComboBoxItem();
            item.Content = (string)FindResource("ResStr_Normal_600_300");
            item.DataContext = EnumScanResln._300x300;
            item.Style = FindResource("customComboBoxItem") as Style;
            cboScanResln.Items.Add(item);

            item = new ComboBoxItem();
            item.Content = (string)FindResource("ResStr_Scan_Quality_Draft");
            // This item has the same value as the one above. Each match below is selected in turn,
            // so in this single-selection combo the later item ends up selected when m_scanResln
            // is _300x300.
            item.DataContext = EnumScanResln._300x300;
            item.Style = FindResource("customComboBoxItem") as Style;
            cboScanResln.Items.Add(item);

            foreach (ComboBoxItem i in cboScanResln.Items)
            {
                if (i.DataContext != null && (EnumScanResln)i.DataContext == m_scanResln)
                {
                    i.IsSelected = true;
                }
            }
        }
        //---------------------------------------------
        private void InitScanSize()
        {
            cboScanSize.Items.Clear();

            ComboBoxItem item = null;
            item = new ComboBoxItem();
            // TryFindResource returns null instead of throwing, so a missing size string leaves
            // the item with no label. The style lookup still uses FindResource.
            item.Content = (string)TryFindResource("ResStr_A4_210_297mm_");
            item.DataContext = EnumPaperSizeScan._A4;
            item.Style = FindResource("customComboBoxItem") as Style;
            cboScanSize.Items.Add(item);

            item = new ComboBoxItem();
            item.Content = (string)TryFindResource("ResStr_A5_148_x_210mm_");
            item.DataContext = EnumPaperSizeScan._A5;
            item.Style = FindResource("customComboBoxItem") as Style;
            cboScanSize.Items.Add(item);

            item = new ComboBoxItem();
            item.Content = (string)TryFindResource("ResStr_B5_182_x_257mm_");
            item.DataContext = EnumPaperSizeScan._B5;
            item.Style = FindResource("customComboBoxItem") as Style;
            cboScanSize.Items.Add(item);

            item = new ComboBoxItem();
            item.Content = (string)TryFindResource("ResStr_Letter_8_5_x_11");
            item.DataContext = EnumPaperSizeScan._Letter;
            item.Style = FindResource("customComboBoxItem") as Style;
            cboScanSize.Items.Add(item);

            // If m_paperSize equals none of the four sizes, no item is selected and the field
            // keeps its value.
            foreach (ComboBoxItem i in cboScanSize.Items)
            {
                if (i.DataContext != null && (EnumPaperSizeScan)i.DataContext == m_paperSize)
                {
                    i.IsSelected = true;
                }
            }
        }
        //---
        private void InitFontSize()
        {
            string cultureStr = App.GetCultureStr();
            // For the my-MM culture, only the color mode and resolution combos get the smaller
            // style. The scan size combo keeps the style it already has.
            if (cultureStr == "my-MM")
            {
                cboColorMode.Style = FindResource("customComboBoxSmaller") as Style;
                cboScanResln.Style = FindResource("customComboBoxSmaller") as Style;
            }
            else
            {
                cboColorMode.Style = FindResource("customComboBox") as Style;
                cboScanResln.Style = FindResource("customComboBox") as Style;
            }
        }


    }
}
