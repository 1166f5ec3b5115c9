namespace Installer
{
    public static class Constant
    {
        // HKLM key of the installed driver: values "version", "InstallPath" and "Status".
        public const string REGKEY = "SOFTWARE\\Galvorio\\Installer";

        // The setup program beside ..\Install\setup.ini.
        public static string SetupEXEPath
        {
            get { return App.currentFolder + "\\..\\Install\\setup.exe"; }
        }
    }
}
