// Stand-in for the GMap.NET library (namespaces GMap.NET, GMap.NET.MapProviders,
// GMap.NET.WindowsForms and GMap.NET.WindowsForms.Markers), which the package registry does not
// serve. A tile map: it loads no tiles and draws nothing, and keeps the overlays, provider and
// styles it is given. The one value the program reads back, FromLocalToLatLng, is computed from the
// control's Position (its centre) and Zoom in Web Mercator.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using GMap.NET.MapProviders;

namespace GMap.NET
{
    public struct PointLatLng
    {
        public PointLatLng(double lat, double lng) { Lat = lat; Lng = lng; }
        public double Lat { get; set; }
        public double Lng { get; set; }
    }
}

namespace GMap.NET.MapProviders
{
    public abstract class GMapProvider { }

    public class GoogleMapProvider : GMapProvider
    {
        public static readonly GoogleMapProvider Instance = new GoogleMapProvider();
    }

    public class GoogleHybridMapProvider : GMapProvider
    {
        public static readonly GoogleHybridMapProvider Instance = new GoogleHybridMapProvider();
    }

    public class OpenCycleMapProvider : GMapProvider
    {
        public static readonly OpenCycleMapProvider Instance = new OpenCycleMapProvider();
    }
}

namespace GMap.NET.WindowsForms
{
    public class GMapControl : UserControl
    {
        public GMapProvider MapProvider { get; set; }
        public PointLatLng Position { get; set; }
        /// <summary>
        /// Zoom is a plain property in this stub and keeps any value, whereas the GMap.NET control
        /// clamps Zoom to MinZoom..MaxZoom. A zoom set by setScale is therefore stored unclamped
        /// here.
        /// </summary>
        public double Zoom { get; set; }
        public int MinZoom { get; set; }
        public int MaxZoom { get; set; }
        public ColorMatrix ColorMatrix { get; set; }
        /// <summary>
        /// The value is only stored in this stub. In GMap.NET, setting GrayScaleMode also sets
        /// ColorMatrix to the grayscale matrix, or to null when it is false.
        /// </summary>
        public bool GrayScaleMode { get; set; }
        public ObservableCollection<GMapOverlay> Overlays { get; } = new ObservableCollection<GMapOverlay>();

        /// <summary>The point at pixel (x, y) of the control, whose centre shows Position.</summary>
        public PointLatLng FromLocalToLatLng(int x, int y)
        {
            double size = 256 * Math.Pow(2, Zoom);
            double sin = Math.Sin(Position.Lat * Math.PI / 180);
            double centre_x = (Position.Lng + 180) / 360 * size;
            double centre_y = (0.5 - Math.Log((1 + sin) / (1 - sin)) / (4 * Math.PI)) * size;
            double px = centre_x + x - Width / 2.0;
            double py = centre_y + y - Height / 2.0;
            double lng = px / size * 360 - 180;
            double lat = 90 - 360 * Math.Atan(Math.Exp((py / size - 0.5) * 2 * Math.PI)) / Math.PI;
            return new PointLatLng(lat, lng);
        }
    }

    public class GMapOverlay
    {
        public GMapOverlay(string id) { Id = id; }
        public string Id { get; }
        public ObservableCollection<GMapPolygon> Polygons { get; } = new ObservableCollection<GMapPolygon>();
        public ObservableCollection<GMapMarker> Markers { get; } = new ObservableCollection<GMapMarker>();
    }

    public abstract class GMapMarker
    {
        protected GMapMarker(PointLatLng position) { Position = position; }
        public PointLatLng Position { get; set; }
    }

    public class GMapPolygon
    {
        public GMapPolygon(List<PointLatLng> points, string name) { Points = points; Name = name; }
        public List<PointLatLng> Points { get; }
        public string Name { get; }
        public Brush Fill { get; set; }
        public Pen Stroke { get; set; }
    }

    public static class ColorMatrixs
    {
        public static readonly ColorMatrix GrayScale = new ColorMatrix(new float[][]
        {
            new float[] { .30f, .30f, .30f, 0, 0 },
            new float[] { .59f, .59f, .59f, 0, 0 },
            new float[] { .11f, .11f, .11f, 0, 0 },
            new float[] { 0, 0, 0, 1, 0 },
            new float[] { 0, 0, 0, 0, 1 }
        });

        public static readonly ColorMatrix Negative = new ColorMatrix(new float[][]
        {
            new float[] { -1, 0, 0, 0, 0 },
            new float[] { 0, -1, 0, 0, 0 },
            new float[] { 0, 0, -1, 0, 0 },
            new float[] { 0, 0, 0, 1, 0 },
            new float[] { 1, 1, 1, 0, 1 }
        });
    }
}

namespace GMap.NET.WindowsForms.Markers
{
    public enum GMarkerGoogleType { red }

    public class GMarkerGoogle : GMapMarker
    {
        public GMarkerGoogle(PointLatLng position, GMarkerGoogleType type) : base(position) { Type = type; }
        public GMarkerGoogleType Type { get; }
    }
}
