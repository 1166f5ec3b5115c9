namespace VOP
{
    // Copy settings. CopyPage_plus_D.CopyAction sends each value as a byte to the device, so the
    // numbers follow the order in which CopySettingAlpha fills its boxes (index = value).

    /// <summary>
    /// Original type; Photo is the default.
    /// </summary>
    public enum EnumCopyScanMode
    {
        Photo = 0,
        Text = 1,
    }

    /// <summary>
    /// Original size, in the order of cboDocSize (Executive is not offered there).
    /// </summary>
    public enum EnumPaperSizeInput
    {
        _A4 = 0,
        _A5 = 1,
        _B5 = 2,
        _Letter = 3,
        _Executive = 4,
    }

    /// <summary>
    /// Output paper size, in the order of cboOutputSize.
    /// </summary>
    public enum EnumPaperSizeOutput
    {
        _A4 = 0,
        _A5 = 1,
        _A6 = 2,
        _B5 = 3,
        _B6 = 4,
        _Letter = 5,
        _Executive = 6,
        _16K = 7,
    }

    /// <summary>
    /// Pages per sheet; the N-in-1 boxes select by index 0..3, and 1-in-1 is the default (0).
    /// </summary>
    public enum EnumNin1
    {
        _1up = 0,
        _2up = 1,
        _4up = 2,
        _9up = 3,
    }

    /// <summary>
    /// Copy resolution, in the order of cboResolution; 300x300 is the default.
    /// </summary>
    public enum EnumCopyResln
    {
        _300x300 = 0,
        _600x600 = 1,
    }

    /// <summary>
    /// Paper type. Copy and print pages list it as Plain, Recycled, Thick and find Thick at index 2.
    /// </summary>
    public enum EnumMediaType
    {
        Plain = 0,
        Recycled = 1,
        Thick = 2,
    }

    /// <summary>
    /// Two-sided mode for copy and print. Index 0 of the duplex boxes is one-sided (Off = 0).
    /// </summary>
    public enum EnumDuplexCopyType
    {
        Off = 0,
        LongEdge = 1,
        ShortEdge = 2,
    }

    /// <summary>
    /// ID card layout; A4_Center is the default the page resets to.
    /// </summary>
    public enum EnumIDCardModeType
    {
        A4_Center = 0,
    }
}
