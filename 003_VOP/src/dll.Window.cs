/*
 * Imports the user32 calls that read a window's client size and move or resize a window.
 */
using System;
using System.Runtime.InteropServices;

namespace VOP
{
    // Win32Rect and SetWindowPosFlags are the agreement windows' types.
    public static partial class dll
    {
        /// <summary>
        /// The rect is in client coordinates: left and top are 0, so right and bottom give the
        /// width and height.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool GetClientRect(IntPtr hWnd, out Win32Rect rect);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, SetWindowPosFlags flags);
    }
}
