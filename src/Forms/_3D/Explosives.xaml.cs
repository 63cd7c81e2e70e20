/*
 * Shows explosives in two grids, one filled from View_Equivalents and one from Explosive rows with
 * type 1. Selecting a row in either grid stores that row's first column as the current explosive
 * id. The select button hands that id to the 3D panel or the map panel, chosen by the mode passed
 * to Load, and then closes that panel's general member. Load must run before the button is used,
 * because it sets both the mode and the grid data.
 */
using ELREREX.Classes.Models;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ELREREX.Forms._3D
{
    /// <summary>
    /// Логика взаимодействия для Explosives.xaml
    /// </summary>
    public partial class Explosives : Page
    {


        private Classes.Database db = new Classes.Database();

        private Types types;
        /// <summary>
        /// Stays -1 until a row is selected, so pressing the button first passes -1 to the panel.
        /// </summary>
        int E_ID = -1;

        public Explosives()
        {
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
        }

        public void Load(Types types)
        {
            this.types = types;
            dataGrid_explosive_equivalent.ItemsSource = db.getTable("select * from View_Equivalents").DefaultView;
            dataGrid_explosive_lab.ItemsSource = db.getTable("select * from Explosive where type=1").DefaultView;
        }

        public void Select(DataGrid dataGrid)
        {
            if (dataGrid.SelectedItems.Count == 0)
                return;
            System.Data.DataRowView row = dataGrid.SelectedItems[0] as System.Data.DataRowView;
            if (row == null)
                return;
            int col = (dataGrid.CurrentCell.Column.DisplayIndex);
            // Both grids share this field, so the id comes from whichever grid changed selection
            // last.
            this.E_ID = Convert.ToInt32(row.Row[0]);
        }

        private void btn_select_Click(object sender, RoutedEventArgs e)
        {
            // Any mode other than D3 or MAP leaves the click with no effect.
            if (types == Types.D3)
            {
                var panel = (Panel)db.getWindow("Panel_3D");
                panel.Select(E_ID);
                panel.general.Close();
            }
            else if (types == Types.MAP)
            {
                var panel = (Map.Panel)db.getWindow("Panel_MAP");
                panel.Select(E_ID);
                panel.general.Close();
            }
        }
        private void dataGrid_explosive_equivalent_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            this.Select(dataGrid_explosive_equivalent);
        }

        private void dataGrid_explosive_lab_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            this.Select(dataGrid_explosive_lab);
        }
    }
}
