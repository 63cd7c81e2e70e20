/*
 * Trains a predictor through Methods.Cmd on synthetic data drawn from a known power law, then
 * checks its predictions against that law. learn writes dataset.csv into Scripts/Learning beside
 * the test binaries and runs the training command, which the prediction test needs first. The
 * other test asks for a code that nothing here trains.
 */
using System;
using System.IO;
using System.Linq;
using ELREREX.Classes;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Runs the lab's predictor through Methods.Cmd, with an activation file that points python at
    /// the system Python, where .ci/run installs scikit-learn.
    /// </summary>
    public class LearningTests
    {
        static readonly double[] distances = { 1, 2, 5, 10 };
        static readonly string folder = Path.Combine(AppContext.BaseDirectory, "Scripts", "Learning");
        /// <summary>
        /// Captures what lies between one character after "{PRES:" and one before ":PRES}", with
        /// whitespace trimmed, so "[ 1.5:2.5 ]" yields "1.5:2.5".
        /// </summary>
        const string PRES = @"{PRES:.\s*(.+?)\s*.:PRES}";

        Methods methods = new Methods();
        string activate;

        public LearningTests()
        {
            // A unique name per test instance keeps tests from sharing one script; the script
            // defines a python shell function that forwards its arguments to /usr/bin/python3.
            activate = Path.Combine(Path.GetTempPath(), "activate_" + Guid.NewGuid() + ".sh");
            File.WriteAllText(activate, "python() { /usr/bin/python3 \"$@\"; }\n");
        }

        static double pressure(double weight, double distance)
        {
            // Pressure falls with scaled distance r/∛w to the power -1.5. For example, weight 8
            // and distance 10 give ∛8 = 2 and 5^-1.5 ≈ 0.0894, so about 89.4.
            return 1000 * Math.Pow(distance / Math.Cbrt(weight), -1.5);
        }

        void learn(string code)
        {
            // The header is weight,d1,d2,d5,d10, followed by one row for each weight 1–6, 8 and
            // 10. The "R" format with invariant culture writes dots and full precision, so values
            // round-trip.
            var lines = new[] { "weight," + string.Join(",", distances.Select(d => "d" + d)) }
                .Concat(new[] { 1, 2, 3, 4, 5, 6, 8, 10 }.Select(w => w + "," + string.Join(",", distances.Select(d => pressure(w, d).ToString("R", System.Globalization.CultureInfo.InvariantCulture)))));
            File.WriteAllLines(Path.Combine(folder, "dataset.csv"), lines);

            // Mode "1.1" trains on the file just written; the test accepts only output that
            // announces the learned code.
            string output = methods.Cmd("1", "1.1", code, "0", "0", distances.Length.ToString(), "lab", activate);
            Assert.Contains("Learned code " + code, output);
        }

        [Fact]
        public void Predicted_pressures_fit_a_falling_power_law_close_to_the_data()
        {
            learn("501");

            // Mode "1.2" predicts for the trained code. The 5 passed here matches the weight used
            // for the expected pressures below.
            string output = methods.Cmd("1", "1.2", "501", "5", "8", distances.Length.ToString(), "lab", activate);
            double[] y = methods.Parse(output, PRES).Split(':').Select(double.Parse).ToArray();

            Assert.Equal(distances.Length, y.Length);
            // Fitted as Classes/Equations/Learning.get_Wave_Formule_Power does: ln p = ln c + b·ln r.
            double[] fit = Methods.Polynomial(distances.Select(v => Math.Log(v)).ToArray(), y.Select(v => Math.Log(v)).ToArray(), 1);
            // Data built with exponent -1.5 should give a log-space slope near -1.5, and each
            // value should lie within 5% of the formula.
            Assert.InRange(fit[1], -1.6, -1.4);
            for (int i = 0; i < y.Length; i++)
                Assert.InRange(y[i] / pressure(5, distances[i]), 0.95, 1.05);
        }

        [Fact]
        public void Predicting_without_a_trained_network_prints_no_block()
        {
            // 987654 is never trained here, so the command reports that and Parse finds no PRES
            // block.
            string output = methods.Cmd("1", "1.2", "987654", "5", "8", "4", "lab", activate);

            Assert.Contains("No trained network", output);
            Assert.Null(methods.Parse(output, PRES));
        }
    }
}
