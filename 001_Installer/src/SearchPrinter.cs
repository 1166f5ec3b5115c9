using System;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

namespace Installer
{
    /// <summary>
    /// Searches the network for printers through InstallHelper.dll and keeps what it found.
    /// </summary>
    public static class SearchPrinter
    {
        public static ObservableCollection<_PrinterSettings> Coll_SearchPrinterInfo = new ObservableCollection<_PrinterSettings>();

        /// <summary>
        /// Runs a new search and refills Coll_SearchPrinterInfo; true when a printer was found.
        /// </summary>
        public static bool SearchPrinterInfo()
        {
            Coll_SearchPrinterInfo.Clear();

            Win32.AddResearchPrinter();
            int nCount = Win32.GetResearchPrinterCounts();
            if (nCount <= 0)
            {
                return false;
            }

            // The native side fills each slot with a pointer to one _PrinterSettings_AUXILIARY.
            IntPtr[] printers = new IntPtr[nCount];
            Win32.GetResearchPrinter(printers);
            foreach (IntPtr printer in printers)
            {
                if (IntPtr.Zero != printer)
                {
                    _PrinterSettings_AUXILIARY settings = (_PrinterSettings_AUXILIARY)Marshal.PtrToStructure(printer, typeof(_PrinterSettings_AUXILIARY));
                    Coll_SearchPrinterInfo.Add(new _PrinterSettings(settings));
                }
            }
            Win32.ReleaseResearchPrinter(printers);

            return Coll_SearchPrinterInfo.Count > 0;
        }
    }
}
