namespace VOP
{
    /// <summary>
    /// Printer status as the device reports it (one byte; the cloud JSON "errorCode" carries the
    /// same code). 0 is Ready; an unparsable code also reads as 0. The blocks are: idle and job
    /// states from 0x00, warnings from 0x40, paper and toner faults from 0x60, hardware faults
    /// from 0x80, and the states the panel itself sets (no answer) from 0xF0.
    /// </summary>
    public enum EnumStatus : byte
    {
        Ready = 0x00,
        Printing = 0x01,
        PowerSaving = 0x02,
        WarmingUp = 0x03,
        PrintCanceling = 0x04,
        Processing = 0x05,
        CopyScanning = 0x06,
        CopyScanNextPage = 0x07,
        CopyPrinting = 0x08,
        CopyCanceling = 0x09,
        IDCardMode = 0x0A,
        ScanScanning = 0x0B,
        ScanSending = 0x0C,
        ScanCanceling = 0x0D,
        ScannerBusy = 0x0E,
        DuplexCopyMode = 0x0F,
        ManualFeedRequired = 0x10,
        FWUpdate = 0x11,
        Restart = 0x12,

        TonerNearEnd = 0x40,
        OPCNearEnd = 0x41,

        CoverOpen = 0x60,
        NoPaper = 0x61,
        InitializeJam = 0x62,
        NofeedJam = 0x63,
        JamAtRegistStayOn = 0x64,
        JamAtExitNotReach = 0x65,
        JamAtExitStayOn = 0x66,
        PaperNotReachDuplexEntrySensor = 0x67,
        DuplexTrayNoFeedJam = 0x68,
        NoTonerCartridge = 0x69,
        TonerEnd1 = 0x6A,
        TonerEnd2 = 0x6B,
        TonerUnmatch = 0x6C,
        OPCEnd = 0x6D,
        OverHeat = 0x6E,
        PDLMemoryOver = 0x6F,

        MotorThermistorError = 0x80,
        HighTemperatureErrorSoft = 0x81,
        HighTemperatureErrorHard = 0x82,
        PolygomotorOnTimeoutError = 0x83,
        PolygomotorOffTimeoutError = 0x84,
        PolygomotorLockSignalError = 0x85,
        BeamSynchronizeError = 0x86,
        BiasLeak = 0x87,
        PlateActionError = 0x88,
        MainmotorError = 0x89,
        MainFanMotorEorror = 0x8A,
        LowVoltageJoinerReloadError = 0x8B,
        EEPROMCommunicationError = 0x8C,
        CTL_PRREQ_NSignalNoCome = 0x8D,
        ScanMotorError = 0x8E,
        SCAN_DRV_CALIB_FAIL = 0x8F,
        DMAError = 0x90,
        NetWirelessDongleCfgFail = 0x91,
        JoinerThermistorError = 0x92,
        JoinerReloadError = 0x93,
        JoinerFullHeaterError = 0x94,
        Joiner3timesJamError = 0x95,

        Unknown = 0xF0,
        PowerOff = 0xF1,
        Offline = 0xFF,
    }

    /// <summary>
    /// Job the printer reports beside its status.
    /// </summary>
    public enum EnumMachineJob : byte
    {
        None = 0,
        NormalCopyJob = 1,
        UnknowJob = 0xFF,
    }

    /// <summary>
    /// How the selected printer is reached: USB, network, or the cloud port.
    /// </summary>
    public enum EnumPortType
    {
        PT_USB = 0,
        PT_TCPIP,
        PT_HWCPort,
    }

    /// <summary>
    /// Result code of a device command. 0 is success (CMD_SUCCESS for settings, _ACK for copy);
    /// copy reports unsupported as 3 and busy as 4.
    /// </summary>
    public enum EnumCmdResult : byte
    {
        CMD_SUCCESS = 0,
        _ACK = 0,
        _Do_not_support_this_function = 3,
        _Printer_busy = 4,
    }

    /// <summary>
    /// How the home page and the status banner show a status.
    /// </summary>
    public enum StatusDisplayType
    {
        Ready,
        Ready_Info,
        Ready_Info_Show,
        Sleep,
        Offline,
        Warning,
        Busy,
        Busy_Scaning,
        Busy_Copying,
        Busy_Copying_Info,
        Busy_Printing,
        Busy_FWUpdate,
        Error,
    }

    /// <summary>
    /// Outcome of the reboot asked for after a firmware update.
    /// </summary>
    public enum FWRebootMsgType
    {
        NoAction,
        OK,
        Fail,
        Prepare,
    }

    /// <summary>
    /// The panel function a usage report is about.
    /// </summary>
    public enum VOPMode
    {
        PRINT,
        COPY,
        SCAN,
    }

    /// <summary>
    /// Wi-Fi encryption as a device byte (the same codes as the installer's access-point list:
    /// 0 none, 1 WEP, 3 AES, 4 mixed, 5 auto).
    /// </summary>
    public enum EnumEncryptType : byte
    {
        NONE = 0,
        WEP = 1,
        WPA2_PSK_AES = 3,
        MixedModePSK = 4,
        AUTO = 5,
    }

    /// <summary>
    /// IP address mode as a device byte: 3 DHCP, 4 manual.
    /// </summary>
    public enum EnumIPType : byte
    {
        DHCP = 3,
        Manual = 4,
    }

    /// <summary>
    /// Model family passed to common.GetErrorMsg.
    /// </summary>
    public enum EnumABCModels
    {
        _abc,
    }
}
