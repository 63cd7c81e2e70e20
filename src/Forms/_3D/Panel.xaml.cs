/*
 * Loads one saved blast scenario row from the D3D table, fills the window's input boxes from it,
 * and computes blast effect zones with one of three model objects. The zones are drawn as rings
 * around the origin of a HelixToolkit viewport, together with a line for the computed shrapnel
 * range. Load starts a BackgroundWorker whose work is marshalled straight back to the UI thread,
 * where Work reads the row, Select reads the chosen explosive and Run calculates and draws. The
 * shared E_TYPE field, and for the EQ type the formula combo index, decide which model is active
 * in every method that reads one, and each model keeps the results of its last calculation for
 * later reads. Clicking the viewport in a placement mode drops a cube whose incident, reflected
 * and time values come from the active model at the cube's ground distance from the origin; these
 * objects feed the components page and the report, and Save writes the boxes back to the same row.
 */
using ELREREX.Classes.Models;
using HelixToolkit.Wpf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace ELREREX.Forms._3D
{
    public partial class Panel : Window
    {

        /// <summary>
        /// Host windows: general for the modal explosive picker and the report, general_details for
        /// the non-modal level details page, and general_components for the components page; each
        /// is replaced by a new instance whenever its page is opened.
        /// </summary>
        public Controls.General general;
        public Controls.General general_details;
        public Controls.General general_components;

        /// <summary>
        /// Created anew on each Load; its DoWork only calls Work, which runs on the UI thread
        /// through the Dispatcher.
        /// </summary>
        BackgroundWorker worker;

        /// <summary>
        /// Primary key of the D3D row read by Work and updated by Save; A_ID and O_ID are only
        /// handed on to the report page.
        /// </summary>
        int ID = -1;
        int A_ID = -1;
        /// <summary>
        /// Id of the selected explosive, read from the row in Load and replaced by Select; Save
        /// writes it back to the row.
        /// </summary>
        int E_ID = -1;
        int O_ID = -1;
        /// <summary>
        /// Explosive type from the Explosive table, set by Select and compared with Types.LAB and
        /// Types.EQ to choose the model.
        /// </summary>
        int E_TYPE = -1;
        /// <summary>
        /// Stored 1-based formula and equivalent codes; Work reads them from the row, Run
        /// recomputes them from the combo indices in its EQ branch, and Save writes them back.
        /// </summary>
        int F_TYPE = 1;
        int EQ_TYPE = 1;
        /// <summary>
        /// Placement mode for viewport clicks: 1 human, 2 struct, 3 animal; any other value,
        /// including the starting 0, places nothing.
        /// </summary>
        int C_TYPE = 0;

        Classes.Database db = new Classes.Database();

        Classes.Equations.Kingery_Bulmash kingery_Bulmash = new Classes.Equations.Kingery_Bulmash();
        Classes.Equations.Sadovsky sadovsky = new Classes.Equations.Sadovsky();
        Classes.Equations.Learning learning = new Classes.Equations.Learning();
        Classes.Calculations.Shrapnel shrapnel = new Classes.Calculations.Shrapnel();

        /// <summary>
        /// Last cursor coordinates that could be read, rounded to two decimals and kept as text for
        /// the point label.
        /// </summary>
        string camera_x;
        string camera_y;
        string camera_z;

        /// <summary>
        /// Single page instances reused for every opening, so the details page keeps what Levels
        /// last loaded into it.
        /// </summary>
        Components page_components = new Components();
        Details page_details = new Details();

        /// <summary>
        /// Basis for the grid size in Clear; it is kept between calls, so an EQ model with no
        /// positive distance leaves the grid at its previous size.
        /// </summary>
        double distance = 0;

        /// <summary>
        /// One grid instance, re-added by Clear after the viewport is emptied, and resized there or
        /// by the width and height boxes.
        /// </summary>
        GridLinesVisual3D gridLinesVisual3D = new GridLinesVisual3D() { Width = 55, Length = 55, Thickness = 0.1, MajorDistance = 1, MinorDistance = 1 };

        MeshBuilder meshBuilder;
        /// <summary>
        /// One line instance, reused by draw_Line for the shrapnel range.
        /// </summary>
        LinesVisual3D line = new LinesVisual3D();

        /// <summary>
        /// Objects placed since the last Clear; the components page and the report are given this
        /// same list instance.
        /// </summary>
        List<Classes.Models.Objects_3D> list_objects_3d = new List<Classes.Models.Objects_3D>();

        Classes.Models.Objects_3D object_model = null;

        /// <summary>
        /// Code saved to sh_Gurnel_Select; it starts at 2 and changes only in
        /// check_shrapnel_gurney_Checked.
        /// </summary>
        int select_gurney = 2;

        /// <summary>
        /// Camera target offsets moved one unit at a time by the arrow buttons; both start at 0,
        /// the origin where the charge is drawn.
        /// </summary>
        int left_right = 0;
        int top_bottom = 0;

        public Panel()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Stores the ids, looks up the explosive id on the calling thread, then starts the worker;
        /// the boxes are filled and the scene drawn only once Work has run.
        /// </summary>
        public void Load(int ID, int A_ID, int O_ID)
        {
            this.ID = ID;
            this.A_ID = A_ID;
            this.O_ID = O_ID;

            // Read here, before the worker starts, because Work passes this E_ID to Select.
            E_ID = db.getValueInteger("select E_ID from D3D where id=" + ID, 0);

            worker = new BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.WorkerReportsProgress = true;
            worker.WorkerSupportsCancellation = true;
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
            // Invoke runs the whole body on the UI thread and blocks the worker until it ends; the
            // boxes and combos are controls and can only be touched there, so the database reads
            // run on the UI thread as well.
            this.Dispatcher.Invoke(() =>
            {
                try
                {
                    txt_general_line.Text = db.getValueString("select general_Line from D3D where id=" + ID, 0);
                    txt_general_area.Text = db.getValueString("select general_Area from D3D where id=" + ID, 0);

                    txt_explosive_gravity.Text = db.getValueString("select ex_Gravity from D3D where id=" + ID, 0);
                    txt_explosive_atm.Text = db.getValueString("select ex_atm from D3D where id=" + ID, 0);

                    // The stored equivalent code is 1-based (1 TNT_n, 2 TNT_p), as Run writes back
                    // SelectedIndex + 1.
                    EQ_TYPE = db.getValueInteger("select ex_Select_Equivalent from D3D where id=" + ID, 0);
                    // The combo indices are set before Select, because Select reads cmb_equivalent
                    // to pick TNT_n or TNT_p; a code other than 1 or 2 leaves the combo as it was.
                    if (EQ_TYPE == 1) cmb_equivalent.SelectedIndex = 0;
                    else if (EQ_TYPE == 2) cmb_equivalent.SelectedIndex = 1;

                    txt_explosive_QTNT.Text = db.getValueString("select ex_QTNT from D3D where id=" + ID, 0);
                    txt_explosive_pressure.Text = db.getValueString("select ex_Pressure from D3D where id=" + ID, 0);

                    // Codes 1 to 3 map to combo indices 0 to 2; Run, Clear, Levels and the
                    // parameter lookups act only on indices 0 and 1.
                    F_TYPE = db.getValueInteger("select ex_Select_Formule from D3D where id=" + ID, 0);
                    if (F_TYPE == 1) cmb_formules.SelectedIndex = 0;
                    else if (F_TYPE == 2) cmb_formules.SelectedIndex = 1;
                    else if (F_TYPE == 3) cmb_formules.SelectedIndex = 2;

                    txt_effect_mass.Text = db.getValueString("select ex_Mass from D3D where id=" + ID, 0);
                    txt_effect_weight.Text = db.getValueString("select ex_Weight from D3D where id=" + ID, 0);

                    txt_shrapnel_angle.Text = db.getValueString("select sh_Angle from D3D where id=" + ID, 0);
                    txt_shrapnel_gravity.Text = db.getValueString("select sh_Gravity from D3D where id=" + ID, 0);
                    txt_shrapnel_area.Text = db.getValueString("select sh_Area from D3D where id=" + ID, 0);
                    txt_shrapnel_height.Text = db.getValueString("select sh_Initial_Height from D3D where id=" + ID, 0);
                    txt_shrapnel_coefficient.Text = db.getValueString("select sh_Drag_Coeffienty from D3D where id=" + ID, 0);
                    txt_shrapnel_air_desinty.Text = db.getValueString("select sh_Air_Desinty from D3D where id=" + ID, 0);

                    // A stored 1 checks the box and any other value unchecks it, which
                    // check_shrapnel_gurney_Checked maps to manual speed.
                    check_shrapnel_gurney.IsChecked = db.getValueInteger("select sh_Gurnel_Select from D3D where id=" + ID, 0) == 1;
                    txt_shrapnel_gurney.Text = db.getValueString("select sh_Gurney from D3D where id=" + ID, 0);
                    txt_shrapnel_case_mass.Text = db.getValueString("select sh_Mass from D3D where id=" + ID, 0);
                    txt_shrapnel_speed.Text = db.getValueString("select sh_Initial_Speed from D3D where id=" + ID, 0);

                    // Select runs after the row's values are in place and overwrites QTNT, and for
                    // EQ explosives also pressure and Gurney, with the explosive's own data; Run
                    // then uses E_TYPE as Select set it.
                    Select(E_ID);
                    Run();
                }
                catch (Exception ex)
                {
                    // Any failure in the reads, Select or Run is reported once here with the
                    // Code:01 prefix; boxes filled before the failure keep their new values.
                    MessageBox.Show("Code:01, Message:" + ex.Message);
                }
            });
        }

        /// <summary>
        /// Computes and draws in a fixed order: the model's setup method fills its inputs from the
        /// boxes, Calculate runs, draw_Effect clears the viewport and draws the rings, and Levels
        /// reads the zone results. The shrapnel range is drawn last, so that Clear cannot remove
        /// it.
        /// </summary>
        private void Run()
        {
            // double.Parse throws on empty or non-numeric text, as do the formula inputs below;
            // every caller shows the message.
            if (double.Parse(txt_effect_weight.Text) > 0)
            {
                // LAB uses the learning model with the distances db.get_Distance returns for this
                // explosive; only EQ consults the formula combo.
                if (E_TYPE == (int)Types.LAB)
                {
                    Learning();
                    learning.Calculate(E_ID.ToString(), db.get_Distance(E_ID.ToString()));
                    draw_Effect(learning.get_Effect_Area());
                    Levels();
                }
                else if (E_TYPE == (int)Types.EQ)
                {
                    // The codes are refreshed here so Save stores what was last calculated; in the
                    // LAB branch they keep their loaded values.
                    F_TYPE = cmb_formules.SelectedIndex + 1;
                    EQ_TYPE = cmb_equivalent.SelectedIndex + 1;
                    if (cmb_formules.SelectedIndex == 0)
                    {
                        Kingery_Bulmash();
                        // Calculate must follow the setup call, because draw_Effect and Levels
                        // read the effect areas it leaves in the model.
                        kingery_Bulmash.Calculate();
                        draw_Effect(kingery_Bulmash.get_Effect_Area());
                        Levels();
                    }
                    else if (cmb_formules.SelectedIndex == 1)
                    {
                        Sadovsky();
                        sadovsky.Calculate();
                        draw_Effect(sadovsky.get_Effect_Area());
                        Levels();
                    }
                }
                else
                {
                    MessageBox.Show("Select explosives type.");
                }
                // Shrapnel runs whichever explosive branch was taken, even after the type message,
                // and its range is drawn as an opaque line with ARGB bytes 255, 255, 50, 50.
                Shrapnel();
                draw_Line(shrapnel.get_Drag_Distance(), new byte[] { 255, 255, 50, 50 });
            }
            else
            {
                // A weight of 0 or less calculates nothing and leaves the viewport as it was.
                MessageBox.Show("Kütle 0'dan büyük olmalı.");
            }
        }

        /// <summary>
        /// Opens the explosive list in D3 mode as a modal dialog; ShowDialog returns only after the
        /// picker window closes.
        /// </summary>
        private void Explosive()
        {
            Explosives page = new Explosives();
            page.Load(Classes.Models.Types.D3);

            general = new Controls.General();
            general.Load(page.Width, page.Height, general.Dark);
            general.frame.Navigate(page);
            general.ShowDialog();
        }

        /// <summary>
        /// Replaces E_ID and E_TYPE from the Explosive table, shows the name and type, and refills
        /// the boxes that depend on the explosive. It does not calculate; Run must follow for the
        /// drawing to match.
        /// </summary>
        public void Select(int E_ID)
        {
            this.E_ID = E_ID;
            E_TYPE = db.getValueInteger("select type from Explosive where id=" + E_ID, 0);

            lbl_select_explosive.Content = db.getValueString("select name from Explosive where id=" + E_ID, 0);

            if (E_TYPE == (int)Types.LAB)
            {
                txt_select_explosive_type.Text = "LAB";
                // For LAB, the QTNT box takes the Equivalent of the newest Lab_Result_Center row,
                // the one with the highest id, for this explosive.
                txt_explosive_QTNT.Text = db.getValueDouble("select top 1 Equivalent from Lab_Result_Center where E_ID=" + this.E_ID + " order by id desc", 0).ToString();
            }
            else if (E_TYPE == (int)Types.EQ)
            {
                txt_select_explosive_type.Text = "EQ";
                // The stored pressure passes through sadovsky.get_kBar_To_Pascal before it is
                // shown, and the Gurney box is replaced as well.
                txt_explosive_pressure.Text = sadovsky.get_kBar_To_Pascal(db.getValueDouble("select pressure from Equivalents where E_ID=" + this.E_ID, 0)).ToString();

                txt_shrapnel_gurney.Text = db.getValueDouble("select Gurney from Equivalents where E_ID=" + this.E_ID, 0).ToString();

                // Equivalent index 0 shows TNT_n and index 1 shows TNT_p, so the combo must be set
                // before Select is called.
                if (cmb_equivalent.SelectedIndex == 0)
                    txt_explosive_QTNT.Text = db.getValueDouble("select TNT_n from Equivalents where E_ID=" + this.E_ID, 0).ToString();
                else if (cmb_equivalent.SelectedIndex == 1)
                    txt_explosive_QTNT.Text = db.getValueDouble("select TNT_p from Equivalents where E_ID=" + this.E_ID, 0).ToString();

            }
        }

        /// <summary>
        /// Gives the incident, reflected and time values, in that tuple order, at ground distance r
        /// from whichever model is active.
        /// </summary>
        public Tuple<double, double, double> Blast_Parameters(double r)
        {
            if (E_TYPE == (int)Types.LAB)
            {
                return Tuple.Create(learning.get_Incident(r), learning.get_Reflected(r), learning.get_Time(r));
            }
            else if (E_TYPE == (int)Types.EQ)
            {
                if (cmb_formules.SelectedIndex == 0)
                {
                    return Tuple.Create(kingery_Bulmash.get_Incident(r), kingery_Bulmash.get_Reflected(r), kingery_Bulmash.get_Time(r));
                }
                else if (cmb_formules.SelectedIndex == 1)
                {
                    return Tuple.Create(sadovsky.get_Incident(r), sadovsky.get_Reflected(r), sadovsky.get_Time(r));
                }
            }
            return null;
        }

        /// <summary>
        /// Makes the same model choice as Blast_Parameters and returns the active model's parameter
        /// list for distance r and the given weight, or null when no model applies.
        /// </summary>
        public List<Classes.Models.Parameters> get_Parameters(double r,double weight)
        {
            if (E_TYPE == (int)Types.LAB)
            {
                return learning.get_Parameters(r, weight);
            }
            else if (E_TYPE == (int)Types.EQ)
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

        /// <summary>
        /// Empties the viewport, dropping every ring, the shrapnel line and each placed cube, and
        /// empties list_objects_3d with it so the list never names cubes that are gone. Light and
        /// grid are added back, and the grid is sized to 1.5 times distance: LAB always gives 50,
        /// so the grid is 75 by 75.
        /// </summary>
        private void Clear()
        {
            list_objects_3d.Clear();
            view_port_3d.Children.Clear();

            view_port_3d.Children.Add(new SunLight());
            view_port_3d.Children.Add(gridLinesVisual3D);

            if (E_TYPE == (int)Types.LAB)
            {
                distance = 50;
            }
            else if (E_TYPE == (int)Types.EQ)
            {
                if (cmb_formules.SelectedIndex == 0)
                {
                    if (kingery_Bulmash.get_Distance() > 0)
                    {
                        distance = kingery_Bulmash.get_Distance_Grid();
                    }
                }
                else if (cmb_formules.SelectedIndex == 1)
                {
                    if (sadovsky.get_Distance() > 0)
                    {
                        distance = sadovsky.get_Distance_Grid();
                    }
                }
            }

            gridLinesVisual3D.Width = distance * 1.5;
            gridLinesVisual3D.Length = distance * 1.5;
        }

        /// <summary>
        /// Fills the four zone pressure labels and area boxes from the active model's effect-area
        /// list for levels 1 to 4, then hands all eight values to the details page so it shows the
        /// same figures.
        /// </summary>
        private void Levels()
        {
            // Any failure, such as a label left without content, is swallowed: the fields set
            // before it keep their new values and the details page is not reloaded.
            try
            {
                if (E_TYPE == (int)Types.LAB)
                {
                    lbl_level_1.Content = learning.get_Level_Pressure(learning.get_Effect_Area(), 1);
                    lbl_level_2.Content = learning.get_Level_Pressure(learning.get_Effect_Area(), 2);
                    lbl_level_3.Content = learning.get_Level_Pressure(learning.get_Effect_Area(), 3);
                    lbl_level_4.Content = learning.get_Level_Pressure(learning.get_Effect_Area(), 4);

                    txt_level_1_area.Text = learning.get_Level_Area(learning.get_Effect_Area(), 1);
                    txt_level_2_area.Text = learning.get_Level_Area(learning.get_Effect_Area(), 2);
                    txt_level_3_area.Text = learning.get_Level_Area(learning.get_Effect_Area(), 3);
                    txt_level_4_area.Text = learning.get_Level_Area(learning.get_Effect_Area(), 4);
                }
                else if (E_TYPE == (int)Types.EQ)
                {
                    if (cmb_formules.SelectedIndex == 0)
                    {
                        lbl_level_1.Content = kingery_Bulmash.get_Level_Pressure(kingery_Bulmash.get_Effect_Area(), 1);
                        lbl_level_2.Content = kingery_Bulmash.get_Level_Pressure(kingery_Bulmash.get_Effect_Area(), 2);
                        lbl_level_3.Content = kingery_Bulmash.get_Level_Pressure(kingery_Bulmash.get_Effect_Area(), 3);
                        lbl_level_4.Content = kingery_Bulmash.get_Level_Pressure(kingery_Bulmash.get_Effect_Area(), 4);

                        txt_level_1_area.Text = kingery_Bulmash.get_Level_Area(kingery_Bulmash.get_Effect_Area(), 1);
                        txt_level_2_area.Text = kingery_Bulmash.get_Level_Area(kingery_Bulmash.get_Effect_Area(), 2);
                        txt_level_3_area.Text = kingery_Bulmash.get_Level_Area(kingery_Bulmash.get_Effect_Area(), 3);
                        txt_level_4_area.Text = kingery_Bulmash.get_Level_Area(kingery_Bulmash.get_Effect_Area(), 4);
                    }
                    else if (cmb_formules.SelectedIndex == 1)
                    {
                        lbl_level_1.Content = sadovsky.get_Level_Pressure(sadovsky.get_Effect_Area(), 1);
                        lbl_level_2.Content = sadovsky.get_Level_Pressure(sadovsky.get_Effect_Area(), 2);
                        lbl_level_3.Content = sadovsky.get_Level_Pressure(sadovsky.get_Effect_Area(), 3);
                        lbl_level_4.Content = sadovsky.get_Level_Pressure(sadovsky.get_Effect_Area(), 4);

                        txt_level_1_area.Text = sadovsky.get_Level_Area(sadovsky.get_Effect_Area(), 1);
                        txt_level_2_area.Text = sadovsky.get_Level_Area(sadovsky.get_Effect_Area(), 2);
                        txt_level_3_area.Text = sadovsky.get_Level_Area(sadovsky.get_Effect_Area(), 3);
                        txt_level_4_area.Text = sadovsky.get_Level_Area(sadovsky.get_Effect_Area(), 4);
                    }
                }
                page_details.Load(txt_level_1_area.Text, lbl_level_1.Content.ToString(), txt_level_2_area.Text, lbl_level_2.Content.ToString(), txt_level_3_area.Text, lbl_level_3.Content.ToString(), txt_level_4_area.Text, lbl_level_4.Content.ToString());

            }
            catch
            {

            }
        }

        /// <summary>
        /// An input that does not parse throws to the caller, so no zones are drawn from the
        /// model's old inputs.
        /// </summary>
        private void Kingery_Bulmash()
        {
            // With equivalent index 0 the numeric QTNT is passed; otherwise the pressure text goes
            // to the other Properties overload.
            if (cmb_equivalent.SelectedIndex == 0)
                kingery_Bulmash.Properties(txt_effect_weight.Text, txt_explosive_gravity.Text, Convert.ToDouble(txt_explosive_QTNT.Text));
            else
                kingery_Bulmash.Properties(txt_effect_weight.Text, txt_explosive_gravity.Text, txt_explosive_pressure.Text);

            // The boxes are rewritten from the model after Properties, so they show the values it
            // will calculate with; txt_effect_weight_TNT is filled only here and in Sadovsky, and
            // Shrapnel reads it for the Gurney speed.
            txt_effect_weight_TNT.Text = kingery_Bulmash.get_QTNT_Weight().ToString();
            txt_explosive_QTNT.Text = kingery_Bulmash.QTNT.ToString();
            txt_effect_mass.Text = kingery_Bulmash.mass.ToString();
        }

        private void Sadovsky()
        {
            // Same flow as Kingery_Bulmash, against the Sadovsky model.
            if (cmb_equivalent.SelectedIndex == 0)
                sadovsky.Properties(txt_effect_weight.Text, txt_explosive_gravity.Text, Convert.ToDouble(txt_explosive_QTNT.Text));
            else
                sadovsky.Properties(txt_effect_weight.Text, txt_explosive_gravity.Text, txt_explosive_pressure.Text);

            txt_effect_weight_TNT.Text = sadovsky.get_QTNT_Weight().ToString();
            txt_explosive_QTNT.Text = sadovsky.QTNT.ToString();
            txt_effect_mass.Text = sadovsky.mass.ToString();
        }

        /// <summary>
        /// Feeds the learning model the weight and gravity boxes with no third input, plus the
        /// activation and environment settings from the Settings table, then shows its mass.
        /// Failures are swallowed, so Run goes on to Calculate even when this setup fails.
        /// </summary>
        private void Learning()
        {
            try
            {
                string activation = db.getValueString("select lab_activation from Settings", 0);
                string environment = db.getValueString("select lab_environment from Settings", 0);

                learning.Properties(txt_effect_weight.Text, txt_explosive_gravity.Text, null);
                learning.Property(activation, environment);
                txt_effect_mass.Text = learning.mass.ToString();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Chooses an initial speed, hands it with seven shrapnel boxes to the calculator,
        /// calculates, and shows drag time, height and range. A box that does not parse stops it
        /// before Calculate and is shown as a message; the result labels then keep their earlier
        /// values.
        /// </summary>
        private void Shrapnel()
        {
            try
            {
                double speed;

                // A checked box derives the speed from TNT weight, case mass and the Gurney value
                // for a spherical case; otherwise the typed speed is used.
                if (check_shrapnel_gurney.IsChecked.Value)
                    speed = shrapnel.get_Formule_Gurney(Convert.ToDouble(txt_effect_weight_TNT.Text), Convert.ToDouble(txt_shrapnel_case_mass.Text), Convert.ToDouble(txt_shrapnel_gurney.Text), Classes.Calculations.Shrapnel.Types.spherical);
                else
                    speed = Convert.ToDouble(txt_shrapnel_speed.Text);

                shrapnel.Properties(
                    speed,
                    Convert.ToDouble(txt_shrapnel_height.Text),
                    Convert.ToDouble(txt_shrapnel_angle.Text),
                    Convert.ToDouble(txt_shrapnel_case_mass.Text),
                    Convert.ToDouble(txt_shrapnel_gravity.Text),
                    Convert.ToDouble(txt_shrapnel_air_desinty.Text),
                    Convert.ToDouble(txt_shrapnel_coefficient.Text),
                    Convert.ToDouble(txt_shrapnel_area.Text));

                shrapnel.Calculate();

                // Only a positive speed is written back, so the box shows the Gurney result when
                // that mode is on.
                if (speed > 0)
                    txt_shrapnel_speed.Text = speed.ToString();

                txt_shrapnel_result_time.Content = shrapnel.get_Drag_Time();
                txt_shrapnel_result_height.Content = shrapnel.get_Drag_Height();
                txt_shrapnel_result_range.Content = shrapnel.get_Drag_Distance();

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btn_tool_run_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Run();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The components page gets the live placed-object list and is shown in a modal dark host
        /// window.
        /// </summary>
        private void btn_tool_components_Click(object sender, RoutedEventArgs e)
        {
            page_components.Load(list_objects_3d);

            general_components = new Controls.General();
            general_components.Load(page_components.Width, page_components.Height, general_components.Dark);
            general_components.frame.Navigate(page_components);
            general_components.ShowDialog();
        }

        /// <summary>
        /// The blast grid is first filled from the formula combo, then overwritten with the
        /// learning list and a LAB label when the explosive type is LAB, so the type wins over the
        /// combo. The objects grid gets the live placed-object list before the modal light window
        /// opens.
        /// </summary>
        private void btn_tool_report_Click(object sender, RoutedEventArgs e)
        {
            Pages.Report.Panel page = new Pages.Report.Panel();

            if (cmb_formules.SelectedIndex == 0)
            {
                page.dataGrid_blast.ItemsSource = kingery_Bulmash.get_List();
            }
            else if (cmb_formules.SelectedIndex == 1)
            {
                page.dataGrid_blast.ItemsSource = sadovsky.get_List();
            }
            page.Values(cmb_formules.Text, txt_effect_weight.Text, lbl_select_explosive.Content.ToString());

            if (E_TYPE == (int)Types.LAB)
            {
                page.dataGrid_blast.ItemsSource = learning.get_List();
                page.Values("LAB", txt_effect_weight.Text, lbl_select_explosive.Content.ToString());
            }

            page.dataGrid_objects.ItemsSource = list_objects_3d;
            page.Load(ID, A_ID, O_ID);

            general = new Controls.General();
            general.Load(page.Width, page.Height, general.Light);
            general.frame.Navigate(page);
            general.ShowDialog();
        }

        /// <summary>
        /// Refresh clears the scene without recalculating: rings, shrapnel line and placed objects
        /// stay gone until the next Run.
        /// </summary>
        private void btn_tool_reflesh_Click(object sender, RoutedEventArgs e)
        {
            Clear();
        }

        private void btn_tool_save_Click(object sender, RoutedEventArgs e)
        {
            Save();
        }

        private void btn_tool_exit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Resizes the grid from the width and height boxes and shows their product as the area;
        /// for example, 10 and 20 give 200. Width and height are parsed before anything is set, but
        /// a line thickness that does not parse throws after the grid is resized, leaving the area
        /// as it was.
        /// </summary>
        private void txt_general_width_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                double w = Convert.ToDouble(txt_general_width.Text);
                double h = Convert.ToDouble(txt_general_height.Text);

                gridLinesVisual3D.Width = w;
                gridLinesVisual3D.Length = h;
                gridLinesVisual3D.Thickness = Convert.ToDouble(txt_general_line.Text);

                txt_general_area.Text = (w * h).ToString();
            }
            catch { }
        }

        /// <summary>
        /// Any change to the speed text recalculates the shrapnel result at once, and Shrapnel
        /// shows its own errors.
        /// </summary>
        private void txt_shrapnel_speed_TextChanged(object sender, TextChangedEventArgs e)
        {
            Shrapnel();
        }

        /// <summary>
        /// Shows the mouse position relative to the window in the general X and Y boxes, and the
        /// viewport's cursor point in the camera boxes, rounded to two decimals, so 3.14159 shows
        /// as 3.14.
        /// </summary>
        private void helix_view_MouseMove(object sender, MouseEventArgs e)
        {
            string xx = e.GetPosition(this).X.ToString();
            string yy = e.GetPosition(this).Y.ToString();

            try
            {
                // CursorPosition is nullable; reading Value while it is null throws, and the empty
                // catch then leaves the camera boxes unchanged.
                camera_x = Math.Round(view_port_3d.CursorPosition.Value.X, 2).ToString();
                camera_y = Math.Round(view_port_3d.CursorPosition.Value.Y, 2).ToString();
                camera_z = Math.Round(view_port_3d.CursorPosition.Value.Z, 2).ToString();

                txt_camera_position_x.Text = camera_x;
                txt_camera_position_y.Text = camera_y;
                txt_camera_position_z.Text = camera_z;
                txt_camera_field.Text = view_port_3d.Cursor.ToString();
            }
            catch { }

            // If the cursor position could not be read, the previous coordinates are shown again;
            // before the first successful read they are empty.
            lbl_point.Content = camera_x + "," + camera_y + "," + camera_z;
            txt_general_x.Text = xx;
            txt_general_y.Text = yy;
        }

        private void btn_select_explosives_Click(object sender, RoutedEventArgs e)
        {
            Explosive();
        }

        private void txt_effect_weight_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any change to weight or mass refills the boxes from the model that Run would use.
            // Its own write-back to txt_effect_mass re-enters this handler. Text that does not
            // parse yet, while the user types, is left to Run to report.
            try
            {
                if (E_TYPE == (int)Types.LAB) Learning();
                else if (cmb_formules.SelectedIndex == 0) Kingery_Bulmash();
                else Sadovsky();
            }
            catch { }
        }

        private void txt_reaction_zone_1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    Clear();

                    TextBox textBox = sender as TextBox;
                    double value = Convert.ToDouble(textBox.Text);
                    // The Tag on each reaction-zone box (1 to 4) tells get_Reaction which zone
                    // level the typed value belongs to. The other three boxes and the weight are
                    // then filled from the result. The inverse always uses Kingery-Bulmash,
                    // whatever formula is selected, fed first with the window's current inputs.
                    int lvl = Convert.ToInt32(textBox.Tag.ToString());

                    Kingery_Bulmash();

                    var r = kingery_Bulmash.get_Reaction(value, lvl);

                    // get_Reaction's tuple holds the weight as Item1 and the four zone values as
                    // Item2 to Item5; the weight is written last, just before Run, which reads it.
                    txt_reaction_zone_1.Text = r.Item2;
                    txt_reaction_zone_2.Text = r.Item3;
                    txt_reaction_zone_3.Text = r.Item4;
                    txt_reaction_zone_4.Text = r.Item5;
                    txt_effect_weight.Text = r.Item1;
                    Run();
                    MessageBox.Show("Weight: " + r.Item1);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Opens the level details window when the pointer moves over the level grid.
        /// </summary>
        private void grid_Level_MouseMove(object sender, MouseEventArgs e)
        {
            // One details window at a time: while it is open, moving over the grid opens no other.
            if (general_details != null && general_details.IsVisible) return;

            // The second argument is the window height less the grid height and 335, so 900 - (200
            // + 335) = 365; the weight box is copied across each time.
            page_details.Properties(Classes.Models.Types.D3, ((this.Height) - (grid_Level.Height + 335)));
            page_details.txt_weight.Text = txt_effect_weight.Text;

            // A new details window is created and shown, without being modal.
            general_details = new Controls.General();
            general_details.Load(page_details.Width, page_details.Height, general_details.Dark);
            general_details.frame.Navigate(page_details);
            general_details.Show();
        }

        /// <summary>
        /// Builds every parameter first, so a box that does not parse throws before setCommand and
        /// nothing is written; the message is shown instead. ex_GPa is always stored as 0, and the
        /// row updated is the one whose id was given to Load.
        /// </summary>
        private void Save()
        {
            try
            {
                List<SqlParameter> parameters = new List<SqlParameter>()
                {
                    new SqlParameter(){ParameterName="@E_ID",SqlDbType=SqlDbType.Int, Value=E_ID},
                    new SqlParameter(){ParameterName="@general_Line",SqlDbType=SqlDbType.Float, Value=Convert.ToDouble(txt_general_line.Text)},
                    new SqlParameter(){ParameterName="@general_Area",SqlDbType=SqlDbType.Float, Value=Convert.ToDouble(txt_general_area.Text)},

                    new SqlParameter(){ParameterName="@ex_Gravity",SqlDbType=SqlDbType.Float, Value=Convert.ToDouble(txt_explosive_gravity.Text)},
                    new SqlParameter(){ParameterName="@ex_Atm",SqlDbType=SqlDbType.Float, Value=Convert.ToDouble(txt_explosive_atm.Text)},

                    new SqlParameter(){ParameterName="@ex_GPa",SqlDbType=SqlDbType.Float, Value=0.0},
                    new SqlParameter(){ParameterName="@ex_QTNT",SqlDbType=SqlDbType.Float, Value=Convert.ToDouble(txt_explosive_QTNT.Text)},
                    new SqlParameter(){ParameterName="@ex_Pressure",SqlDbType=SqlDbType.Float, Value=Convert.ToDouble(txt_explosive_pressure.Text)},

                    new SqlParameter(){ParameterName="@ex_Select_Formule",SqlDbType=SqlDbType.Int, Value=F_TYPE},
                    new SqlParameter(){ParameterName="@ex_Select_Equivalent",SqlDbType=SqlDbType.Int, Value=EQ_TYPE},

                    new SqlParameter(){ParameterName="@ex_Mass",SqlDbType=SqlDbType.Float, Value=Convert.ToDouble(txt_effect_mass.Text)},
                    new SqlParameter(){ParameterName="@ex_Weight",SqlDbType=SqlDbType.Float, Value=Convert.ToDouble(txt_effect_weight.Text)},

                    new SqlParameter(){ParameterName="@sh_Angle",SqlDbType=SqlDbType.Float, Value=Convert.ToDouble(txt_shrapnel_angle.Text)},
                    new SqlParameter(){ParameterName="@sh_Gravity",SqlDbType=SqlDbType.Float, Value=Convert.ToDouble(txt_shrapnel_gravity.Text)},
                    new SqlParameter(){ParameterName="@sh_Area",SqlDbType=SqlDbType.Float, Value=Convert.ToDouble(txt_shrapnel_area.Text)},
                    new SqlParameter(){ParameterName="@sh_Initial_Height",SqlDbType=SqlDbType.Float, Value=Convert.ToDouble(txt_shrapnel_height.Text)},
                    new SqlParameter(){ParameterName="@sh_Drag_Coeffienty",SqlDbType=SqlDbType.Float, Value=Convert.ToDouble(txt_shrapnel_coefficient.Text)},
                    new SqlParameter(){ParameterName="@sh_Air_Desinty",SqlDbType=SqlDbType.Float, Value=Convert.ToDouble(txt_shrapnel_air_desinty.Text)},
                    new SqlParameter(){ParameterName="@sh_Gurnel_Select",SqlDbType=SqlDbType.Int, Value=select_gurney},
                    new SqlParameter(){ParameterName="@sh_Gurney",SqlDbType=SqlDbType.Float, Value=Convert.ToDouble(txt_shrapnel_gurney.Text)},
                    new SqlParameter(){ParameterName="@sh_Mass",SqlDbType=SqlDbType.Float, Value=Convert.ToDouble(txt_shrapnel_case_mass.Text)},
                    new SqlParameter(){ParameterName="@sh_Initial_Speed",SqlDbType=SqlDbType.Float, Value=Convert.ToDouble(txt_shrapnel_speed.Text)},
                };

                // setCommand reports success as a bool, shown as Saved or Not saved.
                bool r = db.setCommand("update D3D set E_ID=@E_ID,general_Area=@general_Area,general_Line=@general_Line,ex_Gravity=@ex_Gravity,ex_Atm=@ex_Atm,ex_GPa=@ex_GPa,ex_QTNT=@ex_QTNT,ex_Pressure=@ex_Pressure,ex_Select_Formule=@ex_Select_Formule,ex_Select_Equivalent=@ex_Select_Equivalent,ex_Mass=@ex_Mass,ex_Weight=@ex_Weight,sh_Angle=@sh_Angle,sh_Gravity=@sh_Gravity,sh_Area=@sh_Area,sh_Initial_Height=@sh_Initial_Height,sh_Drag_Coeffienty=@sh_Drag_Coeffienty,sh_Air_Desinty=@sh_Air_Desinty,sh_Gurnel_Select=@sh_Gurnel_Select,sh_Gurney=@sh_Gurney,sh_Mass=@sh_Mass,sh_Initial_Speed=@sh_Initial_Speed where id=" + ID, parameters);
                if (r) MessageBox.Show("Saved.");
                else MessageBox.Show("Not saved.");

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Objects()
        {
        }

        /// <summary>
        /// Adds an ellipsoid at the origin with horizontal radius size and vertical radius z; color
        /// holds alpha, red, green and blue in that order, as in the other draw helpers.
        /// </summary>
        private void set_Circle(double size, double z, byte[] color)
        {
            EllipsoidVisual3D ellipsoidVisual3D = new EllipsoidVisual3D();
            ellipsoidVisual3D.Center = new Point3D(0, 0, 0);
            ellipsoidVisual3D.RadiusX = size;
            ellipsoidVisual3D.RadiusY = size;
            ellipsoidVisual3D.RadiusZ = z;
            ellipsoidVisual3D.Fill = new SolidColorBrush(Color.FromArgb(color[0], color[1], color[2], color[3]));
            view_port_3d.Children.Add(ellipsoidVisual3D);
        }

        private void draw_Line(double size, byte[] color)
        {
            // The same LinesVisual3D instance is reused on every call. It is removed and then
            // re-added, so the viewport never holds it twice, and its points are cleared, so it
            // shows this run's segment only.
            if (line != null)
                view_port_3d.Children.Remove(line);

            line.Points.Clear();
            line.Points.Add(new Point3D(0, 0, 0));
            line.Points.Add(new Point3D(size, 0, 0));

            line.Thickness = 1;
            line.Color = Color.FromArgb(color[0], color[1], color[2], color[3]);

            view_port_3d.Children.Add(line);
        }

        public GeometryModel3D StreamLinesModel { get; set; }

        /// <summary>
        /// Adds a ring centred on the origin, its diameter widened by get_Meter and its tube 0.09
        /// thick.
        /// </summary>
        private void draw_Circle(double radius, byte[] color)
        {
            TorusVisual3D torusVisual3D = new TorusVisual3D();
            torusVisual3D.Fill = new SolidColorBrush(Color.FromArgb(color[0], color[1], color[2], color[3]));
            torusVisual3D.TorusDiameter = get_Meter(radius);
            torusVisual3D.TubeDiameter = 0.09;
            view_port_3d.Children.Add(torusVisual3D);
        }

        /// <summary>
        /// Redraws the zones: Clear first empties the viewport, then each effect area becomes a
        /// ring at its distance, coloured by level. Level 1 is a fixed grey; for levels 2, 3 and 4
        /// one colour counter rises by 2, 3 and 4 per ring, so successive rings of one level differ
        /// in shade. Areas with any other level are skipped.
        /// </summary>
        private void draw_Effect(List<Classes.Models.Effect_Area> effect_Area)
        {
            Clear();

            meshBuilder = new MeshBuilder(true, true);

            byte p = 0;
            byte k = 75;
            byte m = 0;

            foreach (Classes.Models.Effect_Area ef in effect_Area)
            {
                if (ef.level == 1)
                {
                    draw_Circle(ef.distance, new byte[] { 255, 182, 182, 182 });
                }
                else if (ef.level == 2)
                {
                    p += 2;
                    draw_Circle(ef.distance, new byte[] { 255, 255, p, p });
                }
                else if (ef.level == 3)
                {
                    k += 3;
                    draw_Circle(ef.distance, new byte[] { 255, 255, k, 20 });
                }
                else if (ef.level == 4)
                {
                    m += 4;
                    draw_Circle(ef.distance, new byte[] { 255, m, 170, m });
                }

                // The counters are clamped after each ring is drawn, so a drawn value can sit up
                // to one step above its cap (p is drawn as 86, then 87), but it stays far below
                // 255 and the byte counters cannot wrap.
                if (p >= 85) p = 85;
                if (k >= 100) k = 100;
                if (m >= 85) m = 85;
            }
        }

        /// <summary>
        /// Maps a radius to the ring diameter: even values add 1 and all others add 2, so 4 gives
        /// 5, 3 gives 5 and 2.5 gives 4.5.
        /// </summary>
        double get_Meter(double radius)
        {
            return radius % 2 == 0 ? radius + 1 : radius + 2;
        }

        /// <summary>
        /// A click in placement mode adds a cube at the cursor through component_Model; only a cube
        /// that was actually placed joins list_objects_3d, and the mode stays on for further
        /// clicks.
        /// </summary>
        private void view_port_3d_MouseDown(object sender, MouseButtonEventArgs e)
        {
            object_model = null;

            if (C_TYPE == 1)
            {
                object_model = component_Model("Human", System.Windows.Media.Colors.AntiqueWhite);
            }
            else if (C_TYPE == 2)
            {
                object_model = component_Model("Struct", System.Windows.Media.Colors.LightGray);
            }
            else if (C_TYPE == 3)
            {
                object_model = component_Model("Animal", System.Windows.Media.Colors.Aqua);
            }

            if (object_model != null)
            {
                list_objects_3d.Add(object_model);
            }
        }

        private Classes.Models.Objects_3D component_Model(string name,Color color)
        {
            CubeVisual3D cubeVisual3D = new CubeVisual3D();

            // CursorPosition is nullable: with the cursor off the ground plane nothing is placed.
            if (view_port_3d.CursorPosition == null) return null;
            double x = view_port_3d.CursorPosition.Value.X;
            double y = view_port_3d.CursorPosition.Value.Y;

            cubeVisual3D.SetName(name);
            cubeVisual3D.Center = new Point3D(x, y, 0);

            cubeVisual3D.Fill = new SolidColorBrush(color);

            // Straight-line distance on the ground plane from the charge at the origin; every
            // Incident, Reflected and Time value stored for the object comes from this r.
            double r = Math.Sqrt(Math.Pow(x, 2) + Math.Pow(y, 2));

            // Blast_Parameters returns null when E_TYPE is neither LAB nor EQ, or when the formula
            // index is not 0 or 1. No model gives the object's values then, so nothing is placed.
            var i = Blast_Parameters(r);
            if (i == null) return null;

            double p = i.Item1;
            double f = i.Item2;
            double t = i.Item3;

            // The cube reaches the viewport only after its blast values exist, so no cube is shown
            // without values to list.
            view_port_3d.Children.Add(cubeVisual3D);

            // The cube's hash code serves as its index text and Effect is always Danger; all
            // numbers are stored as text.
            object_model = new Classes.Models.Objects_3D()
            {
                Index = cubeVisual3D.GetHashCode().ToString(),
                Object = cubeVisual3D.GetName(),
                component = cubeVisual3D,
                Incident = p.ToString(),
                Reflected = f.ToString(),
                Time = t.ToString(),
                Meter = r.ToString(),
                Effect = "Danger" };

            return object_model;
        }

        private void check_shrapnel_gurney_Checked(object sender, RoutedEventArgs e)
        {
            // 1 means Gurney-derived speed and 2 means manual speed. This handler is wired to both
            // Checked and Unchecked.
            if (check_shrapnel_gurney.IsChecked.Value) select_gurney = 1;
            else select_gurney = 2;
        }

        private void btn_camera_target_top_Click(object sender, RoutedEventArgs e)
        {
            // Each press steps the target one unit and moves it there.
            view_port_3d.CameraController.CameraTarget = new Point3D(left_right, ++top_bottom, 0);
        }

        /// <summary>
        /// Down, right and left follow the same pattern on the shared counters, so pressing top and
        /// then right puts the target at (1, 1, 0).
        /// </summary>
        private void btn_camera_target_bottom_Click(object sender, RoutedEventArgs e)
        {
            view_port_3d.CameraController.CameraTarget = new Point3D(left_right, --top_bottom, 0);
        }

        private void btn_camera_target_right_Click(object sender, RoutedEventArgs e)
        {
            view_port_3d.CameraController.CameraTarget = new Point3D(++left_right, top_bottom, 0);
        }

        private void btn_camera_target_left_Click(object sender, RoutedEventArgs e)
        {
            view_port_3d.CameraController.CameraTarget = new Point3D(--left_right, top_bottom, 0);
        }

        /// <summary>
        /// Human placement mode; the cross cursor marks the mode as on until another mode or none
        /// is chosen.
        /// </summary>
        private void btn_object_human_Click(object sender, RoutedEventArgs e)
        {
            C_TYPE = 1;
            view_port_3d.Cursor = Cursors.Cross;
        }

        private void btn_select_explosives_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void btn_object_struct_Click(object sender, RoutedEventArgs e)
        {
            C_TYPE = 2;
            view_port_3d.Cursor = Cursors.Cross;
        }

        private void btn_object_animal_Click(object sender, RoutedEventArgs e)
        {
            C_TYPE = 3;
            view_port_3d.Cursor = Cursors.Cross;
        }

        /// <summary>
        /// Ends placement: -1 matches no mode in view_port_3d_MouseDown, and the arrow cursor
        /// returns.
        /// </summary>
        private void btn_object_none_Click(object sender, RoutedEventArgs e)
        {
            C_TYPE = -1;
            view_port_3d.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// True while the toolbox is expanded; it starts expanded.
        /// </summary>
        bool status_toolbox_hide = true;

        /// <summary>
        /// Toggles the toolbox between a 66 by 60 stub, with its tab control, object bar and menu
        /// hidden, and the full 400 by 442 panel with them shown.
        /// </summary>
        private void btn_toolbox_hide_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (status_toolbox_hide)
            {
                status_toolbox_hide = false;

                toolbox_main.Height = 60;
                toolbox_main.Width = 66;
                toolbox_tabcontrol_main.Visibility = Visibility.Hidden;
                toolbox_object.Visibility = Visibility.Hidden;
                toolbox_menu.Visibility = Visibility.Hidden;
            }
            else
            {
                status_toolbox_hide = true;

                toolbox_main.Height = 442;
                toolbox_main.Width = 400;
                toolbox_tabcontrol_main.Visibility = Visibility.Visible;
                toolbox_object.Visibility = Visibility.Visible;
                toolbox_menu.Visibility = Visibility.Visible;
            }
        }
    }
}
