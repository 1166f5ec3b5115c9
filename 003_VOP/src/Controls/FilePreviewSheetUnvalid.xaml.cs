/*
 * A user control exposes four dependency properties, a title, its maximum width, a type and an
 * info string, through plain CLR wrappers so that markup can bind to them. It holds no logic of
 * its own beyond InitializeComponent.
 */
namespace VOP.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class FilePreviewUnvalid : UserControl
    {
        /// <summary>
        /// These registrations have no metadata, so the strings default to null and
        /// FileTitleMaxWidth to 0. No change callbacks or validation run.
        /// </summary>
        public static readonly DependencyProperty FileTitleProperty = DependencyProperty.Register("FileTitle", typeof(string), typeof(FilePreviewUnvalid));
        public static readonly DependencyProperty FileTitleMaxWidthProperty = DependencyProperty.Register("FileTitleMaxWidth", typeof(int), typeof(FilePreviewUnvalid));
        public static readonly DependencyProperty FileTypeProperty = DependencyProperty.Register("FileType", typeof(string), typeof(FilePreviewUnvalid));
        public static readonly DependencyProperty FileInfoProperty = DependencyProperty.Register("FileInfo", typeof(string), typeof(FilePreviewUnvalid));

        public FilePreviewUnvalid()
        {
            this.InitializeComponent();
         }

        public string FileTitle
        {
            get
            {
                // Bindings and styles call GetValue and SetValue directly and skip these wrappers,
                // so any logic added here would not run for them.
                return this.GetValue(FileTitleProperty) as string;
            }
            set
            {
                this.SetValue(FileTitleProperty, value);
            }
        }

        public int FileTitleMaxWidth
        {
            get
            {
                // The unboxing cast is fine while the value is an int; the default 0 and every
                // value stored through the typed setter are.
                return (int)this.GetValue(FileTitleMaxWidthProperty);
            }
            set
            {
                this.SetValue(FileTitleMaxWidthProperty, value);
            }
        }

        public string FileType
        {
            get
            {
                return this.GetValue(FileTypeProperty) as string;
            }
            set
            {
                this.SetValue(FileTypeProperty, value);
            }
        }
        
        public string FileInfo
        {
            get
            {
                return this.GetValue(FileInfoProperty) as string;
            }
            set
            {
                this.SetValue(FileInfoProperty, value);
            }
        }
    }
}
