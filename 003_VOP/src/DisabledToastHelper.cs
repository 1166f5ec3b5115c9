using System.Windows;

namespace VOP
{
    /// <summary>
    /// Tells the user why a control does not react: a click that lands on one of the observed
    /// elements while it is disabled shows ToastText.
    /// </summary>
    public class DisabledToastHelper
    {
        private ToastHelper m_toastHelper = new ToastHelper();
        private System.Collections.Generic.List<FrameworkElement> m_elements = new System.Collections.Generic.List<FrameworkElement>();

        public string ToastText = "";

        public Window RootWindow
        {
            set { m_toastHelper.RootWindow = value; }
        }

        public void AddObserveElement(FrameworkElement element)
        {
            m_elements.Add(element);
        }

        /// <summary>
        /// Called from the page's mouse handler: a disabled element gets no hit test, so the click
        /// reaches its parent, and the position decides which element was meant.
        /// </summary>
        public void OnMouseClickEvent(System.Windows.Input.MouseButtonEventArgs e)
        {
            foreach (FrameworkElement element in m_elements)
            {
                if (!element.IsEnabled && element.IsVisible)
                {
                    Point pt = e.GetPosition(element);
                    if (pt.X >= 0 && pt.Y >= 0 && pt.X < element.ActualWidth && pt.Y < element.ActualHeight)
                    {
                        m_toastHelper.ShowToast(ToastText);
                        return;
                    }
                }
            }
        }
    }
}
