/*
 * A blast simulation panel where the user picks one of two equation models (index 0
 * Kingery_Bulmash, 1 Sadovsky) and an equivalence mode. The matching model object reads the text
 * boxes and writes GPa, QTNT and mass back into them. Calculate then runs that model, binds its
 * list to the data grid and draws five flat reference bands on the chart. Both model objects are
 * fields held for the control's lifetime, and Print hands the report panel to the shared Methods
 * helper.
 */
using ELREREX.Classes;
using ELREREX.Classes.Equations;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Media;
using WpfCharts;

namespace ELREREX.Controls.Lab.Simulation
{
    public partial class Blast : UserControl
    {
        Database db = new Database();
        Methods methods = new Methods();
        Kingery_Bulmash kingery_Bulmash = new Kingery_Bulmash();
        Sadovsky sadovsky = new Sadovsky();

        public List<string> Axes;
        public List<double> S_Distance;
        public ObservableCollection<ChartLine> Lines;

        public Blast()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The order matters: get_Equivalent loads the model's inputs and writes back QTNT before
        /// Calculate uses them. The chart step does not depend on either. An exception, such as an
        /// input that does not parse, is shown and stops the later steps.
        /// </summary>
        private void btn_calculate_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                get_Equivalent();
                get_Load();
                get_Blast_Chart();
            }
            catch (Exception ex) { System.Windows.MessageBox.Show(ex.Message); }
        }

        private void btn_print_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            methods.Print(ReportPanel);
        }

        #region -- events --

        /// <summary>
        /// Recomputes the equivalence on each keystroke; a partial or empty number throws and is
        /// swallowed, so the previous outputs stay on screen.
        /// </summary>
        private void txt_weight_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                get_Equivalent();
            }
            catch { }
        }

        private void txt_pressure_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                get_Equivalent();
            }
            catch { }
        }

        /// <summary>
        /// Index 0 hides the pressure input because that mode passes the QTNT box's number instead;
        /// other indexes show it. Hiding does not clear the typed text.
        /// </summary>
        private void cmb_equivalent_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (cmb_equivalent.SelectedIndex == 0)
                {
                    lbl_pressure.Visibility = System.Windows.Visibility.Hidden;
                    txt_pressure.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    lbl_pressure.Visibility = System.Windows.Visibility.Visible;
                    txt_pressure.Visibility = System.Windows.Visibility.Visible;
                }
            }
            catch { }
        }

        #endregion

        #region -- sub routine --

        /// <summary>
        /// Builds eight axis labels "1" to "8" and five lines of eight equal points each, so every
        /// line is flat at its value: 0.8, 0.6, 0.4, 0.2 and 0.1 across all labels. Each line's
        /// colour comes from its r, g, b and alpha arguments, used for both stroke and fill.
        /// </summary>
        public void get_Blast_Chart()
        {
            Axes = new List<string>();
            for (int i = 1; i <= 8; i++) Axes.Add(i.ToString());

            Lines = new ObservableCollection<ChartLine>();
            set_Line(ref Lines, 0.8, Colors.Red, 127, 185, 127, 128, 0.1, "Hafif Etki");
            set_Line(ref Lines, 0.6, Colors.Red, 185, 127, 185, 128, 0.1, "Yaralanma");
            set_Line(ref Lines, 0.4, Colors.Red, 255, 185, 74, 158, 0.1, "Hasar");
            set_Line(ref Lines, 0.2, Colors.Red, 255, 69, 82, 128, 0.1, "Ağır Hasar");
            set_Line(ref Lines, 0.1, Colors.Red, 255, 0, 0, 128, 0.1, "Ölümcül");

            // Clearing both properties before assigning the new lists means the chart never holds
            // the new axis with the old lines, or the reverse, between the assignments.
            chart_blast.Lines = null;
            chart_blast.Axis = null;
            chart_blast.Axis = Axes;
            chart_blast.Lines = Lines;
        }
        /// <summary>
        /// Lines is passed by ref but only added to. S_Distance is replaced by a new list on each
        /// call, so after get_Blast_Chart it holds only the last line's points.
        /// </summary>
        private void set_Line(ref ObservableCollection<ChartLine> Lines, double value, Color color, byte r, byte g, byte b, byte alpha, double lineThick, string name)
        {
            S_Distance = new List<double>();
            S_Distance.Add(value);
            S_Distance.Add(value);
            S_Distance.Add(value);
            S_Distance.Add(value);
            S_Distance.Add(value);
            S_Distance.Add(value);
            S_Distance.Add(value);
            S_Distance.Add(value);

            Lines.Add(new ChartLine() { LineColor = Color.FromArgb(alpha, r, g, b), FillColor = Color.FromArgb(alpha, r, g, b), LineThickness = lineThick, PointDataSource = S_Distance, Name = name });
        }

        #endregion

        #region -- methods --

        /// <summary>
        /// An index other than 0 or 1 matches no case and leaves the output boxes unchanged.
        /// </summary>
        private void get_Equivalent()
        {
            switch (cmb_equations.SelectedIndex)
            {
                case 0: Kingery_Bulmash(); break;
                case 1: Sadovsky(); break;
            }
        }
        private void get_Load()
        {
            // Clearing the source first means a failing Calculate, or an index other than 0 or 1,
            // leaves the grid empty rather than showing the last result.
            dataGrid_blast.ItemsSource = null;
            switch (cmb_equations.SelectedIndex)
            {
                case 0: { kingery_Bulmash.Calculate(); dataGrid_blast.ItemsSource = kingery_Bulmash.get_List(); } break;
                case 1: { sadovsky.Calculate(); dataGrid_blast.ItemsSource = sadovsky.get_List(); } break;
            }
        }
        /// <summary>
        /// An input that does not parse throws to the caller: the text boxes' handlers ignore it
        /// while the user types, and Calculate shows it.
        /// </summary>
        private void Kingery_Bulmash()
        {
            // In mode 0 the QTNT box is an input, parsed here and then overwritten by the model's
            // QTNT below; in any other mode the raw pressure text goes to the model instead.
            if (cmb_equivalent.SelectedIndex == 0) kingery_Bulmash.Properties(txt_weight.Text, txt_gravity.Text, Convert.ToDouble(txt_QTNT.Text));
            else kingery_Bulmash.Properties(txt_weight.Text, txt_gravity.Text, txt_pressure.Text);

            txt_GPa.Text = kingery_Bulmash.GPa.ToString();
            txt_QTNT.Text = kingery_Bulmash.QTNT.ToString();
            txt_mass.Text = kingery_Bulmash.mass.ToString();
        }
        private void Sadovsky()
        {
            if (cmb_equivalent.SelectedIndex == 0) sadovsky.Properties(txt_weight.Text, txt_gravity.Text, Convert.ToDouble(txt_QTNT.Text));
            else sadovsky.Properties(txt_weight.Text, txt_gravity.Text, txt_pressure.Text);

            txt_GPa.Text = sadovsky.GPa.ToString();
            txt_QTNT.Text = sadovsky.QTNT.ToString();
            txt_mass.Text = sadovsky.mass.ToString();
        }

        #endregion

    }
}
