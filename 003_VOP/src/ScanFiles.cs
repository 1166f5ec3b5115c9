namespace VOP
{
    /// <summary>
    /// The files of one scanned page: the original and the view and thumbnail pictures in the
    /// cache folder, and the JPEG written to the scan folder.
    /// </summary>
    public class ScanFiles
    {
        public EnumColorType m_colorMode;
        public string m_pathOrig;
        public string m_pathView;
        public string m_pathThumb;
        public string m_vopScanPath;
    }
}
