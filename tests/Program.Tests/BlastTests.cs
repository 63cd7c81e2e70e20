using System;
using System.Linq;
using System.Threading.Tasks;
using ELREREX.Classes;
using ELREREX.Classes.Equations;
using Xunit;

namespace Program.Tests
{
    public class BlastTests
    {
        [Fact]
        public void Kingery_Bulmash_table_covers_the_fitted_range_with_falling_pressure()
        {
            var kb = new Kingery_Bulmash();
            kb.Properties("1000", "9.81", 1.0);
            kb.Calculate();

            // W = 1000 kg TNT: W^(1/3) = 10, so the meters run from 1 to Z = 40 · 10 = 400 m.
            Assert.InRange(kb.get_Distance(), 399, 400);
            var table = kb.get_List();
            Assert.Equal(kb.get_Distance(), table.Count);
            var pressures = table.Select(row => double.Parse(row.incident_pressure)).ToList();
            Assert.Equal(kb.get_Pressure(), pressures[0]);
            Assert.True(pressures.Zip(pressures.Skip(1), (a, b) => a > b).All(x => x));
            // Scaled distance Z = 1 (10 m): over 1 MPa of incident pressure, and reflection amplifies it.
            Assert.InRange(kb.get_Incident(10), 1000, 1500);
            Assert.True(kb.get_Reflected(10) > 2 * kb.get_Incident(10));
            Assert.Equal("Ölüm (Yüksek)", table[0].effect);
            Assert.Equal("Düşük Hasar", table.Last().effect);
        }

        [Fact]
        public void Kingery_Bulmash_zones_run_from_the_most_severe_level_outwards()
        {
            var kb = new Kingery_Bulmash();
            kb.Properties("100", "9.81", 1.0);
            kb.Calculate();
            var areas = kb.get_Effect_Area();
            var radii = Enumerable.Range(1, 4).Select(level => double.Parse(kb.get_Level_Area(areas, level))).ToList();

            Assert.True(radii[0] < radii[1] && radii[1] < radii[2] && radii[2] < radii[3]);
            // The outer radius of a level is the last meter whose pressure is in that level.
            Assert.Equal(kb.get_Distance(), radii[3]);
            var pressure_range = kb.get_Level_Pressure(areas, 1).Split(" - ").Select(double.Parse).ToList();
            Assert.True(pressure_range[0] >= 137.9 && pressure_range[1] == Math.Round(kb.get_Pressure(), 2));
        }

        [Fact]
        public void Reaction_weight_puts_the_distance_into_the_zone_and_restores_the_charge()
        {
            var kb = new Kingery_Bulmash();
            kb.Properties("100", "9.81", 1.0);

            var reaction = kb.get_Reaction(20, 3);
            double weight = double.Parse(reaction.Item1);

            Assert.Equal(100, kb.weight);
            var check = new Kingery_Bulmash();
            check.Properties(reaction.Item1, "9.81", 1.0);
            // Level 3 is 2 to 5 psi, the first weight (0.1, 1.1, 2.1, ...) that reaches it at 20 m.
            Assert.InRange(check.get_Incident(20), 13.79, 34.47);
            check.Properties((weight - 1).ToString(), "9.81", 1.0);
            Assert.True(check.get_Incident(20) < 13.79);
            // The zone radii describe the reaction weight: level 3 reaches at least 20 m.
            Assert.True(double.Parse(reaction.Item4) >= 20);

            // At 60 m the small first weights put Z past the fit (40), where the pressure fit climbs again.
            weight = double.Parse(kb.get_Reaction(60, 2).Item1);
            check.Properties(weight.ToString(), "9.81", 1.0);
            // Level 2 is 5 to 20 psi.
            Assert.InRange(check.get_Incident(60), 34.47, 137.9);
            check.Properties((weight - 1).ToString(), "9.81", 1.0);
            Assert.True(check.get_Incident(60) < 34.47);

            // At 5 m one step goes from level 4 (0.1) straight to level 2 (1.1): the search stops there.
            var skipped = Task.Run(() => kb.get_Reaction(5, 3));
            Assert.True(skipped.Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal("1.1", skipped.Result.Item1);
        }

        [Fact]
        public void Kingery_Bulmash_positive_phase_duration_joins_across_its_fit_ranges()
        {
            var kb = new Kingery_Bulmash();
            kb.Properties("1", "9.81", 1.0);
            // W = 1 kg, so Z = r; the three fits meet at Z = 1.01 and Z = 2.78.
            Func<double, double> duration = z => double.Parse(kb.get_Parameters(z, 1)[0].time_positive_phase_duration);

            Assert.InRange(duration(1.011) / duration(1.009), 0.95, 1.05);
            Assert.InRange(duration(2.79) / duration(2.77), 0.95, 1.05);
        }

        [Fact]
        public void Inputs_that_do_not_parse_reach_the_caller()
        {
            var kb = new Kingery_Bulmash();
            Assert.Throws<FormatException>(() => kb.Properties("", "9.81", 1.0));
            Assert.Throws<FormatException>(() => kb.Properties("10", "9.81", "abc"));
        }

        [Fact]
        public void Sadovsky_pressure_follows_the_formula_and_the_table_stops_below_1_9_kPa()
        {
            var sadovsky = new Sadovsky();
            sadovsky.Properties("1", "9.81", 1.0);

            // E = 1, r = 10: 0.095 + 0.039 + 0.013 = 0.147 atm, about 14.9 kPa.
            Assert.Equal(0.147 * 101.325, sadovsky.get_Incident(10), 6);

            sadovsky.Calculate();
            var table = sadovsky.get_List();
            Assert.True(double.Parse(table.Last().incident_pressure) > 1.9);
            Assert.True(sadovsky.get_Incident(table.Count + 1) <= 1.9);
        }

        [Fact]
        public void Equivalent_from_detonation_pressure_is_one_for_TNT()
        {
            var kb = new Kingery_Bulmash();
            // 19.1 GPa gives (19.1 + 20.9) / 40 = 1.0.
            kb.Properties("10", "9.81", "19100000000");
            Assert.Equal(1.0, kb.get_TNT_EQ(), 9);
            Assert.Equal(10, kb.get_QTNT_Weight(), 9);
            Assert.Equal(10 / 9.81, kb.mass, 9);
        }
    }
}
