/*
 * Panel for editing the shared brush values in ColorSettings. On load it copies the stored colour,
 * opacity and thickness into its controls; OK writes the control values back and collapses the
 * panel, while Cancel only collapses it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Coding4Fun.Phone.Controls;

namespace MyPaint
{
    public partial class ColorSelector : UserControl
    {
        public ColorSelector()
        {
            InitializeComponent();
        }

        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            slidOpacity.Value = ColorSettings.opacity;
            slidWidth.Value = ColorSettings.strokeThickness;
            colorPicker1.Color = ColorSettings.colour;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            ColorSettings.opacity = slidOpacity.Value;
            ColorSettings.strokeThickness = slidWidth.Value;
            // New values apply only to lines drawn afterwards, since each segment reads
            // ColorSettings when it is created.
            ColorSettings.colour = colorPicker1.Color;
            HideCS();
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            HideCS();
        }

        public void ShowCS()
        {
            this.Visibility = System.Windows.Visibility.Visible;
        }

        public void HideCS()
        {
            this.Visibility = System.Windows.Visibility.Collapsed;
        }

    }
}
