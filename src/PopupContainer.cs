using System.Windows;
using System.Windows.Controls;

namespace MyPaint
{
    /// <summary>
    /// Hosts popup content; PopupManager.CloseMeAsPopup closes it from inside.
    /// </summary>
    public class PopupContainer : UserControl
    {
        public void Close()
        {
            this.Visibility = System.Windows.Visibility.Collapsed;
        }
    }
}
