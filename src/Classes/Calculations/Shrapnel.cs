using System;
using System.Collections.Generic;
using System.Linq;

namespace ELREREX.Classes.Calculations
{
    /// <summary>
    /// Flight of one fragment with air drag, integrated as the Shrapnel simulation control does it.
    /// </summary>
    public class Shrapnel
    {
        public enum Types { spherical }

        private static double REFLESH_RATE = 0.01;

        private double initial_speed = 0;
        private double initial_height = 0;
        private double angle = 0;
        private double mass = 0;
        private double gravity = 0;
        private double air_density = 0;
        private double drag_coefficient = 0;
        private double cross_selection_area = 0;

        private double time = 0;
        private List<double> Distance = new List<double>();
        private List<double> Height = new List<double>();

        /// <summary>
        /// The angle is given in degrees.
        /// </summary>
        public void Properties(double speed, double height, double angle, double mass, double gravity, double air_density, double drag_coefficient, double cross_selection_area)
        {
            initial_speed = speed;
            initial_height = height;
            this.angle = (Math.PI / 180.0) * angle;
            this.mass = mass;
            this.gravity = gravity;
            this.air_density = air_density;
            this.drag_coefficient = drag_coefficient;
            this.cross_selection_area = cross_selection_area;
        }

        /// <summary>
        /// Explicit Euler steps with the drag force ½·ρ·v²·A·Cd opposing the velocity, until the
        /// fragment reaches the ground.
        /// </summary>
        public void Calculate()
        {
            Height.Clear();
            Distance.Clear();
            Height.Add(initial_height);
            Distance.Add(0);
            time = 0;

            double direction = angle;
            double horizonal_speed = Math.Cos(angle) * initial_speed;
            double vertical_speed = Math.Sin(angle) * initial_speed;
            double air_speed = initial_speed;

            do
            {
                double air_resistance = 0.5 * air_density * Math.Pow(air_speed, 2) * cross_selection_area * drag_coefficient;
                direction = Math.Atan2(vertical_speed, horizonal_speed);

                horizonal_speed = horizonal_speed - ((air_resistance * Math.Cos(direction) / mass) * REFLESH_RATE);
                vertical_speed = vertical_speed - ((gravity + (air_resistance * Math.Sin(direction) / mass)) * REFLESH_RATE);
                air_speed = Math.Sqrt(horizonal_speed * horizonal_speed + vertical_speed * vertical_speed);

                Height.Add(Height[Height.Count - 1] + (vertical_speed * REFLESH_RATE));
                Distance.Add(Distance[Distance.Count - 1] + (horizonal_speed * REFLESH_RATE));
                time = time + REFLESH_RATE;
            } while (Height[Height.Count - 1] > 0);

            // The last step carried the fragment below ground.
            time = time - REFLESH_RATE;
        }

        public double get_Drag_Time() { return time; }
        public double get_Drag_Height() { return Height.Max(); }
        public double get_Drag_Distance() { return Distance.Max(); }

        /// <summary>
        /// Gurney's initial fragment speed V = G·(M/C + 3/5)^(-1/2) of a spherical charge, with M
        /// the case mass and C the charge mass.
        /// </summary>
        public double get_Formule_Gurney(double charge_mass, double case_mass, double gurney, Types type)
        {
            return gurney * Math.Pow(case_mass / charge_mass + 3.0 / 5.0, -0.5);
        }
    }
}
