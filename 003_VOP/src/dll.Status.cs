using System.Runtime.InteropServices;

namespace VOP
{
    public static partial class dll
    {
        /// <summary>
        /// Reads the printer's state for MainWindow's status poller: the status and job codes
        /// (EnumStatus, EnumMachineJob) and the toner level in percent. 0 on success.
        /// </summary>
        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int GetPrinterStatus(string printerName, ref byte status, ref byte toner, ref byte job);
    }
}
