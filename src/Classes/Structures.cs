using System;
using System.Collections;

namespace LibraryManager.Classes
{
    public class ComponentSection : IEquatable<ComponentSection>
    {
        /// <summary>
        ///     number of components
        /// </summary>
        internal long numberComponents;

        /// <summary>
        ///     component name
        /// </summary>
        internal String name;

        /// <summary>
        ///     component identifier
        /// </summary>
        internal String id;

        /// <summary>
        ///     manufacturer
        /// </summary>
        internal String manufacturer;

        /// <summary>
        ///     model number
        /// </summary>
        internal String modelNumber;

        /// <summary>
        ///     serial number
        /// </summary>
        internal String serialNumber;

        /// <summary>
        ///     If a particular device does not exist or is not applicable, the entry should be BLANK
        /// </summary>
        internal String comments;

        /// <summary>
        ///     software version
        /// </summary>
        internal String softwareVersion;

        /// <summary>
        ///     firmware version
        /// </summary>
        internal String firmwareVersion;

        /// <summary>
        ///     operating system version
        /// </summary>
        internal String osVersion;

        /// <summary>
        ///     other applicable application version
        /// </summary>
        internal String appsVersion;

        /// <summary>
        ///     Structure used for MSScan sections
        /// </summary>
        public ComponentSection()
        {
            // Every text field starts as 30 spaces rather than null, so a fresh instance has
            // fixed-width blank entries and the string comparisons in Equals never meet a null.
            name = new string(' ', 30);
            id = new string(' ', 30);
            manufacturer = new string(' ', 30);
            modelNumber = new string(' ', 30);
            serialNumber = new string(' ', 30);
            comments = new string(' ', 30);
            softwareVersion = new string(' ', 30);
            firmwareVersion = new string(' ', 30);
            osVersion = new string(' ', 30);
            appsVersion = new string(' ', 30);
        }

        /// <summary>
        ///     Equals function of the class
        /// </summary>
        /// <param name="obj"> the object we are comparing ourselves to</param>
        /// <returns>true if they are equal, false if not</returns>
        public override bool Equals(Object obj)
        {
            // A non-ComponentSection argument, or null, gives false before any field is compared.
            var componentSection = obj as ComponentSection;
            if (ReferenceEquals(componentSection, null))
            {
                return false;
            }
            return Equals(componentSection);
        }

        /// <summary>
        ///     Get the HashCode
        /// </summary>
        public override int GetHashCode()
        {
            // Only id and name feed the hash, so two instances equal under Equals always share a
            // hash code. A null field counts as 0.
            return ((id == null ? 0 : id.GetHashCode()) ^ (name == null ? 0 : name.GetHashCode()));
        }

        /// <summary>
        ///     Equals function for two same typed objects
        /// </summary>
        /// <param name="other">the object we are comparing ourselves to</param>
        /// <returns>true if they are equal, false if not</returns>
        public bool Equals(ComponentSection other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            // Equality needs every field, numberComponents included, to match exactly. The strings
            // are compared ordinally, so trailing padding spaces count.
            if (appsVersion != other.appsVersion)
            {
                return false;
            }

            if (comments != other.comments)
            {
                return false;
            }

            if (firmwareVersion != other.firmwareVersion)
            {
                return false;
            }

            if (id != other.id)
            {
                return false;
            }

            if (manufacturer != other.manufacturer)
            {
                return false;
            }

            if (modelNumber != other.modelNumber)
            {
                return false;
            }

            if (name != other.name)
            {
                return false;
            }

            if (numberComponents != other.numberComponents)
            {
                return false;
            }

            if (osVersion != other.osVersion)
            {
                return false;
            }

            if (serialNumber != other.serialNumber)
            {
                return false;
            }

            return Equals(softwareVersion, other.softwareVersion);
        }

        /// <summary>
        ///     == function
        /// </summary>
        /// <param name="point1"> The compared object on the left side of the == symbol</param>
        /// <param name="point2">The compared object on the right side of the == symbol</param>
        /// <returns>True if equal, false if not</returns>
        public static bool operator ==(ComponentSection point1, ComponentSection point2)
        {
            // Two null references are equal; a null and an instance are not.
            return ReferenceEquals(point1, null) ? ReferenceEquals(point2, null) : point1.Equals(point2);
        }

        /// <summary>
        ///     != function
        /// </summary>
        /// <param name="point1">The compared object on the left side of the != symbol</param>
        /// <param name="point2">The compared object on the right side of the != symbol</param>
        /// <returns>False if equal, true if not</returns>
        public static bool operator !=(ComponentSection point1, ComponentSection point2)
        {
            return !(point1 == point2);
        }
    }

    /// <summary>
    ///     A collection of constants and other data known globally throughout a given file
    /// </summary>
    public class GlobalDataSection : IEquatable<GlobalDataSection>
    {
        /// <summary>
        /// The scale factors, offset and times default to 0 until set. Nothing here checks that a
        /// scale factor is non-zero.
        /// </summary>
        private double m_mass_scale_factor;
        private double m_time_scale_factor;
        private double m_intensity_scale_factor;
        private double m_intensity_offset;
        private double m_run_time;
        private double m_delay_time;
        private Int64 m_number_scans;
        private Int64 m_sampling;
        private string m_mass_units;
        private string m_time_units;
        private string m_intensity_units;

        private string m_total_intensity_units;
        private string m_collision_energy_units;
        private string m_mass_format;
        private string m_time_format;
        internal String intensityFormat;
        private string m_massLabel;
        private string m_time_label;

        private string m_intensity_label;
        private string m_comments;
        /// <summary>
        /// Both ranges always hold exactly two values, the lower bound first and then the upper.
        /// </summary>
        internal double[] massRange = new double[2];
        internal double[] timeRange = new double[2];

        /// <summary>
        ///     Scaling factor to convert from mass coordinates to standard SI units (according to mass_units)
        /// </summary>
        public double MassScaleFactor { get { return m_mass_scale_factor; } set { m_mass_scale_factor = value; } }

        /// <summary>
        ///     Scaling factor to convert from time coordinates to standard SI units (according to time_value_units)
        /// </summary>
        public double TimescaleFactor { get { return m_time_scale_factor; } set { m_time_scale_factor = value; } }

        /// <summary>
        ///     Scaling factor to convert from intensity in IntensityUnits to reported intensity units
        /// </summary>
        public double IntensityScaleFactor { get { return m_intensity_scale_factor; } set { m_intensity_scale_factor = value; } }

        /// <summary>
        ///     Intensity value that zero detector current represents in non-counting units.
        /// </summary>
        public double IntensityOffset { get { return m_intensity_offset; } set { m_intensity_offset = value; } }

        /// <summary>
        ///     The length of time of the actual experiment
        /// </summary>
        public double Runtime { get { return m_run_time; } set { m_run_time = value; } }

        /// <summary>
        ///     The time from the green light to sampling starting
        /// </summary>
        public double DelayTime { get { return m_delay_time; } set { m_delay_time = value; } }

        /// <summary>
        ///     <para>The total number of scans or checkpoints</para>
        ///     <para>Example:  if your scan range was m/z 40 - 100 there would be 61 total scans</para>
        ///     <para>(100-40+1 = 61 scans) in the experiment</para>
        /// </summary>
        public Int64 NumberScans { get { return m_number_scans; } set { m_number_scans = value; } }

        /// <summary>
        ///     Number of masses sampled per scan
        /// </summary>
        public Int64 Sampling { get { return m_sampling; } set { m_sampling = value; } }

        /// <summary>
        ///     What actual mass units are being used
        /// </summary>
        public string MassUnits { get { return m_mass_units; } set { m_mass_units = value; } }

        /// <summary>
        ///     What actual time units are being used
        /// </summary>
        public string TimeUnits { get { return m_time_units; } set { m_time_units = value; } }

        /// <summary>
        ///     What actual intensity units are being used
        /// </summary>
        public string IntensityUnits { get { return m_intensity_units; } set { m_intensity_units = value; } }

        /// <summary>
        ///     TotalIntensityUnits holds a units string for the Total Intensity array
        /// </summary>
        public string TotalIntensityUnits { get { return m_total_intensity_units; } set { m_total_intensity_units = value; } }

        /// <summary>
        ///     What actual collision energy units are being used
        /// </summary>
        public string CollisionEnergyUnits { get { return m_collision_energy_units; } set { m_collision_energy_units = value; } }

        /// <summary>
        ///     Holds the string for the format of the mass data
        /// </summary>
        public string MassFormat { get { return m_mass_format; } set { m_mass_format = value; } }

        /// <summary>
        ///     Holds the string used to format the time value
        /// </summary>
        public string TimeFormat { get { return m_time_format; } set { m_time_format = value; } }

        public string MassLabel { get { return m_massLabel; } set { m_massLabel = value; } }

        public string TimeLabel { get { return m_time_label; } set { m_time_label = value; } }

        public string IntensityLabel { get { return m_intensity_label; } set { m_intensity_label = value; } }

        public string Comments { get { return m_comments; } set { m_comments = value; } }

        /// <summary>
        ///     Used for MSSearch data
        /// </summary>
        public GlobalDataSection()
        {
            // Every text field starts as 75 spaces rather than null, which keeps fixed-width blank
            // entries for the search data layout.
            m_mass_units = new string(' ', 75);
            m_time_units = new string(' ', 75);
            m_intensity_units = new string(' ', 75);
            m_total_intensity_units = new string(' ', 75);
            m_collision_energy_units = new string(' ', 75);
            m_mass_format = new string(' ', 75);
            m_time_format = new string(' ', 75);
            m_massLabel = new string(' ', 75);
            m_time_label = new string(' ', 75);
            m_intensity_label = new string(' ', 75);
            m_comments = new string(' ', 75);
            intensityFormat = new string(' ', 75);
        }

        /// <summary>
        ///     Equals function of the class
        /// </summary>
        /// <param name="obj"> the object we are comparing ourselves to</param>
        /// <returns>true if they are equal, false if not</returns>
        public override bool Equals(object obj)
        {
            // A non-GlobalDataSection argument, or null, gives false before any field is compared.
            var globalSec = obj as GlobalDataSection;
            if (ReferenceEquals(globalSec, null))
            {
                return false;
            }
            return Equals(globalSec);
        }

        /// <summary>
        ///     GetHashCode
        /// </summary>
        /// <returns>Integer for hash code</returns>
        public override int GetHashCode()
        {
            // Run and delay times are truncated to int before the XOR, so 12.9 and 12.1 hash
            // alike. Equal instances always share these two values, so they also share the hash.
            return ((int)(m_run_time) ^ (int)(m_delay_time));
        }

        /// <summary>
        ///     Equals function of the types
        /// </summary>
        /// <param name="other">the array to test with</param>
        /// <returns>if they are equal or not</returns>
        public bool Equals(GlobalDataSection other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            // Every scalar and string field must match exactly. Doubles use ==, so NaN in any of
            // them makes an instance unequal even to itself.
            if (m_collision_energy_units != other.m_collision_energy_units)
            {
                return false;
            }

            if (m_comments != other.m_comments)
            {
                return false;
            }

            if (m_delay_time != other.m_delay_time)
            {
                return false;
            }

            if (m_intensity_label != other.m_intensity_label)
            {
                return false;
            }

            if (m_intensity_offset != other.m_intensity_offset)
            {
                return false;
            }

            if (m_intensity_scale_factor != other.m_intensity_scale_factor)
            {
                return false;
            }

            if (m_intensity_units != other.m_intensity_units)
            {
                return false;
            }

            if (m_mass_format != other.m_mass_format)
            {
                return false;
            }

            if (m_mass_scale_factor != other.m_mass_scale_factor)
            {
                return false;
            }

            if (m_mass_units != other.m_mass_units)
            {
                return false;
            }

            if (m_massLabel != other.m_massLabel)
            {
                return false;
            }

            if (m_number_scans != other.m_number_scans)
            {
                return false;
            }

            if (m_run_time != other.m_run_time)
            {
                return false;
            }

            if (m_sampling != other.m_sampling)
            {
                return false;
            }

            if (m_time_format != other.m_time_format)
            {
                return false;
            }

            if (m_time_label != other.m_time_label)
            {
                return false;
            }

            if (m_time_scale_factor != other.m_time_scale_factor)
            {
                return false;
            }

            if (m_time_units != other.m_time_units)
            {
                return false;
            }

            if (m_total_intensity_units != other.m_total_intensity_units)
            {
                return false;
            }

            if (intensityFormat != other.intensityFormat)
            {
                return false;
            }

            if (!StructuralComparisons.StructuralEqualityComparer.Equals(massRange, other.massRange))
            {
                return false;
            }

            return StructuralComparisons.StructuralEqualityComparer.Equals(timeRange, other.timeRange);
        }

        /// <summary>
        ///     == operator
        /// </summary>
        /// <param name="point1"> The compared object on the left side of the == symbol</param>
        /// <param name="point2">The compared object on the right side of the == symbol</param>
        /// <returns>True if equal, false if not</returns>
        public static bool operator ==(GlobalDataSection point1, GlobalDataSection point2)
        {
            // Two null references are equal; a null and an instance are not.
            return ReferenceEquals(point1, null) ? ReferenceEquals(point2, null) : point1.Equals(point2);
        }

        /// <summary>
        ///     != operator
        /// </summary>
        /// <param name="point1">The compared object on the left side of the != symbol</param>
        /// <param name="point2">The compared object on the right side of the != symbol</param>
        /// <returns>False if equal, true if not</returns>
        public static bool operator !=(GlobalDataSection point1, GlobalDataSection point2)
        {
            return !(point1 == point2);
        }
    }
}
