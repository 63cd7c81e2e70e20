/*
 * Shows the accounts in a grid, filtered to all, active or passive, and lets the user delete,
 * activate or deactivate the selected account from a context menu. It also edits three lab
 * settings held in the Settings table. The grid selection stores the account Id in A_ID, and each
 * context menu command uses that value. After each account change the page calls Load(null), which
 * shows every account again and rereads the settings fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data.SqlClient;

namespace ELREREX.Forms.Panel
{
    /// <summary>
    /// Interaction logic for Settings.xaml
    /// </summary>
    public partial class Settings : Page
    {
        ELREREX.Classes.Database db = new Classes.Database();
        /// <summary>
        /// Id of the account selected in the grid; it stays 0 until a row is selected.
        /// </summary>
        int A_ID = 0;
        public Settings()
        {
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Passing null appends nothing, because concatenating null adds an empty string, so
            // every account is listed.
            Load(null);
        }

        public void Load(string where)
        {
            // A failure in the grid query or the three settings reads is shown, so the user knows
            // the fields were not all loaded before saving them.
            try
            {
                // The filter text is appended after "Accounts ", so Load("where status=1") yields
                // "... from Accounts where status=1"; Id is listed first because the selection
                // handler reads column 0.
                dataGrid_accounts.ItemsSource = db.getTable("select Id, Username,Name,Surname,Email,Address,Datetime from Accounts " + where).DefaultView;
                
                // Each setting is read by its own query.
                txt_lab_python.Text = db.getValueString("select lab_python from Settings",0);
                txt_lab_environment.Text = db.getValueString("select lab_environment from Settings", 0);
                txt_lab_activate_file.Text = db.getValueString("select lab_activation from Settings", 0);
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void context_menu_delete_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("Delete account?", "Delete", System.Windows.Forms.MessageBoxButtons.YesNo);
            if (result == System.Windows.Forms.DialogResult.Yes)
            {
                // A_ID is 0 until a row is picked, and the command then deletes nothing; the id
                // comes from the grid selection, not from the row under the context menu.
                if (db.setCommand("delete from Accounts where id=" + A_ID.ToString()))
                    System.Windows.Forms.MessageBox.Show("Deleted");
                else
                    System.Windows.Forms.MessageBox.Show("Not deleted");
                // Reloading with null also resets the view to all accounts, even if an active or
                // passive filter was showing.
                Load(null);
            }
        }

        private void context_menu_active_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("Activate account?", "Activate", System.Windows.Forms.MessageBoxButtons.YesNo);
            if (result == System.Windows.Forms.DialogResult.Yes)
            {
                // Status 1 is the value the Active filter selects, and 0 the value the Passive
                // filter selects.
                if (db.setCommand("update Accounts set status=1 where id="+ A_ID.ToString()))
                    System.Windows.Forms.MessageBox.Show("Saved");
                else
                    System.Windows.Forms.MessageBox.Show("Not saved");
                Load(null);
            }
        }

        private void context_menu_passive_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("Account passive?", "Passive", System.Windows.Forms.MessageBoxButtons.YesNo);
            if (result == System.Windows.Forms.DialogResult.Yes)
            {
                if (db.setCommand("update Accounts set status=0 where id=" + A_ID.ToString()))
                    System.Windows.Forms.MessageBox.Show("Saved");
                else
                    System.Windows.Forms.MessageBox.Show("Not saved");
                Load(null);
            }
        }

        private void dataGrid_accounts_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            try
            {
                // An empty selection throws here, and the catch keeps the previous A_ID.
                DataRowView row = (DataRowView)(dataGrid_accounts.SelectedItems[0]);
                int column = dataGrid_accounts.CurrentCell.Column.DisplayIndex;
                // ItemArray[0] is Id because of the column order in Load's select.
                A_ID = Convert.ToInt32(row.Row.ItemArray[0]);
            }
            catch { }
        }

        private void btn_all_Click(object sender, RoutedEventArgs e)
        {
            Load(null);
        }

        private void btn_active_Click(object sender, RoutedEventArgs e)
        {
            Load("where status=1");
        }

        private void btn_passive_Click(object sender, RoutedEventArgs e)
        {
            Load("where status=0");
        }

        private void btn_exit_Click(object sender, RoutedEventArgs e)
        {
            Panel window = (Panel)db.getWindow("Panel_Panel");
            // Exit is delegated to the Panel window, whereas Close only closes its general.
            window.Exit();
        }

        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            Panel window = (Panel)db.getWindow("Panel_Panel");
            window.general.Close();
        }

        private void btn_save_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<SqlParameter> prms = new List<SqlParameter>
                {
                    new SqlParameter { ParameterName = "@lab_python", SqlDbType = System.Data.SqlDbType.NVarChar, Value = txt_lab_python.Text },
                    new SqlParameter { ParameterName = "@lab_environment", SqlDbType = System.Data.SqlDbType.NVarChar, Value = txt_lab_environment.Text },
                    new SqlParameter { ParameterName = "@lab_activation", SqlDbType = System.Data.SqlDbType.NVarChar, Value = txt_lab_activate_file.Text }
                };
                // The update has no where clause, so every row in Settings receives the three
                // values.
                bool status = db.setCommand("update Settings set lab_python=@lab_python,lab_environment=@lab_environment,lab_activation=@lab_activation", prms);
                if (status)
                    MessageBox.Show("Saved.");
                else
                    MessageBox.Show("Not saved.");
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
            
        }
    }
}
