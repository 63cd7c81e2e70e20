using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;

namespace ELREREX.Forms._3D {
    public partial class Components : Page {
        /// <summary>
        /// Used only to find the 3D panel window by name.
        /// </summary>
        ELREREX.Classes.Methods methods = new ELREREX.Classes.Methods();

        //----------------------------------------------------------------------------//
        /// <summary> constructor. </summary>
        public Components() {
            InitializeComponent();
        }

        //----------------------------------------------------------------------------//
        /// <summary> public function. </summary>
        Panel panel;
        public void Load(List<ELREREX.Classes.Models.Objects_3D> components) {
            // The panel is found on each Load, and Close needs it, so clicking Close before Load
            // throws.
            panel = (Panel)methods.getWindow("Panel_3D");

            //1. Reload
            dataGrid_components.ItemsSource = null;
            dataGrid_components.ItemsSource = components;
        }

        //----------------------------------------------------------------------------//
        /// <summary>  MouseLeave. </summary>
        /// <param name="sender"> object sender. </param>
        /// <param name="e"> object e.</param>
        private void Window_MouseLeave(object sender, MouseEventArgs e) {
        }

        //----------------------------------------------------------------------------//
        /// <summary> Close. </summary>
        /// <param name="sender"> object sender. </param>
        /// <param name="e"> object e.</param>
        private void btn_close_Click(object sender, RoutedEventArgs e) {
            // Closes the container that hosts this page, not the page.
            panel.general_components.Close();
        }

        //----------------------------------------------------------------------------//
        /// <summary> click delete. </summary>
        /// <param name="sender"> object sender. </param>
        /// <param name="e"> object e.</param>
        private void context_menu_delete_Click(object sender, RoutedEventArgs e) {
            try {
                // The grid shows the panel's own list, so the object leaves the scene and the list.
                ELREREX.Classes.Models.Objects_3D obj = (ELREREX.Classes.Models.Objects_3D)dataGrid_components.SelectedItems[0];
                List<ELREREX.Classes.Models.Objects_3D> components = (List<ELREREX.Classes.Models.Objects_3D>)dataGrid_components.ItemsSource;

                panel.view_port_3d.Children.Remove(obj.component);
                components.Remove(obj);
                Load(components);
            }
            catch {

            }
        }

        //----------------------------------------------------------------------------//
        /// <summary> SelectedCellsChanged. </summary>
        /// <param name="sender"> object sender. </param>
        /// <param name="e"> object e.</param>
        private void dataGrid_components_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e) {
            try {
                // Shows the effects only for the first selected object; an empty selection throws
                // and is ignored.
                ELREREX.Classes.Models.Objects_3D obj = (ELREREX.Classes.Models.Objects_3D)dataGrid_components.SelectedItems[0];

                // Incident and Time are converted to double here; a value that cannot be converted
                // leaves the effects panel unchanged.
                double incident = Convert.ToDouble(obj.Incident);
                double time = Convert.ToDouble(obj.Time);
                // The panel becomes visible even when Object is neither "Human" nor "Struct", in
                // which case it keeps its earlier content.
                control_Effects.Visibility = Visibility.Visible;
                if (obj.Object == "Human") control_Effects.Load(incident, time, ELREREX.Classes.Models.Effect_Types.Human);
                else if (obj.Object == "Struct") control_Effects.Load(incident, time, ELREREX.Classes.Models.Effect_Types.Struct);
            }
            catch {

            }
        }
    }
}
