/*
 * Holds a block of administrative text fields plus two numeric counters, and gives the block value
 * equality. The constructor pre-fills every string with spaces, 75 characters each except the
 * error log at 60, so a fresh instance starts with no null strings. Equals(AdminSection) compares
 * all 23 fields in turn and returns at the first difference. Equals(object), == and != all funnel
 * into it, and the hash code uses only the two counters, which equal instances share.
 */
using System;

namespace LibraryManager.Classes
{
    public class AdminSection : IEquatable<AdminSection>
    {
        #region private and internal members
        /// <summary>
        /// Exposed as NumberReprocessed and one of the two inputs to GetHashCode, so changing it
        /// while the instance sits in a hash-based collection moves it to a different bucket.
        /// </summary>
        long reProcessedNumber;
        /// <summary>
        /// The second GetHashCode input, with the same caveat about mutating it inside a hash-based
        /// collection.
        /// </summary>
        long reCalibratedNumber;
        /// <summary>
        /// Fields marked internal have no property and are read and written directly by other code
        /// in the assembly; the rest go through the public properties below.
        /// </summary>
        internal string completeness;        
        internal string asmsRevision;
        internal string comments;
        string origin;
        string owner;
        string title;
        internal string experimentType;
        internal string experimentDate;
        string crossReferences;
        internal string netcdfRevision;
        string netcdfDate;
        string userName;       
        string sourceReference;
        string sourceFormat;
        internal string sourceDate;
        string externalReferences;
        string languageNames;
        string history;
        string postExperiment;
        string preExperiment;
        /// <summary>
        /// The only string pre-filled with 60 spaces rather than 75.
        /// </summary>
        string m_error_log;
        #endregion

        public long NumberReprocessed { get => reProcessedNumber; set => reProcessedNumber = value; }
        public long NumberRecalibrated { get => reCalibratedNumber; set => reCalibratedNumber = value; }
        public string Origin { get => origin; set => origin = value; }
        public string Owner { get => owner; set => owner = value; }
        public string Title { get => title; set => title = value; }
        public string CrossReference { get => crossReferences; set => crossReferences = value; }
        public string NetcdfDate { get => netcdfDate; set => netcdfDate = value; }
        public string User { get => userName; set => userName = value; }
        public string SourceReference { get => sourceReference; set => sourceReference = value; }
        public string SourceFormat { get => sourceFormat; set => sourceFormat = value; }
        public string ExternalReference { get => externalReferences; set => externalReferences = value; }
        public string Languages { get => languageNames; set => languageNames = value; }
        public string History { get => history; set => history = value; }
        public string PostExperiment { get => postExperiment; set => postExperiment = value; }
        public string PreExperiment { get => preExperiment; set => preExperiment = value; }
        public string ErrorLog { get => m_error_log; set => m_error_log = value; }

        //Constructor
        public AdminSection()
        {
            // Strings start as runs of spaces rather than null, so the == checks in Equals succeed
            // on untouched fields and two freshly built instances compare equal.
            completeness = new String(' ', 75);
            asmsRevision = new String(' ', 75);
            comments = new String(' ', 75);
            origin = new String(' ', 75);
            owner = new String(' ', 75);
            title = new String(' ', 75);
            experimentType = new String(' ', 75);
            experimentDate = new String(' ', 75);
            crossReferences = new String(' ', 75);
            netcdfRevision = new String(' ', 75);
            netcdfDate = new String(' ', 75);
            userName = new String(' ', 75);
            sourceReference = new String(' ', 75);
            // Goes through the SourceFormat property, which only assigns sourceFormat, so the
            // effect matches the direct field assignments around it.
            SourceFormat = new String(' ', 75);
            sourceDate = new String(' ', 75);
            externalReferences = new String(' ', 75);
            languageNames = new String(' ', 75);
            history = new String(' ', 75);
            postExperiment = new String(' ', 75);
            preExperiment = new String(' ', 75);
            m_error_log = new String(' ', 60);
        }

        public override bool Equals(object obj)
        {
            // The is test is false for null and for any other type, so both give false without
            // reaching the typed overload.
            if (!(obj is AdminSection))
                return false;
            else
                return Equals((AdminSection)obj);
        }

        public override int GetHashCode()
        {
            // Each long is cast to int, keeping only its low 32 bits in the default unchecked
            // context, before the XOR; 5 reprocessed and 3 recalibrated give 5 ^ 3 = 6. Equal
            // objects hash alike because Equals also compares both counters.
            return (int)this.reProcessedNumber ^ (int)this.reCalibratedNumber;
        }

        public bool Equals(AdminSection other)
        {
            // Casting to object forces a reference comparison, so this null check does not call
            // the overloaded == operator, which would call back into Equals.
            if ((object)other != null)
            {
                // Strings use ordinal, case-sensitive ==, so padding counts: "abc" differs from
                // "abc" followed by spaces.
                if (this.asmsRevision != other.asmsRevision)
                    return false;

                if (this.comments != other.comments)
                    return false;

                if (this.completeness != other.completeness)
                    return false;

                if (this.crossReferences != other.crossReferences)
                    return false;

                if (this.experimentDate != other.experimentDate)
                    return false;

                if (this.experimentType != other.experimentType)
                    return false;

                if (this.externalReferences != other.externalReferences)
                    return false;

                if (this.history != other.history)
                    return false;

                if (this.languageNames != other.languageNames)
                    return false;

                if (this.netcdfDate != other.netcdfDate)
                    return false;

                if (this.m_error_log != other.m_error_log)
                    return false;

                if (this.origin != other.origin)
                    return false;

                if (this.netcdfRevision != other.netcdfRevision)
                    return false;

                if (this.owner != other.owner)
                    return false;

                if (this.postExperiment != other.postExperiment)
                    return false;

                if (this.preExperiment != other.preExperiment)
                    return false;

                // Counters are compared after the strings; the order only affects how soon a
                // mismatch returns.
                if (this.reCalibratedNumber != other.reCalibratedNumber)
                    return false;

                if (this.reProcessedNumber != other.reProcessedNumber)
                    return false;

                if (this.sourceDate != other.sourceDate)
                    return false;

                if (this.sourceFormat != other.sourceFormat)
                    return false;

                if (this.sourceReference != other.sourceReference)
                    return false;

                if (this.title != other.title)
                    return false;

                if (this.userName != other.userName)
                    return false;

                return true;
            }
            // A null argument is never equal to an instance.
            return false;
        }

        // Comparing objects
        public static bool operator ==(AdminSection point1, AdminSection point2)
        {
            // Two nulls are equal; a null and an instance are not.
            return (object)point1 == null ? (object)point2 == null : point1.Equals(point2);
        }

        public static bool operator !=(AdminSection point1, AdminSection point2)
        {
            // Defined through == so both operators agree, including for null operands.
            return !(point1 == point2);
        }
    }
}
