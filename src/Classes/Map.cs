/*
 * Drives one GMapControl. The constructor sets the provider, the zoom range and a starting centre,
 * and attaches a single overlay; the later calls draw a red marker and translucent circle polygons
 * on that overlay. setScale and setLocation move the view, and Clear empties the overlay without
 * moving the view. Circle radii are in kilometers, which getArea gives from meters, and
 * getDistance returns meters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;

namespace ELREREX.Classes
{
    /// <summary>
    /// Sets up a GMapControl and draws the charge location and the effect circles on one overlay.
    /// </summary>
    public class Map
    {
        /// <summary>
        /// Mean Earth radius in meters, shared by the haversine distance and the circle's angular
        /// radius.
        /// </summary>
        const double EARTH_RADIUS = 6371000;

        GMapControl gmap;
        /// <summary>
        /// The marker, the circles and Clear all use this one overlay, so everything drawn lives in
        /// one layer.
        /// </summary>
        GMapOverlay overlay = new GMapOverlay("effects");

        public Map(GMapControl gmap)
        {
            this.gmap = gmap;
            gmap.MapProvider = GoogleMapProvider.Instance;
            gmap.MinZoom = 0;
            gmap.MaxZoom = 24;
            gmap.Position = new PointLatLng(39.925, 32.837);
            gmap.Overlays.Add(overlay);
        }

        /// <summary>
        /// Zooms so that the map shows 1:denominator at the current latitude on a 96 dpi screen.
        /// </summary>
        public void setScale(double denominator)
        {
            // Web Mercator ground resolution: cos(lat)·2π·6378137 / (256·2^zoom) meters a pixel.
            double meters_per_pixel = denominator * 0.0254 / 96;
            // The formula is solved for zoom. For example, 1:10000 gives 10000·0.0254/96 ≈ 2.65 m
            // a pixel; at latitude 0 that is 156543/2.65 ≈ 59170, so zoom ≈ log2(59170) ≈ 15.85, a
            // fractional zoom.
            gmap.Zoom = Math.Log(Math.Cos(gmap.Position.Lat * Math.PI / 180) * 2 * Math.PI * 6378137 / (256 * meters_per_pixel), 2);
        }

        public PointLatLng setLocation(double lat, double lng)
        {
            gmap.Position = new PointLatLng(lat, lng);
            return gmap.Position;
        }

        /// <summary>
        /// Marks the point without moving the map.
        /// </summary>
        public PointLatLng setLocationXY(double lat, double lng)
        {
            PointLatLng point = new PointLatLng(lat, lng);
            // Only one marker shows at a time, because the previous one is removed first.
            overlay.Markers.Clear();
            overlay.Markers.Add(new GMarkerGoogle(point, GMarkerGoogleType.red));
            return point;
        }

        /// <summary>
        /// Great-circle distance in meters (haversine).
        /// </summary>
        public double getDistance(double lat1, double lng1, double lat2, double lng2)
        {
            double d_lat = (lat2 - lat1) * Math.PI / 180;
            double d_lng = (lng2 - lng1) * Math.PI / 180;
            double a = Math.Pow(Math.Sin(d_lat / 2), 2) + Math.Cos(lat1 * Math.PI / 180) * Math.Cos(lat2 * Math.PI / 180) * Math.Pow(Math.Sin(d_lng / 2), 2);
            return 2 * EARTH_RADIUS * Math.Asin(Math.Sqrt(a));
        }

        /// <summary>
        /// setCircle takes its radius in kilometers.
        /// </summary>
        public double getArea(double meters)
        {
            return meters / 1000;
        }

        public void setCircle(PointLatLng center, double radius, int segments, Color color)
        {
            List<PointLatLng> points = new List<PointLatLng>();
            // Kilometers become an angular distance in radians on the sphere: 1 km gives
            // 1000/6371000 ≈ 0.000157.
            double distance = radius * 1000 / EARTH_RADIUS;
            double lat = center.Lat * Math.PI / 180;
            double lng = center.Lng * Math.PI / 180;

            for (int i = 0; i < segments; i++)
            {
                // Bearings are spread evenly around the circle, starting at 0 (north). With
                // segments of 0 no point is added and an empty polygon is still drawn.
                double bearing = 2 * Math.PI * i / segments;
                double lat2 = Math.Asin(Math.Sin(lat) * Math.Cos(distance) + Math.Cos(lat) * Math.Sin(distance) * Math.Cos(bearing));
                // This is the spherical destination-point formula: the point lies at that angular
                // distance along the bearing from the centre.
                double lng2 = lng + Math.Atan2(Math.Sin(bearing) * Math.Sin(distance) * Math.Cos(lat), Math.Cos(distance) - Math.Sin(lat) * Math.Sin(lat2));
                points.Add(new PointLatLng(lat2 * 180 / Math.PI, lng2 * 180 / Math.PI));
            }

            overlay.Polygons.Add(new GMapPolygon(points, "circle")
            {
                Fill = new SolidBrush(Color.FromArgb(60, color)),
                Stroke = new Pen(color, 1)
            });
        }

        public void Clear()
        {
            overlay.Polygons.Clear();
            overlay.Markers.Clear();
        }
    }
}
