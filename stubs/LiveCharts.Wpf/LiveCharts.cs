// Stand-in for LiveCharts.Wpf (a chart renderer, not served here): the chart keeps the series and
// axes it is given and draws nothing.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Media;

namespace LiveCharts
{
    public class ChartValues<T> : ObservableCollection<T>
    {
    }

    public class SeriesCollection : ObservableCollection<Wpf.LineSeries>
    {
    }
}

namespace LiveCharts.Wpf
{
    public enum AxisPosition
    {
        LeftBottom,
        RightTop
    }

    public class Axis
    {
        public IList<string> Labels { get; set; }

        public string Title { get; set; }

        public AxisPosition Position { get; set; }
    }

    public class LineSeries
    {
        public string Title { get; set; }

        public ChartValues<double> Values { get; set; }

        public int ScalesYAt { get; set; }

        public bool DataLabels { get; set; }

        public Brush Fill { get; set; }

        public Brush Foreground { get; set; }
    }

    /// <summary>
    /// This CartesianChart keeps its series and axes and draws nothing, unlike the LiveCharts one,
    /// which renders them.
    /// </summary>
    public class CartesianChart : UserControl
    {
        public SeriesCollection Series { get; set; }

        public List<Axis> AxisX { get; } = new List<Axis>();

        public List<Axis> AxisY { get; } = new List<Axis>();
    }
}
