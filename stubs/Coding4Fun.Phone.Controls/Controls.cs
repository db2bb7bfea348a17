// Replacement for the Coding4Fun phone controls the app uses: the colour picker and the About prompt.
using System;
using System.Windows.Controls;
using System.Windows.Media;

namespace Coding4Fun.Phone.Controls
{
    public class ColorPicker : Control
    {
        public Color Color { get; set; }
    }

    public class AboutPrompt
    {
        public string Title { get; set; }
        public string VersionNumber { get; set; }
        public string Footer { get; set; }
        public object Body { get; set; }

        public void Show()
        {
            Console.WriteLine(Title + " " + VersionNumber);
            Console.WriteLine(((TextBlock)Body).Text);
            Console.WriteLine(Footer);
        }
    }
}
