/*
 * Simulates the flight of a fragment launched at a given speed, angle and height, once without air
 * (ideal) and once with quadratic air drag, stepping time by 0.01 s until the height drops to zero
 * or below. Load reads every input from the text boxes and resets the lists and velocities;
 * calculate_Shrapnel then fills the ideal and drag height and distance lists, which the get_
 * methods reduce to range, peak height and flight time. In forecast mode the calculation repeats,
 * each run slightly raising mass, angle and speed, and each drag range goes into a grid and
 * finally, normalized, into a spider chart.
 */
using ELREREX.Classes;
using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Wpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WpfCharts;
namespace ELREREX.Controls.Lab.Simulation
{
    /// <summary>
    /// Interaction logic for Shrapnel.xaml
    /// </summary>
    public partial class Shrapnel : UserControl
    {
        /// <summary>
        /// Time step in seconds for both integrations; the forecast also uses it as the increment
        /// for mass, angle and speed.
        /// </summary>
        private static double REFLESH_RATE = 0.01;

        private Methods methods = new Methods();
   
        private double mass = 0;
        private double angle = 0;
        private double initial_speed = 0;
        private double initial_height = 0;

        private double air_density = 0;
        private double air_resistance = 0;
        private double drag_coefficient = 0;
        private double gravity = 0;
        private double cross_selection_area = 0;

        /// <summary>
        /// Drag-run velocity components, set by Load or Load_Forecast and advanced in place by each
        /// step.
        /// </summary>
        private double current_horizonal_speed = 0;
        private double current_vertical_speed = 0;
        private double current_air_speed = 0;

        private double time = 0;
        private double ideal_time = 0;
        /// <summary>
        /// Index of the next list entry; entry time_interval - 1 is the latest point, so every list
        /// must hold its starting point before calculate_Shrapnel runs.
        /// </summary>
        private int time_interval = 0;

        /// <summary>
        /// Number of forecast runs so far; reset by btn_forecast_Click.
        /// </summary>
        private int counter = 0;

        private List<double> Distance = new List<double>();
        private List<double> Distance_Forecast = new List<double>();
        private List<double> Height = new List<double>();
        private List<double> Ideal_Distance = new List<double>();
        private List<double> Ideal_Height = new List<double>();

        /// <summary>
        /// Launch angle in degrees for the forecast, kept apart from angle, which holds radians and
        /// is overwritten during the drag steps.
        /// </summary>
        private double angle_temp = 25;



        private ChartValues<ObservablePoint> Drag_Points = new ChartValues<ObservablePoint>();
        private ChartValues<ObservablePoint> Ideal_Points = new ChartValues<ObservablePoint>();




        /// <summary>
        /// Fixed seed, so GenerateRandomDataSet yields the same sequence for every new control.
        /// </summary>
        private Random random = new Random(1234);



        public Shrapnel()
        {
            InitializeComponent();
            // Parses the text boxes at construction; text that does not parse throws out of the
            // constructor, since only the button handlers catch.
            Load();
        }

        private void btn_calculate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Load rereads every input, so a single run always starts from the current text.
                Load();
                calculate_Shrapnel(false);
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }
        private void btn_forecast_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                counter = 0;
                Distance_Forecast.Clear();
                dataGrid_forecast.Items.Clear();

                // The forecast starts from the entered mass, angle and speed.
                mass = Double.Parse(txt_mass.Text);
                angle_temp = Double.Parse(txt_angle.Text);
                angle = Math_toRadians(angle_temp);
                initial_speed = Double.Parse(txt_initial_speed.Text);

                // Initial height, drag coefficient, air density, gravity and area are not reparsed
                // here: they keep the values from the last Load, which runs at construction and on
                // each Calculate click.
                Load_Forecast();
                calculate_Shrapnel(true);
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }


        public void Load()
        {
            // The axes are cleared because Reflesh_Chart adds a new X and Y axis each time it
            // draws.
            chart_shrapnel.Series.Clear();
            chart_shrapnel.AxisX.Clear();
            chart_shrapnel.AxisY.Clear();
            Height.Clear();
            Distance.Clear();
            Ideal_Height.Clear();
            Ideal_Distance.Clear();

            time = 0;
            ideal_time = 0;
            time_interval = 0;

            mass = Double.Parse(txt_mass.Text);
            angle = Math_toRadians(Double.Parse(txt_angle.Text));
            initial_speed = Double.Parse(txt_initial_speed.Text);
            initial_height = Double.Parse(txt_initial_height.Text);
            drag_coefficient = Double.Parse(txt_drag_coefficient.Text);
            air_density = Double.Parse(txt_air_density.Text);
            gravity = Double.Parse(txt_gravity.Text);
            cross_selection_area = Double.Parse(txt_cross_selection_area.Text);


            // Each list starts with the launch point, which calculate_Shrapnel reads as entry 0.
            Height.Add(initial_height);
            Distance.Add(0);

            Ideal_Height.Add(initial_height);
            Ideal_Distance.Add(0);

            current_horizonal_speed = Math.Cos(angle) * initial_speed;
            current_vertical_speed = Math.Sin(angle) * initial_speed;
            current_air_speed = initial_speed;

        }

        /// <summary>
        /// Same reset as Load but without reading the text boxes or touching the chart, so the
        /// mass, angle and speed set by the forecast survive.
        /// </summary>
        public void Load_Forecast()
        {
            Height.Clear();
            Distance.Clear();
            Ideal_Height.Clear();
            Ideal_Distance.Clear();

            time = 0;
            ideal_time = 0;
            time_interval = 0;

            Height.Add(initial_height);
            Distance.Add(0);

            Ideal_Height.Add(initial_height);
            Ideal_Distance.Add(0);

            current_horizonal_speed = Math.Cos(angle) * initial_speed;
            current_vertical_speed = Math.Sin(angle) * initial_speed;
            current_air_speed = initial_speed;
        }

        public void calculate_Shrapnel(bool forecast)
        {
            // Moves the index from 0 to 1 so that time_interval - 1 points at the starting entry.
            time_interval++;

            /*--------------------Ideal----------------------*/
            do
            {
                ideal_time += REFLESH_RATE;
                // Height comes from the closed form h0 + v·sinθ·t − g·t²/2, while distance adds
                // v·cosθ·dt each step. Example: v = 10, θ = 90°, h0 = 0, g = 9.81 gives a height
                // that first falls below zero near t = 2.04 s, after about 204 steps; the trim
                // below then reports about 2.03 s.
                Ideal_Height.Add(((-1 * gravity / 2) * Math.Pow(ideal_time, 2)) + (initial_speed * Math.Sin(angle) * ideal_time) + initial_height);
                Ideal_Distance.Add(Ideal_Distance[time_interval - 1] + ((initial_speed * Math.Cos(angle)) * REFLESH_RATE));
                time_interval++;
            } while (Ideal_Height[time_interval - 1] > 0);
            // Resets the index for the drag lists, which still hold only their starting point.
            time_interval = 1;

            /*--------------------Drag----------------------*/
            if (mass <= 0 || drag_coefficient <= 0 || cross_selection_area <= 0 || air_density <= 0)
            {
                // With any non-positive drag input the drag results are copies of the ideal lists,
                // so both chart series and both result groups show the same trajectory.
                Height = Ideal_Height.ToList();
                Distance = Ideal_Distance.ToList();
                time = ideal_time;
            }
            else
            {
                do
                {
                    // Drag force 0.5·ρ·v²·A·Cd from the speed reached at the end of the previous
                    // step; the first step uses the launch speed.
                    air_resistance = get_Air_Resistanace();
                    // Direction of travel is recomputed each step so that drag opposes the current
                    // velocity. This overwrites angle, so the forecast sets it again from angle_temp
                    // before each run.
                    angle = Math.Atan2(current_vertical_speed, current_horizonal_speed);

                    // Velocity is updated first and the new velocity then moves the position, so
                    // each position step uses the end-of-step speed. Gravity acts only on the
                    // vertical part.
                    current_horizonal_speed = current_horizonal_speed - ((air_resistance * Math.Cos(angle) / mass) * REFLESH_RATE);
                    current_vertical_speed = current_vertical_speed - ((gravity + (air_resistance * Math.Sin(angle) / mass)) * REFLESH_RATE);
                    current_air_speed = Math_Hypot(current_horizonal_speed, current_vertical_speed);

                    Height.Add(Height[time_interval - 1] + (current_vertical_speed * REFLESH_RATE));
                    Distance.Add(Distance[time_interval - 1] + (current_horizonal_speed * REFLESH_RATE));

                    time = time + REFLESH_RATE;
                    time_interval++;
                } while (Height[time_interval - 1] > 0);
            }
            // Removes the last step, which carried the fragment below ground.
            time = time - REFLESH_RATE;
            ideal_time = ideal_time - REFLESH_RATE;

            // A single run writes the six results and redraws the trajectory chart; forecast runs
            // do neither.
            if (forecast == false)
            {
                txt_drag_shrapnel_range.Text = get_Drag_Range().ToString();
                txt_drag_shrapnel_max_height.Text = get_Drag_Height().ToString();
                txt_drag_flight_time.Text = get_Drag_Time().ToString();

                txt_ideal_shrapnel_range.Text = get_Ideal_Range().ToString();
                txt_ideal_shrapnel_max_height.Text = get_Ideal_Height().ToString();
                txt_ideal_flight_time.Text = get_Ideal_Time().ToString();

                Reflesh_Chart();

            }
            else
            {
                counter++;

                // The method calls itself once per run, so a forecast nests 51 calls: runs 1 to 50
                // are recorded, and run 51 is computed but only leads to the spider chart being
                // drawn.
                if (counter <= 50)
                {
                    // Records the run that just finished, with its mass, angle in degrees and
                    // speed, before Load_Forecast clears the lists for the next run.
                    Distance_Forecast.Add(get_Drag_Range());

                    dataGrid_forecast.Items.Add(new Forecast
                    {
                        id = counter,
                        mass = mass.ToString(),
                        angle = angle_temp.ToString(),
                        speed = initial_speed.ToString(),
                        dc = drag_coefficient.ToString(),
                        ideal_max_height = get_Ideal_Height().ToString(),
                        ideal_range = get_Ideal_Range().ToString(),
                        drag_max_height = get_Drag_Height().ToString(),
                        drag_range = get_Drag_Range().ToString()
                    });

                    // Each forecast run raises angle by 0.01°, mass by 0.01 kg and speed by 0.01
                    // m/s from the previous run. Load_Forecast does not reparse the text boxes, so
                    // the changed mass, angle and speed carry into the next run.
                    angle_temp = angle_temp + REFLESH_RATE;
                    angle = Math_toRadians(angle_temp);
                    mass = mass + REFLESH_RATE;
                    initial_speed = initial_speed + REFLESH_RATE;
                    Load_Forecast();
                    calculate_Shrapnel(true);
                }
                else
                {
                    Reflesh_Chart_Spider();
                }
            }
        }

        /// <summary>
        /// Ranges and peak heights are the largest values in each list, so the launch height counts
        /// as the peak when the fragment only falls.
        /// </summary>
        public double get_Drag_Range() { return Distance.Max(); }
        public double get_Drag_Height() { return Height.Max(); }
        public double get_Drag_Time() { return time; }
        public double get_Ideal_Range() { return Ideal_Distance.Max(); }
        public double get_Ideal_Height() { return Ideal_Height.Max(); }
        public double get_Ideal_Time() { return ideal_time; }
        /// <summary>
        /// Uses current_air_speed, which the drag loop updates after each step.
        /// </summary>
        public double get_Air_Resistanace() { return 0.5 * air_density * Math.Pow(current_air_speed, 2) * cross_selection_area * drag_coefficient; }
        private double Math_toRadians(double angle) { return (Math.PI / 180.0) * angle; }
        private double Math_Hypot(double x, double y) { return Math.Sqrt(x * x + y * y); }



        /// <summary>
        /// Pairs each distance with the height at the same index into chart points for the drag and
        /// ideal series.
        /// </summary>
        private void Reflesh_Chart()
        {
            Drag_Points.Clear();
            Ideal_Points.Clear();

            Drag_Points.AddRange(Distance.Zip(Height, (x, y) => new ObservablePoint(x, y)));
            Ideal_Points.AddRange(Ideal_Distance.Zip(Ideal_Height, (x, y) => new ObservablePoint(x, y)));



            // Each point is plotted at its own computed distance and height.
            chart_shrapnel.Series = new SeriesCollection
            {
                new LineSeries
                {
                    Title = "Drag",
                    Values = Drag_Points,
      
                    PointGeometry = null
                },
                new LineSeries
                {
                    Title = "Ideal",
                    Values = Ideal_Points,
      
                    PointGeometry = null
                }
            };


            // No Labels on the axes: labels go by point index, so the formatter shows the values.
            chart_shrapnel.AxisX.Add(new Axis
            {
                Title = "distance (m)",
                LabelFormatter = value => value.ToString("F")
            });

            chart_shrapnel.AxisY.Add(new Axis
            {
                Title = "height (m)",
                LabelFormatter = value => value.ToString("F")
            });

        }

        public ObservableCollection<ChartLine> Lines { get; set; }
        public List<string> Axes;


        private List<double> S_Distance;

        private void Reflesh_Chart_Spider()
        {



            // ToList copies the recorded ranges, so whatever normalizing does to S_Distance leaves
            // Distance_Forecast as it was.
            S_Distance = Distance_Forecast.ToList();

            S_Distance = methods.get_Normalize(S_Distance, 1);

            Axes = new List<string>();

            // One axis label per forecast run, numbered from 1 in run order.
            for (int i = 1; i <= S_Distance.Count; i++)
                Axes.Add(i.ToString());


            Lines = new ObservableCollection<ChartLine>
            {
                new ChartLine
                {
                    LineColor = System.Windows.Media.Colors.Red,
                    FillColor = System.Windows.Media.Color.FromArgb(128, 255, 0, 0),
                    LineThickness = 1,
                    PointDataSource = S_Distance,
                    Name = "Drag Chart"
                },
            };

            chart_spider.Lines = null;
            chart_spider.Axis = null;
            chart_spider.Axis = Axes;
            chart_spider.Lines = Lines;

        }


        /// <summary>
        /// Returns nmbrOfPoints values in [0, 1) from the seeded generator; zero gives an empty
        /// list and a negative count throws from the List constructor.
        /// </summary>
        public List<double> GenerateRandomDataSet(int nmbrOfPoints)
        {
            var ret = new List<double>(nmbrOfPoints);
            for (int i = 0; i < nmbrOfPoints; i++)
            {
                double val = random.NextDouble();
                ret.Add(val);
            }
            return ret;
        }
    }




    /// <summary>
    /// Row shown in the forecast grid; every value except id is stored as text already formatted
    /// with ToString.
    /// </summary>
    public class Forecast
    {
        public int id { get; set; }
        public String mass { get; set; }
        public String angle { get; set; }
        public String speed { get; set; }
        public String dc { get; set; }
        public String ideal_max_height { get; set; }
        public String ideal_range { get; set; }
        public String drag_max_height { get; set; }
        public String drag_range { get; set; }

    }
}
