/*
 * A ComboBox subclass takes its look from a theme style keyed to its own type. After the template
 * is applied, it places the drop-down popup with a custom callback.
 */
namespace VOP.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    public class CusComboBoxSettings : ComboBox
    {
        /// <summary>
        /// 静态声明
        /// </summary> 
        static CusComboBoxSettings()
        {
            //重写xaml中的控件模板
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CusComboBoxSettings), new FrameworkPropertyMetadata(typeof(CusComboBoxSettings)));  
        }

        /// <summary>
        /// Load OnApplyTemplate Event Handler
        /// </summary> 
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // If the template has no Popup named PART_Popup, the popup keeps its default
            // placement.
            Popup popup = this.Template.FindName("PART_Popup", this) as Popup;
            if (popup != null)
            {
                // Custom placement makes WPF call placePopup, and zero offsets keep extra shifts
                // off that result.
                popup.Placement = PlacementMode.Custom;
                popup.VerticalOffset = 0;
                popup.HorizontalOffset = 0;
                popup.CustomPopupPlacementCallback = new CustomPopupPlacementCallback(placePopup);
            }
        }

        /// <summary>
        /// Popup Custom Placement
        /// </summary> 
        private CustomPopupPlacement[] placePopup(Size popupSize, Size targetSize, Point offset)
        {
            var ttt = new CustomPopupPlacement[] { new CustomPopupPlacement() };
            // The point is measured from the target's top-left corner. For a 200x30 combo box and
            // a 150x100 popup it is (50, 19): right edges line up and the popup top sits 4 below
            // the box's middle.
            ttt[0].Point = new Point(targetSize.Width - popupSize.Width, targetSize.Height/2 + 4);

            return ttt;
        }
    }
}
