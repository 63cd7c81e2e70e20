// Stand-in for the WpfCharts library (SpiderChart, ChartLine), which the package registry does not
// serve. A renderer: it keeps the axis and the lines it is given and draws nothing.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfCharts
{
    public class SpiderChart : Control
    {
        public IEnumerable<string> Axis { get; set; }
        public ObservableCollection<ChartLine> Lines { get; set; }
    }

    public class ChartLine
    {
        public Color LineColor { get; set; }
        public Color FillColor { get; set; }
        public double LineThickness { get; set; }
        public IEnumerable<double> PointDataSource { get; set; }
        public string Name { get; set; }
    }
}
