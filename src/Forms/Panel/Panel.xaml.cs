/*
 * The main window lists actions and operations read from the database, filters them from a search
 * box, and opens a 3D or map viewer for a double-clicked operation. It also launches the new-item,
 * simulation, settings, lab and database windows. The handlers share A_ID and O_ID, which hold the
 * most recently chosen action and operation ids, and status_search, which decides which list the
 * search box filters. Load fills both lists and runs when the window loads and when the actions
 * button is pressed.
 */
using System.Windows;
using ELREREX.Controls;
using ELREREX.Classes;
using ELREREX.Forms.Lab;
using ELREREX.Forms.Database;
using ELREREX.Forms._3D;
using ELREREX.Forms.Map;
using System.Data;
using ELREREX.Forms.Simulation;

namespace ELREREX.Forms.Panel
{
    public partial class Panel : Window
    {
        public int Account_ID=-1;
        /// <summary>
        /// Set by Load, by the selection, search and double-click handlers, and by the delete
        /// handler.
        /// </summary>
        int A_ID; int O_ID;
        ELREREX.Classes.Database db;
        /// <summary>
        /// 1 makes the search box filter actions and 2 makes it filter operations. The two search
        /// buttons set it.
        /// </summary>
        int status_search = 1;

        /// <summary>
        /// Each button that opens a General host replaces this reference with a new window.
        /// </summary>
        public General general;
        public ELREREX.Forms.Lab.Index panel;
        public Panel()
        {
            InitializeComponent();
            db = new ELREREX.Classes.Database();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Load();
        }
        public void Load()
        {
            // Both lists are reloaded unfiltered, newest first.
            listView_Actions.ItemsSource = db.getTable("select * from Action order by id desc").DefaultView;
            listView_Operations.ItemsSource = db.getTable("select * from View_Operations order by id desc").DefaultView;
            // A_ID is reset to the lowest action id.
            A_ID = db.getValueInteger("select top 1 Id from Action order by Id asc", 0);
        }
        public void Exit()
        {
            System.Windows.Application.Current.Shutdown();
        }
        private void btn_new_Click(object sender, RoutedEventArgs e)
        {
            New n = new New();
            general = new General();
            // The host takes the hosted page's Width and Height. ShowDialog blocks until the host
            // closes, while the other General hosts use Show.
            general.Load(n.Width, n.Height, general.Dark);
            general.frame.Navigate(n);
            general.ShowDialog();
        }
        private void btn_lab_Click(object sender, RoutedEventArgs e)
        {
            // Any exception thrown while creating or showing the lab window is swallowed, so
            // nothing opens.
            try
            {
                panel = new ELREREX.Forms.Lab.Index();
                panel.Explosive();
                panel.Show();
            }
            catch { }
        }
        private void listView_Operations_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Data.DataRowView operations_values = this.listView_Operations.SelectedItem as DataRowView;
            if (operations_values == null)
                return;
            // Ids are parsed from the row's text. The operation's Type then picks the viewer.
            O_ID = int.Parse(operations_values["Id"].ToString());
            A_ID = int.Parse(operations_values["A_ID"].ToString());
            int type = db.getValueInteger("select Type from View_Operations where Id=" + O_ID, 0);
            // For example, a Type equal to Types.D3 opens the 3D panel with the id of the D3D row
            // whose O_ID matches. Types other than D3 and MAP open nothing.
            if (type == (int)Classes.Models.Types.D3)
            {
                ELREREX.Forms._3D.Panel panel = new ELREREX.Forms._3D.Panel();
                int ID= db.getValueInteger("select id from D3D where O_ID=" + O_ID,0);
                panel.Load(ID,A_ID,O_ID);
                panel.Show();
            }
            else if (type == (int)Classes.Models.Types.MAP)
            {
                ELREREX.Forms.Map.Panel panel = new ELREREX.Forms.Map.Panel();
                int ID = db.getValueInteger("select id from Map where O_ID=" + O_ID, 0);
                panel.Load(ID, A_ID, O_ID);
                panel.Show();
            }
        }

        private void listView_Actions_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                DataRowView actions_values = this.listView_Actions.SelectedItem as DataRowView;
                // If no row is selected, actions_values is null and the indexer throws. The catch
                // then leaves the operations list as it was.
                A_ID = int.Parse(actions_values["Id"].ToString());
                listView_Operations.ItemsSource = db.getTable("select * from View_Operations where A_ID=" + A_ID + " order by id desc").DefaultView;
            }catch
            {
            }
        }

        private void txt_search_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                // Doubling single quotes keeps the typed text inside the SQL string literal.
                string search = txt_search.Text.Replace("'", "''");
                if (status_search==1)
                {
                    // A_ID becomes the lowest matching action id. Matches are listed in ascending
                    // order, unlike Load.
                    A_ID = db.getValueInteger("select top 1 Id from Action where Name like '%" + search + "%' order by Id asc", 0);
                    listView_Actions.ItemsSource = db.getTable("select * from Action where Name like '%" + search + "%' order by id asc").DefaultView;
                }
                else
                {
                    // All operations are searched by name, whatever action is selected.
                    listView_Operations.ItemsSource = db.getTable("select * from View_Operations where Name like '%" + search + "%' order by id desc").DefaultView;
                }
            }
            catch
            {
            }
        

        }
        private void btn_search_action_Click(object sender, RoutedEventArgs e)
        {
            status_search = 1;
        }

        private void btn_search_operation_Click(object sender, RoutedEventArgs e)
        {
            status_search = 2;
        }

        private void btn_simulation_Click(object sender, RoutedEventArgs e)
        {
            Simulation.Index n = new Simulation.Index();
            general = new General();
            // The simulation page uses the Light setting and opens without blocking.
            general.Load(n.Width, n.Height, general.Light);
            general.frame.Navigate(n);
            general.Show();
        }

        private void btn_account_Click(object sender, RoutedEventArgs e)
        {
            Settings s = new Settings();
            general = new General();
            general.Load(s.Width,s.Height,general.Dark);
            general.frame.Navigate(s);
            general.Show();
        }

        private void btn_database_Click(object sender, RoutedEventArgs e)
        {
            ELREREX.Forms.Database.Index n = new ELREREX.Forms.Database.Index();
            n.Show();
        }

        private void btn_actions_Click(object sender, RoutedEventArgs e)
        {
            Load();
        }

        private void btn_operation_delete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DataRowView operations_values = this.listView_Operations.SelectedItem as DataRowView;
                O_ID = int.Parse(operations_values["Id"].ToString());
                // With no selection, the null row throws and the catch swallows it. The lists
                // reload only when setCommand returns true.
                bool result = db.setCommand("delete from Action_Operation where id=" + O_ID);
                if(result)
                Load();
            }
            catch (System.Exception)
            {
                
            }
        }
    }
}
