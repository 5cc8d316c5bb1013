namespace Utils
{
    using System;
    using System.Runtime.InteropServices;

    public static class WinApi
    {
        const int SW_RESTORE = 9;

        [DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Restores the window and brings it to the foreground (Windows only).
        /// </summary>
        public static void ShowToFront(IntPtr window)
        {
            ShowWindow(window, SW_RESTORE);
            SetForegroundWindow(window);
        }
    }
}
