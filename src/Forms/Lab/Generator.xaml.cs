/*
 * Generates a table of computed blast values by stepping through a weight range and a distance
 * range, and computes each pair's pressure and time with the equation chosen in the combo box.
 * When check_distance is clear, btn_run fills dataset_generator with one row per pair, and export
 * and save both read that list. When it is checked, the grid shows a table with one row per weight
 * and one pressure column per distance, and the save button is hidden. btn_save writes the list
 * rows into Lab_Distance and Lab_Test under E_ID, reloads the Lab_Panel window and closes the
 * host, so E_ID must be set and btn_run must run before saving.
 */
using ELREREX.Classes;
using ELREREX.Classes.Equations;
using ELREREX.Classes.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ELREREX.Forms.Lab
{
    /// <summary>
    /// Interaction logic for Generator.xaml
    /// </summary>
    public partial class Generator : Page
    {
        /// <summary>
        /// Used both to find the Lab_Panel window and to run the SQL in btn_save.
        /// </summary>
        Classes.Database db = new Classes.Database();
        Methods methods = new Methods();

        Kingery_Bulmash kingery_Bulmash = new Kingery_Bulmash();
        Sadovsky sadovsky = new Sadovsky();

        /// <summary>
        /// Holds the list-mode rows from the last run and is cleared at the start of each run;
        /// pivot mode leaves it empty, and export and save read it.
        /// </summary>
        List<Dataset_Distance> dataset_generator = new List<Dataset_Distance>();

        /// <summary>
        /// Set by Index before the page is shown; every Lab_Distance and Lab_Test row written by
        /// btn_save is keyed to it.
        /// </summary>
        public int E_ID;
        /// <summary>
        /// Holds the Lab_Distance id for the row being saved, and is reassigned on every loop pass
        /// in btn_save.
        /// </summary>
        int D_ID = -1;

        public Generator()
        {
            InitializeComponent();
            // Index 1 selects the Sadovsky branch in dataset.
            cmb_equations.SelectedIndex = 1;
        }

        private void btn_run_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The grid is unbound first, so a failed run leaves it empty and the count below
                // shows 0.
                dataGrid_data.ItemsSource = null;

                dataset_generator.Clear();

                var weight_start = Convert.ToDouble(txt_weight_start.Text);
                var weight_end = Convert.ToDouble(txt_weight_end.Text);
                var weight_increase = Convert.ToDouble(txt_weight_increase.Text);

                var distance_start = Convert.ToDouble(txt_distance_start.Text);
                var distance_end = Convert.ToDouble(txt_distance_end.Text);
                var distance_increase = Convert.ToDouble(txt_distance_increase.Text);

                var equivalent = Convert.ToDouble(txt_equivalent.Text);

                // A zero or negative increase would never reach the end.
                if (weight_increase <= 0 || distance_increase <= 0) throw new ArgumentOutOfRangeException();

                if (!check_distance.IsChecked.Value)
                {
                    // Floating-point stepping accumulates rounding error, so the last value may
                    // overshoot the end and be skipped.
                    for (double weight = weight_start; weight <= weight_end; weight = weight + weight_increase)
                    {
                        // Distance varies fastest: weights 1 to 2 step 1 with distances 10 to 30
                        // step 10 give six rows in the order (1,10), (1,20), (1,30), (2,10),
                        // (2,20), (2,30).
                        for (double distance = distance_start; distance <= distance_end; distance = distance + distance_increase)
                        {
                            // dataset returns null for a combo index other than 0 or 1, and
                            // reading Item1 then throws into the catch.
                            Tuple<string,string> data = dataset(weight, distance, equivalent);

                            dataset_generator.Add(
                                new Dataset_Distance()
                                {
                                    weight = weight.ToString(),
                                    pressure = data.Item1,
                                    distance = distance.ToString(),
                                    time = data.Item2
                                });
                        }
                    }

                    // ToList binds the grid to a new list rather than to the field itself.
                    dataGrid_data.ItemsSource = dataset_generator.ToList();
                }
                else
                {
                    // Pivot layout: column 0 holds the weight and each later column holds the
                    // pressure at one distance; the time value is not shown here.
                    DataTable dataTable = new DataTable();
                    dataTable.Columns.Add("weight");

                    for (double distance = distance_start; distance <= distance_end; distance = distance + distance_increase)
                    {
                        // A dot in the distance text becomes an underscore, so 2.5 becomes column
                        // "d2_5".
                        dataTable.Columns.Add("d" + distance.ToString().Replace(".", "_"));
                    }

                    for (double weight = weight_start; weight <= weight_end; weight = weight + weight_increase)
                    {
                        // The array is sized to the column count, and the inner loop repeats the
                        // header loop's stepping, so each pressure lands in the column of its own
                        // distance.
                        object[] values = new object[dataTable.Columns.Count];

                        int i = 1;

                        values.SetValue(weight, 0);

                        for (double distance = distance_start; distance <= distance_end; distance = distance + distance_increase)
                        {
                            Tuple<string, string> data = dataset(weight, distance, equivalent);

                            values.SetValue(data.Item1, i++);
                        }

                        dataTable.Rows.Add(values);
                    }

                    dataGrid_data.ItemsSource = dataTable.AsDataView();
                }
            }
            catch
            {
                // Parse errors, the non-positive step check and a null result from dataset all end
                // up here.
                MessageBox.Show("Eksik alanları doldurunuz.");
            }

            // Runs after success or failure and counts whatever the grid is bound to at that
            // point.
            lbl_total_count.Content = dataGrid_data.Items.Count.ToString();
        }

        private void btn_component_insert_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();

            System.Windows.Forms.DialogResult result = folderBrowserDialog.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                txt_path.Text = folderBrowserDialog.SelectedPath;
            }
        }

        private void btn_dataset_export_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The folder and file name are joined with "/", and no extension is added here.
                var path = txt_path.Text + "/" + txt_file_name.Text;

                // The checkbox is read at export time, so the export form follows its current
                // state.
                if (!check_distance.IsChecked.Value)
                    methods.write_CSV(path, dataset_generator);
                else
                    methods.write_CSV(dataGrid_data, path);
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        /// <summary>
        /// Returns the pressure and time at one weight and distance as strings, or null for an
        /// unknown combo index; the equation object is reconfigured on every call.
        /// </summary>
        Tuple<string, string> dataset(double weight, double distance, double equivalent)
        {
            int cmb_equations_index = cmb_equations.SelectedIndex;

            if (cmb_equations_index == 0) // KINGERY-BULMASH
            {
                // Weight is passed as text together with the fixed text "9,81", and Calculate must
                // run after Properties and before the get_ calls.
                kingery_Bulmash.Properties(weight.ToString(),"9,81", equivalent);
                kingery_Bulmash.Calculate();

                // Only this branch rounds its results to three decimals.
                return Tuple.Create(
                        Math.Round(kingery_Bulmash.get_Incident(distance), 3).ToString(),
                        Math.Round(kingery_Bulmash.get_Time(distance), 3).ToString()
                    );
            }
            else if (cmb_equations_index == 1) // SADOVSKY
            {
                sadovsky.Properties(weight.ToString(),"9,81", equivalent);
                sadovsky.Calculate();

                return Tuple.Create(
                        sadovsky.get_Incident(distance).ToString(),
                        sadovsky.get_Time(distance).ToString()
                    );
            }

            else
                return null;
        }

        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            // Closes the host window that Index last stored in its general field.
            Index window = (Lab.Index)db.getWindow("Lab_Panel");
            window.general.Close();
        }

        private void btn_save_Click(object sender, RoutedEventArgs e)
        {
            // Each generated row becomes one Lab_Test insert, with its Lab_Distance row found or
            // created first.
            foreach (var data in dataset_generator)
            {
                // Distances are matched as text, so "5" and "5.0" count as different rows. Each
                // distance is looked up once per weight, and stored with a dot decimal as the
                // Explosive page stores them.
                string distance = data.distance.Replace(",", ".");
                if (!db.getValueBool("select id from Lab_Distance where E_ID="+E_ID+" and distance='"+distance+"'", 0))
                {
                    db.setCommand("insert into Lab_Distance (E_ID,distance) values(" + E_ID + ",@distance)",
                        new List<SqlParameter> { new SqlParameter() { ParameterName = "@distance", SqlDbType = SqlDbType.NVarChar, Value = distance } });
                    // Takes the highest Lab_Distance id for this E_ID as the row that was just
                    // inserted.
                    D_ID = db.getValueInteger("SELECT TOP (1) Id FROM Lab_Distance where E_ID="+E_ID+" order by id desc", 0);
                }
                else
                {
                    D_ID = db.getValueInteger("SELECT id FROM Lab_Distance where E_ID=" + E_ID + " and distance='" + distance + "'", 0);
                }
                
                // Pressure and time are parsed back from the strings built in btn_run. The title
                // is fixed as "Synthetic", the description is the equation name from the combo
                // box, and temp is always 0.0.
                List<SqlParameter> parameters = new List<SqlParameter>
                {
                    new SqlParameter() { ParameterName = "@E_ID", SqlDbType = SqlDbType.Int, Value = E_ID},
                    new SqlParameter() { ParameterName = "@D_ID", SqlDbType = SqlDbType.Int, Value = D_ID},
                    new SqlParameter() { ParameterName = "@title", SqlDbType = SqlDbType.NVarChar, Value = "Synthetic" },
                    new SqlParameter() { ParameterName = "@description", SqlDbType = SqlDbType.NVarChar, Value = cmb_equations.Text },
                    new SqlParameter() { ParameterName = "@weight", SqlDbType = SqlDbType.Float, Value = Convert.ToDouble(data.weight) },
                    new SqlParameter() { ParameterName = "@pressure", SqlDbType = SqlDbType.Float, Value = Convert.ToDouble(data.pressure) },
                    new SqlParameter() { ParameterName = "@temp", SqlDbType = SqlDbType.Float, Value = 0.0 },
                    new SqlParameter() { ParameterName = "@time", SqlDbType = SqlDbType.Float, Value = Convert.ToDouble(data.time) }
                };

                db.setCommand("insert into Lab_Test (E_ID,D_ID,title,description,weight,pressure,temp,time) " +
                    "values(@E_ID,@D_ID,@title,@description,@weight,@pressure,@temp,@time)", parameters);
            }

            // After all inserts, Index reloads so that its test list and count include the new
            // rows, and then the host closes.
            Index window = (Lab.Index)db.getWindow("Lab_Panel");
            window.Load();
            window.general.Close();

           
        }

        /// <summary>
        /// Save reads dataset_generator, which pivot mode leaves empty, so the save button is
        /// hidden while the box is checked.
        /// </summary>
        private void check_distance_Checked(object sender, RoutedEventArgs e)
        {
            if (check_distance.IsChecked.Value)
                btn_save.Visibility = Visibility.Hidden;
            else
                btn_save.Visibility = Visibility.Visible;
        }
    }
}
