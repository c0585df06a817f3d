/*
 * Declares the user32 PostMessage import, which queues a window message without waiting for it.
 */
using System;
using System.Runtime.InteropServices;

namespace MaxTo.Common
{
    public static class HookImport32
    {
        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);
    }
}
