using System.Runtime.InteropServices;

namespace VOP
{
    // Printer driver settings. PrintSettingPageAlpha reads them with dll.GetPrinterInfo and writes
    // them back (as sbyte) with dll.SavePrinterSettingsData, so the values are the driver's.

    /// <summary>
    /// Stored one higher than the orientation box index.
    /// </summary>
    public enum EnumOrientation
    {
        Portrait = 1,
        Landscape = 2,
    }

    public enum EnumOnOff
    {
        Off = 0,
        On = 1,
    }

    public enum EnumColorBalanceTo
    {
        None = 0,
        Scanner = 1,
    }

    /// <summary>
    /// Follows the duplex box: one-sided, long-edge flip, short-edge flip.
    /// </summary>
    public enum EnumDocumentStyle
    {
        OnOneSide = 0,
        LongEdgeFlip = 1,
        ShortEdgeFlip = 2,
    }

    /// <summary>
    /// Stored as the print quality box index.
    /// </summary>
    public enum EnumPrintQuality
    {
        Normal = 0,
        Fine = 1,
    }

    public enum EnumBooklet
    {
        Off = 0,
    }

    public enum EnumScalingType
    {
        FitToPaperSize = 0,
    }

    /// <summary>
    /// Density slider positions 1..5; Density3 is the middle, where the driver offset is 0.
    /// </summary>
    public enum EnumDensity
    {
        Density1 = 1,
        Density2 = 2,
        Density3 = 3,
        Density4 = 4,
        Density5 = 5,
    }

    /// <summary>
    /// Page order with several copies: collated (123123, the default) or not (112233).
    /// </summary>
    public enum EnumPagerOrder
    {
        _123123 = 0,
        _112233 = 1,
    }

    /// <summary>
    /// Result of dll.DoPrintIdCard.
    /// </summary>
    public enum PrintError
    {
        Print_OK = 0,
        Print_Operation_Fail = 1,
    }

    /// <summary>
    /// A paper size from dll.GetPaperSizes (width X, height Y, in 0.1 mm as the driver reports).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int X;
        public int Y;
    }
}
