/*
 * Plain property bags, one per printer setting or command. Each names its target printer and holds
 * a result byte beside the values it sends or reads back. Parameterless constructors leave every
 * property at its default: a null PrinterName, zero bytes and null references until the caller
 * sets them. The other constructors copy their arguments one to one and leave CmdResult at 0, the
 * same value as success. Nothing here checks or converts a value, so ranges and meanings rest with
 * the code that fills and reads the records.
 */
using System.Collections.Generic;
using System.Net;
using System.Security;

namespace VOP
{
    // Records carry one device setting to and from AsyncWorker. CmdResult is the device's answer:
    // 0 is success.

    public class IpInfoRecord
    {
        public string PrinterName { get; set; }
        public byte CmdResult { get; set; }
        public byte IpVersion { get; set; }
        public EnumIPType IpAddressMode { get; set; }
        /// <summary>
        /// The address properties start as null and stay null unless the caller sets them.
        /// </summary>
        public IPAddress Ip { get; set; }
        public IPAddress Mask { get; set; }
        public IPAddress Gate { get; set; }
        public byte UseManual { get; set; }
        public IPAddress DNS { get; set; }
    }

    public class WiFiInfoRecord
    {
        /// <summary>
        /// Leaves every property at its default, for a record whose values are set later, property
        /// by property.
        /// </summary>
        public WiFiInfoRecord()
        {
        }

        /// <param name="wifiChangeFlag">1 sends only the radio on/off, 0 the whole setting.</param>
        public WiFiInfoRecord(string printerName, byte wifiEnable, byte wifiChangeFlag, string ssid, string pwd, EnumEncryptType encryption, byte wepKeyId)
        {
            PrinterName = printerName;
            WifiEnable = wifiEnable;
            WifiChangeFlag = wifiChangeFlag;
            SSID = ssid;
            PWD = pwd;
            Encryption = encryption;
            WepKeyId = wepKeyId;
        }

        public string PrinterName { get; set; }
        public byte CmdResult { get; set; }
        public byte WifiEnable { get; set; }
        public byte WifiChangeFlag { get; set; }
        public string SSID { get; set; }
        /// <summary>
        /// Holds the key as a plain string, unlike WiFiInfoRecordSecure.
        /// </summary>
        public string PWD { get; set; }
        public EnumEncryptType Encryption { get; set; }
        public byte WepKeyId { get; set; }
    }

    /// <summary>
    /// Wi-Fi setting with the key kept in a SecureString, exactly as the device protocol carries it.
    /// </summary>
    public class WiFiInfoRecordSecure
    {
        public WiFiInfoRecordSecure()
        {
        }

        /// <summary>
        /// Stores the SecureString reference passed in rather than a copy, so disposing it
        /// elsewhere leaves the record holding a disposed object.
        /// </summary>
        public WiFiInfoRecordSecure(string printerName, byte wifiEnable, byte wifiChangeFlag, string ssid, SecureString pwd, EnumEncryptType encryption, byte wepKeyId, int ssidIndex)
        {
            PrinterName = printerName;
            WifiEnable = wifiEnable;
            WifiChangeFlag = wifiChangeFlag;
            // The ssid argument goes to unicodeSsid, since this class has no other SSID property.
            unicodeSsid = ssid;
            PWD = pwd;
            Encryption = encryption;
            WepKeyId = wepKeyId;
            // A passed value replaces the -1 default; the parameterless constructor keeps -1.
            SsidIndex = ssidIndex;
        }

        public string PrinterName { get; set; }
        public byte CmdResult { get; set; }
        public byte WifiEnable { get; set; }
        public byte WifiChangeFlag { get; set; }
        public string unicodeSsid { get; set; }
        public SecureString PWD { get; set; }
        public EnumEncryptType Encryption { get; set; }
        public byte WepKeyId { get; set; }
        /// <summary>Index of the network in the last access-point list, -1 when unknown.</summary>
        public int SsidIndex { get; set; } = -1;
    }

    /// <summary>
    /// Networks the printer sees; the four lists run in parallel.
    /// </summary>
    public class ApListRecord
    {
        public string PrinterName { get; set; }
        public byte CmdResult { get; set; }
        /// <summary>
        /// Each list starts empty rather than null, so code reading a record that was never filled
        /// sees zero entries.
        /// </summary>
        public List<string> SsidList { get; set; } = new List<string>();
        public List<string> UnicodessidList { get; set; } = new List<string>();
        /// <summary>
        /// Holds a raw byte per network, while the Wi-Fi records carry EnumEncryptType.
        /// </summary>
        public List<byte> EncryptionList { get; set; } = new List<byte>();
        public List<bool> ConnectedStatusList { get; set; } = new List<bool>();
    }

    public class JobAutoCancelRecord
    {
        public JobAutoCancelRecord()
        {
        }

        public JobAutoCancelRecord(string printerName, byte isEnable)
        {
            PrinterName = printerName;
            IsEnable = isEnable;
        }

        public string PrinterName { get; set; }
        public byte CmdResult { get; set; }
        public byte IsEnable { get; set; }
    }

    public class OPCCleanRecord
    {
        /// <summary>
        /// This is the only constructor, so every record is built with a printer name, although a
        /// null name is still accepted.
        /// </summary>
        public OPCCleanRecord(string printerName)
        {
            PrinterName = printerName;
        }

        public string PrinterName { get; set; }
        public byte CmdResult { get; set; }
    }

    public class PrintMemoryClearRecord
    {
        public PrintMemoryClearRecord(string printerName)
        {
            PrinterName = printerName;
        }

        public string PrinterName { get; set; }
        public byte CmdResult { get; set; }
    }

    public class PowerSaveTimeRecord
    {
        public PowerSaveTimeRecord()
        {
        }

        /// <param name="time">Minutes before sleep, 1 to 30.</param>
        /// <param name="isSet">true when the record is sent to the printer.</param>
        public PowerSaveTimeRecord(string printerName, byte time, bool isSet)
        {
            PrinterName = printerName;
            Time = time;
            IsSet = isSet;
        }

        public string PrinterName { get; set; }
        public byte CmdResult { get; set; }
        /// <summary>
        /// Nothing here enforces the 1 to 30 range; the byte accepts 0 to 255.
        /// </summary>
        public byte Time { get; set; }
        public bool IsSet { get; set; }
    }

    public class LanguageCodeRecord
    {
        public LanguageCodeRecord()
        {
        }

        /// <param name="code">Two-letter panel language, e.g. "en".</param>
        public LanguageCodeRecord(string printerName, string code)
        {
            PrinterName = printerName;
            Code = code;
        }

        public string PrinterName { get; set; }
        public byte CmdResult { get; set; }
        /// <summary>
        /// Stored as given, with no check of its length or case.
        /// </summary>
        public string Code { get; set; }
    }

    /// <summary>
    /// The printer's USB-storage switch: 1 on, 0 off.
    /// </summary>
    public class UDiskRecord
    {
        public UDiskRecord()
        {
        }

        public UDiskRecord(string printerName, byte isEnable)
        {
            PrinterName = printerName;
            IsEnable = isEnable;
        }

        public string PrinterName { get; set; }
        public byte CmdResult { get; set; }
        public byte IsEnable { get; set; }
    }
}
