/*
 * Shows two line series on one cartesian chart: power on the first Y axis and torque on the
 * second, each with its own scale. Callers pass both value lists to CreateSeries, which replaces
 * the whole series collection. The X labels and the two axis titles are set through properties
 * that forward to named chart elements.
 */
using LiveCharts;
using LiveCharts.Wpf;
using System;
using System.Windows.Controls;
using System.Windows.Media;

namespace MODManager_v3.UserControls.ELEMENTS.Motor.Chart
{
    public partial class LiveChartsControl : UserControl
    {
        public LiveChartsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The chart is assigned only at the end, so a failure while building is logged as a
        /// warning and leaves the previous series in place.
        /// </summary>
        public void CreateSeries(ChartValues<double> _poweLine, ChartValues<double> _torgeLine)
        {
            try
            {

                SeriesCollection series = new SeriesCollection();

                // ScalesYAt selects a Y axis by its index in the chart's AxisY collection, which
                // keeps power and torque on separate scales. Fill set to null draws the line
                // without a shaded area.
                series.Add(new LineSeries()
                {
                    Title = "Power",
                    Values = _poweLine,
                    ScalesYAt = 0,
                    DataLabels = true,
                    Fill = null,
                    Foreground = Brushes.DodgerBlue
                }); ;


                series.Add(new LineSeries()
                {
                    Title = "Torgue",
                    Values = _torgeLine,
                    ScalesYAt = 1,
                    DataLabels = true,
                    Fill = null,
                    Foreground = new SolidColorBrush(Color.FromArgb(255, 247, 47, 42))
                }); ;


                this.SeriesCollection_ = series;
            }
            catch (Exception _exe)
            {
                GLOBAL.Logger_.Warn(_exe.Message);
            }
        }


        /// <summary>
        /// Get and set go straight to the chart, so assigning a collection replaces every series
        /// shown.
        /// </summary>
        public SeriesCollection SeriesCollection_
        {
            get { return CartesianChart_.Series; }
            set { CartesianChart_.Series = value; }
        }

        public System.Collections.Generic.IList<string> SetAxisXLabels
        {
            get { return AxisDownLabels.Labels; }
            set { AxisDownLabels.Labels = value; }
        }

        public string LeftTitle
        {
            get { return AxisLeftTitle.Title; }
            set { AxisLeftTitle.Title = value; }
        }

        public string RightTitle
        {
            get { return AxisRightTitle.Title; }
            set { AxisRightTitle.Title = value; }
        }
    }
}
