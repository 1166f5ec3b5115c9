/*
 * Tests two Installer pieces against the real Windows APIs. One test drives RegistryHelper's write
 * and delete of a single value in a throwaway key under HKEY_CURRENT_USER. The other marshals
 * printer settings through unmanaged memory in both native layouts and compares every field.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Xunit;

namespace Installer.Tests
{
    public class InstallerTests
    {
        // The cancel step writes Status=Exit under the installer's key (creating it on a clean machine) and the
        // install windows delete it again before they run; deleting from a missing key must not throw.
        [Fact]
        public void Status_value_is_written_into_a_new_key_and_deleted()
        {
            // A GUID suffix gives each run its own key, so the test never touches the installer's
            // real key and parallel runs cannot collide.
            string subKey = Constant.REGKEY + "_test_" + Guid.NewGuid().ToString("N");
            RegistryHelper helper = new RegistryHelper();
            try
            {
                // This runs before the key exists, which exercises the missing-key path. The
                // SetRegistryData call after it must then create the key itself, or OpenSubKey
                // returns null and the next line throws a NullReferenceException.
                helper.DeleteRegist(Registry.CurrentUser, subKey, "Status");
                helper.SetRegistryData(Registry.CurrentUser, subKey, "Status", "Exit", RegistryValueKind.String);
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(subKey))
                    Assert.Equal("Exit", key.GetValue("Status"));

                // Only the value may go. If DeleteRegist removed the whole key, OpenSubKey would
                // return null and the assertion below would fail with an exception instead.
                helper.DeleteRegist(Registry.CurrentUser, subKey, "Status");
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(subKey))
                    Assert.Null(key.GetValue("Status"));
            }
            finally
            {
                // Passing false means no exception when the key is already gone. The finally also
                // removes it when an assertion failed halfway.
                Registry.CurrentUser.DeleteSubKeyTree(subKey, false);
            }
        }

        // A printer found by the network search arrives as native _PrinterSettings_AUXILIARY, is read as
        // SearchPrinter reads it, shown through the bindable names, and goes back as _PrinterSettings_2:
        // read back with the native layout, every field must be where it came from.
        [Fact]
        public void Searched_printer_goes_back_to_the_native_side_unchanged()
        {
            // Thirteen distinct texts, one per string field, so a field that lands in the wrong
            // slot shows up as a wrong text.
            string[] texts = { "Office printer", "Fax", "PS", "Drv", "FaxDrv", "PSDrv", "IP_127.0.0.5", "127.0.0.5", "Share", "ShareFax", "SharePS", "pw", "note" };
            // Unmanaged UTF-16 copies whose pointers go straight into the struct's pointer fields;
            // the finally frees all of them.
            IntPtr[] strings = Array.ConvertAll(texts, Marshal.StringToHGlobalUni);
            _PrinterSettings_AUXILIARY aux = new _PrinterSettings_AUXILIARY
            {
                bSelected = true, szPrinterName = strings[0], szFaxName = strings[1], szPSName = strings[2],
                szPrinterDriverName = strings[3], szFaxDriverName = strings[4], szPSDriverName = strings[5],
                nPortType = 2, szPortName = strings[6], szIPAddress = strings[7], Memory = 64, bRAMDisk = true,
                bShare = true, szShareName = strings[8], szShareFaxName = strings[9], szSharePSName = strings[10],
                bSetDefaultPrinter = false, nColorTrack = 7, szPassword = strings[11], bPrinterAsDefaultScanning = true,
                bFaxDriver = false, bInstallPSDriver = true, szNote = strings[12], bIsUpdaterDriver = true, dwChangeID = 42,
                InstallSoftware = new INSTALL_SOFTWARE { bInstallPrinterDriver = true, bInstallLauncher = true },
                bScanToSMB = true,
            };
            IntPtr native = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(_PrinterSettings_AUXILIARY)));
            IntPtr back = IntPtr.Zero;
            try
            {
                // fDeleteOld is false because the freshly allocated buffer holds no earlier
                // structure to release.
                Marshal.StructureToPtr(aux, native, false);
                _PrinterSettings found = new _PrinterSettings((_PrinterSettings_AUXILIARY)Marshal.PtrToStructure(native, typeof(_PrinterSettings_AUXILIARY)));
                Assert.Equal(new[] { "Office printer", "IP_127.0.0.5", "127.0.0.5", "Share" }, new[] { found.PrinterName, found.PortName, found.IPAddress, found.ShareName });
                Assert.True(found.IsSetSharePrinter);

                _PrinterSettings_2 sent = new _PrinterSettings_2(found);
                // Equal sizes are what let the bytes written as _PrinterSettings_2 be read back
                // below with the AUXILIARY layout.
                Assert.Equal(Marshal.SizeOf(typeof(_PrinterSettings_AUXILIARY)), Marshal.SizeOf(typeof(_PrinterSettings_2)));
                back = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(_PrinterSettings_2)));
                Marshal.StructureToPtr(sent, back, false);
                _PrinterSettings again = new _PrinterSettings((_PrinterSettings_AUXILIARY)Marshal.PtrToStructure(back, typeof(_PrinterSettings_AUXILIARY)));
                // Reflection compares every public field of _PrinterSettings, with the field name
                // as the failure message. The static Equals handles nulls and boxed values;
                // INSTALL_SOFTWARE fields are checked separately below.
                foreach (var field in typeof(_PrinterSettings).GetFields())
                    if (field.FieldType != typeof(INSTALL_SOFTWARE))
                        Assert.True(Equals(field.GetValue(found), field.GetValue(again)), field.Name);
                // bInstallPSDriver was never set on the original, so its default false must
                // survive both conversions.
                Assert.True(again.InstallSoftware.bInstallPrinterDriver && again.InstallSoftware.bInstallLauncher && !again.InstallSoftware.bInstallPSDriver);
                // Releases whatever unmanaged memory the marshaller allocated for sent's fields
                // inside back, before back itself is freed.
                Marshal.DestroyStructure(back, typeof(_PrinterSettings_2));
            }
            finally
            {
                Marshal.FreeHGlobal(native);
                // back is still IntPtr.Zero when an assertion failed before its allocation, so it
                // is freed only if it was allocated.
                if (back != IntPtr.Zero) Marshal.FreeHGlobal(back);
                Array.ForEach(strings, Marshal.FreeHGlobal);
            }
        }
    }
}
