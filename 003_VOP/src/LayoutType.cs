namespace VOP
{
    /// <summary>
    /// Which panel WebWindow shows.
    /// </summary>
    public enum LayoutType
    {
        LOADING,
        ERROR,
        BROWSER,
    }
}
