/*
 * Lets the user pick an action from a list, or add a new one, and then store a new operation under
 * it with a second row whose table depends on the chosen kind. Two fields of shared state drive
 * this: A_ID, set by the list selection, and type, set by the two kind buttons. btn_add_Click then
 * inserts into Action_Operation and reads the new row's Id back into O_ID. It then writes either a
 * D3D or a Map row pointing at both ids, refreshes the Panel window and closes its general. An
 * action must be selected before anything can be added.
 */
using ELREREX.Classes.Models;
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
    /// Interaction logic for New.xaml
    /// </summary>
    public partial class New : Page
    {
        /// <summary>
        /// Every handler goes through this object for queries, commands, generated codes,
        /// timestamps and the lookup of the Panel window.
        /// </summary>
        ELREREX.Classes.Database db;
        ELREREX.Classes.Methods methods;

        /// <summary>
        /// Id of the action row selected in listView_Actions; 0 means none, and btn_add_Click
        /// refuses to insert while it is 0.
        /// </summary>
        int A_ID = 0;
        /// <summary>
        /// Filled after the Action_Operation insert so the D3D or Map row can reference the
        /// operation just created.
        /// </summary>
        int O_ID = 0;

        /// <summary>
        /// Chooses which second table btn_add_Click writes to, and is stored as an int in
        /// Action_Operation.Type.
        /// </summary>
        ELREREX.Classes.Models.Types type;
        public New()
        {
            this.InitializeComponent();
            db = new Classes.Database();
            methods = new Classes.Methods();
            // D3 matches tab index 0, so the default kind and the initially shown tab agree.
            type = Classes.Models.Types.D3;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Load();
        }

        public void Load()
        {
            // The code fields get values generated by db, and the three timestamp fields each get
            // their own db.get_Datetime() call.
            txt_action_code.Text = db.get_Code_Action();
            txt_oparation_code.Text = db.get_Code_Operation();
            txt_operation_datetime.Text = db.get_Datetime();
            txt_3d_datetime.Text = db.get_Datetime();
            txt_map_datetime.Text = db.get_Datetime();

            // Newest actions come first; binding a DataView makes each SelectedItem a DataRowView,
            // which the selection handler relies on.
            listView_Actions.ItemsSource = db.getTable("select * from Action order by id desc").DefaultView;
        }

        private void btn_type_3d_Click(object sender, RoutedEventArgs e)
        {
            // The kind and the visible tab are changed together so the form shown always matches
            // the table that will be written.
            type = Classes.Models.Types.D3;
            tab_type.SelectedIndex = 0;
            tab_type.SelectedItem = tab_type_3d;
        }

        private void btn_type_map_Click(object sender, RoutedEventArgs e)
        {
            type = Classes.Models.Types.MAP;
            tab_type.SelectedIndex = 1;
            tab_type.SelectedItem = tab_type_map;

        }

        private void btn_action_new_Click(object sender, RoutedEventArgs e)
        {
            // The new-action form and the action list share one area, so only one of them is
            // visible at a time.
            grid_action_new.Visibility = Visibility.Visible;
            listView_Actions.Visibility = Visibility.Hidden;
        }

        private void btn_action_back_Click(object sender, RoutedEventArgs e)
        {
            grid_action_new.Visibility = Visibility.Hidden;
            listView_Actions.Visibility = Visibility.Visible;
        }

        private void btn_action_save_Click(object sender, RoutedEventArgs e)
        {
            // Only the action code is required; name and description may be empty.
            if (txt_action_code.Text.Length > 0)
            {
                List<SqlParameter> actionPrms = new List<SqlParameter>
                {
                    new SqlParameter { ParameterName = "@Code", SqlDbType = System.Data.SqlDbType.NVarChar, Value = txt_action_code.Text },
                    new SqlParameter { ParameterName = "@Name", SqlDbType = System.Data.SqlDbType.NVarChar, Value = txt_action_name.Text },
                    new SqlParameter { ParameterName = "@Description", SqlDbType = System.Data.SqlDbType.NVarChar, Value = txt_action_description.Text }
                };
                db.setCommand("insert into Action (Code,Name,Description) values(@Code,@Name,@Description)", actionPrms);
                // Rebinding puts the new action at the top, but it is not selected, so the user
                // must pick it before adding an operation.
                listView_Actions.ItemsSource = db.getTable("select * from Action order by id desc").DefaultView;
                grid_action_new.Visibility = Visibility.Hidden;
                listView_Actions.Visibility = Visibility.Visible;
            }
        }

        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            // The hosting Panel is found by its registered name and cast; closing its general
            // leaves the page without saving anything.
            Panel window = (Panel)db.getWindow("Panel_Panel");
            window.general.Close();
        }

        private void btn_add_Click(object sender, RoutedEventArgs e)
        {
            // Fetched before validation because both kind branches reload and close this window
            // after inserting.
            Panel window = (Panel)db.getWindow("Panel_Panel");
            if (A_ID > 0)
            {                
                // Operation code and name are required; the description fields may be empty.
                if (txt_oparation_code.Text.Length > 0 && txt_operation_name.Text.Length>0)
                {
                    //Ortak Operation
                    List<SqlParameter> operationPrms = new List<SqlParameter>
                    {
                        new SqlParameter { ParameterName = "@A_ID", SqlDbType = System.Data.SqlDbType.Int, Value = A_ID },
                        new SqlParameter { ParameterName = "@Code", SqlDbType = System.Data.SqlDbType.NVarChar, Value = txt_oparation_code.Text },
                        new SqlParameter { ParameterName = "@Name", SqlDbType = System.Data.SqlDbType.NVarChar, Value = txt_operation_name.Text },
                        new SqlParameter { ParameterName = "@Description", SqlDbType = System.Data.SqlDbType.NVarChar, Value = txt_operation_description.Text },
                        new SqlParameter { ParameterName = "@Datetime", SqlDbType = System.Data.SqlDbType.NVarChar, Value = db.get_Datetime() },
                        new SqlParameter { ParameterName = "@Type", SqlDbType = System.Data.SqlDbType.Int, Value = (int)type }
                    };
                    // Status is fixed at 1 in the SQL text, and Datetime is a fresh
                    // db.get_Datetime() value rather than the text in txt_operation_datetime.
                    db.setCommand("insert into Action_Operation (A_ID,Code,Name,Description,Datetime,Status,Type) values(@A_ID,@Code,@Name,@Description,@Datetime,1,@Type)", operationPrms);
                    // The new Id is found by matching Code, with each single quote doubled so a
                    // code such as O'1 becomes 'O''1' inside the literal.
                    O_ID = db.getValueInteger("select Id from Action_Operation where Code='"+txt_oparation_code.Text.Replace("'", "''")+"'",0);

                    //Ayrı Operation
                    if (type == ELREREX.Classes.Models.Types.D3)
                    {
                        // D3D rows start with fixed defaults of 0.01 for general_Line and 500.0
                        // for general_Area, while Status and Type are both sent as Real 1.
                        List<SqlParameter> prms = new List<SqlParameter>
                        {
                            new SqlParameter { ParameterName = "@A_ID", SqlDbType = System.Data.SqlDbType.Int, Value = A_ID },
                            new SqlParameter { ParameterName = "@O_ID", SqlDbType = System.Data.SqlDbType.Int, Value = O_ID },
                            new SqlParameter { ParameterName = "@Description", SqlDbType = System.Data.SqlDbType.NVarChar, Value = txt_3d_description.Text },
                            new SqlParameter { ParameterName = "@general_Line", SqlDbType = System.Data.SqlDbType.Real, Value = 0.01 },
                            new SqlParameter { ParameterName = "@general_Area", SqlDbType = System.Data.SqlDbType.Real, Value = 500.0 },
                            new SqlParameter { ParameterName = "@Status", SqlDbType = System.Data.SqlDbType.Real, Value = 1 },
                            new SqlParameter { ParameterName = "@Type", SqlDbType = System.Data.SqlDbType.Real, Value = 1 }
                        }; 
                        db.setCommand("insert into D3D (A_ID,O_ID,Description,general_Line,general_Area,Status,Type) values(@A_ID,@O_ID,@Description,@general_Line,@general_Area,@Status,@Type)",prms);
                        // The Panel is reloaded before its general is closed, so it reads the rows
                        // written above.
                        window.Load();
                        window.general.Close();
                    }
                    else if (type == ELREREX.Classes.Models.Types.MAP)
                    {
                        // Map rows carry only the ids, the description and the same fixed Status
                        // and Type, without the line or area values.
                        List<SqlParameter> prms = new List<SqlParameter>
                        {
                            new SqlParameter { ParameterName = "@A_ID", SqlDbType = System.Data.SqlDbType.Int, Value = A_ID },
                            new SqlParameter { ParameterName = "@O_ID", SqlDbType = System.Data.SqlDbType.Int, Value = O_ID },
                            new SqlParameter { ParameterName = "@Description", SqlDbType = System.Data.SqlDbType.NVarChar, Value = txt_map_description.Text },
                            new SqlParameter { ParameterName = "@Status", SqlDbType = System.Data.SqlDbType.Real, Value = 1 },
                            new SqlParameter { ParameterName = "@Type", SqlDbType = System.Data.SqlDbType.Real, Value = 1 }
                        };
                        db.setCommand("insert into Map (A_ID,O_ID,Description,Status,Type) values(@A_ID,@O_ID,@Description,@Status,@Type)",prms);
                        window.Load();
                        window.general.Close();
                    }

                }
                else
                {
                    System.Windows.MessageBox.Show("Boş bırakılan alanları doldurunuz.");
                }
            }
            else
            {
                System.Windows.MessageBox.Show("Action select.");
            }
        }

        private void listView_Actions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any failure here is swallowed and leaves A_ID at its previous value.
            try
            {               
                DataRowView row = (DataRowView)listView_Actions.SelectedItem;               
                // When the selection is cleared (the list is reloaded) no action is chosen.
                A_ID = row == null ? 0 : int.Parse(row["Id"].ToString());
            }
            catch { }
        }
    }
}
