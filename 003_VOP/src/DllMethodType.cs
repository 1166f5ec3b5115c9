namespace VOP
{
    /// <summary>
    /// The device call AsyncWorker.InvokeMethod runs for a record.
    /// </summary>
    public enum DllMethodType
    {
        /// <summary>
        /// No member has a set number, so the order gives the values: GetIpInfoPlus is 0 and the
        /// default.
        /// </summary>
        GetIpInfoPlus,
        SetIpInfoPlus,
        GetIpInfoPlus_wifi,
        SetIpInfoPlus_wifi,
        GetWiFiInfo,
        SetWiFiInfo,
        GetWiFiInfoSecure,
        SetWiFiInfoSecure,
        GetApList,
        GetJobAutoCancel,
        SetJobAutoCancel,
        SetOPCClean,
        SetPrintMemoryClear,
        GetPowerSaveTime,
        SetPowerSaveTime,
        GetLanguageCode,
        SetLanguageCode,
        GetUDisk,
        SetUDisk,
    }
}
