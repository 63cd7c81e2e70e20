/*
 * Provides a page that lists the View_Lab_Test rows of one explosive. List must be called with the
 * explosive id to fill the grid, and the select button closes the general window of the
 * "Lab_Panel" Index.
 */
namespace ELREREX.Forms.Lab
{
  using System;
  using System.Collections.Generic;
  using System.Data.SqlClient;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Documents;
  using ELREREX.Classes;

  /// <summary>
  /// Interaction logic for Test.xaml
  /// </summary>
  public partial class Test : Page
  {
    private Database db = new Database();
    private string E_ID;

    public Test()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Loaded method
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Page_Loaded(object sender, RoutedEventArgs e)
    {
    }

    public void List(string E_ID)
    {
      this.E_ID = E_ID;
      // The id string is appended directly to the query, so it must be a numeric id.
      dataGrid_lab_test.ItemsSource = db.getTable("select * from View_Lab_Test where E_ID=" + this.E_ID).DefaultView;
    }

    private void btn_select_Click(object sender, RoutedEventArgs e)
    {
      Index index = (Index)db.getWindow("Lab_Panel");
      // Only closes the lab panel's general window; no selection is read.
      index.general.Close();
    }
  }
}
