/*
 * Shows one explosive's lab tests and details, selected by E_ID, and opens the lab tools for it.
 * Load lists the newest tests and fills the detail fields. The constructor calls Load while E_ID
 * is still -1, so a caller sets E_ID and then calls Load again. The tool buttons host each page in
 * a new Controls.General window stored in general, which Generator later closes or uses alongside
 * Load; Add windows handle inserting and updating single tests.
 */
using System;
using System.Data;
using System.Windows;
using ELREREX.Classes;

namespace ELREREX.Forms.Lab
{
    public partial class Index : Window
    {
        /// <summary>
        /// Each button replaces this with a new host, so pages that close general reach the most
        /// recently opened one.
        /// </summary>
        public Controls.General general;
        Classes.Database db = new Classes.Database();

        /// <summary>
        /// Stays -1 until a caller assigns it, and every query below filters on it.
        /// </summary>
        public int E_ID = -1;
        /// <summary>
        /// Starts at 1 until a test is selected in the list; Learning receives it.
        /// </summary>
        int T_ID = 1;

        public Index()
        {
            InitializeComponent();
            Load();
        }

        public void Load()
        {
            // Lists the 100 most recent tests for this explosive, newest first.
            listBox_lab_tests.ItemsSource = db.getTable("select top(100)  id, Title, Description, Datetime from Lab_Test where E_ID=" + E_ID + " order by Id desc ").DefaultView;

            txt_explosive_detail_name.Text = db.getValueString("select Name from Explosive where id=" + E_ID, 0);
            txt_explosive_detail_description.Text = db.getValueString("select Description from Explosive where id=" + E_ID, 0);
            txt_explosive_detail_datetime.Text = db.getValueString("select Datetime from Explosive where id=" + E_ID, 0);
            // Shows the total test count for this explosive, which can exceed the 100 listed
            // above.
            txt_explosive_detail_test.Text = db.getValueString("select count(id) from Lab_Test where E_ID=" + E_ID, 0);

        }

        private void btn_explosive_Click(object sender, RoutedEventArgs e)
        {
            Explosive();
        }

        private void btn_test_Click(object sender, RoutedEventArgs e)
        {
            Test test = new Lab.Test();
            // The Test page receives E_ID as text.
            test.List(E_ID.ToString());

            general = new Controls.General();
            general.Load(test.Width, test.Height, general.Light);
            general.frame.Navigate(test);
            general.Show();
        }

        private void btn_insert_Click(object sender, RoutedEventArgs e)
        {
            Add add = new Add();
            add.E_ID = E_ID;

            add.Show();
        }

        /// <summary>
        /// Selecting a test stores its id for Learning and opens Add in update mode for that test.
        /// If the selection is cleared, selectedRow is null and the exception is ignored.
        /// </summary>
        private void listBox_lab_tests_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                DataRowView selectedRow = listBox_lab_tests.SelectedItem as DataRowView;
                T_ID = Convert.ToInt32(selectedRow["id"].ToString());

                Add add = new Add();
                add.Properties(Classes.Operation_Types.update, T_ID ,E_ID);
                add.Show();
            }
            catch
            {

            }
        }

        private void btn_test_add_Click(object sender, RoutedEventArgs e)
        {
            Add add = new Add();
            add.Properties(Classes.Operation_Types.add, -1, E_ID);
            add.Show();
        }

        private void btn_learning_Click(object sender, RoutedEventArgs e)
        {
            Learning learning = new Learning();
            // Learning gets the last selected test, or 1 if none has been selected.
            learning.Connect(E_ID, T_ID);

            general = new Controls.General();
            general.Load(learning.Width, learning.Height, general.Light);
            general.frame.Navigate(learning);
            general.Show();
        }

        private void btn_generator_Click(object sender, RoutedEventArgs e)
        {
            Generator generator = new Generator();
            // E_ID is set before navigation because Generator's save keys its inserts to it.
            generator.E_ID = E_ID;

            general = new Controls.General();
            general.Load(generator.Width, generator.Height, general.Light);
            general.frame.Navigate(generator);
            general.Show();
        }

        private void btn_result_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Two separate queries read pressure and equivalent from the latest
                // Lab_Result_Center row for this explosive.
                MessageBox.Show("Pressure : " + db.getValueString("select top 1 pressure from Lab_Result_Center where E_ID=" + E_ID + " order by id desc", 0) + 
                "\nEquivalent : " + db.getValueString("select top 1 equivalent from Lab_Result_Center where E_ID=" + E_ID + " order by id desc", 0) ,"Result"); 
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message); }
        }

        private void btn_exit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        public void Explosive()
        {
            try
            {
                Explosive explosive = new Explosive();

                general = new Controls.General();
                general.Load(explosive.Width, explosive.Height, general.Light);
                general.frame.Navigate(explosive);
                // Unlike the other hosts, this one is modal and blocks until closed.
                general.ShowDialog();
            }
            catch
            { }
        }
    }
}
