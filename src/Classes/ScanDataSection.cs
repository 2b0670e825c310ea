/*
 * Holds numeric acquisition settings for a scan and gives them value equality. With no
 * constructor, every field starts at zero. Equals(ScanDataSection) compares only the eight private
 * fields behind the public properties. Equals(object), == and != funnel into it, and GetHashCode
 * combines two of those fields.
 */
using System;

namespace LibraryManager.Classes
{
    // Classes with Equals and GetHashCode
    public class ScanDataSection : IEquatable<ScanDataSection>
    {
        double m_acquisition_time;
        double m_duration;
        double m_sample_rate;
        double m_resolution;
        double m_inter_scan_time;
        short m_ad_factor;
        short m_scan_type;
        short m_polarity;

        /// <summary>
        /// These internal counters are not compared in Equals or used in GetHashCode, so two
        /// instances differing only here are equal.
        /// </summary>
        internal double TotalIntensity;
        internal long Points;
        internal long ScanIndex;
        internal long NumberFlags;

        public double AcquisitionTime { get => m_acquisition_time; set => m_acquisition_time = value; }
        public double Duration { get => m_duration; set => m_duration = value; }
        public double SampleRate { get => m_sample_rate; set => m_sample_rate = value; }
        public double Resolution { get => m_resolution; set => m_resolution = value; }
        public double InterScanTime { get => m_inter_scan_time; set => m_inter_scan_time = value; }
        public short AdFactor { get => m_ad_factor; set => m_ad_factor = value; }
        public short ScanType { get => m_scan_type; set => m_scan_type = value; }
        public short Polarity { get => m_polarity; set => m_polarity = value; }

        public override bool Equals(object obj)
        {
            // Null or another type fails the is test and returns false.
            if (!(obj is ScanDataSection))
                return false;
            else
                return Equals((ScanDataSection)obj);
        }

        public override int GetHashCode()
        {
            // Each double is truncated toward zero to int before the XOR: acquisition time 12.7
            // and inter-scan time 0.3 give 12 ^ 0 = 12. Both fields are compared in Equals, so
            // equal instances hash alike.
            return (int)this.m_acquisition_time ^ (int)this.m_inter_scan_time;
        }

        public bool Equals(ScanDataSection other)
        {
            // Reference check through object so the overloaded == is not re-entered.
            if ((object)other == null)
                return false;

            // Doubles compare with ==, so a NaN value never matches, even against the same
            // instance.
            if (this.m_acquisition_time != other.m_acquisition_time)
                return false;

            if (this.m_ad_factor != other.m_ad_factor)
                return false;

            if (this.m_duration != other.m_duration)
                return false;

            if (this.m_inter_scan_time != other.m_inter_scan_time)
                return false;

            if (this.m_polarity != other.m_polarity)
                return false;

            if (this.m_resolution != other.m_resolution)
                return false;

            if (this.m_sample_rate != other.m_sample_rate)
                return false;

            if (this.m_scan_type != other.m_scan_type)
                return false;

            return true;                        
            
        }

        // Comparing objects
        public static bool operator ==(ScanDataSection point1, ScanDataSection point2)
        {
            // Two nulls are equal; a null and an instance are not.
            return (object)point1 == null ? (object)point2 == null : point1.Equals(point2);
        }

        public static bool operator !=(ScanDataSection point1, ScanDataSection point2)
        {
            return !(point1 == point2);
        }
    }
}
