namespace VOP
{
    /// <summary>
    /// Scan size chosen in ScanSettingAlpha; common.GetPaperSize turns it into width and height.
    /// </summary>
    public enum EnumPaperSizeScan
    {
        _A4,
        _A5,
        _B5,
        _Letter,
    }

    /// <summary>
    /// Document type sent to the scanner as a byte (ScanPageAlpha.DoScanning).
    /// </summary>
    public enum EnumScanDocType : byte
    {
        Graphic,
    }

    public enum EnumScanSrcType : byte
    {
        Speed,
    }

    /// <summary>
    /// Sent to the scanner as an int: the value is the resolution in dpi.
    /// </summary>
    public enum EnumScanResln
    {
        _300x300 = 300,
        _600x600 = 600,
        _1200x1200 = 1200,
    }

    /// <summary>
    /// Colour mode sent to the scanner as a byte.
    /// </summary>
    public enum EnumColorType : byte
    {
        black_white,
        grayscale_8bit,
        color_24bit,
    }

    /// <summary>
    /// Result of writing the scanned pages into a PDF (ScanPageAlpha.SaveFiles).
    /// </summary>
    public enum ScanFileSaveError
    {
        FileSave_OK,
        FileSave_OutOfMemory,
        FileSave_FileOccupied,
    }
}
