/*
 * Turns a blast overpressure into text describing its effect, together with a numeric severity
 * level. get_General compares the pressure with psi thresholds converted by get_Psi_To_kPa from
 * the Explosive base, picks human or structural wording by type, and stores the level in a field
 * that get_Level reads afterwards. get_Ear and get_Lung use fixed thresholds with no conversion
 * and hand their level back through a ref argument instead.
 */
using System.Linq;
using System.Windows;
using ELREREX.Classes.Equations;

namespace ELREREX.Classes
{
    public class Effects : Explosive
    {

        /// <summary>
        /// Set only by get_General, so get_Level returns the level of the most recent call, or 0
        /// before any call.
        /// </summary>
        private int level = 0;
        public string get_General(double pressure,int type)
        {
            
            // Bands start at 1, 2, 3, 5, 10 and 20 psi after conversion, and a pressure exactly at
            // a threshold falls into the higher band. Any type other than Human gets the
            // structural text. Example: a pressure between the 2 and 3 psi values gives level 3.
            // Only a NaN pressure fails every test; it returns null and leaves level unchanged.
            if(pressure < get_Psi_To_kPa(1))
            {
                level = 1;
                if(type == (int)Models.Effect_Types.Human)
                    return "Light injuries from fragments occur.";
                else
                    return "Window glass shatters ";
            }
            else if (pressure >= get_Psi_To_kPa(1) && pressure < get_Psi_To_kPa(2))
            {
                level = 2;
                if (type == (int)Models.Effect_Types.Human)
                    return "People injured by flying glass and debris";
                else
                    return "Moderate damage to houses(windows and doors blown out and severe damage to roofs) ";
            }
            else if (pressure >= get_Psi_To_kPa(2) && pressure < get_Psi_To_kPa(3))
            {
                level = 3;
                if (type == (int)Models.Effect_Types.Human)
                    return "Serious injuries are common, fatalities may occur ";
                else
                    return "Residential structures collapse";
            }
            else if (pressure >= get_Psi_To_kPa(3) && pressure < get_Psi_To_kPa(5))
            {
                level = 4;
                if (type == (int)Models.Effect_Types.Human)
                    return "Injuries are universal,fatalities are widespread ";
                else
                    return "Most buildings collapse";
            }
            else if (pressure >= get_Psi_To_kPa(5) && pressure < get_Psi_To_kPa(10))
            {
                level = 5;
                if (type == (int)Models.Effect_Types.Human)
                    return "Most people are killed";
                else
                    return "Reinforced concrete buildings are severely damaged or demolished ";
            }
            else if (pressure >= get_Psi_To_kPa(10) && pressure < get_Psi_To_kPa(20))
            {
                level = 6;
                if (type == (int)Models.Effect_Types.Human)
                    return "Fatalities approach 100%";
                else
                    return "Heavily built concrete buildings are severely damaged or demolished ";
            }
            else if (pressure >= get_Psi_To_kPa(20))
            {
                // At or above 20 psi the level stays 6, the same number as the 10 to 20 psi band;
                // only the text differs.
                level = 6;
                if (type == (int)Models.Effect_Types.Human)
                    return "High death.";
                else
                    return "High demolition";
            }
            else
            return null;

        }
        public int get_Level() { return level; }

        /// <summary>
        /// Thresholds are fixed numbers in the same unit as pressure, with no psi conversion. Below
        /// 35 the method returns "none" and leaves the caller's level as passed; for example 400
        /// gives level 2.
        /// </summary>
        public string get_Ear(double pressure,ref int level)
        {
            if(pressure >= 35 && pressure < 325)
            {
                level = 1;
                return "Threshold of eardrum rupture";
            }
            else if (pressure >= 325 )
            {
                level = 2;
                return "50 percent ruptured eardrums";
            }
           else return "none";

        }

        /// <summary>
        /// Pressures under 210 and those in the spans 280 to 560, 850 to 900 and 1300 to 1400 match
        /// no band, so they return "none" and leave level as the caller passed it. For example 600
        /// gives level 2 and 880 gives "none".
        /// </summary>
        public string get_Lung(double pressure,ref int level)
        {
            if (pressure >= 210 && pressure < 280)
            {
                level = 1;
                return "Threshold";
            }
            else if (pressure >= 560 && pressure < 700)
            {
                level = 2;
                return "50 percent damaged lungs";
            }
            else if (pressure >= 700 && pressure < 850)
            {
                level = 3;
                return "TThreshold of lethality";
            }
            else if (pressure >= 900 && pressure < 1300)
            {
                level = 4;
                return "50 percent lethality";
            }
            else if (pressure >= 1400)
            {
                level = 5;
                return "Near 100 percent lethality";
            }

            else return "none";
        }
    }
}
