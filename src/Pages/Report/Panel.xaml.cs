/*
 * Report page. Values fills the formula, weight and explosive labels, Load looks up the action and
 * operation names and the operation code in the database, and the print button sends grid_report
 * to a print dialog.
 */
using System.Windows;
using System.Windows.Controls;

namespace ELREREX.Pages.Report
{
    public partial class Panel : Page
    {
        Classes.Database db = new Classes.Database();
        Classes.Methods methods = new Classes.Methods();

        public Panel()
        {
            InitializeComponent();
        }

        public void Values(string formula, string weight, string explosive)
        {
            lbl_formula.Content = formula;
            lbl_weight.Content = weight;
            lbl_explosive.Content = explosive;
        }

        /// <summary>
        /// Two of the lookups read the same Action_Operation row, one for Name and one for Code.
        /// </summary>
        public void Load(int ID, int A_ID, int O_ID)
        {
            lbl_action_name.Content = db.getValueString("select Name from Action where Id=" + A_ID, 0);
            lbl_operation_name.Content = db.getValueString("select Name from Action_Operation where Id=" + O_ID, 0);
            lbl_operation_code.Content = db.getValueString("select Code from Action_Operation where Id=" + O_ID, 0);
        }

        private void btn_print_Click(object sender, RoutedEventArgs e)
        {
            methods.Print(grid_report);
        }
    }
}
