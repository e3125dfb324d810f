using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ScreenGamePad.Util
{
    /// <summary>
    /// Conversions between System.Drawing bitmaps and WPF image sources.
    /// </summary>
    public static class ImageUtil
    {
        /// <summary>
        /// Goes through PNG so that the alpha channel survives the conversion.
        /// </summary>
        public static ImageSource ToImageSource(Bitmap bitmap)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0;

                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                image.Freeze();
                return image;
            }
        }

        /// <summary>
        /// Returns a copy of the bitmap with every pixel blended half way to the pressed colour;
        /// the alpha channel is left as it is, so transparent parts stay transparent.
        /// </summary>
        public static System.Drawing.Image CreatePressedColorImage(Bitmap bitmap, System.Windows.Media.Color color)
        {
            ColorMatrix matrix = new ColorMatrix(new float[][]
            {
                new float[] { 0.5f, 0, 0, 0, 0 },
                new float[] { 0, 0.5f, 0, 0, 0 },
                new float[] { 0, 0, 0.5f, 0, 0 },
                new float[] { 0, 0, 0, 1, 0 },
                new float[] { color.R / 510f, color.G / 510f, color.B / 510f, 0, 1 },
            });
            using ImageAttributes attributes = new ImageAttributes();
            attributes.SetColorMatrix(matrix);

            Bitmap pressed = new Bitmap(bitmap.Width, bitmap.Height);
            using (Graphics g = Graphics.FromImage(pressed))
            {
                g.DrawImage(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                    0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, attributes);
            }
            return pressed;
        }
    }
}
