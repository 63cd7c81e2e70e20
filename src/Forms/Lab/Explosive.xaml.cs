/*
 * Provides a page that lists Type 1 explosives, lets one be picked for the lab panel, and creates
 * new explosives with a list of distances. Selecting a grid row stores the row's first column as
 * E_ID. The select button hands E_ID to the "Lab_Panel" Index and closes the "Panel_General"
 * window. Saving inserts the explosive, reads back the highest Id as its E_ID, inserts each
 * pending Lab_Distance under it, and then returns to the list tab and clears the inputs.
 */
namespace ELREREX.Forms.Lab
{
  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.Data.SqlClient;
  using System.Linq;
  using System.Reflection.Emit;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;
  using System.Windows.Documents;
  using System.Windows.Interop;
  using System.Windows.Threading;
  using ELREREX.Forms.Panel;
  using ELREREX.Controls;
  using ELREREX.Classes;

  public partial class Explosive : Page
  {
    private Database db = new Database();
    private Index panel;
    /// <summary>
    /// -1 means no explosive is selected; set from grid selection or after an insert.
    /// </summary>
    public int E_ID = -1;

    public Explosive() 
    {
      InitializeComponent();
    }

    private void Page_Loaded(object sender, RoutedEventArgs e)
    {
      panel = (Index)db.getWindow("Lab_Panel");
      Load();
    }

    public void Load() 
    {
      try
      {
        // Returns to the first tab. Query failures are swallowed, so the grid keeps its previous
        // contents.
        tab_explosive.SelectedIndex = 0;
        dataGrid_lab_explosive.ItemsSource = db.getTable("select * from Explosive where Type=1").DefaultView;
      }
      catch {}
    }

    public void Clear()
    {
      txt_name.Text = "";
      txt_description.Text = "";
      txt_distance.Text = "";
     
      // Pending distances live directly in Items (no ItemsSource), so they can be cleared here.
      dataGrid_distance.Items.Clear();
    }

    private void dataGrid_form_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
    {
      // A cleared selection (Load resets the grid) means no row is chosen.
      if (dataGrid_lab_explosive.SelectedItems.Count == 0) { E_ID = -1; return; }
      var selectedRow = (DataRowView)dataGrid_lab_explosive.SelectedItems[0];
      int columnIndex = dataGrid_lab_explosive.CurrentCell.Column.DisplayIndex;
      // The first column of the row becomes E_ID, e.g. a cell "12" gives 12.
      E_ID = System.Convert.ToInt32(selectedRow.Row[0].ToString());
    }

    private void btn_select_Click(object sender, RoutedEventArgs e)
    {
      // The panel receives E_ID even when it is -1; only a positive id reloads it and closes the
      // chooser.
      panel.E_ID = E_ID;

      if (E_ID > 0)
      {
        panel.Load();
        ELREREX.Controls.General general = (ELREREX.Controls.General)db.getWindow("Panel_General");
        general.Close();
      }
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
      if (txt_name.Text.Length > 0)
      {
        List<SqlParameter> parameters = new List<SqlParameter>()
        {
          new SqlParameter() { ParameterName = "@name", SqlDbType = SqlDbType.NVarChar, Value = txt_name.Text },
          new SqlParameter() { ParameterName = "@description", SqlDbType = SqlDbType.NVarChar, Value = txt_description.Text }
        };

        // Type is fixed to 1, matching Load's filter, so the new explosive appears in the list.
        bool status = db.setCommand("insert into Explosive (Name,Description,Type) values(@name,@description,1)", parameters);

        if (status)
        {
          // The new id is taken as the highest Id in Explosive, which relies on no other insert
          // happening in between.
          E_ID = db.getValueInteger("SELECT TOP (1) Id FROM Explosive order by id desc",0);

          if (dataGrid_distance.Items.Count > 0)
          {
            // Only Lab_Distance items are stored. Commas become dots, so "2,5" is saved as "2.5".
            foreach (Lab_Distance row in dataGrid_distance.Items.OfType<Lab_Distance>())
              db.setCommand("insert into Lab_Distance(E_ID,distance) values(" + E_ID + ",@distance)",
                            new List<SqlParameter>()
                            {
                              new SqlParameter() { ParameterName = "@distance", SqlDbType = SqlDbType.NVarChar, Value = row.Distance.Replace(",", ".") }
                            });
          }

          tab_explosive.SelectedItem = tab_explosive_item_list;
          Load();
          Clear();

          MessageBox.Show("Saved");
        }
      }
      else
      {
        MessageBox.Show("Enter name.");
      }
    }

    private void btn_distance_insert_Click(object sender, RoutedEventArgs e)
    {
      // The text is queued as entered, including empty text; it is stored only when the explosive
      // is saved.
      dataGrid_distance.Items.Add(new Lab_Distance()
      {
        Distance = txt_distance.Text
      });
    }

    private void btn_distance_delete_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // With no selection, SelectedItems[0] throws and the catch ignores it.
        var selectedDistance = (Lab_Distance)dataGrid_distance.SelectedItems[0];
        dataGrid_distance.Items.Remove(selectedDistance);
      }
      catch { }
    }

    private void btn_close_Click(object sender, RoutedEventArgs e)
    {
      // Closes both the general window and the panel held by the "Panel_Panel" window.
      ELREREX.Forms.Panel.Panel index = (ELREREX.Forms.Panel.Panel)db.getWindow("Panel_Panel");
      index.panel.general.Close();
      index.panel.Close();
    }

    private void context_menu_delete_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // Removes only the Explosive row chosen in the grid; failures other than a false status
        // are ignored.
        var status = db.setCommand("delete from Explosive where id=" + E_ID);
        if (status)
          Load();
        else
          MessageBox.Show("Not delete.");
      }
      catch { }
    }
  }

  /// <summary>
  /// One pending distance, kept as the text typed until Button_Click stores it.
  /// </summary>
  public class Lab_Distance
  {
    public string Distance { get; set; }
  }
}
