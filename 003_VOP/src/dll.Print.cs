using System.Runtime.InteropServices;

namespace VOP
{
    /// <summary>
    /// The device DLL's print-driver settings and its image print job (PrintInit, AddImagePath for
    /// each picture, DoPrintIdCard). The rest of dll is in dll.cs.
    /// </summary>
    public static partial class dll
    {
        // The 24 driver settings, in the order PrintSettingPageAlpha reads and saves them.
        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int GetPrinterInfo(string printerName,
            ref sbyte paperSize, ref sbyte paperOrientation, ref sbyte mediaType, ref sbyte paperOrder,
            ref sbyte printQuality, ref sbyte scalingType, ref short drvScalingRatio, ref sbyte nupNum,
            ref sbyte typeofPB, ref sbyte posterType, ref sbyte ADJColorBalance, ref sbyte colorBalanceTo,
            ref sbyte densityValue, ref sbyte duplexPrint, ref sbyte documentStyle, ref sbyte reversePrint,
            ref sbyte tonerSaving, ref short copies, ref sbyte booklet, ref sbyte watermark,
            ref sbyte header_footer, ref sbyte CropMarks, ref sbyte NupPageOrder, ref sbyte NupFlags);

        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int SavePrinterSettingsData(
            sbyte paperSize, sbyte paperOrientation, sbyte mediaType, sbyte paperOrder,
            sbyte printQuality, sbyte scalingType, short drvScalingRatio, sbyte nupNum,
            sbyte typeofPB, sbyte posterType, sbyte ADJColorBalance, sbyte colorBalanceTo,
            sbyte densityValue, sbyte duplexPrint, sbyte documentStyle, sbyte reversePrint,
            sbyte tonerSaving, short copies, sbyte booklet, sbyte watermark,
            sbyte header_footer, sbyte CropMarks, sbyte NupPageOrder, sbyte NupFlags);

        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int SaveFixToPaperSizeData(sbyte fixToPaperSize, short scalingRatio);

        /// <summary>
        /// Writes the saved settings to the printer's driver for a job of the given print type.
        /// </summary>
        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int SetPrinterInfo(string printerName, sbyte printType);

        /// <summary>
        /// The driver's paper names, in the order of GetPaperSizes.
        /// </summary>
        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int GetPaperNames(string printerName,
            [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)] out string[] paperNames);

        /// <summary>
        /// Fills paperSizes (width, height) and sets count to the number filled.
        /// </summary>
        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int GetPaperSizes(string printerName, [In, Out] POINT[] paperSizes, ref int count);

        /// <summary>
        /// Loads the printer's current driver settings (the selected printer changed).
        /// </summary>
        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int InitPrinterData(string printerName);

        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int SetPrinterSettingsInitData(bool isInit);

        /// <summary>
        /// Puts the driver's settings back as they were before this program changed them.
        /// </summary>
        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int RecoverDevModeData();

        /// <summary>
        /// Starts an image print job; the pictures follow through AddImagePath, DoPrintIdCard prints them.
        /// </summary>
        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern bool PrintInit(string printerName, string jobDescription, int printType, string sizeName,
            bool fitToPage, int duplexType, bool isPortrait, int scalingRatio);

        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern bool AddImagePath(string fileName);

        /// <summary>
        /// Prints the pictures added since PrintInit; returns a PrintError value.
        /// </summary>
        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int DoPrintIdCard();
    }
}
