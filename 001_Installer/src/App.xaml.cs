namespace Installer
{
    /// <summary>
    /// Explicit values keep each numeric code fixed if members are reordered.
    /// </summary>
    public enum ResultType
    {
        OK = 0,
        NO = 1,
        SKIP = 2,
        BACK = 3
    }

    public enum WifiSurccess
    {
        WifiConnecting_OK = 0,
        WifiConnectingt_NO = 1,
        WifiConnecting_IPFAIL = 2
    }
}
