namespace VOP.Properties
{
    /// <summary>
    /// The program's application settings, in the namespace Visual Studio gives them
    /// (PrintPreviewEditorPage names it). None are stored yet.
    /// </summary>
    internal sealed partial class Settings : System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }
    }
}
