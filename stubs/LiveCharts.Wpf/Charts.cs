// Stand-in for the LiveCharts.Wpf library (namespaces LiveCharts, LiveCharts.Wpf and
// LiveCharts.Defaults), which the package registry does not serve. A renderer: the chart keeps the
// series and axes it is given and draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace LiveCharts
{
    /// <summary>
    /// ChartValues is a plain list in this stub and raises no change notices, whereas LiveCharts'
    /// ChartValues notifies the chart when it changes.
    /// </summary>
    public class ChartValues<T> : List<T> { }

    /// <summary>
    /// Holds only LineSeries in this stub, whereas LiveCharts' SeriesCollection takes any series
    /// type.
    /// </summary>
    public class SeriesCollection : List<Wpf.LineSeries> { }

    public enum LegendLocation { None, Top, Bottom, Left, Right }
}

namespace LiveCharts.Defaults
{
    public class ObservablePoint
    {
        public ObservablePoint(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }
}

namespace LiveCharts.Wpf
{
    public class CartesianChart : Control
    {
        public static readonly DependencyProperty SeriesProperty =
            DependencyProperty.Register(nameof(Series), typeof(SeriesCollection), typeof(CartesianChart));

        public CartesianChart() { Series = new SeriesCollection(); }

        public SeriesCollection Series
        {
            get { return (SeriesCollection)GetValue(SeriesProperty); }
            set { SetValue(SeriesProperty, value); }
        }

        public List<Axis> AxisX { get; } = new List<Axis>();
        public List<Axis> AxisY { get; } = new List<Axis>();
        public LegendLocation LegendLocation { get; set; }
    }

    public class LineSeries
    {
        public string Title { get; set; }
        public IList Values { get; set; }
        public Geometry PointGeometry { get; set; }
        public double PointGeometrySize { get; set; }
    }

    public class Axis
    {
        public string Title { get; set; }
        public IList<string> Labels { get; set; }
        public Func<double, string> LabelFormatter { get; set; }
    }
}
