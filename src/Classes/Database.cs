/*
 * Wraps one SQL Server LocalDB connection, opened once in the constructor and shared by every
 * query and command method of the class. Reads go either through SqlDataAdapter.Fill into a fresh
 * DataTable or DataSet, or through a SqlDataReader that is closed in a finally block, since a
 * connection without multiple active result sets allows only one open reader at a time. The
 * command, adapter, reader and result holders are instance fields overwritten by each call, so
 * calls on one instance share them. Most methods show errors in a message box and return an empty
 * or fallback value, while the scalar getters guard only the read of the first row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Data.OleDb;
using System.Drawing;
using System.IO;
using ELREREX.Classes.Models;
using System.Windows;
using System.Linq;
using System.Diagnostics;

namespace ELREREX.Classes
{
    public class Database : Methods
    {
        //SQL SERVER
        SqlConnection sqlCon = new SqlConnection(@"Data Source=(localdb)\MSSQLLocalDB;Initial Catalog=EEADB;Integrated Security=True");

        /// <summary>
        /// Replaced by a new SqlCommand on every call; the field only holds the latest one.
        /// </summary>
        SqlCommand sqlCom = new SqlCommand();
        SqlDataAdapter sqlAdapter;
        SqlDataReader sqlReader;
        DataTable dataTable;
        DataSet dataSet;

        /// <summary>
        /// Per-call result holders. Each method resets or overwrites the one it returns before
        /// using it, so a value left from an earlier call is not handed back.
        /// </summary>
        xy[] items;
        string value;
        int value_i;
        List<xy> list = null;
        List<Dataset_Center> list_dataset_center = null;
        List<Dataset_Distance> list_dataset_distance = null;
        int value_b = -1;
        byte[] value_byte = null;


        /// <summary>
        /// Opens the shared connection once. If that fails, only a message box appears and the
        /// object is still built; the reader and command methods then throw on the closed
        /// connection, while Fill opens and closes it by itself.
        /// </summary>
        public Database()
        {
            try
            {
                sqlCon.Open();
            }
            catch (Exception ex) { MessageBox.Show("Bağlantı hatası: " + ex.Message); }
        }



        //--------------------------------------------------------------------//
        public DataTable getTable(string query)
        {
            try {
                sqlAdapter = new SqlDataAdapter(query, sqlCon);
                dataTable = new DataTable();
                sqlAdapter.Fill(dataTable);
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
            // On error the message is shown and the table comes back empty.
            return dataTable;
        }

        /// <summary>
        /// Reads the first two columns of each row as raw objects into xy pairs. A one-column
        /// result fails on GetValue(1) and ends in null after the message box.
        /// </summary>
        public xy[] getTableList(string query)
        {
            items = null;
            try
            {
               
                sqlCom = new SqlCommand(query, sqlCon);

                sqlReader = sqlCom.ExecuteReader();
                list = new List<xy>();
                while (sqlReader.Read())
                {
                    list.Add(
                        new xy
                        {
                            x = sqlReader.GetValue(0),
                            y = sqlReader.GetValue(1)
                        }
                    );
                }

                items = list.ToArray();
             

                
            }
            catch(Exception ex) { MessageBox.Show(ex.Message); }
            finally
            {
                // Closing the reader frees the shared connection for the next command; the null
                // check covers an ExecuteReader failure before any reader was ever assigned.
                sqlReader?.Close();
            }
            // After an error this returns null.
            return items;
        }
        /// <summary>
        /// Same reader loop as getTableList, but column 0 becomes weight and column 1 pressure,
        /// both as text; a NULL column gives an empty string, because DBNull.ToString() is empty.
        /// </summary>
        public List<Dataset_Center> getDatasetList_Center(string query)
        {
            list_dataset_center = null;
            try
            {

                sqlCom = new SqlCommand(query, sqlCon);

                sqlReader = sqlCom.ExecuteReader();
                list_dataset_center = new List<Dataset_Center>();
                while (sqlReader.Read())
                {
                    list_dataset_center.Add(
                        new Dataset_Center
                        {
                            weight = sqlReader.GetValue(0).ToString(),
                            pressure = sqlReader.GetValue(1).ToString()
                        }
                    );
                }



            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
            finally
            {
                sqlReader?.Close();
            }
            // Returns null when the query fails before the list is built.
            return list_dataset_center;
        }

        public List<Dataset_Distance> getDatasetList_Distance(string query)
        {
            list_dataset_distance = null;
            try
            {

                sqlCom = new SqlCommand(query, sqlCon);

                sqlReader = sqlCom.ExecuteReader();
                list_dataset_distance = new List<Dataset_Distance>();
                while (sqlReader.Read())
                {
                    // distance is set to "0" for every row; nothing in this method fills it.
                    list_dataset_distance.Add(
                        new Dataset_Distance
                        {
                            weight = sqlReader.GetValue(0).ToString(),
                            pressure = sqlReader.GetValue(1).ToString(),
                            distance = "0"
                        }
                    );
                }



            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
            finally
            {
                sqlReader?.Close();
            }
            return list_dataset_distance;
        }

        //-----------------------------------//

        public bool setCommand(string query)
        {
            // Returns true only when exactly one row is affected, so a statement touching zero or
            // several rows gives false. Errors are not caught here and reach the caller.
            sqlCom = new SqlCommand(query, sqlCon);
            if (sqlCom.ExecuteNonQuery() == 1)
            {
                return true;
            }
            return false;
        }

        public bool setCommand(string query, byte[] image)
        {
            sqlCom = new SqlCommand(query, sqlCon);

            // The query must contain an @img placeholder. The array length sets the parameter
            // size, so a null image throws before the command runs.
            sqlCom.Parameters.Add("@img", System.Data.SqlDbType.Image, image.Length).Value = image;

            if (sqlCom.ExecuteNonQuery() == 1)
            {
                return true;
            }

            return false;
        }



        public bool setCommand(string query, List<SqlParameter> sp)
        {
            try
            {
                sqlCom = new SqlCommand(query, sqlCon);
                // The caller's SqlParameter objects are added as they are; a SqlParameter can
                // belong to only one command at a time, so the same objects cannot be added again
                // while an earlier command still holds them. Errors show a message and give false.
                sqlCom.Parameters.AddRange(sp.ToArray());
                if (sqlCom.ExecuteNonQuery() == 1)
                {
                    return true;
                }
            }
            catch(Exception ex) { MessageBox.Show(ex.Message); }
            return false;
        }



        public string getValueString(string query, int index)
        {
            // Fill runs outside the try, so a failing query throws to the caller; only reading row
            // 0 is guarded. No row, an index past the last column or a NULL value (read as null,
            // whose ToString throws) all give null.
            sqlAdapter = new SqlDataAdapter(query, sqlCon);
            dataTable = new DataTable();
            sqlAdapter.Fill(dataTable);

            try
            {
                 value =   dataTable.Rows[0].Field<Object>(index).ToString();
            }
            catch { value = null; }
            return value;
        }

        public double getValueDouble(string query, int index)
        {
            
            sqlAdapter = new SqlDataAdapter(query, sqlCon);
            dataTable = new DataTable();
            sqlAdapter.Fill(dataTable);
            try
            {
                 return Convert.ToDouble(dataTable.Rows[0].Field<Object>(index));
            }
            catch { return 0; }
        }

        public int getValueInteger(string query, int index)
        {
            sqlAdapter = new SqlDataAdapter(query, sqlCon);
            dataTable = new DataTable();
            sqlAdapter.Fill(dataTable);

            try
            {
                 // A NULL value converts to 0, while no row, a bad index or text that is not a
                 // number gives -1.
                 value_i =   Convert.ToInt32( dataTable.Rows[0].Field<Object>(index));
            }
            catch { value_i = -1; }
            return value_i;
        }
        public bool getValueBool(string query, int index)
        {
           
            sqlAdapter = new SqlDataAdapter(query, sqlCon);
            dataTable = new DataTable();
            sqlAdapter.Fill(dataTable);

            try
            {
                 // True only for a positive number: 0, NULL (converted to 0), a missing row (-1)
                 // and non-numeric text all give false. A bit column converts true to 1, which
                 // gives true.
                 value_b = Convert.ToInt32(dataTable.Rows[0].Field<Object>(index));
            }
            catch { value_b = -1; }
    
            Debug.WriteLine("getBool:", value_b.ToString());
            return value_b > 0;
        }

        public byte[] getByteValue(string query, int index)
        {
           
            sqlAdapter = new SqlDataAdapter(query, sqlCon);
            dataSet = new DataSet();
            value_byte = null;

            Debug.WriteLine(query);

            // Fill runs outside the try, so query errors reach the caller; the first result set
            // lands in Tables[0].
            sqlAdapter.Fill(dataSet);
            try
            {
                if(dataSet.Tables[0].Rows.Count> 0)
                {
                    value_byte = (byte[])dataSet.Tables[0].Rows[0][index];
                    if (value_byte != null)
                    {
                        return value_byte;
                    }

                }
              

             

            } catch(Exception) { }

            // On no rows or a failed cast (a null image) this returns null.
            return value_byte;

        }

        public Image getByteImage(string query)
        {
            try
            {
                // Reads column 0 of the first row through getByteValue; any failure, including
                // bytes that are not a readable image, ends in null.
                var value_byte = getByteValue(query,0);
                if (value_byte != null)
                {

                    // The stream is not disposed, because GDI+ needs it open for as long as the
                    // returned Image is used.
                    var ms = new MemoryStream(value_byte);
                    return Image.FromStream(ms);
                    
                }
            }
            catch { }
            return null;
        }

     


        public bool getCount(string query)
        {
            Int32 value_count = 0;
            sqlAdapter = new SqlDataAdapter(query, sqlCon);
            dataTable = new DataTable();
            sqlAdapter.Fill(dataTable);
            try {
                 // Field<Int32> needs a boxed int, as count(*) returns. A bigint, a NULL or a
                 // missing row leaves 0, which gives false.
                 value_count = dataTable.Rows[0].Field<Int32>(0);
            }catch { }

            return value_count > 0;


        }

        public string get_Code_Action()
        {
            return get_Code("Action");
        }

        public string get_Code_Operation()
        {
            return get_Code("Action_Operation");
        }

        /// <summary>
        /// A random six-digit code that no row of the table has yet.
        /// </summary>
        private string get_Code(string table)
        {
            Random random = new Random();
            string code;
            do
            {
                // Next has an exclusive upper bound, so codes run from 100000 to 999999 and always
                // have six digits. Each try asks the table whether the code is taken and loops
                // until it is not.
                code = random.Next(100000, 1000000).ToString();
                // The table name is joined into the text, while the code goes in as a parameter;
                // only the two fixed names above reach this method.
                sqlCom = new SqlCommand("select count(*) from " + table + " where Code=@Code", sqlCon);
                sqlCom.Parameters.AddWithValue("@Code", code);
            } while ((int)sqlCom.ExecuteScalar() > 0);
            return code;
        }

        public string get_Datetime()
        {
            // Local time on a 24-hour clock; the zero-padded, largest-unit-first pattern sorts as
            // text in time order.
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        public double[] get_Distance(string E_ID)
        {
            var dt = new DataTable();
            try
            {
                // E_ID goes in as a parameter. A null id is sent as DBNull, which an SQL equality
                // test matches to no row, so the result is an empty array.
                sqlAdapter = new SqlDataAdapter("select distance from Lab_Distance where E_ID=@E_ID", sqlCon);
                sqlAdapter.SelectCommand.Parameters.AddWithValue("@E_ID", (object)E_ID ?? DBNull.Value);
                sqlAdapter.Fill(dt);
            }
            catch { }
            Console.WriteLine("Count: "+dt.Rows.Count.ToString());
            // A query error is swallowed above, leaving the table empty, so the array then has
            // length 0.
            double[] xx = new double[dt.Rows.Count];

            Console.WriteLine("Distance x[] ----------");
            int count = 0;
            foreach (DataRow row in dt.Rows)
            {
                Console.WriteLine("x["+count.ToString()+"] = " + row[0].ToString());
                // Distances are stored with a dot decimal, whatever the culture; a row that does not
                // parse throws to the caller.
                xx[count] = double.Parse(row[0].ToString(), System.Globalization.CultureInfo.InvariantCulture);
                count++;
            }

           return xx;


        }


    }
}
