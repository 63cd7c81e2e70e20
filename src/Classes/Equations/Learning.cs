/*
 * Predicts incident pressure with an external predictor and a power-law fit instead of fixed
 * formulas. Property sets the activation and environment strings. Calculate then hands the
 * distances and code to Load, which runs the predictor through Methods.Cmd for the current weight,
 * reads the pressures from its output and fits P = c · r^b on logarithms. get_Blast then tabulates
 * meters 1 to 100 from that curve. Only the meters, incident pressure and effect lists are filled;
 * the other per-meter lists stay empty after Clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELREREX.Classes.Equations
{
    public class Learning : Explosive
    {
        /// <summary>
        /// methods runs the predictor and parses its output; its static Polynomial does the line
        /// fit.
        /// </summary>
        Methods methods = new Methods();
        List<Models.DNN_Parameters> parameters = new List<Models.DNN_Parameters>();

        String activate = null;
        String env = null;

        String output = null;
        String predict = null;

        double[] distance = null;
        String code = null;

        /// <summary>
        /// x holds a copy of the distances and y the predicted pressures. get_Wave_Formule_Power
        /// replaces both with their natural logs.
        /// </summary>
        double[] x = null; double[] y = null; 

        /// <summary>
        /// Fitted curve P = const_c · r^const_b, read by get_Wave.
        /// </summary>
        double const_c = 0;
        double const_b = 0;

        public Learning()
        {

        }

        /// <summary>
        /// When Load fails, get_Blast is skipped and the lists keep whatever the previous run left
        /// in them.
        /// </summary>
        public void Calculate(string code, double[] distance)
        {
            this.distance = distance;
            if (Load(code, distance))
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
            // Throws when no table has been built yet.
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
            return 0;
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
        /// Must run before Calculate, since Load passes both strings to the predictor.
        /// </summary>
        public void Property(String activate, String env)
        {
            this.activate = activate;
            this.env = env;
        }

        /// <summary>
        /// Reloads with the stored code and distances because the new weight is passed to the
        /// predictor and changes the fitted c and b. When the reload fails the list stays empty.
        /// </summary>
        public List<Models.Parameters> get_Parameters(double r, double weight)
        {
            list_parameters.Clear();
            this.weight = weight;

            if (!Load(code, distance))
                return list_parameters;

            double incident_pressure = get_Incident_Pressure(r);
            double time_arrival = 0;
            Models.Effect effect = get_Effect(incident_pressure);

            list_parameters.Add(new Models.Parameters
            {
                meter = r.ToString(),
                weight = weight.ToString(),
                incident_pressure = incident_pressure.ToString(),
                incident_inpulse = "0.0",
                reflected_pressure = "0.0",
                reflected_inpulse = "0.0",
                time_arrival = time_arrival.ToString(),
                time_shock_velocity = "0.0",
                time_positive_phase_duration = "0.0",
                effect = effect.title,
                effect_description = effect.description
            });

            return list_parameters;
        }

        private void get_Blast()
        {
            Models.Effect effect = null;
            int i = 1; int n = 2;

            double incident_pressure = 0;
            double reflected_pressure = 0;
            double incident_impulse = 0;
            double reflected_impulse = 0;
            double time_arrival = 0;
            double time_shock_velocity = 0;
            double time_phase_duration = 0;

            Clear();


            // The table always covers meters 1 to 100, whatever distances the predictor was given.
            for (int r = 1; r <= 100; r++)
            {
                incident_pressure = get_Wave(r);

                Console.WriteLine("Pressure:" + incident_pressure.ToString());

                list_meters.Add(r);
                list_incident_pressure.Add(incident_pressure);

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
        }

        public string get_Level_Pressure(List<Models.Effect_Area> effect_Areas, int level)
        {
            double min = 0, max = 0;
            min = effect_Areas.Where(x => x.level == level).Min(x => x.pressure);
            max = effect_Areas.Where(x => x.level == level).Max(x => x.pressure);
            return Math.Round(min, 2).ToString() + " - " + Math.Round(max, 2).ToString();
        }

        public string get_Level_Area(List<Models.Effect_Area> effect_Areas, int level)
        {
            return (effect_Areas.Where(x => x.level == level).Max(x => x.distance) / 2).ToString();
        }

        private double get_Incident_Pressure(double r)
        {
            return get_Wave(r);
        }


        /// <summary>
        /// Returns true after a full parse and fit. A null distance, a failed call or a value that
        /// does not parse ends in the catch, which shows the message and returns false. A null
        /// output also returns false, without a message.
        /// </summary>
        public bool Load(String code, double[] distance)
        {
            this.code = code;
            // A copy is kept because the fit overwrites x with logs. The caller's array stays in
            // meters, which the reload in get_Parameters relies on.
            this.x = distance == null ? null : (double[])distance.Clone();

            try
            {


                // The current weight and the number of distances are passed along with the fixed
                // arguments, so Properties must have set the weight first.
                output = methods.Cmd("1", "1.2", code, weight.ToString(), "8", distance.Length.ToString(), env, activate);

                if (output != null)
                {
                    // The predictor's values are read from the PRES block of its output as a
                    // ':'-separated list, one value per distance.
                    predict = methods.Parse(output, @"{PRES:.\s*(.+?)\s*.:PRES}");

                    String[] list = predict.Split(':');

                    y = new double[list.Length];

                    for (int i = 0; i < list.Length; i++)
                    {
                        // The predictor prints dot decimals, whatever the culture.
                        y[i] = Double.Parse(list[i], System.Globalization.CultureInfo.InvariantCulture);
                    }

                    get_Wave_Formule_Power();

                    return true;
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Load: " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Evaluates the fitted power law. Example: with c = 100 and b = -1, meter 5 gives 20 kPa.
        /// Both constants are printed to the console on every call.
        /// </summary>
        public double get_Wave(double meter)
        {
            Console.WriteLine("c=" + const_c.ToString());
            Console.WriteLine("b=" + const_b.ToString());
            return const_c * Math.Pow(meter, const_b);
        }

        /// <summary>
        /// Taking logs turns ln P = ln c + b · ln r into a straight line; temp[0] is read as ln c
        /// and temp[1] as b. Example: 100 kPa at 1 m and 10 kPa at 10 m give points (0, 4.61) and
        /// (2.30, 2.30), a slope of -1 and an intercept of 4.61, so c = 100 and b = -1. Distances
        /// and pressures must be positive, or the logs become infinite or NaN.
        /// </summary>
        public void get_Wave_Formule_Power()
        {
            for (int i = 0; i < x.Length; i++)
                x[i] = Math.Log(x[i]);

            for (int i = 0; i < y.Length; i++)
                y[i] = Math.Log(y[i]);

            double[] temp = Methods.Polynomial(x, y, 1);
            const_c = Math.Exp(temp[0]);
            const_b = temp[1];
        }
    }
}
