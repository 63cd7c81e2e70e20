/*
 * Maintains three database tables from one window: Action, Equivalents and type 2 Explosive rows.
 * Load fills the three grids and then, through Load_List, the explosive combo. Each grid's
 * selection handler stores the first column of the selected row in a field. The context-menu
 * deletes read that field, while the save buttons pass -1 and build the row from the form fields.
 * Every write shows a message box and then calls Load, so the grids and combo reflect the change.
 * Closing reloads the window found as "Panel_Panel" before this window closes.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;

namespace ELREREX.Forms.Database {
    public partial class Index : Window {
        /// <summary>
        /// Shared helper for every query and command here. getTable results are bound through
        /// DefaultView, and the boolean returned by setCommand decides between the "Saved." and
        /// "Not saved." messages.
        /// </summary>
        ELREREX.Classes.Database db = new ELREREX.Classes.Database();

        //----------------------------------------------------------------------------//
        /// <summary> constructor. </summary>
        public Index() {
            // Builds the XAML controls only; the grids stay empty until Window_Loaded runs Load.
            InitializeComponent();
        }

        //----------------------------------------------------------------------------//
        /// <summary> Loaded. </summary>
        /// <param name="sender"> object sender. </param>
        /// <param name="e"> object e.</param>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // The same Load is called again after every insert or delete, so loading and
            // refreshing follow one path.
            Load();
        }

        //----------------------------------------------------------------------------//
        /// <summary> Populate dataGrids. </summary>
        public void Load() {
            // One try covers all four loads. If the Action query throws, for example, the
            // Equivalents grid, the Explosive grid and the combo keep whatever sources they had
            // before.
            try {
                // Binding a DataView makes each grid item a DataRowView, which is the type the
                // selection handlers cast to.
                dataGrid_actions_list.ItemsSource = db.getTable(@"select * from Action").DefaultView;
                dataGrid_equivalents_list.ItemsSource = db.getTable(@"select * from Equivalents").DefaultView;
                // This grid and the explosive combo show only type 2 rows, the type Action_Explosive
                // inserts with.
                dataGrid_explosive_list.ItemsSource = db.getTable(@"select * from Explosive where type=2").DefaultView;

                // Runs after the grids so that an explosive just added also appears in the combo
                // used for equivalents.
                Load_List();
            }
            catch {

            }
        }

        public void Load_List() {
            try {
                DataView dataView = db.getTable(@"select id,name from Explosive where type=2").DefaultView;
                cmb_actions_explosive.ItemsSource = dataView;
                cmb_actions_explosive.DisplayMemberPath = "name";
                cmb_actions_explosive.SelectedValuePath = "id";
                // Preselects the first explosive so an equivalent can be saved without touching
                // the combo. If the view is empty, nothing is selected and SelectedValue stays
                // null.
                cmb_actions_explosive.SelectedIndex = 0;
            }
            catch {

            }
        }

        //----------------------------------------------------------------------------//
        /// <summary> Action Equivalent. <summary/>
        /// <param name="ID"> int ID. </param>
        /// <param name="type"> add or delete. </param>
        public void Action_Equivalent(int ID, Classes.Operation_Types type) {
            // Add inserts from the form fields and delete deletes the row with the given ID; any
            // other type runs no command and reports "Not saved.".
            try {
                bool saved = false;

                //save
                if (type == Classes.Operation_Types.add) {
                    // Declared before the inner try so the list is still in scope for the insert
                    // below.
                    List<SqlParameter> parameters = null;
                    // Exceptions from reading or parsing the form fields are caught by this inner
                    // catch and do not reach the outer handler.
                    try {
                        // Commas are replaced by dots and the text is read with the invariant
                        // culture, so "1.65" and "1,65" both parse as 1.65 in any culture. Values
                        // are rounded to 7, 5 or 3 places before saving.
                        parameters = new List<SqlParameter> {
                                new SqlParameter { ParameterName = "@E_ID", SqlDbType = SqlDbType.Int   , Value = int.Parse(cmb_actions_explosive.SelectedValue.ToString()) },
                                new SqlParameter { ParameterName = "@density"                , SqlDbType = SqlDbType.Float , Value = Math.Round(float.Parse(txt_equivalent_density.Text.Replace(@",", @"."), CultureInfo.InvariantCulture),7) },
                                new SqlParameter { ParameterName = "@moles"                  , SqlDbType = SqlDbType.Float , Value = Math.Round(float.Parse(txt_equivalent_moles.Text  .Replace(@",", @"."), CultureInfo.InvariantCulture),5) },
                                new SqlParameter { ParameterName = "@heat"                   , SqlDbType = SqlDbType.Float , Value = Math.Round(float.Parse(txt_equivalent_heat.Text   .Replace(@",", @"."), CultureInfo.InvariantCulture),5) },
                                new SqlParameter { ParameterName = "@pressure"               , SqlDbType = SqlDbType.Float , Value = Math.Round(float.Parse(txt_equivalent_pressure.Text.Replace(@",", @"."), CultureInfo.InvariantCulture),3) },

                                new SqlParameter { ParameterName = "@Detonation_Velocity"    , SqlDbType = SqlDbType.Float , Value = Math.Round(float.Parse(txt_equivalent_d_v.Text.Replace(@",", @"."), CultureInfo.InvariantCulture),3) },
                                new SqlParameter { ParameterName = "@TNT_n"                  , SqlDbType = SqlDbType.Float , Value = Math.Round(float.Parse(txt_equivalent_tnt_n.Text.Replace(@",", @"."), CultureInfo.InvariantCulture),3) },
                                new SqlParameter { ParameterName = "@TNT_Q"                  , SqlDbType = SqlDbType.Float , Value = Math.Round(float.Parse(txt_equivalent_tnt_q.Text.Replace(@",", @"."), CultureInfo.InvariantCulture),3) },
                                new SqlParameter { ParameterName = "@TNT_p"                  , SqlDbType = SqlDbType.Float , Value = Math.Round(float.Parse(txt_equivalent_tnt_p.Text.Replace(@",", @"."), CultureInfo.InvariantCulture),3) },
                                new SqlParameter { ParameterName = "@TNT_D"                  , SqlDbType = SqlDbType.Float , Value = Math.Round(float.Parse(txt_equivalent_tnt_d.Text.Replace(@",", @"."), CultureInfo.InvariantCulture),3) },
                                new SqlParameter { ParameterName = "@TNT_Mean"               , SqlDbType = SqlDbType.Float , Value = Math.Round(float.Parse(txt_equivalent_tnt_mean.Text.Replace(@",", @"."), CultureInfo.InvariantCulture),3) },
                                new SqlParameter { ParameterName = "@Gurney"                 , SqlDbType = SqlDbType.Float , Value = Math.Round(float.Parse(txt_equivalent_gurney.Text.Replace(@",", @"."), CultureInfo.InvariantCulture),3) },
                            };
                    }
                    catch {

                    }

                    // SqlClient matches parameters to placeholders by name, so the order of the
                    // list does not matter. E_ID links the new row to the explosive chosen in the
                    // combo.
                    saved = db.setCommand(@"insert into Equivalents (E_ID,density,moles,heat,pressure,Detonation_Velocity,TNT_n,TNT_Q,TNT_p,TNT_D,TNT_Mean,Gurney) values(@E_ID,@density,@moles,@heat,@pressure,@Detonation_Velocity,@TNT_n,@TNT_Q,@TNT_p,@TNT_D,@TNT_Mean,@Gurney)", parameters);
                }
                //delete
                else if (type == Classes.Operation_Types.delete) {
                    // ID is equivalent_ID from the last selection in the equivalents grid; it is 0
                    // until a row has been selected.
                    saved = db.setCommand(@"delete from Equivalents where id=@id", new List<SqlParameter> {
                                new SqlParameter { ParameterName = "@id", SqlDbType = SqlDbType.Int, Value = ID },
                            });
                }

                // MessageBox.Show is modal, so the grids are refreshed only after the user
                // dismisses the message.
                if (saved) System.Windows.MessageBox.Show(@"Saved.");
                else System.Windows.MessageBox.Show(@"Not saved.");

                // Reloads the grids and the combo so the new or removed equivalent shows at once.
                Load();
            }
            catch {
                // Shown for any exception that escapes the branches above, such as one thrown by
                // setCommand, whatever its actual cause.
                System.Windows.MessageBox.Show(@"Please fill in the missing fields.");
            }
            finally { }
        }

        //----------------------------------------------------------------------------//
        /// <summary> Action_Explosive. <summary/>
        /// <param name="ID"> int ID. </param>
        /// <param name="type"> add or delete. </param>
        public void Action_Explosive(int ID, Classes.Operation_Types type) {
            // Same flow as Action_Equivalent, applied to the Explosive table.
            try {
                bool saved = false;

                //save
                if (type == Classes.Operation_Types.add) {
                    List<SqlParameter> parameters = null;
                    try {
                        // Commas in the name and description are turned into dots as well, so
                        // "TNT, cast" is stored as "TNT. cast".
                        parameters = new List<SqlParameter> {
                                new SqlParameter { ParameterName = "@name"        , SqlDbType = SqlDbType.NVarChar , Value = txt_explosive_name.Text.Replace(@",", @".") },
                                new SqlParameter { ParameterName = "@description" , SqlDbType = SqlDbType.NVarChar , Value = txt_explosive_description.Text.Replace(@",", @".") },
                                new SqlParameter { ParameterName = "@type"        , SqlDbType = SqlDbType.Int     , Value = 2 },
                            };
                    }
                    catch {

                    }

                    // Inserted with type 2, the type the grid and combo show.
                    saved = db.setCommand(@"insert into Explosive (name,description,type) values(@name,@description,@type)", parameters);
                }
                //delete
                else if (type == Classes.Operation_Types.delete) {
                    // ID comes from explosive_ID, which is still 0 if no row was ever selected.
                    saved = db.setCommand(@"delete from Explosive where id=@id", new List<SqlParameter> {
                                new SqlParameter { ParameterName = "@id", SqlDbType = SqlDbType.Int, Value = ID },
                            });
                }

                // The result message comes before the reload, just as in Action_Equivalent.
                if (saved) System.Windows.MessageBox.Show(@"Saved.");
                else System.Windows.MessageBox.Show(@"Not saved.");

                // Load also reruns Load_List, so an explosive just added becomes selectable in the
                // equivalents combo and a deleted one disappears from it.
                Load();
            }
            catch {
                System.Windows.MessageBox.Show(@"Please fill in the missing fields.");
            }
            finally { }
        }

        //----------------------------------------------------------------------------//
        /// <summary> SelectedCellsChanged. </summary>
        /// <param name="sender"> object sender. </param>
        /// <param name="e"> object e.</param>
        int action_ID;
        /// <summary>
        /// Stores the first column of the selected Action row, which the delete handler uses as the
        /// row id.
        /// </summary>
        private void dataGrid_actions_list_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e) {
            try {
                // When the selection is cleared, for example after the grid is reloaded,
                // SelectedItems is empty and this throws. The empty catch then keeps the previous
                // action_ID.
                DataRowView row = (System.Data.DataRowView)dataGrid_actions_list.SelectedItems[0];
                int columnIndex = dataGrid_actions_list.CurrentCell.Column.DisplayIndex;

                // Going through ToString lets Convert accept the column whatever its stored
                // numeric type.
                action_ID = Convert.ToInt32(row.Row[0].ToString());
            }
            catch {

            }
        }

        //----------------------------------------------------------------------------//
        int equivalent_ID;
        /// <summary>
        /// Deletes the Action row directly rather than through a shared Action_ method, using the
        /// id saved by the last selection in the actions grid.
        /// </summary>
        private void context_menu_actions_delete_Click(object sender, RoutedEventArgs e) {
            try {
                //delete
                bool saved = db.setCommand(@"delete from Action where id=@id", new List<SqlParameter> {
                            new SqlParameter { ParameterName = "@id", SqlDbType = SqlDbType.Int, Value = action_ID },
                        });

                // Reports "Deleted." or "Not deleted." rather than the "Saved." wording used by
                // the other writes.
                if (saved) System.Windows.MessageBox.Show(@"Deleted.");
                else System.Windows.MessageBox.Show(@"Not deleted.");

                // Refreshes the grids after the user closes the message.
                Load();
            }
            catch (Exception ex) {
                // Here the exception's own message is shown, not the "missing fields" text used by
                // the Action_ methods.
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        //----------------------------------------------------------------------------//
        /// <summary> SelectedCellsChanged. </summary>
        /// <param name="sender"> object sender. </param>
        /// <param name="e"> object e.</param>
        private void dataGrid_equivalents_list_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e) {
            // Same pattern as the actions grid: the first column of the selected row becomes
            // equivalent_ID.
            try {
                DataRowView row = (System.Data.DataRowView)dataGrid_equivalents_list.SelectedItems[0];
                int columnIndex = dataGrid_equivalents_list.CurrentCell.Column.DisplayIndex;

                // This value is passed as the ID by context_menu_equivalent_delete_Click.
                equivalent_ID = Convert.ToInt32(row.Row[0].ToString());
            }
            catch {

            }
        }

        //----------------------------------------------------------------------------//
        int explosive_ID;
        /// <summary> SelectedCellsChanged. </summary>
        /// <param name="sender"> object sender. </param>
        /// <param name="e"> object e.</param>
        private void dataGrid_explosive_list_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e) {
            // The first column of the selected explosive row becomes explosive_ID; a cleared
            // selection throws and leaves the old value in place.
            try {
                DataRowView row = (System.Data.DataRowView)dataGrid_explosive_list.SelectedItems[0];
                explosive_ID = Convert.ToInt32(row.Row[0].ToString());
            }
            catch {

            }
        }

        //----------------------------------------------------------------------------//
        /// <summary> ContextMenu Explosive delete. </summary>
        /// <param name="sender"> object sender. </param>
        /// <param name="e"> object e.</param>
        private void context_menu_explosive_delete_Click(object sender, RoutedEventArgs e) {
            // Deletes using the explosive id from the last grid selection.
            Action_Explosive(explosive_ID, Classes.Operation_Types.delete);
        }

        //----------------------------------------------------------------------------//
        /// <summary> Click Equivalent Save. </summary>
        /// <param name="sender"> object sender. </param>
        /// <param name="e"> object e.</param>
        private void btn_equivalents_save_Click(object sender, RoutedEventArgs e) {
            // The add branch never reads ID, so -1 only fills the argument.
            Action_Equivalent(-1, Classes.Operation_Types.add);
        }

        //----------------------------------------------------------------------------//
        /// <summary> ContextMenu Equivalent delete. </summary>
        /// <param name="sender"> object sender. </param>
        /// <param name="e"> object e.</param>
        private void context_menu_equivalent_delete_Click(object sender, RoutedEventArgs e) {
            // Passes the id saved by dataGrid_equivalents_list_SelectedCellsChanged.
            Action_Equivalent(equivalent_ID, Classes.Operation_Types.delete);
        }

        //----------------------------------------------------------------------------//
        /// <summary> Close. </summary>
        /// <param name="sender"> object sender. </param>
        /// <param name="e"> object e.</param>
        private void btn_close_Click(object sender, RoutedEventArgs e) {
            // If the lookup or the cast fails, the catch swallows it and the window stays open,
            // because Close is never reached.
            try {
                // getWindow looks the window up by the name "Panel_Panel"; the cast assumes it is
                // a Forms.Panel.Panel.
                Forms.Panel.Panel p = (Forms.Panel.Panel)db.getWindow("Panel_Panel");
                // Reloads the panel so the edits made here show there before this window closes.
                p.Load();
                Close();
            }
            catch {

            }
        }

        //----------------------------------------------------------------------------//
        /// <summary> Click Explosive Save. </summary>
        /// <param name="sender"> object sender. </param>
        /// <param name="e"> object e.</param>
        private void btn_expslosive_save_Click(object sender, RoutedEventArgs e) {
            // As with the equivalents save, -1 is ignored by the add branch.
            Action_Explosive(-1, Classes.Operation_Types.add);
        }
    }
}
