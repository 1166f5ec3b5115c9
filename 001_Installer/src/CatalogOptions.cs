namespace Installer
{
    /// <summary>
    /// The connection chosen on the start and catalog screens (spelling as the files use it).
    /// </summary>
    public enum CatalogOptions
    {
        Catalog_None,
        Catalog_USB,
        Catelog_SSID,
        Catalog_WiFi,
        Catalog_Connected,
        Catalog_Software,
        Catalog_higher_Version,
        Catelog_Exit,
    }

    /// <summary>
    /// BACK is 0: SelectPrinterbySSIDstateEx sends Result 0 back to the Wi-Fi list and any other
    /// value on to the install.
    /// </summary>
    public enum ConnectResultType
    {
        BACK,
        NEXT,
    }

    public enum ConnectFailedType
    {
        ConnectFailed_Wifi,
        ConnectFailed_Wifi2,
        ConnectFailed_PC,
    }
}
