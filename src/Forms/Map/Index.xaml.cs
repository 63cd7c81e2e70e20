/*
 * A window whose button click has its Service draw onto the canvas element at the fixed point
 * (155, 256).
 */
using System.Windows;
using ELREREX.Classes;

namespace ELREREX.Forms.Map
{
    public partial class Index : Window
    {
        private Service service = new Service();
        public Index()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            service.Draw(canvas, new System.Drawing.Point(155, 256));
        }
    }
}
