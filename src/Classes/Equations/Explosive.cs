/*
 * Holds the inputs shared by the blast models, plus the unit conversions and damage bands they
 * use. Properties parses weight and gravity, derives mass, and sets the TNT factor either from a
 * pressure or directly. The charge weight used by the scaled-distance helpers is weight times that
 * factor. Each model fills the public per-meter lists in parallel, one entry per meter at the same
 * index. Each model calls Clear before a table run, so one run never mixes with an earlier one.
 */
using System;
using System.Collections.Generic;

namespace ELREREX.Classes.Equations
{
    public class Explosive
    {
        /// <summary>
        /// Charge weight as entered. Multiplied by QTNT, it gives the TNT-equivalent charge that
        /// all the scaling uses.
        /// </summary>
        public double weight = 0.0; 
        public double gravity = 0.0;
        /// <summary>
        /// Weight divided by gravity, set by both Properties overloads.
        /// </summary>
        public double mass = 0.0;
        public double pressure = 0.0;
        public double GPa = 0.0;
        /// <summary>
        /// TNT factor that the charge weight is multiplied by. Example: a pressure of 19.1 GPa
        /// gives (19.1 + 20.9) / 40 = 1.0.
        /// </summary>
        public double QTNT = 0.0;

        /// <summary>
        /// Upper bound in meters for the Sadovsky table loop.
        /// </summary>
        public double range = 1000;

        /// <summary>
        /// Per-meter result lists. Index k holds meter k + 1, and every list a run writes grows by
        /// one entry per meter.
        /// </summary>
        public List<double> list_meters = new List<double>();

        public List<double> list_incident_pressure = new List<double>();
        public List<double> list_reflected_pressure = new List<double>();

        public List<double> list_incident_impulse = new List<double>();
        public List<double> list_reflected_impulse = new List<double>();

        public List<double> list_time_arrival = new List<double>();
        public List<double> list_time_shock_velocity = new List<double>();
        public List<double> list_time_phase_duration = new List<double>();

        /// <summary>
        /// Rebuilt by each get_Parameters call, which clears it first; Clear leaves it alone.
        /// </summary>
        protected List<Models.Parameters> list_parameters = new List<Models.Parameters>();
        protected List<Models.Effective> list_effectives = new List<Models.Effective>();
        protected List<Models.Effect_Area> list_effect_area = new List<Models.Effect_Area>();
        protected List<Models.Effective> list_effect_structure = new List<Models.Effective>();

        /// <summary>
        /// Takes pressure in pascal, converts it to GPa and derives the TNT factor from it. A
        /// value that does not parse throws to the caller, so no calculation runs on old inputs.
        /// </summary>
        public void Properties(String weight, String gravity, String pressure)
        {
            this.weight = Convert.ToDouble(weight);
            this.gravity = Convert.ToDouble(gravity);
            mass = get_Mass(this.weight, this.gravity);

            this.pressure = Convert.ToDouble(pressure);
            GPa = get_GPa(this.pressure);
            QTNT = get_QTNT(GPa);
        }
        /// <summary>
        /// Sets the TNT factor directly instead of deriving it from pressure. A value that does
        /// not parse throws to the caller.
        /// </summary>
        public void Properties(String weight, String gravity, double TNT_Eq)
        {
            this.weight = Convert.ToDouble(weight);
            this.gravity = Convert.ToDouble(gravity);
            mass = get_Mass(this.weight, this.gravity);

            this.pressure = Convert.ToDouble(pressure);
            QTNT = TNT_Eq;
        }

        /// <summary>
        /// TNT-equivalent weight, the same product that get_Charge_Weight gives.
        /// </summary>
        public double get_QTNT_Weight()
        {
            return weight * QTNT;
        }

        /// <summary>
        /// Maps a pressure in kPa to a damage band using psi thresholds converted to kPa: 1 psi is
        /// 6.89, 2 is 13.79, 3 is 20.68, 5 is 34.47, 10 is 68.95 and 20 is 137.9. Lower level
        /// numbers are more severe, and the two lowest bands share level 4. Every real value falls
        /// in a band, so null comes back only for NaN; callers read the result without a null
        /// check.
        /// </summary>
        protected Models.Effect get_Effect(double pressure)
        {
            if (pressure < get_Psi_To_kPa(1))
            {
                return new Models.Effect { title = "Düşük Hasar", description = "Hafif yaralanmalar", level = 4 };
            }
            else if (pressure >= get_Psi_To_kPa(1) && pressure < get_Psi_To_kPa(2))
            {
                return new Models.Effect { title = "Hafif Hasar", description = "Hafif yaralanmalar", level = 4 };
            }
            else if (pressure >= get_Psi_To_kPa(2) && pressure < get_Psi_To_kPa(3))
            {
                return new Models.Effect { title = "Ağır Hasar", description = "Uçan insanlar", level = 3 };
            }
            else if (pressure >= get_Psi_To_kPa(3) && pressure < get_Psi_To_kPa(5))
            {
                return new Models.Effect { title = "Tehlikeli", description = "Ciddi yaralanmalar", level = 3 };
            }
            else if (pressure >= get_Psi_To_kPa(5) && pressure < get_Psi_To_kPa(10))
            {
                return new Models.Effect { title = "Tehlikeli (Ciddi)", description = "Evrensel yaralanmalar", level = 2 };
            }
            else if (pressure >= get_Psi_To_kPa(10) && pressure < get_Psi_To_kPa(20))
            {
                return new Models.Effect { title = "Ölüm", description = "Ölümler", level = 2 };
            }
            else if (pressure >= get_Psi_To_kPa(20))
            {
                return new Models.Effect { title = "Ölüm (Yüksek)", description = "Ölümler (Yüksek oranda)", level = 1 };
            }
            return null;
        }

        public double get_TNT_EQ()
        {
            return QTNT;
        }

        /// <summary>
        /// Same formula as get_QTNT but divides by 10^6 instead of 10^9. Example: "19100000" gives
        /// u = 19.1 and w = 1.0.
        /// </summary>
        public double get_Formule_Equation(String pressure)
        {
            double u = Convert.ToDouble(pressure) / 1000000;
            double w = (u + 20.9) / 40;
            return w;
        }

        protected double get_Mass(double weight, double gravity)
        {
            return weight / gravity;
        }

        protected double get_QTNT(double GPa)
        {
            return (GPa + 20.9) / 40;
        }

        /// <summary>
        /// 1 kbar is 10^8 Pa.
        /// </summary>
        public double get_kBar_To_Pascal(double kBar)
        {
            return kBar * Math.Pow(10, 8);
        }

        protected double get_GPa(double pascal)
        {
            return pascal / Math.Pow(10, 9);
        }

        protected double get_Pascal_To_Psi(double pascal)
        {
            return pascal * 0.0001450377;
        }

        protected double get_Bar_To_kPa(double bar)
        {
            return bar * 100;
        }

        protected double get_Psi_To_kPa(double psi)
        {
            return psi * 6.8947572932;
        }

        protected double get_Psi_To_Bar(double psi)
        {
            return psi * 0.0689475729;
        }

        protected double get_Atm_To_kPa(double atm)
        {
            return atm * 101.325;
        }

        protected double get_Kg_To_Ton(double kg)
        {
            return kg/1000;
        }

        /// <summary>
        /// Scaled distance Z = range / W^(1/3), where W is the TNT-equivalent charge. The exponent
        /// 0.3333333 is just under 1/3. Example: W = 8 and range 10 give a cube root near 2 and Z
        /// near 5.
        /// </summary>
        protected double get_Scaled_Distance(double range)
        {
            double root_charge_weight = Math.Pow(get_Charge_Weight(), 0.3333333);
            return range / root_charge_weight;
        }

        protected double get_Charge_Weight()
        {
            return weight * get_TNT_EQ();
        }

        /// <summary>
        /// log10 of the scaled distance, the variable every Kingery_Bulmash fit takes. Example: Z =
        /// 5 gives t ≈ 0.699.
        /// </summary>
        protected double get_T(double r)
        {
            return Math.Log(get_Scaled_Distance(r)) / Math.Log(10);
        }

        /// <summary>
        /// Empties the per-meter lists, the effective rows and the effect areas before a new table
        /// run. list_parameters is cleared by get_Parameters instead.
        /// </summary>
        public void Clear()
        {
            list_incident_pressure.Clear();
            list_reflected_pressure.Clear();
            list_incident_impulse.Clear();
            list_reflected_impulse.Clear();
            list_time_arrival.Clear();
            list_time_shock_velocity.Clear();
            list_time_phase_duration.Clear();
            list_meters.Clear();
            list_effectives.Clear();
            list_effect_area.Clear();
        }
    }
}
