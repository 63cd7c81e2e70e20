/*
 * Checks helpers of Methods: least-squares polynomial fitting, regex extraction of the first
 * captured group, normalization to a maximum, and CSV output of Dataset_Distance rows built from
 * Sadovsky incident pressure and time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ELREREX.Classes;
using ELREREX.Classes.Equations;
using ELREREX.Classes.Models;
using Xunit;

namespace Program.Tests
{
    public class MethodsTests
    {
        Methods methods = new Methods();

        [Fact]
        public void Polynomial_fits_a_power_law_in_log_space()
        {
            double[] x = { 1, 2, 5, 10 };
            double[] y = x.Select(r => 500 * Math.Pow(r, -1.5)).ToArray();

            // Taking logs turns y = 500·r^-1.5 into a straight line. A degree-1 fit then returns
            // its coefficients lowest order first: ln 500 as the intercept and -1.5 as the slope.
            double[] coefficients = Methods.Polynomial(x.Select(v => Math.Log(v)).ToArray(), y.Select(v => Math.Log(v)).ToArray(), 1);

            // The data are exact, so the fit matches to 6 and 9 decimals; the intercept is
            // compared after exp.
            Assert.Equal(500, Math.Exp(coefficients[0]), 6);
            Assert.Equal(-1.5, coefficients[1], 9);
        }

        [Fact]
        public void Parse_returns_the_first_group_or_null()
        {
            string pattern = @"{PRES:.\s*(.+?)\s*.:PRES}";
            // The text holds two blocks and only the first is returned; the pattern drops the
            // brackets and spaces around the values.
            Assert.Equal("1.5:2.5", methods.Parse("log\n{PRES:[ 1.5:2.5 ]:PRES}\n{PRES:[9]:PRES}", pattern));
            // No match gives null, not an empty string.
            Assert.Null(methods.Parse("Error: no dataset", pattern));
        }

        [Fact]
        public void Normalize_scales_the_largest_value_to_max()
        {
            // Each value is divided by the largest and multiplied by max: 2,4,8 over 8 gives
            // 0.25,0.5,1, and 1,2 with max 10 gives 5,10.
            Assert.Equal(new List<double> { 0.25, 0.5, 1 }, methods.get_Normalize(new List<double> { 2, 4, 8 }, 1));
            Assert.Equal(new List<double> { 5, 10 }, methods.get_Normalize(new List<double> { 1, 2 }, 10));
        }

        [Fact]
        public void Generated_dataset_is_written_as_csv_with_a_header()
        {
            // As the lab generator builds its rows: one per weight and distance.
            var sadovsky = new Sadovsky();
            var dataset = new List<Dataset_Distance>();
            for (double weight = 1; weight <= 2; weight++)
                for (double distance = 5; distance <= 7; distance++)
                {
                    // Properties is set again for each row before incident pressure and time are
                    // read at that distance.
                    sadovsky.Properties(weight.ToString(), "9.81", 1.0);
                    dataset.Add(new Dataset_Distance { weight = weight.ToString(), distance = distance.ToString(), pressure = sadovsky.get_Incident(distance).ToString(), time = sadovsky.get_Time(distance).ToString() });
                }
            dataset.Add(new Dataset_Distance { weight = "2,5", distance = "8", pressure = "1", time = "0" });
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");

            methods.write_CSV(path: path, list: dataset);

            string[] lines = File.ReadAllLines(path);
            File.Delete(path);
            // Two weights by three distances give six rows; the extra row and the header bring the
            // count to 8 lines.
            Assert.Equal(8, lines.Length);
            // Columns come out as weight, pressure, distance, time, which is not the order the
            // properties are assigned above.
            Assert.Equal("weight,pressure,distance,time", lines[0]);
            Assert.Equal("1," + dataset[0].pressure + ",5," + dataset[0].time, lines[1]);
            // A decimal comma is kept inside quotes.
            Assert.Equal("\"2,5\",1,8,0", lines[7]);
        }
    }
}
