using System.Runtime.InteropServices;

namespace VOP
{
    /// <summary>
    /// Win32 RECT, filled by dll.GetClientRect for the agreement windows' height adjustment.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Win32Rect
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
