// Stand-in for the HelixToolkit.Wpf library, which the package registry does not serve. A renderer:
// the viewport and the visuals keep what they are given and draw nothing. The one value the program
// reads back, CursorPosition, is computed while CalculateCursorPosition is true: the ground-plane
// (z = 0) point under the mouse, seen from above with the camera target at the centre of the viewport.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Media3D;

[assembly: XmlnsDefinition("http://helix-toolkit.org/wpf", "HelixToolkit.Wpf")]

namespace HelixToolkit.Wpf
{
    [ContentProperty(nameof(Children))]
    public class HelixViewport3D : Control
    {
        /// <summary>Pixels per scene unit in the top view.</summary>
        const double Scale = 10;

        public ObservableCollection<Visual3D> Children { get; } = new ObservableCollection<Visual3D>();
        public CameraController CameraController { get; } = new CameraController();
        public Point3D? CursorPosition { get; private set; }
        public bool CalculateCursorPosition { get; set; }

        // Class handlers run before the handlers a window attaches to MouseMove and MouseDown.
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            set_Cursor_Position(e.GetPosition(this));
            base.OnPreviewMouseMove(e);
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            set_Cursor_Position(e.GetPosition(this));
            base.OnPreviewMouseDown(e);
        }

        void set_Cursor_Position(Point p)
        {
            if (!CalculateCursorPosition)
                return;
            Point3D target = CameraController.CameraTarget;
            CursorPosition = new Point3D(
                target.X + (p.X - ActualWidth / 2) / Scale,
                target.Y - (p.Y - ActualHeight / 2) / Scale,
                0);
        }
    }

    public class CameraController
    {
        public Point3D CameraTarget { get; set; }
    }

    public class SunLight : ModelVisual3D { }

    public class GridLinesVisual3D : ModelVisual3D
    {
        public double Width { get; set; }
        public double Length { get; set; }
        public double Thickness { get; set; }
        public double MajorDistance { get; set; }
        public double MinorDistance { get; set; }
    }

    public class LinesVisual3D : ModelVisual3D
    {
        public Point3DCollection Points { get; } = new Point3DCollection();
        public double Thickness { get; set; }
        public Color Color { get; set; }
    }

    public abstract class MeshElement3D : ModelVisual3D
    {
        public Brush Fill { get; set; }
    }

    public class EllipsoidVisual3D : MeshElement3D
    {
        public Point3D Center { get; set; }
        public double RadiusX { get; set; }
        public double RadiusY { get; set; }
        public double RadiusZ { get; set; }
    }

    public class TorusVisual3D : MeshElement3D
    {
        public double TorusDiameter { get; set; }
        public double TubeDiameter { get; set; }
    }

    public class CubeVisual3D : MeshElement3D
    {
        public Point3D Center { get; set; }
    }

    public class MeshBuilder
    {
        public MeshBuilder(bool generateNormals, bool generateTextureCoordinates) { }
    }

    public static class Visual3DHelper
    {
        static readonly DependencyProperty NameProperty =
            DependencyProperty.RegisterAttached("Name", typeof(string), typeof(Visual3DHelper));

        public static void SetName(this Visual3D visual, string name) { visual.SetValue(NameProperty, name); }
        public static string GetName(this Visual3D visual) { return (string)visual.GetValue(NameProperty); }
    }
}
