// The phone: launches MyPaint as the OS does and feeds it touches and taps, one command a line from standard input.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using MyPaint;

public static class Phone
{
    public static App Launch()
    {
        var manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "WMAppManifest.xml"));
        var page = manifest.Descendants().Single(e => e.Name.LocalName == "DefaultTask").Attribute("NavigationPage").Value;
        var app = new App();
        PhoneApplicationService.Current.RaiseLaunching();
        app.RootFrame.Navigated += (sender, e) => Console.WriteLine("page: " + app.RootFrame.Content.GetType());
        app.RootFrame.Navigate(new Uri("/" + page, UriKind.Relative));
        return app;
    }

    public static FrameworkElement Find(App app, string name) =>
        app.RootFrame.Content.Tree().FirstOrDefault(e => e.Name == name) ?? throw new ArgumentException("no element named " + name);

    public static void Run(App app, string line)
    {
        var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "press":
            case "move":
            case "release":
                var xy = words[2].Split(' ').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                var point = new Point(xy[0], xy[1]);
                var element = Find(app, words[1]);
                if (words[0] == "press") element.RaiseMouseLeftButtonDown(point);
                else if (words[0] == "move") element.RaiseMouseMove(point);
                else element.RaiseMouseLeftButtonUp(point);
                break;
            case "tap":
                var bar = ((PhoneApplicationPage)app.RootFrame.Content).ApplicationBar;
                var item = bar?.Buttons.Concat(bar.MenuItems).FirstOrDefault(b => b.Text == words[1]);
                if (item != null) item.Tap();
                else ((Button)Find(app, words[1])).Tap();
                break;
            case "set":
                var target = Find(app, words[1]);
                XamlLoader.Set(target, target is TextBox ? "Text" : target is Slider ? "Value" : "Color", words[2], null);
                break;
            case "get":
                var source = Find(app, words[1]);
                var value = source.GetType().GetProperty(words[2]).GetValue(source);
                Console.WriteLine(value is ICollection collection ? collection.Count : value);
                break;
            case "back":
                app.RootFrame.GoBack();
                break;
            default:
                throw new ArgumentException("unknown command: " + words[0]);
        }
    }

    static int Main()
    {
        var app = Launch();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            try
            {
                Run(app, line);
            }
            catch (Exception e)
            {
                if (!app.RaiseUnhandledException(e))
                {
                    Console.WriteLine(e);
                    return 1;
                }
            }
        }
        PhoneApplicationService.Current.RaiseClosing();
        return 0;
    }
}
