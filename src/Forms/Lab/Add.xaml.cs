/*
 * Provides a window that inserts, updates or deletes one Lab_Test row for an explosive. Callers
 * set the operation through Properties before the window loads, because Window_Loaded fills the
 * distance list from E_ID. For update and delete, Properties calls Load, which fills the text
 * boxes and D_ID from the stored row. Window_Loaded then binds the distances and selects the
 * stored D_ID. Every later selection change writes D_ID back, and Actions sends it as @D_ID. After
 * a successful command the "Lab_Panel" Index window is reloaded and this window closes.
 */
namespace ELREREX.Forms.Lab
{
  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.Data.SqlClient;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Documents;
  using System.Windows.Threading;
  using ELREREX.Classes;

  /// <summary>
  /// Logique d'interaction pour Add.xaml
  /// </summary>
  public partial class Add : Window
  {
    private Database db = new Database();

    /// <summary>
    /// Resolved in Window_Loaded, so Actions and btn_delete_Click rely on the window having loaded
    /// before they refresh it.
    /// </summary>
    private Index panel;
    /// <summary>
    /// -1 marks no row; update and delete target this id.
    /// </summary>
    public int ID = -1;
    public int E_ID = -1;
    /// <summary>
    /// Holds the chosen Lab_Distance id; Load, the combo's selection handler and Window_Loaded all
    /// write it.
    /// </summary>
    public int D_ID = -1;
    private Operation_Types type;
    /// <summary>
    /// Result of the last setCommand; if Actions matches no type branch, the earlier value is
    /// reused.
    /// </summary>
    private bool status = false;

    /// <summary>
    /// Constructors
    /// </summary>
    public Add() 
    {
      InitializeComponent();
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      // The window registered as "Lab_Panel" must be an Index, or the cast throws.
      panel = (Index)db.getWindow("Lab_Panel");

      // Only distances recorded for the current explosive are offered, so E_ID must already be set
      // by Properties.
      DataView d = db.getTable("select id,distance from Lab_Distance where E_ID=" + E_ID).DefaultView;

      cmb_distance.ItemsSource = d;
      cmb_distance.DisplayMemberPath = "distance";
      cmb_distance.SelectedValuePath = "id";
      // A loaded test keeps its stored distance; a new one starts at the first.
      if (D_ID > 0) cmb_distance.SelectedValue = D_ID;
      else cmb_distance.SelectedIndex = 0;
    }

    private void btn_operation_Click(object sender, RoutedEventArgs e)
    {
      Actions();
    }

    public void Properties(Operation_Types type, int ID, int E_ID)
    {
      this.ID = ID;
      this.E_ID = E_ID;
      // The type decides the SQL in Actions: insert, update or delete.
      this.type = type;

      // For add, no row is read, so the text boxes keep their XAML defaults.
      if (Operation_Types.add == type)
        btn_operation.Content = "INSERT";
      else if (Operation_Types.update == type)
      {
        Load();
        btn_operation.Content = "UPDATE";
      }
      else if (Operation_Types.delete == type)
      {
        Load();
        btn_operation.Content = "DELETE";
      }
    }

    public void Load()
    {
      // Each field comes from its own query on the same id, and each query passes 0 as
      // getValueString's second argument.
      txt_title.Text = db.getValueString("select title from Lab_Test where id=" + ID, 0);
      txt_description.Text = db.getValueString("select description from Lab_Test where id=" + ID, 0);
      txt_weight.Text = db.getValueString("select weight from Lab_Test where id=" + ID, 0);
      txt_pressure.Text = db.getValueString("select pressure from Lab_Test where id=" + ID, 0);
      txt_temp.Text = db.getValueString("select temp from Lab_Test where id=" + ID, 0);
      txt_time.Text = db.getValueString("select time from Lab_Test where id=" + ID, 0);
      D_ID = db.getValueInteger("select D_ID from Lab_Test where id=" + ID, 0);

      // When Properties runs before load, the combo may have no items yet, which is why
      // Window_Loaded selects D_ID again.
      cmb_distance.SelectedValue = D_ID;
    }

    /// <summary>
    /// Insert/Update/Delete
    /// </summary>
    private void Actions()
    {
      try
      {
        List<SqlParameter> parameters = new List<SqlParameter>()
          {
            new SqlParameter() { ParameterName = "@E_ID",SqlDbType = SqlDbType.Int,Value = E_ID},
            new SqlParameter() { ParameterName = "@D_ID",SqlDbType = SqlDbType.Int,Value = D_ID},
            new SqlParameter() { ParameterName = "@title",SqlDbType = SqlDbType.NVarChar, Value = txt_title.Text},
            new SqlParameter() { ParameterName = "@description",SqlDbType = SqlDbType.NVarChar, Value = txt_description.Text},
            new SqlParameter() { ParameterName = "@weight", SqlDbType = SqlDbType.Float, Value = Convert.ToDouble(txt_weight.Text)},
            new SqlParameter() { ParameterName = "@pressure", SqlDbType = SqlDbType.Float, Value = Convert.ToDouble(txt_pressure.Text) },
            new SqlParameter() { ParameterName = "@time", SqlDbType = SqlDbType.Float, Value = Convert.ToDouble(txt_time.Text)},
            new SqlParameter() { ParameterName = "@temp",SqlDbType = SqlDbType.Float, Value = Convert.ToDouble(txt_temp.Text) }
          };

        // Only delete passes no parameter list; the id is appended to the SQL text.
        if (type == Operation_Types.add)
        { status = db.setCommand("insert into Lab_Test (E_ID,D_ID,title,description,weight,pressure,time,temp) values(@E_ID,@D_ID,@title,@description,@weight,@pressure,@time,@temp)", parameters); }
        else if (type == Operation_Types.update)
        { status = db.setCommand("update Lab_Test set E_ID=@E_ID,D_ID=@D_ID,title=@title,description=@description,weight=@weight,pressure=@pressure,time=@time,temp=@temp where id=" + ID, parameters); }
        else if (type == Operation_Types.delete)
        { status = db.setCommand("delete from Lab_Test where id=" + ID); }


        if (status)
        {
          // Refreshes the owning panel so the changed row shows before this window closes.
          panel.Load();
          MessageBox.Show("Saved.");
          this.Close();
        }
        else
          MessageBox.Show("Not saved.");
      }
      catch (Exception ex)
      { MessageBox.Show(ex.Message); }
    }

    private void cmb_distance_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      try
      {
        // With no selection, SelectedValue is null and the throw is swallowed, leaving D_ID
        // unchanged.
        D_ID = int.Parse(cmb_distance.SelectedValue.ToString());
      }
      catch { }
    }

    private void btn_delete_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // Deletes by ID whatever operation type was set.
        status = db.setCommand("delete from Lab_Test where id=" + ID);

        if (status)
        {
          panel.Load();
          MessageBox.Show("Deleted.");
          this.Close();
        }
        else
          MessageBox.Show("Not deleted.");
      }
      catch (Exception ex) { MessageBox.Show(ex.Message); }
    }
  }
}
