using System;
using System.Globalization;
using System.Windows.Forms;

using ThermoFisher.Foundation.NetCDF;
using ThermoFisher.Foundation.Lap;
using ThermoFisher.Foundation.Mlap;

using LibraryManager.Classes;

namespace LibraryManager
{
    /// <summary>
    /// Holds the conversion routines for each pair of library formats. Every routine returns
    /// CONVERT_COMPLETED, CONVERT_ERROR or CONVERT_ABORTED and reports its progress through the
    /// shared utilities object.
    /// </summary>
    public class ConvertMethods
    {
        /** constants */
        private const int MAX_PEAKS = 1024;
        private const int FALSE = 0;
        /// <summary>
        /// An action mode of 1 means an existing target library is opened and appended to. The ICIS
        /// routines create a new one for any other value.
        /// </summary>
        private const short APPEND_LIBRARY = 1;
        private const int CONVERT_ERROR = 1;
        private const int CONVERT_COMPLETED = 0;
        private const int CONVERT_ABORTED = 2;
        /// <summary>
        /// An action mode of 0 makes the MassLab routines create a new target library. Any other
        /// mode opens an existing one.
        /// </summary>
        private const int REPLACE_LIBRARY = 0;
        /// <summary>
        /// Used as 0 to mean read access, and as READLIBRARY + 1 to mean the first entry number and
        /// write access. Entries are numbered from 1.
        /// </summary>
        private const int READLIBRARY = 0;

        /// <summary>
        /// This is static, so every ConvertMethods instance shares one status target. Constructing
        /// a new instance redirects the output of all the static routines to that instance's form.
        /// </summary>
        public static Utilities utilities;

            public enum LibraryType
        {
            NoLibrary = -1,        // No library type
            ICISLibrary = 0,       // Indexed Common Information Structure library type
            MASSLABLibrary = 1,    // MassLab library type
            ANDILibrary = 2,       // ANDI/MS library type
            NISTLibrary = 3,        // NIST library type
            AutoMassLibrary = 4         // Mass spec library for TSQ AutoMassSpec
        }

            public enum ManagerAction
        {
            NoAction = 0,           // No action is taking place
            CopyLibrary = 1,        // Copy a library
            LinkLibrary = 2,        // Link one library to another
            DeleteLibrary = 3,      // Delete a library
            ArchiveLibrary = 4      // Archive a library
        }

            public enum Direction
            {
            NoConversion = -1,  // No conversion is taking place

            // ICIS conversions
            IcisToNist = 0,     // Convert an ICIS library to a NIST library
            IcisToAndi = 1,     // Convert an ICIS library to an ANDI library
            IcisToMasslab = 2,      // Convert an ICIS library to a MassLab library
            IcisToAutoMass = 3,      // Convert an ICIS library to a TSQ library

            // MassLab conversions
            MasslabToAndi = 4,      // Convert a MassLab library to an ANDI library
            MasslabToIcis = 5,      // Convert a MassLab library to an ICIS library
            MasslabToNist = 6,      // Convert a MassLab library to a NIST library
            MasslabToAutoMass = 7,      // Convert a MassLab library to a TSQ library

            // NIST conversions
            NistToIcis = 8,     // Convert a NIST library to an ICIS library
            NistToMasslab = 9,      // Convert a NIST library to a MassLab library
            NistToAndi = 10,     // Convert a NIST library to an ANDI library
            NistToAutoMass = 11,     // Convert a NIST library to an TSQ library

            // ANDI conversions
            AndiToIcis = 12,     // Convert an ANDI library to an ICIS library
            AndiToMasslab = 13,     // Convert an ANDI library to a MassLab library
            AndiToNist = 14,     // Convert an ANDI library to a NIST library
            AndiToAutoMass = 15,     // Convert an ANDI library to an TSQ library

            // TSQ MS library conversions           
            AutoMassToIcis = 16,     // Convert a TSQ library to an ICIS library
            AutoMassToAndi = 17,     // Convert a TSQ library to an ANDI library
            AutoMassToMasslab = 18,     // Convert a TSQ library to a MassLab library
            AutoMassToNist = 19      // Convert a TSQ library to a NIST library
        }

            /// <summary>
            /// How the conversion status dialog handles a message (see SendMessageToControls).
            /// </summary>
            public enum StatusType
            {
            PROGRESSBAR = 0,    // Progress label and bar
            LISTBOX = 1,        // Replaces the list while the run is going, then appends
            LISTBOXCLEAR = 2,   // Clears the list
            LISTBOXAPPEND = 3,  // Appends a line
            RESET = 4           // Turns Cancel into Dismiss
        }

            public enum Percentage
            {
            NONE = -1,          // No percentage given
            FULL = 100          // The progress bar is full
        }

            public enum list_base_type
            {
            LIST_TEXT = 4       // Same as StatusType.RESET
        }

            public enum msmslab_iostatus_type
            {
            MSMSLAB_IOSTATUS_READ = 0,      // Open a MassLab library to read
            MSMSLAB_IOSTATUS_READWRITE = 1  // Open a MassLab library to append
        }

        /// <summary>
        /// Must run before any static Convert method is called, because they all report through
        /// utilities without checking it for null.
        /// </summary>
        public ConvertMethods(Form newForm)
        {
            utilities = new Utilities();
            utilities.MainForm = newForm;
        }

            /// <summary>
            /// Convert the ANDI library to an ICIS library.
            /// Returns CONVERT_ERROR if an error occurred during the conversion
            /// Returns CONVERT_COMPLETED if the conversion was successful
            /// Returns CONVERT_ABORTED if the user aborted the conversion
            /// </summary>        
            /// <param name="cp"> convert parameter structure </param>
            /// <returns> Return integer value of the conversion status </returns>
        public static int ConvertFromAndiToIcis(ConvertParameters cp)
        {
            /** declarations */
            ANDIFile         andiFile;                /** ANDI File structure */
            LAPFileStruct    icisFile = new LAPFileStruct();                 /** LAP structure for accessing Daltelix library entries      */
            LAPHeaderStruct  lapHead = new LAPHeaderStruct();
            ANDILibEntry     andiData = new ANDILibEntry();                /** Contains information for each ANDI entry */
            int              totalEntries;             /** Total number of entries in the ANDI library               */
            
            int              statusDivision;            /** Integer used to calculate when to update the progress bar  */
            String           str;                       /** A temperory string */
            int              count;                     /** Number of entries converted */
            int              error;                     /** Number of entries that failed */
            float            percent;                   /** Percent of the conversion completed */
            bool             loopingControl;
            int              retCode;
            bool             operationAborted = false;

            /********************************************
             * Read the ANDI file
             ********************************************/
            
            totalEntries = cp.LastEntry;

            // totalEntries is passed by ref. A LastEntry of 0 is replaced with the count that
            // InitializeANDI reports; any other is kept as the last entry to read.
            if ((andiFile = Utilities.InitializeANDI(cp.SourceFile, ref totalEntries, READLIBRARY)) == null)
            {
                utilities.AddListString((int)StatusType.LISTBOX, Convert.ToString("ERROR - Unable to open the ANDI file!", CultureInfo.CurrentCulture), 0);
                utilities.AddListString((int)StatusType.RESET, Convert.ToString("", CultureInfo.CurrentCulture), 0);
                icisFile.Dispose();
                lapHead.Dispose();
                return CONVERT_ERROR;
            }

            // This also changes cp for the caller. totalEntries then counts the range's entries.
            cp.LastEntry = totalEntries;
            // A FirstEntry of 0 means "from the start", so reading begins at entry 1.
            int entry = cp.FirstEntry == 0 ? READLIBRARY + 1 : cp.FirstEntry;
            totalEntries = cp.LastEntry - entry + 1;

            // Only APPEND_LIBRARY appends to an existing ICIS library. Every other action mode
            // creates a new library titled cp.Title and replaces any existing one.
            if (cp.ActionMode == APPEND_LIBRARY)
            {
                if (Lap.LibOpenUpdate(ref icisFile, cp.TargetFile, ref lapHead) < 0)
                {
                    utilities.AddListString((int)StatusType.LISTBOX, Convert.ToString("ERROR - Unable to open the Daltelix library!", CultureInfo.CurrentCulture), 0);
                    utilities.AddListString((int)StatusType.RESET, Convert.ToString("", CultureInfo.CurrentCulture), 0);
                    andiFile.CloseNetCDFFile();
                    icisFile.Dispose();
                    lapHead.Dispose();
                    return CONVERT_ERROR;
                }
            }
            else if (Lap.LibOpenCreate(ref icisFile, cp.TargetFile, ref lapHead, cp.Title) < 0)
            {
                utilities.AddListString((int)StatusType.LISTBOX, Convert.ToString("ERROR - Unable to open the Daltelix library!", CultureInfo.CurrentCulture), 0);
                utilities.AddListString((int)StatusType.RESET, Convert.ToString("", CultureInfo.CurrentCulture), 0);
                andiFile.CloseNetCDFFile();
                icisFile.Dispose();
                lapHead.Dispose();
                return CONVERT_ERROR;
            }

            // One fixed buffer of MAX_PEAKS peaks is allocated and reused for every entry read.
            // Entries are read into the same arrays one after another.
            andiData.mass = new int[MAX_PEAKS];

            if (andiData.mass == null)
            {
                utilities.AddListString((int)StatusType.LISTBOX, Convert.ToString("ERROR - Unable to access the memory needed!", CultureInfo.CurrentCulture), 0);
                utilities.AddListString((int)StatusType.RESET, Convert.ToString("", CultureInfo.CurrentCulture), 0);
                icisFile.Dispose();
                lapHead.Dispose();
                return CONVERT_ERROR;
            }

            andiData.intensity = new int[MAX_PEAKS];

            if (andiData.intensity == null)
            {
                utilities.AddListString((int)StatusType.LISTBOX, "ERROR - Unable to access the memory needed!", 0);
                utilities.AddListString((int)StatusType.RESET, Convert.ToString("", CultureInfo.CurrentCulture), 0);
                icisFile.Dispose();
                lapHead.Dispose();
                return CONVERT_ERROR;
            }

            /********************************************
             * Write the icis file
             ********************************************/

            str = Convert.ToString("Started the conversion on ", CultureInfo.CurrentCulture) + Utilities.ConvertTime() + Convert.ToString(", please wait ...", CultureInfo.CurrentCulture);
            utilities.AddListString((int)StatusType.LISTBOX, str, 0);

            utilities.UpdateConvertStatus(0, totalEntries);

            count = 0;
            error = 0;
            statusDivision = GetStatusDivision(totalEntries);
            error = 0;
            loopingControl = true;
            retCode = CONVERT_COMPLETED;

            try
            {

                do
                {
                    /** Verify entry is valid */
                    if (entry < READLIBRARY || entry > cp.LastEntry)
                    {
                        loopingControl = false;
                    }
                    else if (andiFile.ReadLibraryEntry(entry, ref andiData) == FALSE)
                    {
                        loopingControl = false;
                    }
                    /** Write entry into an ICIS library */
                    else if (WriteConversionEntry.WriteIcisEntryFromAndi(andiData, icisFile, lapHead) == true)
                    {
                        ++count;
                    }
                    else
                    {
                        str = Convert.ToString("ERROR - Unable to write entry", CultureInfo.CurrentCulture) + entry.ToString(CultureInfo.CurrentCulture);
                        ++error;
                        utilities.AddListString((int)StatusType.LISTBOX, str, 0);
                    }


                    /**
                     * Check status - write progress display.
                     **/

                    if ((Convert.ToBoolean((count + error) % statusDivision)) == false)
                    {
                        percent = (Convert.ToSingle((count + error)) / Convert.ToSingle(totalEntries)) * 100;
                        utilities.UpdateConvertStatus(percent, totalEntries);
                    }

                    
                    /** Test for Last Entry */
                    if (cp.LastEntry != 0 && entry == cp.LastEntry)
                    {
                        loopingControl = false;
                    }


                    /** Test for Abort */
                    if (Convert.ToBoolean(Utilities.CheckForAbortOperation()))
                    {
                        operationAborted = true;
                        loopingControl = false;
                        retCode = CONVERT_ABORTED;
                    }
                    entry++;


                } while (loopingControl);

            }
            catch (Exception err)
            {
                LibraryManagerHelper.LogErrors("ConvertMethods.cs", "ConvertFromAndiToIcis", err.Message + Environment.NewLine + err.StackTrace);
                // The conversion ends here as a failure; the entries written so far stay, and the
                // libraries are closed as on an abort.
                utilities.AddListString((int)StatusType.LISTBOX, Convert.ToString("ERROR: Conversion Incomplete.", CultureInfo.CurrentCulture), 0);
                utilities.AddListString((int)StatusType.RESET, Convert.ToString("", CultureInfo.CurrentCulture), 0);
                operationAborted = true;
                retCode = CONVERT_ERROR;
            }

            /********************************************
             * Clean up and close interface
             ********************************************/

            if (icisFile != null)
            {
                // The LAP library is closed before its structures are disposed further down. That
                // order holds on every exit path after a successful open.
                Lap.LibClose(ref icisFile);
            }
            andiFile.CloseNetCDFFile();

            // An aborted or failed conversion returns without the 100% update and without the
            // finished summary.
            if (operationAborted)
            {
                icisFile.Dispose();
                lapHead.Dispose();
                return retCode;
            }

            // The bar is only forced to 100% when at least one entry converted. With zero entries,
            // the summary reports the failure instead.
            if (count > 0)
            {
                utilities.UpdateConvertStatus(100, totalEntries);
            }
            
            DisplayConversionStatus(count);
            icisFile.Dispose();
            lapHead.Dispose();
            return retCode;
        }

            /// <summary>
            /// Convert the ANDI library to a MassLab library
            /// </summary>        
            /// <param name="cp"> convert parameter structure </param>
            /// <returns> Return integer value of the conversion status </returns>
        public static int ConvertFromAndiToMasslab(ConvertParameters cp)
        {
            /** declarations */
            int totalEntries;

            int statusDivision;            /** Integer used to calculate when to update the progress bar  */
            String str;                    /** A text string */
            int count;                     /** Number of entries converted */
            int retCode;                   /* Operation status */
            long endEntry;                 /* ID number of the last library entry converted */
            float percent;                 /** Percent of the conversion completed */
            bool operationAborted = false;
            LibIDStruct lib;
            ANDIFile andiFile;
            int error;
            ANDILibEntry andiData = new ANDILibEntry();

            // An empty progress message at 0 percent. The status form shows nothing for it.
            utilities.AddListString((int)StatusType.PROGRESSBAR, string.Empty, 0);

            endEntry = cp.LastEntry;

            // endEntry is a long cast to int here. As in ConvertFromAndiToIcis, InitializeANDI
            // replaces a value of 0 with the file's count.
            totalEntries = (int)endEntry;

            if ((andiFile = Utilities.InitializeANDI(cp.SourceFile, ref totalEntries, READLIBRARY)) == null)
            {
                utilities.AddListString((int)StatusType.LISTBOX, "ERROR - Unable to open the ANDI file!", 0);
                utilities.AddListString((int)StatusType.RESET, "", 0);
                return CONVERT_ERROR;
            }

            cp.LastEntry = totalEntries;
            int entry = cp.FirstEntry == 0 ? READLIBRARY + 1 : cp.FirstEntry;
            totalEntries = cp.LastEntry - entry + 1;

            // This compares against REPLACE_LIBRARY, so 0 creates the MassLab library and any
            // other action mode opens an existing one. That differs from the ICIS targets, which
            // test for APPEND_LIBRARY.
            if (cp.ActionMode == REPLACE_LIBRARY)
            {
                if ((lib = MLap.CreateMasslabLibrary(cp.TargetFile, cp.Title)) == null)
                {
                    utilities.AddListString((int)StatusType.LISTBOX, "ERROR - Unable to create the MassLab library!", 0);
                    utilities.AddListString((int)StatusType.RESET, "", 0);
                    andiFile.CloseNetCDFFile();
                    return CONVERT_ERROR;
                }
            }
            else if ((lib = MLap.OpenMasslabLibrary(cp.TargetFile, (int)msmslab_iostatus_type.MSMSLAB_IOSTATUS_READWRITE)) == null)
            {
                utilities.AddListString((int)StatusType.LISTBOX, "ERROR - Unable to open the MassLab file!", 0);
                utilities.AddListString((int)StatusType.RESET, "", 0);
                andiFile.CloseNetCDFFile();
                return CONVERT_ERROR;
            }

            andiData.mass = new int[MAX_PEAKS];

            if (andiData.mass == null)
            {
                utilities.AddListString((int)StatusType.LISTBOX, "ERROR - Unable to access the memory needed!", 0);
                utilities.AddListString((int)StatusType.RESET, "", 0);
                return CONVERT_ERROR;
            }

            andiData.intensity = new int[MAX_PEAKS];

            if (andiData.intensity == null)
            {
                utilities.AddListString((int)StatusType.LISTBOX, "ERROR - Unable to access the memory needed!", 0);
                utilities.AddListString((int)StatusType.RESET, "", 0);
                return CONVERT_ERROR;
            }

            str = Convert.ToString("Started the conversion on ", CultureInfo.CurrentCulture) + Utilities.ConvertTime() + Convert.ToString(", please wait ...", CultureInfo.CurrentCulture);
            utilities.AddListString((int)StatusType.LISTBOX, str, 0);

            utilities.UpdateConvertStatus(0, totalEntries);

            operationAborted = false;

            retCode = CONVERT_COMPLETED;
            count = 0;
            statusDivision = GetStatusDivision(totalEntries);
            error = 0;
            bool loopingControl = true;

            try
            {
                do
                {
                    if (entry < READLIBRARY || entry > cp.LastEntry)
                    {
                        loopingControl = false;
                    }
                    /** Read entry from the ANDI library */
                    else if (Convert.ToBoolean(andiFile.ReadLibraryEntry(entry, ref andiData)) == false)
                    {
                        loopingControl = false;
                    }
                    /** Write entry into a MassLab library */
                    else if (WriteConversionEntry.WriteMasslabEntryFromAndi(ref lib, entry, andiData) == true)
                    {
                        count++;
                    }
                    else
                    {
                        str = Convert.ToString("ERROR - Unable to write entry ", CultureInfo.CurrentCulture) + entry.ToString(CultureInfo.CurrentCulture);
                        error++;
                        utilities.AddListString((int)StatusType.LISTBOX, str, 0);
                    }


                    /**
                     * Check status - write progress display.
                     **/

                    if (Convert.ToBoolean((count + error) % statusDivision) == false)
                    {
                        percent = 100 * (Convert.ToSingle(count + error) / Convert.ToSingle(totalEntries));
                        utilities.UpdateConvertStatus(percent, totalEntries);
                    }

                    /** Test for Last Entry */
                    if (endEntry != 0 && entry == cp.LastEntry)
                    {
                        loopingControl = false;
                    }

                    /** Test for Abort */
                    if (Convert.ToBoolean(Utilities.CheckForAbortOperation()))
                    {
                        operationAborted = true;
                        loopingControl = false;
                        retCode = CONVERT_ABORTED;
                    }
                    entry++;

                } while (loopingControl);
            }
            catch (Exception err)
            {
                LibraryManagerHelper.LogErrors("ConvertMethods.cs", "ConvertFromAndiToMasslab", err.Message + Environment.NewLine + err.StackTrace);
                // As in ConvertFromAndiToIcis, the conversion ends as a failure, without presearch
                // files.
                utilities.AddListString((int)StatusType.LISTBOX, Convert.ToString("ERROR: Conversion Incomplete.", CultureInfo.CurrentCulture), 0);
                utilities.AddListString((int)StatusType.RESET, Convert.ToString("", CultureInfo.CurrentCulture), 0);
                operationAborted = true;
                retCode = CONVERT_ERROR;
            }
            
            /* Create the presearch files */
            if (operationAborted == false && Convert.ToBoolean(MLap.WriteMasslabPresearchFiles(ref lib)) == false)
            {
                utilities.AddListString((int)StatusType.LISTBOX, Convert.ToString("\tERROR - Unable to create the presearch files!", CultureInfo.CurrentCulture), 0);
            }

            /** Clean up and close interface */
            andiFile.CloseNetCDFFile();

            // Closed after the presearch step. On the abort and failure paths the library is
            // closed without presearch files being written.
            ThermoFisher.Foundation.Mlap.MLap.CloseMasslabLibrary(ref lib);

            if (operationAborted)
            {
                return retCode;
            }

            if (count > 0)
            {
                utilities.UpdateConvertStatus(100, totalEntries);
            }

            DisplayConversionStatus(count);
            return retCode;
        }

            /// <summary>
            /// Convert an ICIS library to an Andi library
            /// Returns CONVERT_ERROR if an error occurred during the conversion
            /// Returns CONVERT_COMPLETED if the conversion was successful
            /// Returns CONVERT_ABORTED if the user aborted the conversion
            /// </summary>        
            /// <param name="cp"> convert parameter structure </param>
            /// <returns> Return integer value of the conversion status </returns>
        public static int ConvertFromIcisToAndi(ConvertParameters cp)
        {
            /** declarations */
            int              errorValue = CONVERT_COMPLETED;
            ANDIFile         andiFile;
            LAPFileStruct  icisFile = new LAPFileStruct();                 /** LAP structure for accessing Daltelix library entries      */
            LAPHeaderStruct  header = new LAPHeaderStruct();                /** LAP library header structure      */
            LAPIndexStruct   indx = new LAPIndexStruct();       /** index record structure */
            LAPEntryStruct   lapData = new LAPEntryStruct();    /** Data structure containing the section specified in the index */
            
            int              totalEntries;             /** Total number of entries to convert               */
            int              statusDivision;            /** Integer used to calculate when to update the progress bar  */
            String           str = string.Empty;                       /** A temperory string  */
            int              count;                     /** Number of entries converted */
            int              error;                     /** Number of entries that failed */
            float            percent;                   /** Percent of the conversion completed */
            bool             loopingControl;
            bool             operationAborted = false;

            /********************************************
             * Read the daltelix (Icis) file
             ********************************************/

            if (Lap.LibOpenRead(ref icisFile, cp.SourceFile, ref header) < 0)
            {
                utilities.AddListString((int)StatusType.LISTBOX, Convert.ToString("ERROR - Unable to open the Daltelix library!", CultureInfo.CurrentCulture), 0);
                utilities.AddListString((int)StatusType.RESET, str, 0);
                icisFile.Dispose();
                header.Dispose();
                indx.Dispose();
                lapData.Dispose();
                return CONVERT_ERROR;
            }

            // Range rules: if both bounds are 0, the whole library is converted. A LastEntry of 0
            // or beyond the header count is clamped to header.Entries. For example, 5..999 on a
            // 200-entry library becomes 5..200, which is 196 entries.
            int icisEntries = header.Entries;
            if (cp.FirstEntry == 0 && cp.LastEntry == 0)
            {
                // This writes the defaulted and clamped bounds back into cp, so the caller sees
                // them.
                cp.FirstEntry = 1;
                cp.LastEntry = icisEntries;
            }

            if (cp.LastEntry > icisEntries || cp.LastEntry == 0)
            {
                cp.LastEntry = icisEntries;
            }

            // Progress percentages are computed against this value.
            totalEntries = cp.LastEntry - cp.FirstEntry + 1;


            /********************************************
             * Open the ANDI file
             ********************************************/

            if ((andiFile = Utilities.InitializeANDI(cp.TargetFile, ref totalEntries, (int)Utilities.FileType.ANDI)) == null)
            {
                utilities.AddListString((int)StatusType.LISTBOX, Convert.ToString("ERROR - Unable to open the ANDI file!", CultureInfo.CurrentCulture), 0);
                utilities.AddListString((int)StatusType.RESET, str, 0);
                Lap.LibClose(ref icisFile);
                icisFile.Dispose();
                header.Dispose();
                indx.Dispose();
                lapData.Dispose();
                return CONVERT_ERROR;
            }

            /********************************************
             * Write the ANDI file
             ********************************************/

            str = Convert.ToString("Started the conversion on " + Utilities.ConvertTime() + ", please wait ...", CultureInfo.CurrentCulture);
            utilities.AddListString((int)StatusType.LISTBOX, str, 0);

            utilities.UpdateConvertStatus(0, totalEntries);

            count = 0;
            error = 0;
            statusDivision = GetStatusDivision(totalEntries);
            int entry = cp.FirstEntry;
            error = 0;
            loopingControl = true;

            try
            {
                do
                {
                    /** Verify entry is valid */
                    if (entry < READLIBRARY || entry > icisEntries)
                    {
                        loopingControl = false;
                    }
                    /** Read entry from the ICIS library */
                    else if (Convert.ToBoolean(Utilities.ReadDaltelixEntry(icisFile, ref indx, ref lapData, ref entry)) == false)
                    {
                        loopingControl = false;
                    }
                    /** Write entry into an ANDI library */
                    else if (Convert.ToBoolean(WriteConversionEntry.WriteAndiEntryFromIcis(andiFile, indx, lapData, count)) == true)
                    {
                        ++count;
                    }
                    else
                    {
                        str = Convert.ToString("ERROR - Unable to write entry ", CultureInfo.CurrentCulture) + entry + Convert.ToString("!", CultureInfo.CurrentCulture);
                        ++error;
                        utilities.AddListString((int)StatusType.LISTBOX, str, 0);
                    }


                    /**
                     * Check status - write progress display.
                     **/

                    if ((Convert.ToBoolean((count + error) % statusDivision)) == false)
                    {
                        percent = 100 * (Convert.ToSingle(count + error) / Convert.ToSingle(totalEntries));
                        utilities.UpdateConvertStatus(percent, totalEntries);
                    }
                    
                    /** Test for Last Entry */
                    if (cp.LastEntry != 0 && entry == cp.LastEntry)
                    {
                        loopingControl = false;
                    }

                    /** Test for Abort */
                    if (Convert.ToBoolean(Utilities.CheckForAbortOperation()))
                    {
                        operationAborted = true;
                        loopingControl = false;
                        errorValue = CONVERT_ABORTED;
                    }
                    entry++;

                } while (loopingControl);
            }
            catch (Exception err)
            {
                LibraryManagerHelper.LogErrors("ConvertMethods.cs", "ConvertFromIcisToAndi", err.Message + Environment.NewLine + err.StackTrace);
                // As in ConvertFromAndiToIcis, the conversion ends as a failure.
                utilities.AddListString((int)StatusType.LISTBOX, Convert.ToString("ERROR: Conversion Incomplete.", CultureInfo.CurrentCulture), 0);
                utilities.AddListString((int)StatusType.RESET, Convert.ToString("", CultureInfo.CurrentCulture), 0);
                operationAborted = true;
                errorValue = CONVERT_ERROR;
            }

            /********************************************
             * Clean up and close interface
             ********************************************/
            
            Lap.LibClose(ref icisFile);
            andiFile.CloseNetCDFFile();

            if (operationAborted)
            {
                icisFile.Dispose();
                header.Dispose();
                indx.Dispose();
                lapData.Dispose();
                return errorValue;
            }

            if (count > 0)
            {
                utilities.UpdateConvertStatus(100, totalEntries);
            }

            DisplayConversionStatus(count);
            icisFile.Dispose();
            header.Dispose();
            indx.Dispose();
            lapData.Dispose();
            return errorValue;
        }

            /// <summary>
            /// Convert an ICIS library to a MassLab library
            /// Returns CONVERT_ERROR if an error occurred during the conversion
            /// Returns CONVERT_COMPLETED if the conversion was successful
            /// Returns CONVERT_ABORTED if the user aborted the conversion
            /// </summary>        
            /// <param name="cp"> convert parameter structure </param>
            /// <returns> Return integer value of the conversion status </returns>
        public static int ConvertFromIcisToMasslab(ConvertParameters cp)
        {
            LAPFileStruct fileStruct = new LAPFileStruct();                 /** LAP structure for accessing Daltelix library entries      */
            LAPHeaderStruct header = new LAPHeaderStruct();  /** LAP library header structure      */
            LAPIndexStruct index = new LAPIndexStruct();           /** index record structure */
            LAPEntryStruct data = new LAPEntryStruct();        /** Data structure containing the section specified in the index */
            LibIDStruct lib;                               /** Library table and file information                        */
            string str;
            int firstEntry;

            /********************************************
             * Open the Daltelix (Icis) file
             ********************************************/

            if (Lap.LibOpenRead(ref fileStruct, cp.SourceFile, ref header) < 0)
            {
                utilities.AddListString((int)StatusType.LISTBOX, Convert.ToString("ERROR - Unable to open the Daltelix library!", CultureInfo.CurrentCulture), 0);
                utilities.AddListString((int)StatusType.RESET, Convert.ToString("", CultureInfo.CurrentCulture), 0);
                fileStruct.Dispose();
                header.Dispose();
                index.Dispose();
                data.Dispose();
                return CONVERT_ERROR;
            }

            // Works on local copies, so cp is left as the caller passed it.
            firstEntry = cp.FirstEntry;
            int lastEntry = cp.LastEntry;

            int icisEntries = header.Entries;
            if (firstEntry == 0 && lastEntry == 0)
            {
                // Both bounds 0 means the whole library, starting at entry 1. For example, 300
                // entries gives 1..300, which is 300 total.
                firstEntry = 1;
                lastEntry = icisEntries;
            }

            if (lastEntry > icisEntries || lastEntry == 0)
            {
                lastEntry = icisEntries;
            }

            int totalEntries = lastEntry - firstEntry + 1;


            /********************************************
             * Open the MassLab file
             ********************************************/
            if (cp.ActionMode == REPLACE_LIBRARY)
            {
                if ((lib = MLap.CreateMasslabLibrary(cp.TargetFile, cp.Title)) == null)
                {
                    utilities.AddListString((int)StatusType.LISTBOX, Convert.ToString("ERROR - Unable to create the MassLab library!", CultureInfo.CurrentCulture), 0);
                    utilities.AddListString((int)StatusType.RESET, Convert.ToString("", CultureInfo.CurrentCulture), 0);
                    Lap.LibClose(ref fileStruct);
                    fileStruct.Dispose();
                    header.Dispose();
                    index.Dispose();
                    data.Dispose();
                    return CONVERT_ERROR;
                }
            }
            else if ((lib = MLap.OpenMasslabLibrary(cp.TargetFile, (int)msmslab_iostatus_type.MSMSLAB_IOSTATUS_READWRITE)) == null)
            {
                utilities.AddListString((int)StatusType.LISTBOX, Convert.ToString("ERROR - Unable to open the MassLab file!", CultureInfo.CurrentCulture), 0);
                utilities.AddListString((int)StatusType.RESET, "", 0);
                Lap.LibClose(ref fileStruct);
                fileStruct.Dispose();
                header.Dispose();
                index.Dispose();
                data.Dispose();
                return CONVERT_ERROR;
            }

            /********************************************
             * Write the MassLab file
             ********************************************/

            str = Convert.ToString("Started the conversion on " + Utilities.ConvertTime() + " , please wait ...", CultureInfo.CurrentCulture);
            utilities.AddListString((int)StatusType.LISTBOX, str, 0);

            utilities.UpdateConvertStatus(0, totalEntries);


            bool operationAborted = false;
            int retCode = CONVERT_COMPLETED;
            int count = 0;
            int statusDivision = GetStatusDivision(totalEntries);
            int entry = firstEntry == 0 ? READLIBRARY + 1 : firstEntry;
            int error = 0;
            bool loopingControl = true;

            try
            {
                do
                {
                    /** Verify entry is valid */
                    if (entry < READLIBRARY || entry > icisEntries)
                    {
                        loopingControl = false;
                    }
                    /** Read entry from the ICIS library */
                    else if (Convert.ToBoolean(Utilities.ReadDaltelixEntry(fileStruct, ref index, ref data, ref entry)) == false)
                    {
                        loopingControl = false;
                    }
                    /** Write entry into the output Masslab library */
                    else if (WriteConversionEntry.WriteMasslabEntryFromIcis(lib, entry, index, data) == 1)
                    {
                        count++;
                    }
                    else
                    {
                        str = Convert.ToString("ERROR - Unable to write entry ", CultureInfo.CurrentCulture) + entry + Convert.ToString("!", CultureInfo.CurrentCulture);
                        error++;
                        utilities.AddListString((int)StatusType.LISTBOX, str, 0);
                    }


                    /**
                     * Check status - write progress display.
                     **/

                    if (Convert.ToBoolean((count + error) % statusDivision) == false)
                    {
                        float percent = 100 * (Convert.ToSingle(count + error) / Convert.ToSingle(totalEntries));
                        utilities.UpdateConvertStatus(percent, totalEntries);
                    }

                    
                    /** Test for Last Entry */
                    if (lastEntry != 0 && entry == lastEntry)
                    {
                        loopingControl = false;
                    }
                    

                    /** Test for Abort */
                    if (Convert.ToBoolean(Utilities.CheckForAbortOperation()))
                    {
                        operationAborted = true;
                        loopingControl = false;
                        retCode = CONVERT_ABORTED;
                    }
                    entry++;

                } while (loopingControl);


            }
            catch (Exception err)
            {
                LibraryManagerHelper.LogErrors("ConvertMethods.cs", "ConvertFromIcisToMasslab", err.Message + Environment.NewLine + err.StackTrace);
                // As in ConvertFromAndiToMasslab, the conversion ends as a failure, without
                // presearch files.
                utilities.AddListString((int)StatusType.LISTBOX, Convert.ToString("ERROR: Conversion Incomplete.", CultureInfo.CurrentCulture), 0);
                utilities.AddListString((int)StatusType.RESET, Convert.ToString("", CultureInfo.CurrentCulture), 0);
                operationAborted = true;
                retCode = CONVERT_ERROR;
            }

            /* Create the presearch files */
            if (operationAborted == false && Convert.ToBoolean(MLap.WriteMasslabPresearchFiles(ref lib)) == false)
            {
                utilities.AddListString((int)StatusType.LISTBOX, Convert.ToString("ERROR - Unable to create the presearch files!", CultureInfo.CurrentCulture), 0);
            }

            /* Clean up and close interface */
            Lap.LibClose(ref fileStruct);
            // lib is disposed after it is closed, on both the abort and normal paths.
            ThermoFisher.Foundation.Mlap.MLap.CloseMasslabLibrary(ref lib);

            if (operationAborted)
            {
                fileStruct.Dispose();
                header.Dispose();
                data.Dispose();
                index.Dispose();
                lib.Dispose();
                return retCode;
            }
            
            if (count > 0)
            {
                utilities.UpdateConvertStatus(100, totalEntries);
            }

            DisplayConversionStatus(count);
            fileStruct.Dispose();
            index.Dispose();
            header.Dispose();
            data.Dispose();
            lib.Dispose();
            return retCode;
        }

            /// <summary>
            /// Convert a MassLab library to an Andi library
            /// Returns CONVERT_ERROR if an error occurred during the conversion
            /// Returns CONVERT_COMPLETED if the conversion was successful
            /// Returns CONVERT_ABORTED if the user aborted the conversion
            /// </summary>        
            /// <param name="cp"> convert parameter structure </param>
            /// <returns> Return integer value of the conversion status </returns>
        public static int ConvertFromMasslabToAndi(ConvertParameters cp)
        {
            /** declarations */
            ANDIFile andiFile;
            LibIDStruct lib;
            LibEntryStruct data = new LibEntryStruct();                /** Data structure containing the section specified in the index */
            String str = string.Empty;                    /** A temperory string */
            int statusDivision;

            /********************************************
             * Open the MassLab file
             ********************************************/
            if ((lib = MLap.OpenMasslabLibrary(cp.SourceFile, READLIBRARY)) == null)
            {
                utilities.AddListString((int)StatusType.LISTBOX, "ERROR - Unable to open the MasLab file!", 0);
                utilities.AddListString((int)StatusType.RESET, str, 0);
                data.Dispose();
                return CONVERT_ERROR;
            }

            int firstEntry;
            int lastEntry;
            firstEntry = cp.FirstEntry;
            lastEntry = cp.LastEntry;

            // The same range rules apply to the MassLab entry count. Both bounds 0 means
            // 1..TotalEntries, and a LastEntry of 0 or past the end is clamped.
            int masslabEntries = lib.TotalEntries;
            if (firstEntry == 0 && lastEntry == 0)
            {
                firstEntry = 1;
                lastEntry = masslabEntries;
            }

            if (lastEntry > masslabEntries || lastEntry == 0)
            {
                lastEntry = masslabEntries;
            }

            int totalEntries = lastEntry - firstEntry + 1;

            /********************************************
             * Open the ANDI file
             ********************************************/


            if ((andiFile = Utilities.InitializeANDI(cp.TargetFile, ref totalEntries, (int)Utilities.FileType.ANDI)) == null)
            {
                utilities.AddListString((int)StatusType.LISTBOX, Convert.ToString("ERROR - Unable to open the ANDI file!", CultureInfo.CurrentCulture), 0);
                utilities.AddListString((int)StatusType.RESET, str, 0);
                ThermoFisher.Foundation.Mlap.MLap.CloseMasslabLibrary(ref lib);
                lib.Dispose();
                data.Dispose();
                return CONVERT_ERROR;
            }


            /********************************************
             * Write the Andi file
             ********************************************/

            str = Convert.ToString("Started the conversion on ", CultureInfo.CurrentCulture) + Utilities.ConvertTime() + Convert.ToString(", please wait ...", CultureInfo.CurrentCulture);
            utilities.AddListString((int)StatusType.LISTBOX, str, 0);

            utilities.UpdateConvertStatus(0, totalEntries);


            bool operationAborted = false;
            int count = 0;
            int error = 0;
            statusDivision = GetStatusDivision(totalEntries);
            int entry = firstEntry == 0 ? READLIBRARY + 1 : firstEntry;
            // An abort or a failure sets retError.
            int retError = CONVERT_COMPLETED;
            bool loopingControl = true;

            try
            {
                do
                {
                    /** Verify the index entry number is valid */

                    if (entry < READLIBRARY || entry > masslabEntries)
                    {
                        loopingControl = false;
                    }

                    /********************************************
                     * Read the masslab file
                     ********************************************/
                    else if (Convert.ToBoolean(ThermoFisher.Foundation.Mlap.MLap.GetMasslabEntry(ref lib, ref data, entry)) == false)
                    {
                        loopingControl = false;
                    }

                    /********************************************
                     * Write the masslab entry into an andi file
                     ********************************************/

                    else if (WriteConversionEntry.WriteAndiEntryFromMasslab(andiFile, data, count) == true)
                    {
                        count++;
                    }
                    else
                    {
                        str = Convert.ToString("ERROR - Unable to write entry ", CultureInfo.CurrentCulture) + entry + Convert.ToString("!", CultureInfo.CurrentCulture);
                        error++;
                        utilities.AddListString((int)StatusType.LISTBOX, str, 0);
                    }


                    /**
                     * Check status - write progress display.
                     **/

                    if (Convert.ToBoolean((count + error) % statusDivision) == false)
                    {
                        float percent = 100 * (Convert.ToSingle(count + error) / Convert.ToSingle(totalEntries));
                        utilities.UpdateConvertStatus(percent, totalEntries);
                    }

                    
                    /** Test for Last Entry */
                    if (lastEntry != 0 && entry == lastEntry)
                    {
                        loopingControl = false;
                    }
                    

                    /** Test for Abort */
                    if (Convert.ToBoolean(Utilities.CheckForAbortOperation()))
                    {
                        operationAborted = true;
                        loopingControl = false;
                        retError = CONVERT_ABORTED;
                    }
                    entry++;

                } while (loopingControl);

            }
            catch (Exception err)
            {
                LibraryManagerHelper.LogErrors("ConvertMethods.cs", "ConvertFromMasslabToAndi", err.Message + Environment.NewLine + err.StackTrace);
                // As in ConvertFromAndiToIcis, the conversion ends as a failure.
                utilities.AddListString((int)StatusType.LISTBOX, Convert.ToString("ERROR: Conversion Incomplete.", CultureInfo.CurrentCulture), 0);
                utilities.AddListString((int)StatusType.RESET, Convert.ToString("", CultureInfo.CurrentCulture), 0);
                operationAborted = true;
                retError = CONVERT_ERROR;
            }

            
            /********************************************
             * Clean up and close interface
            ********************************************/

            ThermoFisher.Foundation.Mlap.MLap.CloseMasslabLibrary(ref lib);
            andiFile.CloseNetCDFFile();

            if (operationAborted)
            {
                lib.Dispose();
                data.Dispose();
                return retError;
            }

            if (count > 0)
            {
                utilities.UpdateConvertStatus(100, totalEntries);
            }

            DisplayConversionStatus(count);
            lib.Dispose();
            data.Dispose();
            return CONVERT_COMPLETED;
        }

        
            /// <summary>
            /// Convert a MassLab library to an ICIS library
            /// Returns CONVERT_ERROR if an error occurred during the conversion
            /// Returns CONVERT_COMPLETED if the conversion was successful
            /// Returns CONVERT_ABORTED if the user aborted the conversion
            /// </summary>        
            /// <param name="cp"> convert parameter structure </param>
            /// <returns> Return integer value of the conversion status </returns>
        public static int ConvertFromMasslabToIcis(ConvertParameters cp)
        {
            LAPFileStruct icisFile = new LAPFileStruct();                 /** LAP structure for accessing Daltelix library entries      */
            LAPHeaderStruct lapHead = new LAPHeaderStruct();                /** LAP library header structure      */
            int retCode = CONVERT_COMPLETED;
            String str = string.Empty;

            LibIDStruct lib;               /* LabId structure for MassLab library */
            LibEntryStruct libEntryData = new LibEntryStruct();                /** Data structure containing the section specified in the index */

            /********************************************
             * Open the MassLab file
             ********************************************/

            if ((lib = MLap.OpenMasslabLibrary(cp.SourceFile, READLIBRARY)) == null)
            {
                utilities.AddListString((int)StatusType.LISTBOX, "ERROR - Unable to open the MasLab file!", 0);
                utilities.AddListString((int)StatusType.RESET, "", 0);
                icisFile.Dispose();
                lapHead.Dispose();
                libEntryData.Dispose();
                return CONVERT_ERROR;
            }

            int masslabEntries = lib.TotalEntries;
            // This writes the defaulted and clamped bounds back into cp, so the caller sees them.
            if (cp.FirstEntry == 0 && cp.LastEntry == 0)
            {
                cp.FirstEntry = 1;
                cp.LastEntry = masslabEntries;
            }

            if (cp.LastEntry > masslabEntries || cp.LastEntry == 0)
            {
                cp.LastEntry = masslabEntries;
            }

            int totalEntries = cp.LastEntry - cp.FirstEntry + 1;


            /********************************************
             * Open the Daltelix (Icis) file
             ********************************************/

            if (cp.ActionMode == APPEND_LIBRARY)
            {
                // As in the ANDI-to-ICIS routine, only a negative result from the open is a failure.
                if (Lap.LibOpenUpdate(ref icisFile, cp.TargetFile, ref lapHead) < 0)
                {
                    utilities.AddListString((int)StatusType.LISTBOX, Convert.ToString("ERROR - Unable to open the Daltelix library!", CultureInfo.CurrentCulture), 0);
                    utilities.AddListString((int)StatusType.RESET, Convert.ToString("", CultureInfo.CurrentCulture), 0);
                    icisFile.Dispose();
                    lapHead.Dispose();
                    libEntryData.Dispose();
                    ThermoFisher.Foundation.Mlap.MLap.CloseMasslabLibrary(ref lib);
                    lib.Dispose();
                    return CONVERT_ERROR;
                }
            }
            else if (Lap.LibOpenCreate(ref icisFile, cp.TargetFile, ref lapHead, cp.Title) < 0)
            {
                utilities.AddListString((int)StatusType.LISTBOX, Convert.ToString("ERROR - Unable to open the Daltelix library!", CultureInfo.CurrentCulture), 0);
                utilities.AddListString((int)StatusType.RESET, Convert.ToString("", CultureInfo.CurrentCulture), 0);
                icisFile.Dispose();
                lapHead.Dispose();
                libEntryData.Dispose();
                ThermoFisher.Foundation.Mlap.MLap.CloseMasslabLibrary(ref lib);
                lib.Dispose();
                return CONVERT_ERROR;
            }

            /********************************************
             * Write the Daltelix file
             ********************************************/

            str = Convert.ToString("Started the conversion on ", CultureInfo.CurrentCulture) + Utilities.ConvertTime() + Convert.ToString(", please wait ...", CultureInfo.CurrentCulture);
            utilities.AddListString((int)StatusType.LISTBOX, str, 0);

            utilities.UpdateConvertStatus(0, totalEntries);

            bool operationAborted = false;
            int count = 0;
            int statusDivision = GetStatusDivision(totalEntries);
            int entry = cp.FirstEntry == 0 ? READLIBRARY + 1 : cp.FirstEntry;
            int error = 0;
            bool loopingControl = true;

            try
            {
                do
                {
                    // Bounded by the live lib.TotalEntries rather than the count captured before
                    // the loop.
                    if (entry < READLIBRARY || entry > lib.TotalEntries)
                    {
                        loopingControl = false;
                    }
                    /********************************************
                     * Read the masslab file
                     ********************************************/

                    else if (Convert.ToBoolean(ThermoFisher.Foundation.Mlap.MLap.GetMasslabEntry(ref lib, ref libEntryData, entry)) == false)
                    {
                        loopingControl = false;
                    }

                    /********************************************
                     * Write the masslab entry into an ICIS file
                     ********************************************/

                    else if (WriteConversionEntry.WriteIcisEntryFromMasslab(libEntryData, icisFile, ref lapHead) == true)
                    {
                        count++;
                    }
                    else
                    {
                        str = Convert.ToString("ERROR - Unable to write entry ", CultureInfo.CurrentCulture) + entry + Convert.ToString("!", CultureInfo.CurrentCulture);
                        error++;
                        utilities.AddListString((int)StatusType.LISTBOX, str, 0);
                    }


                    /*******************************************
                    * Check status - write progress display.
                    ********************************************/
                    if (Convert.ToBoolean((count + error) % statusDivision) == false)
                    {
                        float percent = 100 * (Convert.ToSingle(count + error) / Convert.ToSingle(totalEntries));
                        utilities.UpdateConvertStatus(percent, totalEntries);
                    }


                    /* Test for Last Entry */
                    if (cp.LastEntry != 0 && entry == cp.LastEntry)
                    {
                        loopingControl = false;
                    }
                    


                    /* Test for Abort */
                    if (Convert.ToBoolean(Utilities.CheckForAbortOperation()))
                    {
                        operationAborted = true;
                        loopingControl = false;
                        retCode = CONVERT_ABORTED;
                    }
                    entry++;

                } while (loopingControl);

            }
            catch (Exception err)
            {
                LibraryManagerHelper.LogErrors("ConvertMethods.cs", "ConvertFromMasslabToIcis", err.Message + Environment.NewLine + err.StackTrace);
                // As in ConvertFromAndiToIcis, the conversion ends as a failure.
                utilities.AddListString((int)StatusType.LISTBOX, Convert.ToString("ERROR: Conversion Incomplete.", CultureInfo.CurrentCulture), 0);
                utilities.AddListString((int)StatusType.RESET, Convert.ToString("", CultureInfo.CurrentCulture), 0);
                operationAborted = true;
                retCode = CONVERT_ERROR;
            }

            /********************************************
             * Clean up and close interface
             ********************************************/
            ThermoFisher.Foundation.Mlap.MLap.CloseMasslabLibrary(ref lib);
            Lap.LibClose(ref icisFile);


            if (operationAborted)
            {
                icisFile.Dispose();
                lapHead.Dispose();
                libEntryData.Dispose();
                lib.Dispose();
                return retCode;
            }

            if (count > 0)
            {
                utilities.UpdateConvertStatus(100, totalEntries);
            }

            DisplayConversionStatus(count);
            icisFile.Dispose();
            lapHead.Dispose();
            libEntryData.Dispose();
            lib.Dispose();
            return retCode;
        }

        /// <summary>
        /// This function calculates the division for updating the status of a conversion
        /// </summary>        
        /// <param name="total"> total library entries to convert </param>
        /// <returns> Return the status division </returns>
        public static int GetStatusDivision(int total)
        {
            // Negative or zero totals also land here and get 1.
            if (total < 50)
            {
                return 1;
            }
            else if (total >= 50 && total <= 100)
            {
                return 10;
            }
            else if (total > 100 && total <= 1000)
            {
                return 25;
            }
            else if (total > 1000 && total <= 10000)
            {
                return 100;
            }
            return total / 1000;
        }

        /// <summary>
        /// Displays the status of the conversion
        /// </summary>        
        /// <param name="count"> number of entries converted </param>
        public static void DisplayConversionStatus(int count)
        {
            String str;

            str = Convert.ToString("Finished the conversion on ", CultureInfo.CurrentCulture) + Utilities.ConvertTime();
            utilities.AddListString((int)StatusType.LISTBOX, str, 0);
            // A blank padding line between the finish time and the result count.
            str = Convert.ToString("     ", CultureInfo.CurrentCulture);
            utilities.AddListString((int)StatusType.LISTBOXAPPEND, str, 0);

            if (count == 0)
            {
                utilities.AddListString((int)StatusType.LISTBOX, Convert.ToString("ERROR - Unable to convert any entries!", CultureInfo.CurrentCulture), 0);
            }
            else
            {
                str = Convert.ToString("Converted ", CultureInfo.CurrentCulture) + count + Convert.ToString(" entries", CultureInfo.CurrentCulture);
                utilities.AddListString((int)StatusType.LISTBOX, str, 0);
            }
            utilities.AddListString((int)StatusType.RESET, Convert.ToString("", CultureInfo.CurrentCulture), 0);
        }

    }

}
