using System.Windows;

namespace VOP
{
    /// <summary>
    /// Modal busy indicator shown while a device call runs on a worker thread; the worker closes
    /// it through its Dispatcher.
    /// </summary>
    public partial class ProgressBarWindow : Window
    {
        public ProgressBarWindow()
        {
            InitializeComponent();
        }
    }
}
