/*
 * Holds one record of about two dozen text and numeric values and gives it value equality. The
 * constructor pre-fills the string fields with spaces at fixed widths from 30 to 254 characters,
 * while numeric fields start at zero. Equals(LibrarySection) compares all 26 fields and returns at
 * the first mismatch. Equals(object) and the == and != operators route into it, and GetHashCode
 * mixes only NominalMass and CasNumber.
 */
using System;

namespace LibraryManager.Classes
{
    public class LibrarySection : IEquatable<LibrarySection>
    {
        double m_index_value;
        double m_abs_retention_time;
        double m_rel_retention_time;
        double m_accurate_mass;

        float m_melting_point;
        float m_boiling_point;

        /// <summary>
        /// Internal fields without properties are set and read directly by other code in the
        /// assembly; ChemicalMass, EntryNumber, CasNumber and NominalMass all take part in Equals,
        /// and NominalMass and CasNumber also feed GetHashCode.
        /// </summary>
        internal double ChemicalMass;
        internal long EntryNumber;
        internal long CasNumber;
        internal long NominalMass;

        internal string Name;
        string m_id;
        string m_source_datafile;
        internal string OtherName1;
        internal string OtherName2;
        string m_cas_name;
        string m_chemical_formula;
        string m_wiswesser_notation;
        string m_smiles_notation;
        string m_mol_file;
        string m_other_notation;
        /// <summary>
        /// A long among string fields, so the constructor leaves it at zero rather than padding it.
        /// </summary>
        long m_ref_cas_number;
        string m_ref_name;
        string m_index_type;
        string m_comments;
        string m_other_information;
        
        public double IndexValue { get => m_index_value; set => m_index_value = value; }
        public double AbsRetentionTime { get => m_abs_retention_time; set => m_abs_retention_time = value; }
        public double RelRetentionTime { get => m_rel_retention_time; set => m_rel_retention_time = value; }
        public double AccurateMass { get => m_accurate_mass; set => m_accurate_mass = value; }
        public float MeltingPoint { get => m_melting_point; set => m_melting_point = value; }
        public float BoilingPoint { get => m_boiling_point; set => m_boiling_point = value; }
        public long RefCasNumber { get => m_ref_cas_number; set => m_ref_cas_number = value; }
        public string Id { get => m_id; set => m_id = value; }
        public string SourceDataFile { get => m_source_datafile; set => m_source_datafile = value; }
        public string CasName { get => m_cas_name; set => m_cas_name = value; }
        public string ChemicalFormula { get => m_chemical_formula; set => m_chemical_formula = value; }
        public string WiswesserNotation { get => m_wiswesser_notation; set => m_wiswesser_notation = value; }
        public string SmilesNotation { get => m_smiles_notation; set => m_smiles_notation = value; }
        public string MolFile { get => m_mol_file; set => m_mol_file = value; }
        public string OtherNotation { get => m_other_notation; set => m_other_notation = value; }
        public string RefName { get => m_ref_name; set => m_ref_name = value; }
        public string IndexType { get => m_index_type; set => m_index_type = value; }
        public string Comments { get => m_comments; set => m_comments = value; }
        public string OtherInformation { get => m_other_information; set => m_other_information = value; }

        public LibrarySection()
        {
            // Each string gets a fixed run of spaces, e.g. Name 254 and m_id 30, so no string
            // field starts as null and two freshly built instances compare equal.
            Name = new String(' ', 254);
            m_id = new String(' ', 30);
            m_source_datafile = new String(' ', 75);
            OtherName1 = new String(' ', 254);
            OtherName2 = new String(' ', 254);
            m_cas_name = new String(' ', 254);
            m_chemical_formula = new String(' ', 60);
            m_wiswesser_notation = new String(' ', 120);
            m_smiles_notation = new String(' ', 254);
            m_mol_file = new String(' ', 30);
            m_other_notation = new String(' ', 120);
            m_ref_name = new String(' ', 120);
            m_index_type = new String(' ', 120);
            m_comments = new String(' ', 254);
            m_other_information = new String(' ', 254);
        }

        // Necessary overrides for classes with Equals and GetHashCode
        public override bool Equals(object obj)
        {
            // Null or another type fails the is test and returns false.
            if (!(obj is LibrarySection))
                return false; 
            else
                return Equals((LibrarySection)obj);
        }

        public override int GetHashCode()
        {
            // Low 32 bits of each long are XORed: NominalMass 128 and CasNumber 50 give 128 ^ 50 =
            // 178. Changing either after inserting the instance into a hash-based collection
            // changes its bucket.
            return (int)this.NominalMass ^ (int)this.CasNumber;
        }

        public bool Equals(LibrarySection other)
        {
            // Reference check through object so the overloaded == is not re-entered.
            if ((object)other == null)
                return false;
            
            if (this.CasNumber != other.CasNumber)
                return false;

            // Double and float fields use ==, so a NaN value never matches, not even the same
            // field of the same instance, while 0.0 and -0.0 match.
            if (this.ChemicalMass != other.ChemicalMass)
                return false;

            if (this.EntryNumber != other.EntryNumber)
                return false;

            if (this.m_abs_retention_time != other.m_abs_retention_time)
                return false;

            // Strings compare ordinally, with case and trailing spaces significant.
            if (this.m_cas_name != other.m_cas_name)
                return false;

            if (this.m_chemical_formula != other.m_chemical_formula)
                return false;

            if (this.m_comments != other.m_comments)
                return false;

            if (this.m_accurate_mass != other.m_accurate_mass)
                return false;

            if (this.m_boiling_point != other.m_boiling_point)
                return false;

            if (this.m_id != other.m_id)
                return false;

            if (this.m_index_type != other.m_index_type)
                return false;

            if (this.m_index_value != other.m_index_value)
                return false;

            if (this.m_melting_point != other.m_melting_point)
                return false;

            if (this.m_mol_file != other.m_mol_file)
                return false;

            if (this.m_other_information != other.m_other_information)
                return false;

            if (this.m_other_notation != other.m_other_notation)
                return false;

            if (this.m_ref_cas_number != other.m_ref_cas_number)
                return false;

            if (this.m_ref_name != other.m_ref_name)
                return false;

            if (this.m_rel_retention_time != other.m_rel_retention_time)
                return false;

            if (this.m_smiles_notation != other.m_smiles_notation)
                return false;

            if (this.m_source_datafile != other.m_source_datafile)
                return false;

            if (this.m_wiswesser_notation != other.m_wiswesser_notation)
                return false;

            // Name, OtherName1 and OtherName2 are internal fields but are compared like the rest.
            if (this.Name != other.Name)
                return false;

            if (this.NominalMass != other.NominalMass)
                return false;

            if (this.OtherName1 != other.OtherName1)
                return false;

            if (this.OtherName2 != other.OtherName2)
                return false;

            // Reached only when all 26 comparisons match.
            return true;            
        }

        // Comparing objects
        public static bool operator ==(LibrarySection point1, LibrarySection point2)
        {
            // Two nulls are equal; a null and an instance are not.
            return (object)point1 == null ? (object)point2 == null : point1.Equals(point2);
        }

        public static bool operator !=(LibrarySection point1, LibrarySection point2)
        {
            // Negates == so the null handling lives in one place.
            return !(point1 == point2);
        }
    }
}
