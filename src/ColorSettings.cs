/*
 * Static brush colour, thickness and opacity shared by the colour panel and the drawing page.
 */
using System.Windows.Media;

namespace MyPaint
{
    public class ColorSettings
    {
        public static Color colour = Color.FromArgb(0xFF, 0x29, 0x9F, 0xE3);
        public static double strokeThickness = 5;
        public static double opacity = 1.0;
    }
}
