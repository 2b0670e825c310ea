/*
 * Holds one library spectrum passed between callers and ANDIFile. Its identifying fields are
 * exposed as properties, next to internal mass and intensity arrays that ANDIFile fills when
 * reading and reads from when writing. The arrays are never allocated here, so the owner must size
 * both to at least Peaks before ReadLibraryEntry or WriteLibraryEntry indexes them. Equality
 * compares every field and both arrays element by element.
 */
using System;
using System.Collections;

namespace LibraryManager
{
    public class ANDILibEntry : IEquatable<ANDILibEntry>
    {
        public ANDILibEntry()
        {
        }

        long m_weight;
        long m_casNumber;
        int m_entryNumber;
        int m_maxIntensity;
        int m_peaks;
        /// <summary>
        /// Names start as 254 spaces and the formula as 60 spaces, so a new entry has no null
        /// strings; Equals compares these values as well.
        /// </summary>
        String m_name = new String(' ', 254);    //char name[255];
        String m_casName = new String(' ', 254);    //char cas_name[255];
        String m_otherName1 = new String(' ', 254);    //char other_name_1[255];
        String m_otherName2 = new String(' ', 254);    //char other_name_2[255];
        String m_formula = new String(' ', 60);

        /// <summary>
        /// These stay null until the owner assigns them. ReadLibraryEntry writes mass[i] and
        /// intensity[i] for each point, and WriteLibraryEntry reads the first Peaks elements.
        /// </summary>
        internal int[] mass;
        internal int[] intensity;   // Arrays intensity[peaks], mass[peaks]

        #region Properties

        /**
	 * The weight of this entry.  This is the integer part of
	 * ANDI entry #52.
	**/
        public long Weight
        {
            get
            {
                return m_weight;
            }
            set
            {
                m_weight = value;
            }
        }

        /**
	 * The CAS number of this entry.  This is the integer part of
	 * ANDI entry #23.
	**/
        public long CasNumber
        {
            get
            {
                return m_casNumber;
            }
            set
            {
                m_casNumber = value;
            }
        }

        /**
	 * The entry number of this entry.  This is the integer part of
	 * ANDI entry #22.
	**/
        public int EntryNumber
        {
            get
            {
                return m_entryNumber;
            }
            set
            {
                m_entryNumber = value;
            }
        }

        /**
	 * The maximum intensity of any point in this entry.
	**/
        public int MaxIntensity
        {
            get
            {
                return m_maxIntensity;
            }
            set
            {
                m_maxIntensity = value;
            }
        }

        /**
	 * The number of peaks in this entry.
	**/
        public int Peaks
        {
            get
            {
                return m_peaks;
            }
            set
            {
                m_peaks = value;
            }
        }

        /**
	 * The name of this entry.  This is ANDI entry #20.
	**/
        public String Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        /**
	 * The CAS name of this entry.  This is ANDI entry #24.
	**/
        public String CasName
        {
            get
            {
                return m_casName;
            }
            set
            {
                m_casName = value;
            }
        }

        /**
	 * The secondary name of this entry.  There is no
	 * ANDI entry corresponding to this property.
	**/
        public String OtherName1
        {
            get
            {
                return m_otherName1;
            }
            set
            {
                m_otherName1 = value;
            }
        }

        /**
	 * The second secondary name of this entry.  There is no
	 * ANDI entry corresponding to this property.
	**/
        public String OtherName2
        {
            get
            {
                return m_otherName2;
            }
            set
            {
                m_otherName2 = value;
            }
        }

        /**
	 * The chemical formula of this entry.  This is ANDI entry #25.
	**/
        public String Formula
        {
            get
            {
                return m_formula;
            }
            set
            {
                m_formula = value;
            }
        }
        #endregion  // Properties

        #region Methods
        public override bool Equals(Object obj)
        {
            // Null or any other type returns false before the typed comparison runs.
            if (!(obj is ANDILibEntry))
                return false;
            return this.Equals((ANDILibEntry)obj);
        }

        public override int GetHashCode()
        {
            // Both fields take part in Equals, so equal entries hash alike; 5 peaks and a maximum
            // of 3 give 5 ^ 3 = 6.
            return (m_peaks ^ m_maxIntensity);
        }

        public bool Equals(ANDILibEntry other)
        {
            if (other == null) return false;
            // Arrays compare element by element; two null arrays count as equal and a single null
            // array as unequal.
            if (!StructuralComparisons.StructuralEqualityComparer.Equals(this.intensity, other.intensity)) return false;
            // The string fields compare by value through the == operator.
            if (this.m_casName != other.m_casName) return false;
            if (this.m_casNumber != other.m_casNumber) return false;
            if (this.m_entryNumber != other.m_entryNumber) return false;
            if (this.m_formula != other.m_formula) return false; ;
            if (this.m_maxIntensity != other.m_maxIntensity) return false;
            if (this.m_name != other.m_name) return false;
            if (this.m_otherName1 != other.m_otherName1) return false;
            if (this.m_otherName2 != other.m_otherName2) return false;
            if (this.m_peaks != other.m_peaks) return false;
            if (this.m_weight != other.m_weight) return false;
            if (!StructuralComparisons.StructuralEqualityComparer.Equals(this.mass, other.mass)) return false;
            return true;
        }
        #endregion  // Methods

    }
}
