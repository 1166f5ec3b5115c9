/*
 * Wraps calls into the device library so each one runs on a background thread while a modal
 * progress window blocks the owner, then hands the result back on the calling thread. Every Invoke
 * method goes through RunWithProgress, which shows the window, starts the work once the window has
 * loaded and waits for both. InvokeMethod adds CallDevice, a switch from DllMethodType to one dll
 * call and to the record type that carries its inputs and CmdResult. The Get helpers build records
 * from the native out-buffers and can also be called directly.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Threading;
using System.Windows;

namespace VOP
{
    /// <summary>
    /// A parameterless device call whose int return InvokeDoWorkMethod hands back unchanged.
    /// </summary>
    public delegate int DoWorkDelegate();

    /// <summary>
    /// Signature of the copy command given to InvokeCopyMethodCPath, which forwards every argument
    /// as given.
    /// </summary>
    public delegate int SendCopyCmdCPathDelegate(string printerName, byte density, byte copies, byte scanMode, byte docSize, byte outputSize, byte nin1,
        byte dpi, ushort scaling, byte mediaType, byte duplex, byte idCardMode);

    /// <summary>
    /// Signature of the scan call given to InvokeScanMethod; the paths and settings are forwarded
    /// untouched.
    /// </summary>
    public delegate int ScanExDelegate(string printerName, string pathTemp, string pathOrig, string pathView, string pathThumb, string pathVop,
        int scanMode, byte colour, int resolution, int width, int height, int contrast, int brightness, byte docType, uint progressMsg);

    /// <summary>
    /// Runs a device call on a worker thread while a modal ProgressBarWindow over the owner keeps
    /// the UI responsive, and returns once the call has finished. The Get* methods make the same
    /// calls on the caller's thread without the window.
    /// </summary>
    public class AsyncWorker
    {
        /// <summary>
        /// Parent for each progress window; it may be null or not yet loaded, and then the window
        /// centres on the screen.
        /// </summary>
        private Window m_owner;

        public AsyncWorker(Window owner)
        {
            m_owner = owner;
        }

        /// <summary>
        /// Runs the call of methodType for record (a Set sends it, a Get replaces it with the
        /// answer). Returns false when the call could not be made.
        /// </summary>
        public bool InvokeMethod<T>(string printerName, ref T record, DllMethodType methodType, object sender)
        {
            // The record is boxed into result so the lambda on the worker thread can replace it.
            // Get cases ignore the incoming value and return a fresh record, while Set cases fill
            // in CmdResult and return the record passed in.
            object result = record;
            if (!RunWithProgress(() => { result = CallDevice(printerName, result, methodType); }))
            {
                // When the call threw, record keeps its old value; a record of the wrong type for
                // methodType is one such case, raising InvalidCastException inside CallDevice.
                return false;
            }
            record = (T)result;
            // A methodType without a case makes CallDevice return null, so this reports false.
            return result != null;
        }

        /// <summary>Returns the method's own result, or -1 when it threw.</summary>
        public int InvokeDoWorkMethod(DoWorkDelegate method)
        {
            // Stays -1 when method throws, so a method that itself returns -1 cannot be told apart
            // from a failure.
            int result = -1;
            RunWithProgress(() => { result = method(); });
            return result;
        }

        public int InvokeCopyMethodCPath(SendCopyCmdCPathDelegate method, string printerName, byte density, byte copies, byte scanMode, byte docSize, byte outputSize,
            byte nin1, byte dpi, ushort scaling, byte mediaType, byte duplex, byte idCardMode)
        {
            // Same -1 convention as InvokeDoWorkMethod: the value is only overwritten if the copy
            // call returns.
            int result = -1;
            RunWithProgress(() =>
            {
                result = method(printerName, density, copies, scanMode, docSize, outputSize, nin1, dpi, scaling, mediaType, duplex, idCardMode);
            });
            return result;
        }

        /// <summary>Returns the RETSCAN code; 1 (driver error) when the call threw.</summary>
        public int InvokeScanMethod(ScanExDelegate method, string printerName, string pathTemp, string pathOrig, string pathView, string pathThumb, string pathVop,
            int scanMode, byte colour, int resolution, int width, int height, int contrast, int brightness, byte docType, uint progressMsg)
        {
            // The lambda's write is visible here because RunWithProgress joins the worker before
            // returning.
            int result = 1;
            RunWithProgress(() =>
            {
                result = method(printerName, pathTemp, pathOrig, pathView, pathThumb, pathVop, scanMode, colour, resolution, width, height, contrast, brightness, docType, progressMsg);
            });
            return result;
        }

        /// <summary>
        /// The worker starts once the window has loaded, so its Close never comes before the
        /// window is shown. Returns false when the call threw (e.g. the device DLL is missing).
        /// </summary>
        private bool RunWithProgress(Action work)
        {
            // Written on the worker thread and read after Join, which makes the write visible
            // here; it is set only when work returns without throwing.
            bool succeeded = false;
            ProgressBarWindow pbw = new ProgressBarWindow();
            // WPF refuses an Owner that has never been shown, so a missing or unloaded owner falls
            // back to centring on the screen.
            if (m_owner != null && m_owner.IsLoaded)
            {
                pbw.Owner = m_owner;
            }
            else
            {
                pbw.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            Thread workerThread = new Thread(() =>
            {
                try
                {
                    // This runs on the worker thread, so work must not touch WPF objects directly.
                    work();
                    succeeded = true;
                }
                catch (Exception ex)
                {
                    // The exception is logged to the trace listeners and becomes a false result
                    // instead of escaping the thread.
                    System.Diagnostics.Trace.WriteLine("AsyncWorker: " + ex.Message);
                }
                // The window belongs to the UI thread, so its Close is posted through its
                // dispatcher. This also runs after a failure, so ShowDialog ends either way.
                pbw.Dispatcher.BeginInvoke(new Action(() => pbw.Close()));
            });
            // A background thread does not keep the process alive if the application exits while a
            // device call hangs.
            workerThread.IsBackground = true;
            pbw.Loaded += (s, e) => workerThread.Start();
            // ShowDialog blocks the caller but keeps pumping messages, so the UI stays drawn until
            // the posted Close arrives.
            pbw.ShowDialog();
            // By now work has normally returned, so Join is short. If the window was closed some
            // other way first, Join still holds the caller until the call ends.
            workerThread.Join();
            return succeeded;
        }

        /// <summary>
        /// Maps methodType to one device call and runs on the worker thread. Each int result is
        /// cast to byte, which keeps the low 8 bits, so a result of -1 is stored in CmdResult as
        /// 255.
        /// </summary>
        private object CallDevice(string printerName, object record, DllMethodType methodType)
        {
            switch (methodType)
            {
                case DllMethodType.GetIpInfoPlus:
                    return GetIpInfoPlus(printerName);
                case DllMethodType.GetIpInfoPlus_wifi:
                    return GetIpInfoPlus_wifi(printerName);
                case DllMethodType.SetIpInfoPlus:
                case DllMethodType.SetIpInfoPlus_wifi:
                    {
                        IpInfoRecord rec = (IpInfoRecord)record;
                        byte[] ip = rec.Ip.GetAddressBytes();
                        byte[] mask = rec.Mask.GetAddressBytes();
                        byte[] gate = rec.Gate.GetAddressBytes();
                        // A null DNS is sent as four zero bytes.
                        byte[] dns = rec.DNS != null ? rec.DNS.GetAddressBytes() : new byte[4];
                        // Both Set variants share the byte conversion above and differ only in the
                        // dll entry point.
                        if (methodType == DllMethodType.SetIpInfoPlus)
                        {
                            rec.CmdResult = (byte)dll.SetIpInfoPlus(printerName, rec.IpVersion, (byte)rec.IpAddressMode, ip, mask, gate, rec.UseManual, dns);
                        }
                        else
                        {
                            rec.CmdResult = (byte)dll.SetIpInfoPlus_wifi(printerName, rec.IpVersion, (byte)rec.IpAddressMode, ip, mask, gate, rec.UseManual, dns);
                        }
                        return rec;
                    }
                case DllMethodType.GetWiFiInfo:
                    return GetWiFiInfo(printerName, false);
                case DllMethodType.SetWiFiInfo:
                    {
                        WiFiInfoRecord rec = (WiFiInfoRecord)record;
                        rec.CmdResult = (byte)dll.SetWiFiInfo(printerName, rec.WifiEnable, rec.WifiChangeFlag, rec.SSID, rec.PWD,
                            (byte)rec.Encryption, rec.WepKeyId, -1);
                        return rec;
                    }
                case DllMethodType.GetWiFiInfoSecure:
                    {
                        // Reads with the secure dll call, then copies the password into a
                        // read-only SecureString and the SSID into unicodeSsid; SsidIndex is left
                        // unset.
                        WiFiInfoRecord info = GetWiFiInfo(printerName, true);
                        WiFiInfoRecordSecure rec = new WiFiInfoRecordSecure();
                        rec.PrinterName = printerName;
                        rec.CmdResult = info.CmdResult;
                        rec.WifiEnable = info.WifiEnable;
                        rec.unicodeSsid = info.SSID;
                        rec.PWD = new SecureString();
                        foreach (char c in info.PWD)
                        {
                            rec.PWD.AppendChar(c);
                        }
                        rec.PWD.MakeReadOnly();
                        rec.Encryption = info.Encryption;
                        rec.WepKeyId = info.WepKeyId;
                        return rec;
                    }
                case DllMethodType.SetWiFiInfoSecure:
                    {
                        WiFiInfoRecordSecure rec = (WiFiInfoRecordSecure)record;
                        IntPtr pwd = IntPtr.Zero;
                        try
                        {
                            // A null PWD is replaced by an empty unmanaged string, so the native
                            // call still gets a valid pointer.
                            pwd = (rec.PWD != null) ? Marshal.SecureStringToGlobalAllocUnicode(rec.PWD) : Marshal.StringToHGlobalUni("");
                            rec.CmdResult = (byte)dll.SetWiFiInfoSecure(printerName, rec.WifiEnable, rec.WifiChangeFlag, rec.unicodeSsid, pwd,
                                (byte)rec.Encryption, rec.WepKeyId, rec.SsidIndex);
                        }
                        finally
                        {
                            // The finally block zeroes and frees the unmanaged copy of the
                            // password even when the dll call throws.
                            if (pwd != IntPtr.Zero)
                            {
                                Marshal.ZeroFreeGlobalAllocUnicode(pwd);
                            }
                        }
                        return rec;
                    }
                case DllMethodType.GetApList:
                    return GetApList(printerName);
                case DllMethodType.GetJobAutoCancel:
                    {
                        // The native call writes the flag into this local, which then overwrites
                        // the 0 the record was built with.
                        byte isEnable = 0;
                        JobAutoCancelRecord rec = new JobAutoCancelRecord(printerName, 0);
                        rec.CmdResult = (byte)dll.GetJobAutoCancel(printerName, ref isEnable);
                        rec.IsEnable = isEnable;
                        return rec;
                    }
                case DllMethodType.SetJobAutoCancel:
                    {
                        JobAutoCancelRecord rec = (JobAutoCancelRecord)record;
                        rec.CmdResult = (byte)dll.SetJobAutoCancel(printerName, rec.IsEnable);
                        return rec;
                    }
                case DllMethodType.SetOPCClean:
                    {
                        OPCCleanRecord rec = (OPCCleanRecord)record;
                        rec.CmdResult = (byte)dll.SetOPCClean(printerName);
                        return rec;
                    }
                case DllMethodType.SetPrintMemoryClear:
                    {
                        PrintMemoryClearRecord rec = (PrintMemoryClearRecord)record;
                        rec.CmdResult = (byte)dll.SetPrintMemoryClear(printerName);
                        return rec;
                    }
                case DllMethodType.GetPowerSaveTime:
                    return GetPowerSaveTime(printerName);
                case DllMethodType.SetPowerSaveTime:
                    {
                        PowerSaveTimeRecord rec = (PowerSaveTimeRecord)record;
                        rec.CmdResult = (byte)dll.SetPowerSaveTime(printerName, rec.Time);
                        return rec;
                    }
                case DllMethodType.GetLanguageCode:
                    return GetLanguageCode(printerName);
                case DllMethodType.SetLanguageCode:
                    {
                        LanguageCodeRecord rec = (LanguageCodeRecord)record;
                        rec.CmdResult = (byte)dll.SetLanguageCode(printerName, rec.Code);
                        return rec;
                    }
                case DllMethodType.GetUDisk:
                    {
                        // Same pattern as GetJobAutoCancel: the record starts at 0 and then takes
                        // the flag the device wrote.
                        byte isEnable = 0;
                        UDiskRecord rec = new UDiskRecord(printerName, 0);
                        rec.CmdResult = (byte)dll.GetUDisk(printerName, ref isEnable);
                        rec.IsEnable = isEnable;
                        return rec;
                    }
                case DllMethodType.SetUDisk:
                    {
                        UDiskRecord rec = (UDiskRecord)record;
                        rec.CmdResult = (byte)dll.SetUDisk(printerName, rec.IsEnable);
                        return rec;
                    }
                default:
                    return null;
            }
        }

        /// <summary>
        /// Both public readers share ReadIpInfo and differ only in which dll entry point it calls.
        /// </summary>
        public IpInfoRecord GetIpInfoPlus(string printerName)
        {
            return ReadIpInfo(printerName, false);
        }

        public IpInfoRecord GetIpInfoPlus_wifi(string printerName)
        {
            return ReadIpInfo(printerName, true);
        }

        private IpInfoRecord ReadIpInfo(string printerName, bool wifi)
        {
            byte ipVersion = 0;
            byte ipAddressMode = 0;
            byte useManual = 0;
            // The buffers start zeroed, so any field the device leaves unwritten reads back as 0
            // or 0.0.0.0.
            byte[] ip = new byte[4];
            byte[] mask = new byte[4];
            byte[] gate = new byte[4];
            byte[] dns = new byte[4];
            int result = wifi
                ? dll.GetIpInfoPlus_wifi(printerName, ref ipVersion, ref ipAddressMode, ip, mask, gate, ref useManual, dns)
                : dll.GetIpInfoPlus(printerName, ref ipVersion, ref ipAddressMode, ip, mask, gate, ref useManual, dns);

            IpInfoRecord rec = new IpInfoRecord();
            rec.PrinterName = printerName;
            rec.CmdResult = (byte)result;
            rec.IpVersion = ipVersion;
            // The mode byte is cast to EnumIPType as it is, so a value with no enum member still
            // comes through as its number.
            rec.IpAddressMode = (EnumIPType)ipAddressMode;
            // Four-byte arrays make IPAddress build IPv4 addresses.
            rec.Ip = new IPAddress(ip);
            rec.Mask = new IPAddress(mask);
            rec.Gate = new IPAddress(gate);
            rec.UseManual = useManual;
            rec.DNS = new IPAddress(dns);
            return rec;
        }

        private WiFiInfoRecord GetWiFiInfo(string printerName, bool secure)
        {
            byte wifiEnable = 0;
            byte encryption = 0;
            byte wepKeyId = 0;
            // The capacities set the buffer sizes the marshaller hands to the native side: 64
            // characters for the SSID and 128 for the password.
            StringBuilder ssid = new StringBuilder(64);
            StringBuilder pwd = new StringBuilder(128);
            int result = secure ? dll.GetWiFiInfoSecure(printerName, ref wifiEnable, ssid, pwd, ref encryption, ref wepKeyId)
                : dll.GetWiFiInfo(printerName, ref wifiEnable, ssid, pwd, ref encryption, ref wepKeyId);

            // The record is built from whatever the buffers hold even when the call failed;
            // CmdResult carries the status.
            WiFiInfoRecord rec = new WiFiInfoRecord(printerName, wifiEnable, 0, ssid.ToString(), pwd.ToString(), (EnumEncryptType)encryption, wepKeyId);
            rec.CmdResult = (byte)result;
            return rec;
        }

        public ApListRecord GetApList(string printerName)
        {
            // The dll takes exactly ten fixed slots, so at most ten networks are reported.
            const int count = 10;
            StringBuilder[] ssid = new StringBuilder[count];
            StringBuilder[] unicodessid = new StringBuilder[count];
            byte[] encryption = new byte[count];
            byte[] connectedStatus = new byte[count];
            // Each slot needs its own 64-character buffer before the call, because the native side
            // writes into each one.
            for (int i = 0; i < count; i++)
            {
                ssid[i] = new StringBuilder(64);
                unicodessid[i] = new StringBuilder(64);
            }

            int result = dll.GetApList(printerName,
                ssid[0], unicodessid[0], ref encryption[0], ref connectedStatus[0],
                ssid[1], unicodessid[1], ref encryption[1], ref connectedStatus[1],
                ssid[2], unicodessid[2], ref encryption[2], ref connectedStatus[2],
                ssid[3], unicodessid[3], ref encryption[3], ref connectedStatus[3],
                ssid[4], unicodessid[4], ref encryption[4], ref connectedStatus[4],
                ssid[5], unicodessid[5], ref encryption[5], ref connectedStatus[5],
                ssid[6], unicodessid[6], ref encryption[6], ref connectedStatus[6],
                ssid[7], unicodessid[7], ref encryption[7], ref connectedStatus[7],
                ssid[8], unicodessid[8], ref encryption[8], ref connectedStatus[8],
                ssid[9], unicodessid[9], ref encryption[9], ref connectedStatus[9]);

            ApListRecord rec = new ApListRecord();
            rec.PrinterName = printerName;
            rec.CmdResult = (byte)result;
            // The slots after the last network come back empty.
            for (int i = 0; i < count; i++)
            {
                // Stops at the first slot where both names are empty. With three networks, for
                // example, slots 0 to 2 are copied and the loop ends at slot 3, so any entries
                // after a gap are dropped.
                if (ssid[i].Length == 0 && unicodessid[i].Length == 0)
                {
                    break;
                }
                // The four lists are filled together, so index i refers to the same network in
                // each one.
                rec.SsidList.Add(ssid[i].ToString());
                rec.UnicodessidList.Add(unicodessid[i].ToString());
                rec.EncryptionList.Add(encryption[i]);
                // Any non-zero status byte counts as connected.
                rec.ConnectedStatusList.Add(connectedStatus[i] != 0);
            }
            return rec;
        }

        public PowerSaveTimeRecord GetPowerSaveTime(string printerName)
        {
            // The record holds 0 when the device does not write a time.
            byte time = 0;
            int result = dll.GetPowerSaveTime(printerName, ref time);
            PowerSaveTimeRecord rec = new PowerSaveTimeRecord(printerName, time, false);
            rec.CmdResult = (byte)result;
            return rec;
        }

        public LanguageCodeRecord GetLanguageCode(string printerName)
        {
            // The native side writes the language code into this 16-character buffer.
            StringBuilder code = new StringBuilder(16);
            int result = dll.GetLanguageCode(printerName, code);
            LanguageCodeRecord rec = new LanguageCodeRecord(printerName, code.ToString());
            rec.CmdResult = (byte)result;
            return rec;
        }
    }
}
