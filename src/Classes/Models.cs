/*
 * Plain property holders passed between calculations, grids and views. Most numeric values are
 * held as strings, while Effect_Area keeps distance and level as int and pressure as double.
 */
using System.Windows.Media.Media3D;

namespace ELREREX.Classes.Models
{
    public class xy
    {
        public object x { get; set; }
        public object y { get; set; }
    }

    public class Dataset_Center
    {
        public string weight { get; set; }
        public string pressure { get; set; }
    }

    public class Dataset_Distance
    {
        public string weight { get; set; }
        public string pressure { get; set; }
        public string distance { get; set; }
        public string time { get; set; }
    }

    public class Parameters
    {
        public string meter { get; set; }
        public string weight { get; set; }
        public string incident_pressure { get; set; }
        public string incident_inpulse { get; set; }
        public string reflected_pressure { get; set; }
        public string reflected_inpulse { get; set; }
        public string time_arrival { get; set; }
        public string time_shock_velocity { get; set; }
        public string time_positive_phase_duration { get; set; }
        public string effect { get; set; }
        public string effect_description { get; set; }
    }

    public class Effective : Parameters { }

    public class Effect_Area
    {
        public int distance { get; set; }
        public double pressure { get; set; }
        public int level { get; set; }
    }

    public class Effect
    {
        public string title { get; set; }
        public string description { get; set; }
        public int level { get; set; }
    }

    public class DNN_Parameters { }

    public class Objects_3D
    {
        public string Index { get; set; }
        public string Object { get; set; }
        /// <summary>
        /// Unlike the text columns beside it, this holds the scene visual itself.
        /// </summary>
        public Visual3D component { get; set; }
        public string Incident { get; set; }
        public string Reflected { get; set; }
        public string Time { get; set; }
        public string Meter { get; set; }
        public string Effect { get; set; }
    }

    /// <summary>
    /// LAB has the same value 1 as D3, and EQ has the same value 2 as MAP, so a value cannot tell
    /// these names apart, and ToString of 1 or 2 may show either name.
    /// </summary>
    public enum Types
    {
        D3 = 1,
        MAP = 2,
        LAB = 1,
        EQ = 2
    }

    public enum Effect_Types
    {
        Human = 1,
        Struct = 2
    }
}
