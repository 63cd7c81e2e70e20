/*
 * Checks Effects' blast-effect lookups. get_General maps a pressure to a text for people (type 1)
 * or structures (any other type) and stores a level that get_Level reads back, while get_Ear and
 * get_Lung report their level through a ref argument.
 */
using ELREREX.Classes;
using Xunit;

namespace Program.Tests
{
    public class EffectsTests
    {
        /// <summary>
        /// Some expected texts end in a space or lack one after a comma; Assert.Equal compares
        /// exactly, so those characters belong to each band's string.
        /// </summary>
        [Theory]
        [InlineData(5, 1, "Light injuries from fragments occur.")]
        [InlineData(6.8947572932, 2, "People injured by flying glass and debris")]
        [InlineData(20, 3, "Serious injuries are common, fatalities may occur ")]
        [InlineData(30, 4, "Injuries are universal,fatalities are widespread ")]
        [InlineData(50, 5, "Most people are killed")]
        [InlineData(100, 6, "Fatalities approach 100%")]
        [InlineData(200, 6, "High death.")]
        public void General_effect_bands_on_people(double pressure, int level, string text)
        {
            var effects = new Effects();
            Assert.Equal(text, effects.get_General(pressure, 1));
            // 100 and 200 give different texts but share level 6.
            Assert.Equal(level, effects.get_Level());
        }

        [Fact]
        public void General_effect_on_structures_for_any_other_type()
        {
            var effects = new Effects();
            Assert.Equal("Residential structures collapse", effects.get_General(20, 2));
            Assert.Equal("High demolition", effects.get_General(200, 3));
        }

        [Fact]
        public void Ear_and_lung_bands_leave_the_level_alone_below_and_in_gaps()
        {
            var effects = new Effects();
            // Starting at 7 makes it visible that a miss returning "none" leaves the value
            // untouched.
            int level = 7;
            Assert.Equal("none", effects.get_Ear(34, ref level));
            Assert.Equal(7, level);
            Assert.Equal("Threshold of eardrum rupture", effects.get_Ear(35, ref level));
            Assert.Equal(1, level);
            Assert.Equal("50 percent ruptured eardrums", effects.get_Ear(325, ref level));
            Assert.Equal(2, level);

            // 300 is above the 210 that reads "Threshold" yet returns "none", so it lies in a gap
            // between bands, and the level keeps the 2 left by the ear call.
            Assert.Equal("none", effects.get_Lung(300, ref level));
            Assert.Equal(2, level);
            Assert.Equal("Threshold", effects.get_Lung(210, ref level));
            Assert.Equal(1, level);
            Assert.Equal("50 percent lethality", effects.get_Lung(1299, ref level));
            Assert.Equal(4, level);
            Assert.Equal("Near 100 percent lethality", effects.get_Lung(1400, ref level));
            Assert.Equal(5, level);
        }
    }
}
