using System.Drawing;

namespace ScreenGamePad.Util
{
    public static class ScreenShot
    {
        /// <summary>
        /// Copies the given area of the desktop, in screen pixels, into a new bitmap.
        /// </summary>
        public static Bitmap CaptureDesktop(Rectangle area)
        {
            Bitmap bitmap = new Bitmap(area.Width, area.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.CopyFromScreen(area.Left, area.Top, 0, 0, area.Size);
            }
            return bitmap;
        }
    }
}
