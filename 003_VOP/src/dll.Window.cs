using System;
using System.Runtime.InteropServices;

namespace VOP
{
    public static partial class dll
    {
        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, SetWindowPosFlags flags);
    }
}
