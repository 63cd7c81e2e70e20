/*
 * Computes blast values from Kingery-Bulmash polynomial fits. Each fit is evaluated on t = log10
 * of the scaled distance and raised back from log10 form. Calculate clears the lists and walks
 * meters 1 up to the distance where Z reaches 40, storing every value per meter plus two
 * effect-area entries per meter. get_Parameters evaluates a single distance. get_Reaction searches
 * for a charge weight that reaches a damage level at a distance, then rebuilds the tables for it.
 * The getters read the lists, so a table run has to come first; Max on an empty list of doubles
 * throws.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace ELREREX.Classes.Equations
{
    public class Kingery_Bulmash : Explosive
    {

        /// <summary>
        /// weight_temp keeps the caller's weight during get_Reaction's search, and weight_reaction
        /// holds the weight it found.
        /// </summary>
        double weight_temp = 0; double weight_reaction = 0;

        public Kingery_Bulmash()
        {

        }

        public void Calculate()
        {
            get_Blast();
        }

        public double get_Pressure()
        {
            // Highest incident pressure of the last table. Throws when the table is empty.
            return list_incident_pressure.Max();
        }

        public List<Models.Effect_Area> get_Effect_Area()
        {
            return list_effect_area;
        }

        /// <summary>
        /// Farthest meter in the table. Max throws on an empty list before the check is reached, so
        /// the check only turns a non-positive maximum into 0.
        /// </summary>
        public double get_Distance()
        {
            double max = list_meters.Max();
            return max>0 ? max : 0;
        }

        public double get_Incident(double r)
        {
            return get_Incident_Pressure(get_T(r));
        }

        public double get_Reflected(double r)
        {
            return get_Reflected_Pressure(get_T(r));
        }

        public double get_Time(double r)
        {
            return get_Time_Of_Arrival(get_T(r));
        }

        public double get_Distance_Grid()
        {
            // Twice the farthest meter in the table.
            return list_meters.Max()*2;
        }

        public List<Models.Effective> get_List()
        {
            return list_effectives;
        }

        /// <summary>
        /// Evaluates one distance for the given weight. The weight is written into the field and
        /// stays after the call, so later scaled distances and tables use it.
        /// </summary>
        public List<Models.Parameters> get_Parameters(double r, double weight)
        {
            list_parameters.Clear();
            this.weight = weight;

            double t = get_T(r);
            double incident_pressure = get_Incident_Pressure(t);
            double reflected_pressure = get_Reflected_Pressure(t);
            double incident_inpulse = get_Incident_Impulse(t, r);
            double reflected_inpulse = get_Reflected_Impulse(t);
            double time_arrival = get_Time_Of_Arrival(t);
            double time_shock_velocity = get_Shock_Front_Velocity(t);
            double time_positive_phase_duration = get_Positive_Phase_Duration(t,  r);
            Models.Effect effect = get_Effect(incident_pressure);

            list_parameters.Add(new Models.Parameters
            {
                meter=r.ToString(),
                weight=weight.ToString(),
                incident_pressure=incident_pressure.ToString(),
                incident_inpulse=incident_inpulse.ToString(),
                reflected_pressure=reflected_pressure.ToString(),
                reflected_inpulse=reflected_inpulse.ToString(),
                time_arrival=time_arrival.ToString(),
                time_shock_velocity=time_shock_velocity.ToString(),
                time_positive_phase_duration=time_positive_phase_duration.ToString(),
                effect=effect.title,
                effect_description=effect.description
            });

            return list_parameters;
        }

        /// <summary>
        /// Builds the tables for the current weight and TNT factor. For each meter r, two
        /// effect-area entries get distances 2r - 1 and 2r. Meter 1 uses 1 and 2, then i and n move
        /// to 3 and 4 for meter 2, 5 and 6 for meter 3, and so on. get_Level_Area halves the
        /// largest of these to get back the farthest meter of a level.
        /// </summary>
        private void get_Blast()
        {
            Models.Effect effect = null;
            int i=1; int n=2;

            double incident_pressure = 0;
            double reflected_pressure = 0;
            double incident_impulse = 0;
            double reflected_impulse = 0;
            double time_arrival = 0;
            double time_shock_velocity = 0;
            double time_phase_duration = 0;

            Clear();

            double min = 0, max = 0;

            // max is 40 · W^(1/3), the meter where Z reaches 40, the end of the fits. Example: W =
            // 8 gives max just under 80 because the exponent is slightly below 1/3, so the last
            // meter is 79.
            get_Scaled_Range(out min, out max);

            // Meters are whole numbers starting at 1, so a max below 1 gives an empty table.
            for (int r = 1; r <= max; r++)
            {
                double t = get_T(r);

                incident_pressure = get_Incident_Pressure(t);
                reflected_pressure = get_Reflected_Pressure(t);
                incident_impulse = get_Incident_Impulse(t, r);
                reflected_impulse = get_Reflected_Impulse(t);
                time_arrival = get_Time_Of_Arrival(t);
                time_shock_velocity = get_Shock_Front_Velocity(t);
                time_phase_duration = get_Positive_Phase_Duration(t, r);

                list_meters.Add(r);
                list_incident_pressure.Add(incident_pressure);
                list_reflected_pressure.Add(reflected_pressure);
                list_incident_impulse.Add(incident_impulse);
                list_reflected_impulse.Add(reflected_impulse);
                list_time_arrival.Add(time_arrival);
                list_time_shock_velocity.Add(time_shock_velocity);
                list_time_phase_duration.Add(time_phase_duration);

                effect = get_Effect(incident_pressure);

                list_effectives.Add(new Models.Effective
                {
                    meter=r.ToString(),
                    weight=weight.ToString(),
                    incident_pressure=incident_pressure.ToString(),
                    incident_inpulse=incident_impulse.ToString(),
                    reflected_pressure=reflected_pressure.ToString(),
                    reflected_inpulse=reflected_impulse.ToString(),
                    time_arrival=time_arrival.ToString(),
                    time_shock_velocity=time_shock_velocity.ToString(),
                    time_positive_phase_duration=time_phase_duration.ToString(),
                    effect=effect.title,
                    effect_description=effect.description
                });

                list_effect_area.Add(new Models.Effect_Area
                {
                    distance = i,
                    pressure = incident_pressure,
                    level = effect.level
                });

                list_effect_area.Add(new Models.Effect_Area
                {
                    distance = n,
                    pressure = incident_pressure,
                    level = effect.level
                });

                // Both branches give i = n + 1 and then n = i + 1, since n is 2 when r is 1.
                if (r == 1)
                {
                    i = r + 2;
                    n = i + 1;
                }
                else
                {
                    i = n + 1;
                    n = i + 1;
                }
            }
        }

        /// <summary>
        /// Searches for the charge weight that puts distance r into the given zone. It starts at
        /// 0.1 and adds 1 each pass (0.1, 1.1, 2.1 and so on), and exits at the first weight whose
        /// scaled distance at r lies inside the fit (Z up to 40) and whose zone at r is that level
        /// or a more severe one (a lower level number). It then builds the tables for that weight
        /// and restores the caller's weight afterwards.
        /// </summary>
        public Tuple<String, String, String, String, String> get_Reaction(double r, int level)
        {
            weight_temp = weight; weight = 0.1;

            while (true)
            {
                double t = get_T(r);
                double incident_pressure = get_Incident_Pressure(t);
                Models.Effect effect = get_Effect(incident_pressure);

                if (incident_pressure > 0)
                {
                    // The Z limit keeps the accepted weight inside the fits. A small weight puts r
                    // at a large Z, so the weight must grow until both tests pass. Example: with
                    // QTNT 1 and r = 40, weight 0.1 gives Z ≈ 86 and weight 1.1 gives Z ≈ 38.8, so
                    // 1.1 is the first weight to pass the Z test.
                    if (effect.level <= level && get_Scaled_Distance(r) <= 40)
                    {
                        break;
                    }
                    else
                    {
                        weight++;
                    }
                }
            }

            // The tables are built for the found weight and stay that way after the caller's
            // weight is restored below. Later getters and get_Effect_Area therefore describe the
            // reaction weight.
            Calculate();

            // Each value is the farthest meter at that level for the found weight.
            String _1_level = get_Level_Area(get_Effect_Area(), 1);
            String _2_level = get_Level_Area(get_Effect_Area(), 2);
            String _3_level = get_Level_Area(get_Effect_Area(), 3);
            String _4_level = get_Level_Area(get_Effect_Area(), 4);

            weight_reaction = weight;
            weight = weight_temp;

            return Tuple.Create(weight_reaction.ToString(), _1_level, _2_level, _3_level, _4_level);
        }

        /// <summary>
        /// Lowest and highest pressure among a level's entries, rounded to two places and joined as
        /// "min - max". Each meter appears twice with the same pressure, which changes neither
        /// bound. ToString formats in the current culture.
        /// </summary>
        public string get_Level_Pressure(List<Models.Effect_Area> effect_Areas, int level)
        {
            double min = 0, max = 0;
            min = effect_Areas.Where(x => x.level == level).Min(x => x.pressure);
            max = effect_Areas.Where(x => x.level == level).Max(x => x.pressure);
            return Math.Round(min, 2).ToString() + " - " + Math.Round(max, 2).ToString();
        }

        /// <summary>
        /// Halving the largest effect-area distance gives the farthest meter at the level, since
        /// meter r owns distances 2r - 1 and 2r. Example: if meter 12 is the last at level 3, its
        /// entries are 23 and 24 and the result is 12.
        /// </summary>
        public string get_Level_Area(List<Models.Effect_Area> effect_Areas, int level)
        {
            return (effect_Areas.Where(x => x.level == level).Max(x => x.distance) / 2).ToString();
        }

        /// <summary>
        /// Scaled distances 0.0674 and 40 turned into meters for the current charge weight.
        /// </summary>
        private void get_Scaled_Range(out double min, out double max)
        {
            double root_charge_weight = Math.Pow(get_Charge_Weight(), 0.3333333);
            min = 0.0674 * root_charge_weight;
            max = 40 * root_charge_weight;
        }

        private double get_Root_Charge_Weight()
        {
            return Math.Pow(get_Charge_Weight(), 0.3333333);
        }

        /// <summary>
        /// t is shifted and scaled into x, an 11th-order polynomial in x gives log10 of the
        /// pressure, and 10^y turns it back into kPa. Unlike the impulse and time fits, the result
        /// is not multiplied by W^(1/3).
        /// </summary>
        private double get_Incident_Pressure(double t)
        {
            //kPa
            double x = -0.214362789151 + (1.35034249993 * t);
            double y = 2.78076916577 - (1.6958988741 * x) - (0.154159376846 * Math.Pow(x, 2)) + (0.514060730593 * Math.Pow(x, 3)) + (0.0988534365274 * Math.Pow(x, 4)) - (0.293912623038 * Math.Pow(x, 5)) - (0.0268112345019 * Math.Pow(x, 6)) + (0.109097496421 * Math.Pow(x, 7)) + (0.00162846756311 * Math.Pow(x, 8)) - (0.0214631030242 * Math.Pow(x, 9)) + (0.0001456723382 * Math.Pow(x, 10)) + (0.00167847752266 * Math.Pow(x, 11));
            y = Math.Pow(10, y);
            return y;
        }

        /// <summary>
        /// Same form as the incident fit, with its own shift, scale and coefficients. No Z range
        /// check is made, so any t is evaluated.
        /// </summary>
        private double get_Reflected_Pressure(double t)
        {
            //kPa
            double x = -0.240657322658 + (1.36637719229 * t);
            double y = 3.40283217581 - (2.21030870597 * x) - (0.218536586295 * Math.Pow(x, 2)) + (0.895319589372 * Math.Pow(x, 3)) + (0.24989009775 * Math.Pow(x, 4)) - (0.569249436807 * Math.Pow(x, 5)) - (0.11791682383 * Math.Pow(x, 6)) + (0.224131161411 * Math.Pow(x, 7)) + (0.0245620259375 * Math.Pow(x, 8)) - (0.0455116002694 * Math.Pow(x, 9)) - (0.00190930738887 * Math.Pow(x, 10)) + (0.00361471193389 * Math.Pow(x, 11));
            y = Math.Pow(10, y);
            return y;
        }

        /// <summary>
        /// Picks one of two fits by Z: above 0.0674 up to 0.955, or above 0.955 and below 40. Any
        /// other Z, including exactly 40, gives 0. The fitted value is multiplied by W^(1/3) to get
        /// the impulse for this charge.
        /// </summary>
        private double get_Incident_Impulse(double t, double r)
        {
            double z = get_Scaled_Distance(r);
            double y = 0; double x = 0;

            if (z > 0.0674 && z <= 0.955)
            {
                x = 2.06761908721 + (3.0760329666 * t);
                y = 2.52455620925 - (0.502992763686 * x) + (0.171335645235 * Math.Pow(x, 2)) + (0.0450176963051 * Math.Pow(x, 3)) - (0.0118964626402 * Math.Pow(x, 4));
            }else if (z > 0.955 && z < 40)
            {
                x = -1.94708846747 + (2.40697745406 * t);
                y = 1.67281645863 - (0.384519026965 * x) - (0.0260816706301 * Math.Pow(x, 2)) + (0.00595798753822 * Math.Pow(x, 3)) + (0.014544526107 * Math.Pow(x, 4)) - (0.00663289334734 * Math.Pow(x, 5)) - (0.00284189327204 * Math.Pow(x, 6)) + (0.0013644816227 * Math.Pow(x, 7));
            }
            else
            {
                return 0;
            }

            y = Math.Pow(10, y);
            y = y * get_Root_Charge_Weight();
            return y;
        }

        /// <summary>
        /// Single fit with no Z check, multiplied by W^(1/3) like the incident impulse.
        /// </summary>
        private double get_Reflected_Impulse(double t)
        {
            double x = -0.246208804814 + (1.33422049854 * t);
            double y = 2.70588058103 - (0.949516092853 * x) + (0.112136118689 * Math.Pow(x, 2)) - (0.0250659183287 * Math.Pow(x, 3));
            y = Math.Pow(10, y);
            y =y * get_Root_Charge_Weight();
            return y;
        }

        /// <summary>
        /// Shares its x transform with the shock front velocity. The 9th-order fit gives the scaled
        /// arrival time, which is multiplied by W^(1/3).
        /// </summary>
        private double get_Time_Of_Arrival(double t)
        {
            double x = -0.202425716178 + (1.37784223635 * t);
            double y = -0.0591634288046 + (1.35706496258 * x) + (0.052492798645 * Math.Pow(x, 2)) - (0.196563954086 * Math.Pow(x, 3)) - (0.0601770052288 * Math.Pow(x, 4)) + (0.0696360270891 * Math.Pow(x, 5)) + (0.0215297490092 * Math.Pow(x, 6)) - (0.0161658930785 * Math.Pow(x, 7)) - (0.00232531970294 * Math.Pow(x, 8)) + (0.00147752067524 * Math.Pow(x, 9));
            y = Math.Pow(10, y);

            y = y * get_Root_Charge_Weight();
            return y;
        }

        /// <summary>
        /// 14th-order fit on the same x as the arrival time. The result is multiplied by 1000 and,
        /// unlike the times, not by W^(1/3).
        /// </summary>
        private double get_Shock_Front_Velocity(double t)
        {
            double x = -0.202425716178 + (1.37784223635 * t);
            double y = -0.06621072854 - (0.698029762594 * x) + (0.158916781906 * Math.Pow(x, 2)) + (0.443812098136 * Math.Pow(x, 3)) - (0.113402023921 * Math.Pow(x, 4)) - (0.369887075049 * Math.Pow(x, 5)) + (0.129230567449 * Math.Pow(x, 6)) + (0.19857981197 * Math.Pow(x, 7)) - (0.0867636217397 * Math.Pow(x, 8)) - (0.0620391900135 * Math.Pow(x, 9)) + (0.0307482926566 * Math.Pow(x, 10)) + (0.0102657234407 * Math.Pow(x, 11)) - (0.00546533250772 * Math.Pow(x, 12)) - (0.000693180974 * Math.Pow(x, 13)) + (0.0003847494916 * Math.Pow(x, 14));
            y = Math.Pow(10, y) * 1000; 

            return y;
        }

        /// <summary>
        /// A Z of exactly 1.01 falls in the first fit. The value from 10^y is multiplied by W^(1/3)
        /// to turn the scaled duration into the duration for this charge.
        /// </summary>
        private double get_Positive_Phase_Duration(double t, double r)
        {
            double z = get_Scaled_Distance(r);
            double y = 0; double x = 0;

            // Three fits cover Z from 0.178 to 40. Outside them the duration is reported as 0.
            if (z > 0.178 && z <= 1.01)
            {
                x = 1.92946154068 + (5.25099193925 * t);
                y = -0.614227603559 + (0.130143717675 * x) + (0.134872511954 * Math.Pow(x, 2)) + (0.0391574276906 * Math.Pow(x, 3)) - (0.00475933664702 * Math.Pow(x, 4)) - (0.00428144598008 * Math.Pow(x, 5));
            }else if (z > 1.01 && z < 2.78)
            {
                x = -2.12492525216 + (9.2996288611 * t);
                y = 0.315409245784 - (0.0297944268976 * x) + (0.030632954288 * Math.Pow(x, 2)) + (0.0183405574086 * Math.Pow(x, 3)) - (0.0173964666211 * Math.Pow(x, 4)) - (0.00106321963633 * Math.Pow(x, 5)) + (0.00562060030977 * Math.Pow(x, 6)) + (0.0001618217499 * Math.Pow(x, 7)) - (0.0006860188944 * Math.Pow(x, 8));
            }else if (z > 2.78 && z < 40)
            {
                x = -3.53626218091 + (3.46349745571 * t);
                y = 0.686906642409 + (0.0933035304009 * x) - (0.0005849420883 * Math.Pow(x, 2)) - (0.00226884995013 * Math.Pow(x, 3)) - (0.00295908591505 * Math.Pow(x, 4)) + (0.00148029868929 * Math.Pow(x, 5));
            }
            else
            {
                return 0;
            }

            y = Math.Pow(10, y);
            y = y * get_Root_Charge_Weight();

            return y;
        }
    }
}
