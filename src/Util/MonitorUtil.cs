using System.Drawing;
using System.Windows;
using System.Windows.Interop;

namespace ScreenGamePad.Util
{
    public static class MonitorUtil
    {
        /// <summary>
        /// Bounds, in screen pixels, of the monitor that holds the larger part of the window.
        /// </summary>
        public static Rectangle GetCurrentMonitorRect(Window window)
        {
            return System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(window).Handle).Bounds;
        }
    }
}
