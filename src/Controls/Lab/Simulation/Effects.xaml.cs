/*
 * A panel that shows the expected effects of a blast pressure on people or structures. Load stores
 * the pressure, time and type and greys every level label through Reflest. It then opens the tab
 * for the type and marks in red the labels whose level the Classes.Effects helper reports. The
 * human tab fills a general description and marks one ear and one lung level. The structure tab
 * marks one of six general levels.
 */
using ELREREX.Classes;
using ELREREX.Classes.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MessageBox = System.Windows.MessageBox;

namespace ELREREX.Controls.Lab.Simulation
{
    public partial class Effects : UserControl
    {
        Effect_Types type;
        Classes.Effects effect = new Classes.Effects();
        double pressure = 0;
        double time = 0;
        /// <summary>
        /// Shared by Human and Struct; it carries each lookup's result from the helper call to the
        /// switch that colours a label.
        /// </summary>
        int level = 0;

        public Effects()
        {
            InitializeComponent();
        }

        #region -- events --

        /// <summary>
        /// Only hides the control, so the helper, the fields and the label colours stay as they are
        /// until the next Load.
        /// </summary>
        private void btn_hidden_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Visibility = Visibility.Hidden;
        }

        #endregion

        #region -- methods --

        /// <summary>
        /// A type matching neither case still greys every label but changes no tab and marks
        /// nothing.
        /// </summary>
        public void Load(double pressure, double time, Effect_Types type)
        {
            this.pressure = pressure;
            this.time = time;
            this.type = type;

            // Greying first is needed because an earlier Load may have left labels red; without
            // it, marks from different pressures would pile up.
            Reflest();
            switch (type)
            {
                case Effect_Types.Human: tab_control_effect.SelectedIndex = 0; Human(); break;
                case Effect_Types.Struct: tab_control_effect.SelectedIndex = 1; Struct(); break;
            }
        }

        private void Human()
        {
            // The description is shown as the label's Content; the type's integer value selects
            // the category.
            txt_human_general_description.Content = effect.get_General(pressure, (int)type);

            // level is set through ref. Reflest sets it to 0 beforehand, and it is set back to 0
            // before the lung check, so a value not handled below leaves every label grey.
            effect.get_Ear(pressure, ref level);

            // Only levels 1 and 2 have ear labels; any other value marks none.
            switch (level)
            {
                case 1: txt_human_ear_level_I.Foreground = Brushes.Red; txt_human_ear_level_I.BorderBrush = Brushes.Red; break;
                case 2: txt_human_ear_level_II.Foreground = Brushes.Red; txt_human_ear_level_II.BorderBrush = Brushes.Red; break;
            }

            level = 0;
            effect.get_Lung(pressure, ref level);

            switch (level)
            {
                case 1: txt_human_lung_level_I.Foreground = Brushes.Red; txt_human_lung_level_I.BorderBrush = Brushes.Red; break;
                case 2: txt_human_lung_level_II.Foreground = Brushes.Red; txt_human_lung_level_II.BorderBrush = Brushes.Red; break;
                case 3: txt_human_lung_level_III.Foreground = Brushes.Red; txt_human_lung_level_III.BorderBrush = Brushes.Red; break;
                case 4: txt_human_lung_level_IV.Foreground = Brushes.Red; txt_human_lung_level_IV.BorderBrush = Brushes.Red; break;
                case 5: txt_human_lung_level_V.Foreground = Brushes.Red; txt_human_lung_level_V.BorderBrush = Brushes.Red; break;
            }
        }
        /// <summary>
        /// Always calls the general lookup with the structure category, then reads the level that
        /// the lookup leaves behind through get_Level.
        /// </summary>
        private void Struct()
        {
            effect.get_General(pressure, (int)Effect_Types.Struct);
            level = effect.get_Level();

            switch (level)
            {
                case 1: txt_struct_general_level_I.Foreground = Brushes.Red; txt_struct_general_level_I.BorderBrush = Brushes.Red; break;
                case 2: txt_struct_general_level_II.Foreground = Brushes.Red; txt_struct_general_level_II.BorderBrush = Brushes.Red; break;
                case 3: txt_struct_general_level_III.Foreground = Brushes.Red; txt_struct_general_level_III.BorderBrush = Brushes.Red; break;
                case 4: txt_struct_general_level_IV.Foreground = Brushes.Red; txt_struct_general_level_IV.BorderBrush = Brushes.Red; break;
                case 5: txt_struct_general_level_V.Foreground = Brushes.Red; txt_struct_general_level_V.BorderBrush = Brushes.Red; break;
                case 6: txt_struct_general_level_VI.Foreground = Brushes.Red; txt_struct_general_level_VI.BorderBrush = Brushes.Red; break;
            }
        }
        /// <summary>
        /// Resets level and every ear, lung and structure label, including those on the tab not
        /// being shown, so switching type also clears the other tab's marks.
        /// </summary>
        private void Reflest()
        {
            level = 0;

            txt_human_ear_level_I.Foreground = Brushes.Gray; txt_human_ear_level_I.BorderBrush = Brushes.Gray;
            txt_human_ear_level_II.Foreground = Brushes.Gray; txt_human_ear_level_II.BorderBrush = Brushes.Gray;

            txt_human_lung_level_I.Foreground = Brushes.Gray; txt_human_lung_level_I.BorderBrush = Brushes.Gray;
            txt_human_lung_level_II.Foreground = Brushes.Gray; txt_human_lung_level_II.BorderBrush = Brushes.Gray;
            txt_human_lung_level_III.Foreground = Brushes.Gray; txt_human_lung_level_III.BorderBrush = Brushes.Gray;
            txt_human_lung_level_IV.Foreground = Brushes.Gray; txt_human_lung_level_IV.BorderBrush = Brushes.Gray;
            txt_human_lung_level_V.Foreground = Brushes.Gray; txt_human_lung_level_V.BorderBrush = Brushes.Gray;

            txt_struct_general_level_I.Foreground = Brushes.Gray; txt_struct_general_level_I.BorderBrush = Brushes.Gray;
            txt_struct_general_level_II.Foreground = Brushes.Gray; txt_struct_general_level_II.BorderBrush = Brushes.Gray;
            txt_struct_general_level_III.Foreground = Brushes.Gray; txt_struct_general_level_III.BorderBrush = Brushes.Gray;
            txt_struct_general_level_V.Foreground = Brushes.Gray; txt_struct_general_level_V.BorderBrush = Brushes.Gray;
            txt_struct_general_level_IV.Foreground = Brushes.Gray; txt_struct_general_level_IV.BorderBrush = Brushes.Gray;
            txt_struct_general_level_VI.Foreground = Brushes.Gray; txt_struct_general_level_VI.BorderBrush = Brushes.Gray;
        }

        #endregion
    }

    /// <summary>
    /// A plain record of an integer id and four string properties, each with a public getter and
    /// setter.
    /// </summary>
    public class Effective
    {
        public int id { set; get; }
        public string weight { set; get; }
        public string pressure { set; get; }
        public string meter { set; get; }
        public string effect { set; get; }
    }
}
