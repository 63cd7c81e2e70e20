/*
 * Shows blast details for a host panel, which is either the 3D panel or the map panel. Properties
 * must run first, because it sets the type and looks up the host panel that the distance handler
 * and the close button call into. Load fills four level labels with ring areas computed from four
 * radii and shows each level's pressure text. Editing the distance asks the host panel for blast
 * parameters, fills the grid with them and redraws the pressure-time chart from the first row.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Wpf;

namespace ELREREX.Forms._3D {
    public partial class Details : Page {
        /// <summary>
        /// Used only to look up the host panel window by name.
        /// </summary>
        ELREREX.Classes.Methods methods = new ELREREX.Classes.Methods();

        //----------------------------------------------------------------------------//
        /// <summary> constructor. </summary>
        public Details() {
            InitializeComponent();
        }

        //----------------------------------------------------------------------------//
        /// <summary> public function. </summary>
        Panel _3d;
        /// <summary>
        /// Only the panel that matches type is assigned; the other one stays null.
        /// </summary>
        ELREREX.Forms.Map.Panel _map;
        ELREREX.Classes.Models.Types type;
        /// <summary>
        /// Must be called before a distance is entered or the page is closed, since both read type
        /// and the matching panel.
        /// </summary>
        public void Properties(ELREREX.Classes.Models.Types type, double top) {
            this.type = type;

            if (type == ELREREX.Classes.Models.Types.D3)  _3d = (Panel)methods.getWindow("Panel_3D");
            else if (type == ELREREX.Classes.Models.Types.MAP) _map = (ELREREX.Forms.Map.Panel)methods.getWindow("Panel_MAP");
        }

        //----------------------------------------------------------------------------//
        /// <summary> public function. </summary>
        public void Load(string area1, string pressure1, string area2, string pressure2, string area3, string pressure3, string area4, string pressure4) {
            // All four radii are parsed before any label is set, so one unparsable radius leaves
            // every label unchanged.
            try {
                // Area of a disc, πr²: r=10 gives 314.16.
                double disc_area1 = Math.Pow(double.Parse(area1), 2) * Math.PI;
                double disc_area2 = Math.Pow(double.Parse(area2), 2) * Math.PI;
                double disc_area3 = Math.Pow(double.Parse(area3), 2) * Math.PI;
                double disc_area4 = Math.Pow(double.Parse(area4), 2) * Math.PI;

                // Level 1 is the whole inner disc, not a ring.
                lbl_level_1_area.Content = $"{disc_area1}";
                lbl_level_1_pressure.Content = $"{pressure1}";

                // Level 2 is the ring between the first and second radii.
                lbl_level_2_area.Content = $"{disc_area2 - disc_area1}";
                lbl_level_2_pressure.Content = $"{pressure2}";

                // Each ring is its disc less the disc inside it; r2=20 and r3=30 give 2827.43 -
                // 1256.64 = 1570.80.
                lbl_level_3_area.Content = $"{disc_area3 - disc_area2}";
                lbl_level_3_pressure.Content = $"{pressure3}";

                // Level 4 is the outer ring between the third and fourth radii; the pressures are
                // shown as passed in.
                lbl_level_4_area.Content = $"{disc_area4 - disc_area3}";
                lbl_level_4_pressure.Content = $"{pressure4}";
            }
            catch {

            }
        }

        //----------------------------------------------------------------------------//
        /// <summary> TextChanged. </summary>
        /// <param name="sender"> object sender. </param>
        /// <param name="e"> object e.</param>
        private void txt_distance_TextChanged(object sender, TextChangedEventArgs e) {
            try {
                // The grid is cleared first, so if a value fails to parse it stays empty instead
                // of showing stale rows.
                dataGrid_all.ItemsSource = null;

                double d = Convert.ToDouble(txt_distance.Text);
                double wt = Convert.ToDouble(txt_weight.Text);

                if (type == ELREREX.Classes.Models.Types.D3) {
                    // Item1 of the tuple from Blast_Parameters is shown with a kPa unit appended.
                    lbl_distance.Content = _3d.Blast_Parameters(d).Item1 + @" kPa";

                    // The charge weight is used only here, in the call to get_Parameters.
                    dataGrid_all.ItemsSource = _3d.get_Parameters(d, wt);
                }
                else if (type == ELREREX.Classes.Models.Types.MAP) {
                    lbl_distance.Content = _map.Blast_Parameters(d).Item1 + @" kPa";

                    dataGrid_all.ItemsSource = _map.get_Parameters(d, wt);
                }

                // The chart is redrawn only after both values parse, from the row just computed.
                chart_Pressure_Time(((List<ELREREX.Classes.Models.Parameters>)dataGrid_all.ItemsSource)[0]);
            }
            catch (Exception ex) {

            }
        }

        //----------------------------------------------------------------------------//
        /// <summary> Close. </summary>
        /// <param name="sender"> object sender. </param>
        /// <param name="e"> object e.</param>
        private void btn_close_Click(object sender, RoutedEventArgs e) {
            // For any other type, nothing is closed.
            if (type == ELREREX.Classes.Models.Types.D3) _3d.general_details.Close();
            else if (type == ELREREX.Classes.Models.Types.MAP) _map.general_details.Close();
        }

        //----------------------------------------------------------------------------//
        /// <summary> chart_Pressure_Time: the peak incident pressure arrives, then falls to zero at the end of the positive phase. </summary>
        private void chart_Pressure_Time(ELREREX.Classes.Models.Parameters parameters) {
            // Points run (0,0), (arrival,0), (arrival,pressure), (end,0). For example, arrival 2,
            // pressure 50 and duration 3 give a flat line to t=2, a jump to 50, then a straight
            // fall to 0 at t=5.
            double arrival = Convert.ToDouble(parameters.time_arrival);
            double pressure = Convert.ToDouble(parameters.incident_pressure);
            double end = arrival + Convert.ToDouble(parameters.time_positive_phase_duration);

            // A new collection replaces the old one on every redraw instead of the existing values
            // being edited.
            SeriesCollection = new SeriesCollection {
                    new LineSeries {
                        Values = new ChartValues<ObservablePoint> {
                            new ObservablePoint(0, 0),
                            new ObservablePoint(arrival, 0),
                            new ObservablePoint(arrival, pressure),
                            new ObservablePoint(end, 0),
                        },
                        PointGeometrySize = 13
                    }
            };

            // Makes the page its own binding source so the XAML can bind to SeriesCollection, a
            // property that raises no change notification.
            DataContext = this;
        }
        public SeriesCollection SeriesCollection { get; set; }
    }
}
