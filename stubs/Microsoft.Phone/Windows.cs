// Stand-in for the Silverlight runtime types of System.Windows that the app uses.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }
    public enum TextWrapping { NoWrap, Wrap }
    public enum MessageBoxButton { OK, OKCancel }

    public struct Point
    {
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public class RoutedEventArgs : EventArgs { }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class UIElement
    {
        public Visibility Visibility { get; set; }
        public double Opacity { get; set; } = 1;
        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event MouseEventHandler MouseMove;
        public event MouseButtonEventHandler MouseLeftButtonUp;
        public void RaiseMouseLeftButtonDown(Point p) => MouseLeftButtonDown?.Invoke(this, new MouseButtonEventArgs { position = p });
        public void RaiseMouseMove(Point p) => MouseMove?.Invoke(this, new MouseEventArgs { position = p });
        public void RaiseMouseLeftButtonUp(Point p) => MouseLeftButtonUp?.Invoke(this, new MouseButtonEventArgs { position = p });
    }

    public class FrameworkElement : UIElement
    {
        internal readonly Dictionary<string, object> names = new Dictionary<string, object>();
        public string Name { get; set; }
        public FrameworkElement Parent { get; internal set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public event RoutedEventHandler Loaded;
        public object FindName(string name) => names.GetValueOrDefault(name);

        internal IEnumerable<FrameworkElement> Tree()
        {
            var children = this is Panel panel ? panel.Children.OfType<FrameworkElement>()
                : this is UserControl { Content: FrameworkElement content } ? new[] { content } : Enumerable.Empty<FrameworkElement>();
            return children.SelectMany(child => child.Tree()).Prepend(this);
        }

        internal void RaiseLoaded()
        {
            foreach (var element in Tree()) element.Loaded?.Invoke(element, new RoutedEventArgs());
        }
    }

    public static class MessageBox
    {
        /// <summary>
        /// Both overloads just print and return void here, unlike Silverlight, which blocks until
        /// the user dismisses the box and returns a MessageBoxResult.
        /// </summary>
        public static void Show(string messageBoxText) => Console.WriteLine(messageBoxText);
        public static void Show(string messageBoxText, string caption, MessageBoxButton button) => Console.WriteLine(caption + ": " + messageBoxText);
    }

    public class Application
    {
        public Application() { Current = this; }
        public static Application Current { get; private set; }
        public SilverlightHost Host { get; } = new SilverlightHost();
        public UIElement RootVisual { get; set; }
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;
        public List<object> ApplicationLifetimeObjects { get; } = new List<object>();
        public static void LoadComponent(object component, Uri resourceLocator) => XamlLoader.Load(component, resourceLocator);

        internal bool RaiseUnhandledException(Exception exception)
        {
            var e = new ApplicationUnhandledExceptionEventArgs { ExceptionObject = exception };
            UnhandledException?.Invoke(this, e);
            return e.Handled;
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; internal set; }
        public bool Handled { get; set; }
    }

    public class Deployment
    {
        public static Deployment Current { get; } = new Deployment();
        public Dispatcher Dispatcher { get; } = new Dispatcher();
    }

    public class Dispatcher
    {
        /// <summary>
        /// The action runs at once on the calling thread in this stub, unlike Silverlight, which
        /// queues it for the UI thread.
        /// </summary>
        public void BeginInvoke(Action a) => a();
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}

namespace System.Windows.Markup
{
    public class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}

namespace System.Windows.Input
{
    public class MouseEventArgs : RoutedEventArgs
    {
        internal Point position;
        /// <summary>
        /// relativeTo is ignored in this stub; Silverlight gives the position relative to that
        /// element.
        /// </summary>
        public Point GetPosition(UIElement relativeTo) => position;
    }

    public class MouseButtonEventArgs : MouseEventArgs { }
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
}
