/*
 * Draws a red 10-pixel dot on a WPF canvas at a given point.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ELREREX.Classes
{
    public class Service
    {
        /// <summary>
        /// Draws a round mark centred on the point.
        /// </summary>
        public void Draw(Canvas canvas, System.Drawing.Point point)
        {
            Ellipse mark = new Ellipse { Width = 10, Height = 10, Fill = Brushes.Red };
            // Half of the 10-pixel size is subtracted, because the canvas places the ellipse by
            // its top-left corner.
            Canvas.SetLeft(mark, point.X - 5);
            Canvas.SetTop(mark, point.Y - 5);
            canvas.Children.Add(mark);
        }
    }
}
