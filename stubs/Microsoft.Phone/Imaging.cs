// Stand-in for Silverlight's bitmap types and XNA's MediaLibrary; the pixel work is handed on to SkiaSharp.
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Shapes;
using SkiaSharp;

namespace System.Windows.Media.Imaging
{
    public class WriteableBitmap
    {
        internal readonly SKBitmap bitmap;

        public WriteableBitmap(UIElement element, Transform transform)
        {
            // Only Line children of a Panel are drawn and the transform is ignored here, unlike
            // Silverlight, which renders the whole element through the transform.
            var panel = (Panel)element;
            bitmap = new SKBitmap((int)panel.Width, (int)panel.Height);
            using var canvas = new SKCanvas(bitmap);
            canvas.Clear(panel.Background is SolidColorBrush background ? ToSKColor(background.Color, 1) : SKColors.Transparent);
            foreach (var line in panel.Children.OfType<Line>())
            {
                using var paint = new SKPaint
                {
                    IsAntialias = true,
                    Style = SKPaintStyle.Stroke,
                    Color = ToSKColor(((SolidColorBrush)line.Stroke).Color, line.Opacity),
                    StrokeWidth = (float)line.StrokeThickness,
                    StrokeCap = line.StrokeStartLineCap == PenLineCap.Round ? SKStrokeCap.Round : SKStrokeCap.Butt
                };
                canvas.DrawLine((float)line.X1, (float)line.Y1, (float)line.X2, (float)line.Y2, paint);
            }
        }

        public int PixelWidth => bitmap.Width;
        public int PixelHeight => bitmap.Height;

        static SKColor ToSKColor(Color color, double opacity) => new SKColor(color.R, color.G, color.B, (byte)(color.A * opacity));
    }

    public static class Extensions
    {
        /// <summary>
        /// Target size and orientation are ignored in this stub; Silverlight's SaveJpeg scales to
        /// targetWidth by targetHeight.
        /// </summary>
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
            => bitmap.bitmap.Encode(targetStream, SKEncodedImageFormat.Jpeg, quality);
    }

    public enum BitmapCreateOptions { None }

    public class BitmapImage : ImageSource
    {
        public BitmapCreateOptions CreateOptions { get; set; }
        public int PixelWidth { get; private set; }
        public int PixelHeight { get; private set; }

        public void SetSource(Stream streamSource)
        {
            using var bitmap = SKBitmap.Decode(streamSource) ?? throw new InvalidDataException("the stream holds no picture");
            PixelWidth = bitmap.Width;
            PixelHeight = bitmap.Height;
        }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    public class MediaLibrary
    {
        public void SavePicture(string name, Stream source)
        {
            Directory.CreateDirectory("SavedPictures");
            using var file = File.Create(Path.Combine("SavedPictures", name + ".jpg"));
            source.CopyTo(file);
        }
    }
}
