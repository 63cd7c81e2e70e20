using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ELREREX.Classes.Models;

namespace ELREREX.Classes
{
    public class Methods
    {
        /// <summary>
        /// Runs Scripts/Learning/learning.py beside the program after the activation file has set
        /// up the environment env, and returns what the script printed, or null when it printed
        /// nothing.
        /// </summary>
        public string Cmd(string action, string operation, string code, string weight, string meter, string count, string env, string activate)
        {
            string script = Path.Combine(AppContext.BaseDirectory, "Scripts", "Learning", "learning.py");
            string line = "\"" + activate + "\" " + env + " && python \"" + script + "\" " + action + " " + operation + " " + code + " " + weight + " " + meter + " " + count;

            ProcessStartInfo info = new ProcessStartInfo
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };
            if (OperatingSystem.IsWindows())
            {
                info.FileName = "cmd.exe";
                info.Arguments = "/c \"call " + line + "\"";
            }
            else
            {
                info.FileName = "/bin/bash";
                info.ArgumentList.Add("-c");
                info.ArgumentList.Add(". " + line);
            }

            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output.Trim().Length > 0 ? output : null;
            }
        }

        /// <summary>
        /// The first group of the pattern's first match in text, or null when nothing matches.
        /// </summary>
        public string Parse(string text, string pattern)
        {
            Match match = Regex.Match(text, pattern);
            return match.Success ? match.Groups[1].Value : null;
        }

        /// <summary>
        /// Least-squares polynomial coefficients of the given order, constant term first.
        /// </summary>
        public static double[] Polynomial(double[] x, double[] y, int order)
        {
            return MathNet.Numerics.Fit.Polynomial(x, y, order);
        }

        public void Print(Visual element)
        {
            PrintDialog dialog = new PrintDialog();
            if (dialog.ShowDialog() == true)
                dialog.PrintVisual(element, "ELREREX");
        }

        public void write_CSV(string path, List<Dataset_Distance> list)
        {
            StringBuilder csv = new StringBuilder("weight,pressure,distance,time\n");
            foreach (Dataset_Distance row in list)
                csv.Append(get_CSV_Line(new object[] { row.weight, row.pressure, row.distance, row.time }));
            File.WriteAllText(path, csv.ToString());
        }

        /// <summary>
        /// Writes the table behind the grid's DataView, so the grid's own columns are not needed.
        /// </summary>
        public void write_CSV(DataGrid dataGrid, string path)
        {
            DataTable table = ((DataView)dataGrid.ItemsSource).ToTable();
            StringBuilder csv = new StringBuilder(get_CSV_Line(table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray()));
            foreach (DataRow row in table.Rows)
                csv.Append(get_CSV_Line(row.ItemArray));
            File.WriteAllText(path, csv.ToString());
        }

        /// <summary>
        /// A value holding a comma (a decimal comma in some cultures) is quoted.
        /// </summary>
        private string get_CSV_Line(object[] values)
        {
            return string.Join(",", values.Select(v => Convert.ToString(v)).Select(v => v.Contains(",") ? "\"" + v + "\"" : v)) + "\n";
        }

        /// <summary>
        /// Scales the values so that the largest becomes max.
        /// </summary>
        public List<double> get_Normalize(List<double> values, double max)
        {
            double largest = values.Max();
            return values.Select(v => v / largest * max).ToList();
        }

        /// <summary>
        /// Matches by the WPF Name property, returning the first open window that matches, or null.
        /// </summary>
        public Window getWindow(string name)
        {
            foreach(Window win in Application.Current.Windows)
            {
                if (win.Name == name)
                    return win;
            }


            return null;

        }
    }
}
