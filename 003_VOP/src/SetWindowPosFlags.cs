using System;

namespace VOP
{
    /// <summary>
    /// SetWindowPos flags (SWP_*). The agreement windows name them in two spellings, so both are kept.
    /// </summary>
    [Flags]
    public enum SetWindowPosFlags : uint
    {
        NOMOVE = 0x0002,
        NOZORDER = 0x0004,
        NOACTIVATE = 0x0010,

        IgnoreMove = NOMOVE,
        IgnoreZOrder = NOZORDER,
        DoNotActivate = NOACTIVATE,
    }
}
