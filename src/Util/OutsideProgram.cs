using System;
using System.Diagnostics;
using System.IO;

namespace ScreenGamePad.Util
{
    /// <summary>
    /// Starts programs that come with Windows.
    /// </summary>
    public static class OutsideProgram
    {
        /// <summary>
        /// Opens the Windows touch keyboard (TabTip.exe); where Windows has none, nothing happens.
        /// </summary>
        public static void OpenTouchKeyboardOnTextBox()
        {
            string tabTipPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), @"microsoft shared\ink\TabTip.exe");
            if (File.Exists(tabTipPath))
            {
                Process.Start(new ProcessStartInfo(tabTipPath) { UseShellExecute = true });
            }
        }
    }
}
