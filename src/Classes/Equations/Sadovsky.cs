/*
 * Computes incident overpressure and positive phase duration from closed-form formulas in the
 * TNT-equivalent weight, with no scaled-distance fits. Calculate clears the lists and walks whole
 * meters from 1 until the pressure falls to 1.9 kPa or range is reached. It stores pressure and
 * duration per meter, and effect rows only for meters above the cut-off. get_Parameters evaluates
 * one distance and keeps the weight it is given. Reflected pressure, impulses, arrival time and
 * shock velocity stay 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELREREX.Classes.Equations
{
    public class Sadovsky : Explosive
    {
        public Sadovsky()
        {

        }

        public void Calculate()
        {
            get_Blast();
        }

        public double get_Pressure()
        {
            return list_incident_pressure.Max();
        }

        public List<Models.Effect_Area> get_Effect_Area()
        {
            return list_effect_area;
        }

        public double get_Distance()
        {
            // The last meter can be the first one at or below 1.9 kPa, since that meter is added
            // to list_meters before the cut-off test.
            return list_meters.Max();
        }

        public double get_Incident(double r)
        {
            return get_Incident_Pressure(r);
        }

        public double get_Reflected(double r)
        {
            return 0.0;
        }

        public double get_Time(double r)
        {
            // Returns the positive phase duration, not an arrival time.
            return get_Positive_Phase_Duration(r);
        }

        public double get_Distance_Grid()
        {
            return list_meters.Max()*2;
        }

        public List<Models.Effective> get_List()
        {
            return list_effectives;
        }

        /// <summary>
        /// The weight is written into the field and stays after the call.
        /// </summary>
        public List<Models.Parameters> get_Parameters(double r, double weight)
        {
            list_parameters.Clear();
            this.weight = weight;

            double incident_pressure = get_Incident_Pressure(r);
            double reflected_pressure = 0;
            double incident_inpulse = 0;
            double reflected_inpulse = 0;
            double time_arrival = 0;
            double shock_front_velocity = get_Shock_Front_Velocity();
            double positive_phase_duration = get_Positive_Phase_Duration(r);
            Models.Effect effect = get_Effect(incident_pressure);

            list_parameters.Add(new Models.Parameters
            {
                meter = r.ToString(),
                weight = weight.ToString(),
                incident_pressure = incident_pressure.ToString(),
                incident_inpulse = incident_inpulse.ToString(),
                reflected_pressure = reflected_pressure.ToString(),
                reflected_inpulse = reflected_inpulse.ToString(),
                time_arrival = time_arrival.ToString(),
                time_shock_velocity = shock_front_velocity.ToString(),
                time_positive_phase_duration = positive_phase_duration.ToString(),
                effect = effect.title,
                effect_description = effect.description
            });

            return list_parameters;
        }

        private void get_Blast()
        {
            Models.Effect effect = null;
            // Meter r gets effect-area distances 2r - 1 and 2r, the pattern that get_Level_Area
            // halves.
            int i = 1; int n = 2;

            double incident_pressure = 0;
            double reflected_pressure = 0;
            double incident_impulse = 0;
            double reflected_impulse = 0;
            double time_arrival = 0;
            double time_shock_velocity = 0;
            double time_phase_duration = 0;

            Clear();

            // Runs up to range meters and stops at the first distance where pressure drops to 1.9
            // kPa or below. Pressure falls as r grows, so no later meter would pass again.
            for (int r = 1; r <= range; r++)
            {
                incident_pressure = get_Incident_Pressure(r);
                time_phase_duration = get_Positive_Phase_Duration(r);

                // These lists are written before the cut-off test, so when the loop breaks they
                // hold one more meter than the effect lists.
                list_meters.Add(r);
                list_incident_pressure.Add(incident_pressure);
                list_reflected_pressure.Add(reflected_pressure);
                list_incident_impulse.Add(incident_impulse);
                list_reflected_impulse.Add(reflected_impulse);
                list_time_arrival.Add(time_arrival);
                list_time_shock_velocity.Add(time_shock_velocity);
                list_time_phase_duration.Add(time_phase_duration);

                if (incident_pressure > 1.9)
                {
                    effect = get_Effect(incident_pressure);

                    list_effectives.Add(new Models.Effective
                    {
                        meter = r.ToString(),
                        weight = weight.ToString(),
                        incident_pressure = incident_pressure.ToString(),
                        incident_inpulse = incident_impulse.ToString(),
                        reflected_pressure = reflected_pressure.ToString(),
                        reflected_inpulse = reflected_impulse.ToString(),
                        time_arrival = time_arrival.ToString(),
                        time_shock_velocity = time_shock_velocity.ToString(),
                        time_positive_phase_duration = time_phase_duration.ToString(),
                        effect = effect.title,
                        effect_description = effect.description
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
                else
                    break;
            }
        }

        /// <summary>
        /// Sums the three terms in atm and converts at 101.325 kPa per atm. Example: a
        /// TNT-equivalent weight of 1 at r = 10 gives 0.095 + 0.039 + 0.013 = 0.147 atm, about 14.9
        /// kPa. get_Effect places that in the 2 to 3 psi band.
        /// </summary>
        public double get_Incident_Pressure(double r)
        {
            double TNT_Eq = get_TNT_EQ();

            //Pso=0.95*{(E/(4/3.PI))^(1/3)/r} + 3.9*{(E/(4/3.PI))^(2/3)/r^2} + 13{E/(4/3.PI).r^3}

            double temp1 = 0.95 * (Math.Pow(TNT_Eq * weight, 1.0 / 3.0) / r);
            double temp2 = 3.9 * (Math.Pow(TNT_Eq * weight, 2.0 / 3.0) / (Math.Pow(r, 2.0)));
            double temp3 = 13.0 * ((TNT_Eq * weight) / Math.Pow(r, 3.0));
            double sonuc = temp1 + temp2 + temp3;


            return get_Atm_To_kPa(sonuc);
        }


        /// <summary>
        /// The 10^-3 factor and the ×1000 cancel, so the value is 1.3 · W^(1/6) · √r. Example: W =
        /// 1 and r = 4 give 2.6.
        /// </summary>
        private double get_Positive_Phase_Duration(double r)
        {
            //Teta.o=1.3.{(E/4/3.PI)^(1/6).r^(1/2)}.10^(-3)
            double temp1 = 1.3 * Math.Pow(get_TNT_EQ() * weight, 1.0 / 6.0) * Math.Sqrt(r) * Math.Pow(10, -3.0);
            return temp1 * 1000;
        }
        public double get_Shock_Front_Velocity()
        {
            return 0;
        }

        /// <summary>
        /// Each meter is stored twice with the same pressure, so the duplicates leave the bounds
        /// unchanged. The numbers format in the current culture.
        /// </summary>
        public string get_Level_Pressure(List<Models.Effect_Area> effect_Areas, int level)
        {
            double min = 0, max = 0;
            min = effect_Areas.Where(x => x.level == level).Min(x => x.pressure);
            max = effect_Areas.Where(x => x.level == level).Max(x => x.pressure);
            return Math.Round(min, 2).ToString() + " - " + Math.Round(max, 2).ToString();
        }

        /// <summary>
        /// Only meters above 1.9 kPa have effect areas, so the result is the farthest such meter at
        /// the level.
        /// </summary>
        public string get_Level_Area(List<Models.Effect_Area> effect_Areas, int level)
        {
            return (effect_Areas.Where(x => x.level == level).Max(x => x.distance) / 2).ToString();
        }
    }
}
