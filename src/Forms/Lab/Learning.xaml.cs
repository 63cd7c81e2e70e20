/*
 * Drives an external learning script for one explosive and fits a power law to the pressures it
 * predicts. Connect must run first; it sets E_ID and T_ID and reads the activation and environment
 * settings passed to every script call. Learning writes a weight-by-distance pressure table to a
 * CSV and runs operation 1.1. Predicting runs 1.2, parses the predicted pressures, pairs them with
 * the stored distances and fits pressure = c·distance^b in log space. The pressure at 0.1 is then
 * placed in txt_pressure, and its change handler computes the equivalent and saves a
 * Lab_Result_Center row.
 */
namespace ELREREX.Forms.Lab
{
  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.Data.SqlClient;
  using System.IO;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;
  using System.Windows.Documents;
  using System.Windows.Media.Animation;
  using System.Windows.Shapes;
  using System.Reflection;
  using ELREREX.Classes.Equations;
  using ELREREX.Classes;
  using ELREREX.Controls;


  /// <summary>
  /// Logique d'interaction pour Learning.xaml
  /// </summary>
  public partial class Learning : Page
  {
    private Database db = new Database();
    private ELREREX.Classes.Equations.Explosive calculation = new ELREREX.Classes.Equations.Explosive();
    private Methods methods = new Methods();
    /// <summary>
    /// Remains 0 until Connect is called.
    /// </summary>
    private int E_ID = 0;
    private int T_ID = 0;
    /// <summary>
    /// Distances, then their logarithms after get_Wave_Formule_Power rewrites the array in place.
    /// </summary>
    private double[] x;
    private double[] y;
    /// <summary>
    /// Fitted multiplier c of pressure = c·distance^b.
    /// </summary>
    private double const_c;
    /// <summary>
    /// Fitted exponent b.
    /// </summary>
    private double const_b;
    private string output = "";
    private string env = null;
    private string activate = null;

    public Learning() 
    {
      InitializeComponent();
    }

    public void Connect(int E_ID, int T_ID)
    {
      this.E_ID = E_ID;
      this.T_ID = T_ID;

      // Both settings are passed to the script unchanged; the second argument 0 is given to
      // getValueString.
      activate = db.getValueString("select lab_activation from Settings", 0);
      env = db.getValueString("select lab_environment from Settings", 0);
    }

    public void Run(int action, double operation)
    {
      try
      {
        // Only D's length is used here, as the distance count argument.
        double[] D = db.get_Distance(E_ID.ToString());

        // The operation is written with a dot, so 1.1 never reaches the script as "1,1" under a
        // comma-decimal culture.
        output = methods.Cmd(action.ToString(),
                    operation.ToString().Replace(",",".") ,E_ID.ToString(),  
                    txt_wave_weight.Text, txt_wave_meter.Text, D.Length.ToString(), env, activate);

        if (output != null)
        {
          txt_output.Text = output;

          // Exact comparison works because btn_predict_Click passes the same literal 1.2.
          if (action == 1 && operation == 1.2)
          {
            Load(output);
            // Setting the text fires txt_pressure_TextChanged, which saves the result row.
            txt_pressure.Text = get_Center_Pressure().ToString();
          }
        }
        else
        {
          txt_output.Text = "Not found output.";
        }
      }
      catch (Exception ex) { MessageBox.Show(ex.Message); }
    }

    public void Write_Dataset()
    {
      string currentPath = System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
      // The dataset is written under Scripts\Learning next to the entry assembly.
      string file = (currentPath + "\\Scripts\\Learning\\dataset.csv");

      // The grid is filled first because write_CSV reads from dataGrid_dataset.
      Write_Dataset_Wave();
      methods.write_CSV(dataGrid_dataset, file);
    }

    public void Write_Dataset_Wave()
    {
      // Builds one row per distinct weight and one column per distance; a distance of 2.5 becomes
      // the column "d2_5".
      DataTable dt = new DataTable();
      dt.Columns.Add("weight");

      DataTable dd = db.getTable("select distance from Lab_Distance where E_ID=" + this.E_ID);
      DataTable dw = db.getTable("select weight from Lab_Test where E_ID=" + this.E_ID + 
                                 " group by weight");

      foreach (DataRow row in dd.Rows)
      {
        dt.Columns.Add("d" + row[0].ToString().Replace(".", "_"));
      }
      
      foreach (DataRow row in dw.Rows)
      {
        object[] o = new object[dt.Columns.Count];
        int a = 1;
        o.SetValue(row[0], 0);

        // Reads the pressures of every test with this weight, with the weight written using a dot.
        DataTable dp = db.getTable("select pressure from Lab_Test where weight='" + 
                                   row[0].ToString().Replace(",",".") + "'" +
                                   " and E_ID=" + this.E_ID);

        // Pressures fill columns 1, 2, … in the order the query returns them; cells with no
        // pressure stay null.
        foreach (DataRow row2 in dp.Rows)
        {
          o.SetValue(row2[0].ToString(), a++);
        }

        dt.Rows.Add(o);
      }

      dataGrid_dataset.ItemsSource = dt.AsDataView();
    }

    private void btn_learning_Click(object sender, RoutedEventArgs e)
    {
      // Called from the UI thread, Invoke runs the work synchronously before the handler returns.
      Application.Current.Dispatcher.Invoke(new Action(() =>
      {
        Write_Dataset();
        Run(1, 1.1);
      }));
    }

    private void btn_predict_Click(object sender, RoutedEventArgs e)
    {
      Application.Current.Dispatcher.Invoke(new Action(() =>
      {
        Run(1, 1.2);
      }));
    }

    private void btn_dataset_Click(object sender, RoutedEventArgs e)
    {
      Write_Dataset();
    }    

    private void txt_pressure_TextChanged(object sender, TextChangedEventArgs e)
    {
      try
      {
        // A NaN result means no equivalent could be computed, and no row is stored. The Float
        // parameters receive text, which is converted when the command runs.
        txt_equivalent.Text = calculation.get_Formule_Equation(txt_pressure.Text).ToString();

        if (txt_equivalent.Text != "NaN")
        {
          List<SqlParameter> parameters = new List<SqlParameter>()
          {
            new SqlParameter() { ParameterName = "@E_ID",SqlDbType = SqlDbType.Int,Value = E_ID},
            new SqlParameter() { ParameterName = "@T_ID",SqlDbType = SqlDbType.Int,Value = T_ID},
            new SqlParameter() { ParameterName = "@description",SqlDbType = SqlDbType.NVarChar, Value = txt_description.Text},
            new SqlParameter() { ParameterName = "@pressure", SqlDbType = SqlDbType.Float, Value = txt_pressure.Text},
            new SqlParameter() { ParameterName = "@equivalent",SqlDbType = SqlDbType.Float, Value = txt_equivalent.Text }
          };

          db.setCommand("insert into Lab_Result_Center (E_ID,T_ID,description,pressure,equivalent) values(@E_ID,@T_ID,@description,@pressure,@equivalent)", parameters);
        }
      }
      catch { }
    }

    private void btn_output_bottom_Click(object sender, RoutedEventArgs e)
    {
      txt_output.ScrollToEnd();
    }

    private void btn_close_Click(object sender, RoutedEventArgs e)
    {
      Index index = (Index)db.getWindow("Lab_Panel");
      index.general.Close();
    }

    private void Load(string output)
    {
      // Checks the field; Run passes that same value as output.
      if (this.output != null)
      {
        // The text between the PRES markers is taken and split on ':' into one pressure per value.
        string xs = methods.Parse(output, @"{PRES:.\s*(.+?)\s*.:PRES}");
        string[] values = xs.Split(':');  
        
        y = new double[values.Length];
        x = db.get_Distance(E_ID.ToString());

        for (int i = 0; i < values.Length; i++)
        {
          // The script prints dot decimals, whatever the culture.
          y[i] = double.Parse(values[i], System.Globalization.CultureInfo.InvariantCulture);
        }

        get_Wave_Formule_Power();
      }
    }

    public double get_Center_Pressure()
    {
      // Evaluates the fitted curve at distance 0.1, e.g. c=2 and b=-1 give 2·10 = 20.
      return const_c * Math.Pow(0.1, const_b);
    }

    /// <summary>
    /// Taking ln of both sides turns pressure = c·d^b into ln p = ln c + b·ln d, so a degree-1 fit
    /// gives the intercept ln c and the slope b. Non-positive values produce non-finite logarithms.
    /// </summary>
    public void get_Wave_Formule_Power()
    {
      for (int j = 0; j < x.Length; j++)
      {
        x[j] = Math.Log(x[j]);
      }
      for (int j = 0; j < y.Length; j++)
      {
        y[j] = Math.Log(y[j]);
      }

      double[] coefNew = Methods.Polynomial(x, y, 1);

      const_c = Math.Exp(coefNew[0]);
      const_b = coefNew[1];
    }
  }
}
