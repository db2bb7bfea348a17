// Stand-in for the Silverlight controls, shapes and media types that the app and its views use.
using System.Collections.ObjectModel;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class UIElementCollection : Collection<UIElement>
    {
        readonly FrameworkElement owner;
        internal UIElementCollection(FrameworkElement owner) { this.owner = owner; }

        protected override void InsertItem(int index, UIElement item)
        {
            // Adding an element that already has a parent just reassigns Parent in this stub,
            // unlike Silverlight, which throws; removal also leaves Parent set.
            if (item is FrameworkElement element) element.Parent = owner;
            base.InsertItem(index, item);
        }
    }

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }
        public UIElementCollection Children { get; }
        public Brush Background { get; set; }
    }

    public class Grid : Panel { }
    public class Canvas : Panel { }
    public class StackPanel : Panel { }

    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;
    }

    [ContentProperty("Content")]
    public class UserControl : Control
    {
        FrameworkElement content;
        public FrameworkElement Content
        {
            get => content;
            set { content = value; if (value != null) value.Parent = this; }
        }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
        public TextWrapping TextWrapping { get; set; }
    }

    public class TextBox : Control
    {
        public string Text { get; set; } = "";
    }

    public class Button : Control
    {
        public object Content { get; set; }
        public event RoutedEventHandler Click;
        public void Tap() { if (IsEnabled) Click?.Invoke(this, new RoutedEventArgs()); }
    }

    public class Slider : Control
    {
        public double Value { get; set; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }
}

namespace System.Windows.Shapes
{
    public class Line : FrameworkElement
    {
        public double X1 { get; set; }
        public double Y1 { get; set; }
        public double X2 { get; set; }
        public double Y2 { get; set; }
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; } = 1;
        public PenLineCap StrokeStartLineCap { get; set; }
        public PenLineCap StrokeEndLineCap { get; set; }
    }
}

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A, R, G, B;
        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color { A = a, R = r, G = g, B = b };
    }

    public static class Colors
    {
        public static Color White => Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF);
        public static Color Transparent => Color.FromArgb(0, 0xFF, 0xFF, 0xFF);
    }

    public class Brush { }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public enum PenLineCap { Flat, Round }
    public class ImageSource { }
    public class Transform { }
}
