/*
 * A popup window that Load styles and sizes: a theme of 1 picks the dark style and background, any
 * other value the light ones, and the grid takes the given width and height.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace ELREREX.Controls
{
    public partial class General : Window
    {
        public int Dark = 1;
        public int Light = 2;
        BrushConverter brushConverter = new BrushConverter();
        public General()
        {
            InitializeComponent();
        }

        public void Load(double width, double height, int theme)
        {
            if (theme == 1)
            {
                Style = FindResource("style_popup_dark") as Style;
                grid.Background = (Brush)brushConverter.ConvertFrom("#FF191919");
            }
            else
            {
                Style = FindResource("style_popup_light") as Style;
                grid.Background = (Brush)brushConverter.ConvertFrom("#ffffff");
            }
            grid.Width = width;
            grid.Height = height;
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any mouse button pressed on the grid, not only a left click, closes the popup.
            Close();
        }
    }
}
