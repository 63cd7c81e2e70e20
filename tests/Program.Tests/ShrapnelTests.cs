/*
 * Checks Shrapnel fragment flight: with drag against the vacuum values, with the sixth Properties
 * argument at 0 against the ideal parabola, and the Gurney speed of a spherical charge. Calculate
 * runs before any get_Drag_ value is read.
 */
using System;
using ELREREX.Classes.Calculations;
using Xunit;

namespace Program.Tests
{
    public class ShrapnelTests
    {
        [Fact]
        public void Drag_shortens_the_flight_of_a_fragment()
        {
            var shrapnel = new Shrapnel();
            shrapnel.Properties(100, 0, 45, 1, 9.81, 1.225, 0.47, 0.01);
            shrapnel.Calculate();

            // Without air: range v²/g = 1019.4 m, height v²/(4g) = 254.8 m, time 14.42 s.
            Assert.InRange(shrapnel.get_Drag_Distance(), 100, 1000);
            Assert.InRange(shrapnel.get_Drag_Height(), 50, 254);
            Assert.InRange(shrapnel.get_Drag_Time(), 3, 14.4);
        }

        [Fact]
        public void Without_air_the_flight_is_the_ideal_parabola()
        {
            var shrapnel = new Shrapnel();
            shrapnel.Properties(100, 0, 45, 1, 9.81, 0, 0.47, 0.01);
            shrapnel.Calculate();

            Assert.Equal(100 * 100 / 9.81, shrapnel.get_Drag_Distance(), 1.0);
            Assert.Equal(100 * 100 / (4 * 9.81), shrapnel.get_Drag_Height(), 1.0);
            // 2·100·sin45°/9.81 ≈ 14.42 s, allowed within 0.02.
            Assert.Equal(2 * 100 * Math.Sin(Math.PI / 4) / 9.81, shrapnel.get_Drag_Time(), 0.02);
        }

        [Fact]
        public void Gurney_speed_of_a_spherical_charge()
        {
            var shrapnel = new Shrapnel();
            // V = G · (M/C + 3/5)^(-1/2): case 2 kg on a 1 kg charge.
            double speed = shrapnel.get_Formule_Gurney(1, 2, 2400, Shrapnel.Types.spherical);
            // M/C = 2 gives 2400/√2.6 ≈ 1488.4 m/s.
            Assert.Equal(2400 / Math.Sqrt(2.6), speed, 9);
        }
    }
}
