/*
 * Shows a blast-effect map for one saved Map row: a GMap.NET WinForms control is hosted in the WPF
 * window, a charge location is chosen on it, and four effect circles are drawn around that
 * location. Load stores the row, action and operation ids, looks up the explosive id and starts a
 * BackgroundWorker whose Work hands its whole body to the UI thread; that body fills the text
 * boxes from the database, calls Select to set E_TYPE and the TNT equivalent, then calls Run. Run
 * feeds the weight and equivalent to the lab-learning, Kingery-Bulmash or Sadovsky calculator,
 * chosen by E_TYPE and cmb_formules. Levels then copies four pressure and area pairs into fields
 * that Draw and the details page read. Mouse moves report distance and pressure from the same
 * calculator, and Save writes the inputs back to the row.
 */
using ELREREX.Classes;
using ELREREX.Classes.Equations;
using ELREREX.Classes.Models;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace ELREREX.Forms.Map
{
    /// <summary>
    /// Interaction logic for Panel.xaml
    /// </summary>
    public partial class Panel : Window
    {
        /// <summary>
        /// Wraps gmap for location, scale, distance, circle and area work; the constructor builds
        /// both from the same control.
        /// </summary>
        Classes.Map map;
        Classes.Database db;

        public Controls.General general;
        public Controls.General general_details;
        GMapControl gmap;
        /// <summary>
        /// The charge point, set by double-click, the Location button or Work; it is the centre of
        /// every drawn circle and the origin of the mouse-move distance.
        /// </summary>
        PointLatLng location;

        BackgroundWorker worker;
        /// <summary>
        /// Written by Levels from the active calculator: levelN holds the pressure and levelAreaN
        /// the area of level N. Draw parses the area strings, so they must be numeric text.
        /// </summary>
        string level1, level2, level3, level4, levelArea1, levelArea2, levelArea3, levelArea4;

        /// <summary>
        /// All are -1 until Load assigns them; Select later replaces E_ID again.
        /// </summary>
        int ID = -1, A_ID = -1, E_ID = -1, O_ID = -1;
        /// <summary>
        /// Set by Select from the Explosive row. While it is -1 or any value other than LAB or EQ,
        /// Run only asks for an explosive type and Blast_Parameters returns null.
        /// </summary>
        int E_TYPE = -1;

        /// <summary>
        /// Each calculator lives as long as the window. Run configures and calculates the one in
        /// use, and the mouse-move and parameter methods read its last results.
        /// </summary>
        Kingery_Bulmash kingery_Bulmash = new Kingery_Bulmash();
        Sadovsky sadovsky = new Sadovsky();
        Learning learning = new Learning();

        /// <summary>
        /// One details page is reused: Levels loads it after each run, and each Details click shows
        /// it in a new host window.
        /// </summary>
        _3D.Details page_details = new _3D.Details();

        public Panel()
        {
            InitializeComponent();
            db = new Classes.Database();
            // The map is made here, not in Window_Loaded, because Load queues Work before Show.
            gmap = new GMapControl();
            map = new Classes.Map(gmap);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Unlike the Apply button, this parse of the scale box is not inside a try, so
            // non-numeric text here throws out of the Loaded handler.
            map.setScale(Double.Parse(txt_map_scale_denominator.Text));
            // The map's right-click menu has a single item, and it runs the same calculation as
            // the Run button.
            System.Windows.Forms.ContextMenuStrip contextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
            System.Windows.Forms.ToolStripMenuItem menuMain = new System.Windows.Forms.ToolStripMenuItem();
            menuMain.Text = "InfoMenu1";
            System.Windows.Forms.ToolStripMenuItem subMenu = new System.Windows.Forms.ToolStripMenuItem();
            subMenu.Text = "Item1";
            subMenu.Click += new EventHandler(this.MyItem_Click);
            menuMain.DropDownItems.Add(subMenu);
            contextMenuStrip.Items.Add(menuMain);
            gmap.ContextMenuStrip = contextMenuStrip;
            // assign the GMap.NET control to the form
            wHost.Child = gmap;
            // detect when the user clicked on the map
            gmap.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(Gmap_MouseDoubleClick);
            // Only a double-click moves the charge location; mouse move just reports distance and
            // pressure.
            gmap.MouseMove += new System.Windows.Forms.MouseEventHandler(Gmap_MouseMove);
        }

        private void Gmap_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Any failure, for example a non-numeric weight, is swallowed. Boxes set before the
            // failure keep their new text and the rest keep their old text.
            try
            {
                var p = gmap.FromLocalToLatLng(e.X, e.Y);
                txt_location_move_x.Text = p.Lat.ToString();
                txt_location_move_y.Text = p.Lng.ToString();

                // getPressure reads the distance back from txt_map_distance, so this box must be
                // written before it is called.
                double distance = map.getDistance(location.Lat, location.Lng, p.Lat, p.Lng);
                txt_map_distance.Text = distance.ToString();
                getPressure();
            }
            catch { }
        }

        private void MyItem_Click(object sender, EventArgs e)
        {
            Run();
        }

        private void Gmap_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            string lat_ = gmap.FromLocalToLatLng(e.X, e.Y).Lat.ToString();
            string lng_ = gmap.FromLocalToLatLng(e.X, e.Y).Lng.ToString();
            location = map.setLocationXY(Convert.ToDouble(lat_), Convert.ToDouble(lng_));
            txt_location_x.Text = lat_;
            txt_location_y.Text = lng_;
        }

        private void btn_map_location_Click(object sender, RoutedEventArgs e)
        {
            // A coordinate that does not parse leaves the charge location unchanged. Work also
            // calls this handler with null arguments, which the body never reads.
            try { location = map.setLocation(Double.Parse(txt_location_x.Text), Double.Parse(txt_location_y.Text)); }
            catch { }
        }
        private void btn_map_location_move_Click(object sender, RoutedEventArgs e)
        {
            // Pans to the last hovered point. The return value is dropped, so the location field
            // stays the same and later runs and distances still use the old charge point.
            try { map.setLocation(Double.Parse(txt_location_move_x.Text), Double.Parse(txt_location_move_y.Text)); }
            catch (Exception) { }
        }
        private void btn_map_scale_apply_Click(object sender, RoutedEventArgs e)
        {
            try { map.setScale(Double.Parse(txt_map_scale_denominator.Text)); }
            catch { }
        }
        private void btn_run_Click(object sender, RoutedEventArgs e) { Run(); }
        private void btn_clear_Click(object sender, RoutedEventArgs e) { map.Clear(); }
        private void btn_save_Click(object sender, RoutedEventArgs e) { Save(); }
        private void btn_close_Click(object sender, RoutedEventArgs e) { this.Close(); }
        private void btn_select_explosives_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) { Explosive(); }

        private void btn_detail_Click(object sender, RoutedEventArgs e)
        {
            // The current weight is copied into the shared details page each time, so the page
            // shows the weight typed now beside the levels of the last run.
            page_details.Properties(ELREREX.Classes.Models.Types.MAP, this.Height);
            page_details.txt_weight.Text = txt_effect_weight.Text;

            general_details = new Controls.General();
            general_details.Load(page_details.Width, page_details.Height, general_details.Dark);
            general_details.frame.Navigate(page_details);
            general_details.Show();
        }

        /// <summary>
        /// The Map row id given here keys the E_ID lookup below, the reads in Work and the update
        /// in Save.
        /// </summary>
        public void Load(int ID, int A_ID, int O_ID)
        {
            this.ID = ID;
            this.A_ID = A_ID;
            this.O_ID = O_ID;
            E_ID = db.getValueInteger("select E_ID from Map where id=" + ID, 0);
            worker = new BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.WorkerReportsProgress = true;
            worker.WorkerSupportsCancellation = true;
            // The worker thread only calls Work, which passes its whole body to the dispatcher and
            // waits, so the database reads and the drawing happen on the UI thread.
            worker.RunWorkerAsync();
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            Work();
        }

        public void Work()
        {
            // Invoke blocks the worker until the body has run on the UI thread, where the text
            // boxes may be touched.
            this.Dispatcher.Invoke((Action)(() =>
            {
                try
                {
                    txt_action_name.Text = db.getValueString("select Name from Action where Id=" + A_ID, 0);
                    txt_operation_name.Text = db.getValueString("select Name from Action_Operation where Id=" + O_ID, 0);
                    txt_operation_code.Text = db.getValueString("select Code from Action_Operation where Id=" + O_ID, 0);

                    txt_location_x.Text = db.getValueString("select Lat from Map where id=" + ID, 0);
                    txt_location_y.Text = db.getValueString("select Lng from Map where id=" + ID, 0);
                    // The saved location becomes the charge location, as with the Location button.
                    btn_map_location_Click(null, null);

                    txt_effect_weight.Text = db.getValueString("select ex_Weight from Map where id=" + ID, 0);
                    // Select, called next, replaces this equivalent when the explosive type is LAB
                    // or EQ. The stored value stays on screen only for other types.
                    txt_effect_type_explosive_QTNT.Text = db.getValueString("select ex_QTNT from Map where id=" + ID, 0);

                    // This sets E_TYPE, which Run needs to choose a calculator. An exception
                    // before Run is swallowed by the catch below, so in that case no circles are
                    // drawn.
                    Select(E_ID);

                    Run();
                }
                catch (Exception) { }
            }));
        }

        private void Run()
        { 
            // Order matters: the calculator's Properties must be set before Calculate. Levels must
            // follow Calculate because it reads the results, and Draw then parses the strings
            // Levels produced.
            try
                {
                    // A weight of zero or less stops the run with a message; an input that does not
                    // parse is shown by the catch, and nothing is drawn.
                    if (double.Parse(txt_effect_weight.Text) > 0)
                    {
                        if (E_TYPE == (int)ELREREX.Classes.Models.Types.LAB)
                        {
                            // For LAB, the learning model gets its settings first. It is then
                            // calculated for this explosive id and for the distance data that
                            // db.get_Distance returns for that id.
                            Learning();
                            learning.Calculate(E_ID.ToString(), db.get_Distance(E_ID.ToString()));
                            Levels();
                            Draw(levelArea1, levelArea2, levelArea3, levelArea4);
                        }
                        else if (E_TYPE == (int)ELREREX.Classes.Models.Types.EQ)
                        {
                            // Index 0 is Kingery-Bulmash and 1 is Sadovsky. With no formula
                            // selected nothing is calculated and Levels assigns nothing. Draw then
                            // reuses the previous run's areas, or on the first run the areas are
                            // still null and Draw throws to the catch.
                            if (cmb_formules.SelectedIndex == 0)
                            {
                                Kingery_Bulmash();
                                kingery_Bulmash.Calculate();
                            }
                            else if (cmb_formules.SelectedIndex == 1)
                            {
                                Sadovsky();
                                sadovsky.Calculate();
                            }
                            Levels();
                            Draw(levelArea1, levelArea2, levelArea3, levelArea4);
                        }
                        else
                        {
                            MessageBox.Show("Select explosives type.");
                        }
                    }
                    else
                    {
                        MessageBox.Show("Kütle 0'dan büyük olmalı.");
                    }
                }
                catch (Exception ex) { MessageBox.Show(ex.Message); }
            
        }

        private void Levels()
        {
            // Each level, 1 to 4, is asked for its pressure and its area from the calculator Run
            // used, chosen by the same E_TYPE and formula tests. A failure part-way keeps the
            // earlier strings for the levels not yet reached and skips loading the details page.
            try
            {
                if (E_TYPE == (int)ELREREX.Classes.Models.Types.LAB)
                {
                    level1 = learning.get_Level_Pressure(learning.get_Effect_Area(), 1);
                    level2 = learning.get_Level_Pressure(learning.get_Effect_Area(), 2);
                    level3 = learning.get_Level_Pressure(learning.get_Effect_Area(), 3);
                    level4 = learning.get_Level_Pressure(learning.get_Effect_Area(), 4);

                    levelArea1 = learning.get_Level_Area(learning.get_Effect_Area(), 1);
                    levelArea2 = learning.get_Level_Area(learning.get_Effect_Area(), 2);
                    levelArea3 = learning.get_Level_Area(learning.get_Effect_Area(), 3);
                    levelArea4 = learning.get_Level_Area(learning.get_Effect_Area(), 4);
                }
                else if (E_TYPE == (int)ELREREX.Classes.Models.Types.EQ)
                {
                    if (cmb_formules.SelectedIndex == 0)
                    {
                        level1 = kingery_Bulmash.get_Level_Pressure(kingery_Bulmash.get_Effect_Area(), 1);
                        level2 = kingery_Bulmash.get_Level_Pressure(kingery_Bulmash.get_Effect_Area(), 2);
                        level3 = kingery_Bulmash.get_Level_Pressure(kingery_Bulmash.get_Effect_Area(), 3);
                        level4 = kingery_Bulmash.get_Level_Pressure(kingery_Bulmash.get_Effect_Area(), 4);

                        levelArea1 = kingery_Bulmash.get_Level_Area(kingery_Bulmash.get_Effect_Area(), 1);
                        levelArea2 = kingery_Bulmash.get_Level_Area(kingery_Bulmash.get_Effect_Area(), 2);
                        levelArea3 = kingery_Bulmash.get_Level_Area(kingery_Bulmash.get_Effect_Area(), 3);
                        levelArea4 = kingery_Bulmash.get_Level_Area(kingery_Bulmash.get_Effect_Area(), 4);
                    }
                    else if (cmb_formules.SelectedIndex == 1)
                    {
                        level1 = sadovsky.get_Level_Pressure(sadovsky.get_Effect_Area(), 1);
                        level2 = sadovsky.get_Level_Pressure(sadovsky.get_Effect_Area(), 2);
                        level3 = sadovsky.get_Level_Pressure(sadovsky.get_Effect_Area(), 3);
                        level4 = sadovsky.get_Level_Pressure(sadovsky.get_Effect_Area(), 4);

                        levelArea1 = sadovsky.get_Level_Area(sadovsky.get_Effect_Area(), 1);
                        levelArea2 = sadovsky.get_Level_Area(sadovsky.get_Effect_Area(), 2);
                        levelArea3 = sadovsky.get_Level_Area(sadovsky.get_Effect_Area(), 3);
                        levelArea4 = sadovsky.get_Level_Area(sadovsky.get_Effect_Area(), 4);
                    }
                }
                // The details page receives the pairs innermost first: the area and pressure of
                // level 1, then of levels 2, 3 and 4.
                page_details.Load(levelArea1, level1, levelArea2, level2, levelArea3, level3, levelArea4, level4);
            }
            catch { }
        }

        /// <summary>
        /// Draws the four effect circles around the selected location, outermost first.
        /// </summary>
        /// <param name="l1">Innermost level area</param>
        /// <param name="l2">Second level area</param>
        /// <param name="l3">Third level area</param>
        /// <param name="l4">Outermost level area</param>
        private void Draw(string l1, string l2, string l3, string l4)
        {
            // All four areas are parsed before any circle is added. A null or non-numeric area
            // therefore throws here, draws nothing, and Run's catch shows the message.
            double l1_ = Double.Parse(l1);
            double l2_ = Double.Parse(l2);
            double l3_ = Double.Parse(l3);
            double l4_ = Double.Parse(l4);
            // Every circle is centred on the charge location as it stands when Draw runs, and each
            // area string first passes through map.getArea.
            map.setCircle(location, map.getArea(l4_), 360, Color.Green);
            map.setCircle(location, map.getArea(l3_), 360, Color.OrangeRed);
            map.setCircle(location, map.getArea(l2_), 360, Color.Red);
            map.setCircle(location, map.getArea(l1_), 360, Color.White);
        }

        private void Explosive()
        {
            // The explosive list is opened in MAP mode inside a host window kept in the public
            // general field. ShowDialog blocks until that dialog closes.
            _3D.Explosives page = new _3D.Explosives();
            page.Load(ELREREX.Classes.Models.Types.MAP);

            general = new Controls.General();
            general.Load(page.Width, page.Height, general.Dark);
            general.frame.Navigate(page);
            general.ShowDialog();
        }

        private void getPressure()
        {
            // Both formula branches print Item1 of Blast_Parameters, the incident pressure, and
            // Blast_Parameters picks the calculator by E_TYPE itself. With no formula selected
            // nothing is shown. When E_TYPE is neither LAB nor EQ, the null tuple throws and the
            // throw is swallowed.
            try
            {
                double r = Convert.ToDouble(txt_map_distance.Text);
                double w = Convert.ToDouble(txt_effect_weight.Text);

                if (cmb_formules.SelectedIndex == 0)
                {
                    txt_map_pressure.Text = Blast_Parameters(r).Item1 + " kPa";
                }
                else if (cmb_formules.SelectedIndex == 1)
                {
                    txt_map_pressure.Text = Blast_Parameters(r).Item1 + " kPa";
                }
            }
            catch (Exception) { }
        }

        private void btn_map_style_white_Click(object sender, RoutedEventArgs e)
        {
            // The later assignments win: the map ends on OpenCycleMap tiles with the grayscale
            // colour matrix and grayscale mode off, so the Negative matrix and the Google provider
            // set earlier do not last.
            gmap.ColorMatrix = ColorMatrixs.Negative;
            gmap.GrayScaleMode = false;
            gmap.MapProvider = GoogleMapProvider.Instance;
            gmap.ColorMatrix = ColorMatrixs.GrayScale;
            gmap.MapProvider = OpenCycleMapProvider.Instance;

        }

        private void btn_map_style_dark_Click(object sender, RoutedEventArgs e)
        {
            // Ends on Google hybrid tiles with a grayscale matrix, a black background and minimum
            // zoom 0. GrayScaleMode is not touched here, so it keeps its current value.
            gmap.MapProvider = GoogleMapProvider.Instance;
            gmap.BackColor = Color.Black;
            gmap.MinZoom = 0;
            gmap.ColorMatrix = ColorMatrixs.GrayScale;
            gmap.MapProvider = GoogleHybridMapProvider.Instance;
        }

        /// <summary>
        /// Stores the id, then reads the type and the name. For LAB the equivalent is the
        /// Lab_Result_Center row with the highest id for this explosive; for EQ it is TNT_n from
        /// Equivalents. Any other type leaves the type and equivalent boxes unchanged.
        /// </summary>
        public void Select(int E_ID)
        {
            this.E_ID = E_ID;
            E_TYPE = db.getValueInteger("select type from Explosive where id=" + E_ID, 0);
            txt_effect_type_explosive.Text = db.getValueString("select name from Explosive where id=" + E_ID, 0);

            switch (E_TYPE)
            {
                case (int)ELREREX.Classes.Models.Types.LAB:
                    txt_effect_type.Text = "LAB";
                    txt_effect_type_explosive_QTNT.Text = db.getValueDouble("select top 1 Equivalent from Lab_Result_Center where E_ID=" + E_ID + " order by id desc", 0).ToString();
                    break;
                case (int)ELREREX.Classes.Models.Types.EQ:
                    txt_effect_type.Text = "EQ";
                    txt_effect_type_explosive_QTNT.Text = db.getValueDouble("select TNT_n from Equivalents where E_ID=" + E_ID, 0).ToString();
                    break;
            }
        }

        private void Kingery_Bulmash()
        {
            // If the equivalent does not parse, this throws to Run, which shows it and draws
            // nothing.
            kingery_Bulmash.Properties(txt_effect_weight.Text, "9.81", Convert.ToDouble(txt_effect_type_explosive_QTNT.Text));
        }

        private void Sadovsky()
        {
            // Takes the same inputs as Kingery_Bulmash: the weight text, the fixed "9.81" string
            // and the parsed equivalent.
            sadovsky.Properties(txt_effect_weight.Text, "9.81", Convert.ToDouble(txt_effect_type_explosive_QTNT.Text));
        }

        private void Learning()
        {
            // The learning model gets a null equivalent plus two values read from the Settings
            // table. Failures are swallowed, so Calculate then runs with whatever properties were
            // set before.
            try
            {
                string lab_activation = db.getValueString("select lab_activation from Settings", 0);
                string lab_environment = db.getValueString("select lab_environment from Settings", 0);
                learning.Properties(txt_effect_weight.Text, "9.81", null);
                learning.Property(lab_activation, lab_environment);
            }
            catch { }
        }

        public Tuple<double, double, double> Blast_Parameters(double r)
        {
            // Returns the incident pressure, reflected pressure and time at distance r from the
            // calculator in use. The result is null when E_TYPE is neither LAB nor EQ, or when EQ
            // has no formula selected, so callers must check before reading Item1.
            switch (E_TYPE)
            {
                case (int)ELREREX.Classes.Models.Types.LAB:
                    return Tuple.Create(learning.get_Incident(r), learning.get_Reflected(r), learning.get_Time(r));
                case (int)ELREREX.Classes.Models.Types.EQ:
                    if (cmb_formules.SelectedIndex == 0)
                    {
                        return Tuple.Create(kingery_Bulmash.get_Incident(r), kingery_Bulmash.get_Reflected(r), kingery_Bulmash.get_Time(r));
                    }
                    else if (cmb_formules.SelectedIndex == 1)
                    {
                        return Tuple.Create(sadovsky.get_Incident(r), sadovsky.get_Reflected(r), sadovsky.get_Time(r));
                    }
                    break;
            }
            return null;
        }

        public List<ELREREX.Classes.Models.Parameters> get_Parameters(double r, double weight)
        {
            // Uses the same selection as Blast_Parameters and passes r and weight to that
            // calculator's get_Parameters. It returns null in the same cases.
            if (E_TYPE == (int)ELREREX.Classes.Models.Types.LAB)
            {
                return learning.get_Parameters(r, weight);
            }
            else if (E_TYPE == (int)ELREREX.Classes.Models.Types.EQ)
            {
                if (cmb_formules.SelectedIndex == 0)
                {
                    return kingery_Bulmash.get_Parameters(r, weight);
                }
                else if (cmb_formules.SelectedIndex == 1)
                {
                    return sadovsky.get_Parameters(r, weight);
                }
            }
            return null;
        }

        private void Save()
        {
            // The values travel as SQL parameters while the row id is placed in the command text.
            // Lat and Lng are stored as the text boxes' strings. A non-numeric equivalent or
            // weight throws before the update and its message is shown.
            try
            {
                List<SqlParameter> parameters = new List<SqlParameter>
                {
                    new SqlParameter
                    {
                        ParameterName = "@E_ID",
                        SqlDbType = SqlDbType.Int,
                        Value = E_ID
                    },
                    new SqlParameter
                    {
                        ParameterName = "@ex_QTNT",
                        SqlDbType = SqlDbType.Float,
                        Value = Convert.ToDouble(txt_effect_type_explosive_QTNT.Text)
                    }
                    ,
                    new SqlParameter
                    {
                        ParameterName = "@ex_Weight",
                        SqlDbType = SqlDbType.Float,
                        Value = Convert.ToDouble(txt_effect_weight.Text)
                    }
                    ,
                    new SqlParameter
                    {
                        ParameterName = "@Lat",
                        SqlDbType = SqlDbType.Text,
                        Value = txt_location_x.Text
                    }
                    ,
                    new SqlParameter
                    {
                        ParameterName = "@Lng",
                        SqlDbType = SqlDbType.Text,
                        Value = txt_location_y.Text
                    }
                };

                var result = db.setCommand("update Map set E_ID=@E_ID,ex_QTNT=@ex_QTNT,ex_Weight=@ex_Weight,Lat=@Lat,Lng=@Lng where id=" + ID, parameters);
                
                // setCommand's boolean result alone decides which message appears; a false result
                // leaves the row as it was before this save.
                if (result)
                    MessageBox.Show("Saved.");
                else
                    MessageBox.Show("Not saved.");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
