/*
 * Converts entries from a NIST library opened through the NISTMSCL2 search object into one of four
 * target formats: ANDI-MS (netCDF), a LAP library, a Masslab library, or an AutoMass library
 * written through the LAP calls. The four public static methods follow the same sequence. Each
 * works out the entry range and total, opens the NIST source (plus a replicate file when
 * replicates are requested), then opens or creates the target. It then loops entry by entry: seek
 * by number, read, write, report progress and poll for abort. Finally it finishes the NIST search,
 * closes the target and returns 0 (completed), 1 (error) or 2 (aborted). Each call opens and
 * releases its own handles; the only shared state is the constants below.
 */
namespace LibraryManager.Classes
{
    using System;
    using System.Globalization;
    using System.Windows.Forms;
    using ThermoFisher.Foundation.Lap;
    using ThermoFisher.Foundation.Mlap;

    /// <summary>
    /// Class to convert a NIST type to ANDI-MS, LAP, Masslab
    /// and AutoMass.
    /// </summary>
    public class ConvertFromNistType
    {
        #region Fields (6)

        /// <summary>
        /// Holds the conversion error value.
        /// </summary>
        private const int CONVERT_ERROR = 1;
        /// <summary>
        /// Copied into the search object's input field once the NIST search is set up and before
        /// the target is opened; the entry loop then overwrites that field with each entry number.
        /// </summary>
        private const string string_in = "";
        /// <summary>
        /// Holds the conversion completed value.
        /// </summary>
        private const int CONVERT_COMPLETED = 0;
        /// <summary>
        /// Holds the conversion aborted value.
        /// </summary>
        private const int CONVERT_ABORTED = 2;
        /// <summary>
        /// Holds the append targetfile value.
        /// </summary>
        private const short APPEND_LIBRARY = 1;
        /// <summary>
        /// Holds the replace targetfile value.
        /// </summary>
        private const int REPLACE_LIBRARY = 0;

        #endregion Fields

        #region Methods (4)

        // Public Methods (4) 

        /// <summary>
        /// Converts a NIST Library to an ANDI Library.
        /// </summary>
        /// <param name="cp"><see cref="ConvertParameters"/> object containing
        /// conversion parameters.</param>
        /// <returns></returns>
        public static int ConvertFromNistToAndi(ConvertParameters cp)
        {
            // Assigned inside the InitializeANDI test below and closed after the loop; the close
            // is reached only when that call returned a non-null file.
            ANDIFile af;
            NISTMSCL2.SEARCH_IO searchIo = new NISTMSCL2.SEARCH_IO();
            // operationStatus starts as completed and changes only when the user aborts or an
            // exception escapes the entry loop.
            int totalEntries, statusDivision, operationStatus = CONVERT_COMPLETED;
            long entry;
            bool bMoreEntries = true;
            bool bAbortOperation = false;
            int entriesWritten = 0;
            // The range is copied into locals, so the caller's ConvertParameters keeps its
            // original FirstEntry and LastEntry (unlike ConvertFromNistToIcis).
            int startEntry = cp.FirstEntry;
            int endEntry = cp.LastEntry;
            string textLine;

            // Both bounds at zero means the whole library: the range becomes 1 to the source's
            // entry count, e.g. 1..250 for a 250-entry library. If only one bound is zero, no
            // substitution happens.
            if (startEntry == 0 && endEntry == 0)
            {
                startEntry = 1;
                NISTMSCL2.SEARCH_IO.GetNumberOfEntries(cp.SourceFile);
                endEntry = NISTMSCL2.SEARCH_IO.GetNumberOfEntries(cp.SourceFile);
            }

            // determine the total number of entries for status tracking
            totalEntries = endEntry - startEntry + 1;
            // The replicate file's entry count is added to the progress total. For example, a
            // range of 1..250 with a 40-entry replicate file gives 250 + 40 = 290.
            if (cp.Replicates > 0)
            {
                totalEntries += NISTMSCL2.SEARCH_IO.GetNumberOfEntries(cp.ReplicateFile);
            }
            // Trace: FirstEntry 5 and LastEntry 0 without replicates gives 0 - 5 + 1 = -4, so the
            // method returns an error before any library is opened.
            if (totalEntries <= 0)
            {
                // Problem determining number of entries in NIST library
                ConvertMethods.utilities.AddListString(CONVERT_ERROR,
                    Convert.ToString("ERROR - Problem determining number of entries in NIST library!", CultureInfo.CurrentCulture), 0);
                ConvertMethods.utilities.AddListString((int)ConvertMethods.list_base_type.LIST_TEXT,
                    Convert.ToString("", CultureInfo.CurrentCulture), 0);
                return CONVERT_ERROR;
            }

            // Initialize the ANDI-MS and NIST libraries
            if (cp.Replicates > 0)
            {
                // With replicates, no combine
                if (Convert.ToBoolean(Utilities.InitializeNIST(cp.SourceFile, cp.ReplicateFile, ref searchIo)))
                {
                    ConvertMethods.utilities.AddListString(CONVERT_ERROR,
                        Convert.ToString("ERROR - Unable to open the NIST library!", CultureInfo.CurrentCulture), 0);
                    ConvertMethods.utilities.AddListString((int)ConvertMethods.list_base_type.LIST_TEXT,
                        Convert.ToString("", CultureInfo.CurrentCulture), 0);
                    return CONVERT_ERROR;
                }
            }
            else
            {// Without replicates
                if (Convert.ToBoolean(Utilities.InitializeNIST(cp.SourceFile, null, ref searchIo)))
                {
                    ConvertMethods.utilities.AddListString(CONVERT_ERROR,
                        Convert.ToString("ERROR - Unable to open the NIST library!", CultureInfo.CurrentCulture), 0);
                    ConvertMethods.utilities.AddListString((int)ConvertMethods.list_base_type.LIST_TEXT,
                        Convert.ToString("", CultureInfo.CurrentCulture), 0);
                    return CONVERT_ERROR;
                }
            }

            searchIo.string_in = string_in;

            // InitializeANDI receives totalEntries by reference, so the count used for progress
            // below is whatever the ANDI-MS setup leaves in it. A null result means the target
            // could not be opened. At that point the NIST search is already initialised, so it is
            // finished before returning.
            if ((af = Utilities.InitializeANDI(cp.TargetFile, ref totalEntries, (int)Utilities.FileType.ANDI)) == null)
            {
                ConvertMethods.utilities.AddListString(CONVERT_ERROR,
                    Convert.ToString("ERROR - Unable to open the ANDI-MS library!", CultureInfo.CurrentCulture), 0);
                ConvertMethods.utilities.AddListString((int)ConvertMethods.list_base_type.LIST_TEXT,
                    Convert.ToString("", CultureInfo.CurrentCulture), 0);
                searchIo.nistms_search(NISTMSCL2.MSSEARCH_TYPE.MSSEARCH_FINISHED);
                return CONVERT_ERROR;
            }

            textLine = Convert.ToString("Started the conversion on ", CultureInfo.CurrentCulture) + Utilities.ConvertTime() + Convert.ToString(", please wait ...", CultureInfo.CurrentCulture);
            ConvertMethods.utilities.AddListString(CONVERT_ERROR, textLine, 0);
            ConvertMethods.utilities.UpdateConvertStatus(0, totalEntries);

            // statusDivision is how many processed entries (written plus unwritten) pass between
            // progress updates in the loop.
            statusDivision = ConvertMethods.GetStatusDivision(totalEntries);

            // Set up counter for the entries not written
            int unwritten = 0;

            // Determine the entry range
            entry = (startEntry == 0) ?
                (1) : (startEntry);
            // An exception inside the loop is logged and reported, and the method returns the
            // error code. The cleanup below still runs.
            try
            {
                do
                {
                    // The entry number, formatted as text, is the key that the direct-to-file
                    // search uses to position on a record.
                    searchIo.string_in = entry.ToString(CultureInfo.CurrentCulture);

                    //Seek to record
                    searchIo.nistms_search(NISTMSCL2.MSSEARCH_TYPE.MSSEARCH_DIRECT_TO_FILE);

                    // A location of zero means no record exists at this number. The entry is
                    // counted as unwritten and the loop carries on, so gaps still advance the
                    // progress percentage.
                    NISTMSCL2.RECLOC r = searchIo.output_spec_loc;
                    if (r.loc == 0)
                    {
                        unwritten = unwritten + 1;
                        bMoreEntries = true;
                    }
                    else
                    {
                        // A failed read ends the loop without counting the entry, so the final
                        // count can fall short of totalEntries.
                        if (Utilities.ReadNISTEntry(ref searchIo, r) < 0)
                        {
                            bMoreEntries = false;
                        }
                        else
                        {
                            // The writer receives the running count by reference. On success the
                            // count is also incremented here; a failed write is logged with its
                            // entry number and counted as unwritten.
                            if (WriteConversionEntry.WriteAndiEntryFromNist(af, ref searchIo, ref entriesWritten, cp.Replicates) == true)
                            {
                                entriesWritten++;
                            }
                            else
                            {
                                textLine = Convert.ToString("ERROR - Unable to write entry ", CultureInfo.CurrentCulture) + entry + Convert.ToString("!", CultureInfo.CurrentCulture);
                                unwritten = unwritten + 1;
                                ConvertMethods.utilities.AddListString(CONVERT_ERROR, textLine, 0);
                            }
                        }
                    }

                    //Update Status
                    if (!Convert.ToBoolean((entriesWritten + unwritten) % statusDivision))
                    {
                        float convertPercentage = 100 * ((float)(entriesWritten + unwritten) / (float)totalEntries);
                        ConvertMethods.utilities.UpdateConvertStatus(convertPercentage, totalEntries);
                    }

                    // check for aborting the operation
                    if (endEntry != 0 && entry == endEntry)
                    {
                        bMoreEntries = false;
                    }
                    // The abort poll comes after the end-of-range test. An abort seen on the last
                    // entry therefore still returns CONVERT_ABORTED, even though every entry was
                    // processed.
                    if (Convert.ToBoolean(Utilities.CheckForAbortOperation()))
                    {
                        bAbortOperation = true;
                        bMoreEntries = false;
                        operationStatus = CONVERT_ABORTED;
                    }
                    entry = entry + 1;
                } while (bMoreEntries);
            }
            catch (Exception ex)
            {
                LibraryManagerHelper.LogErrors("ConvertFromNistType.cs", "ConvertFromNistToAndi", ex.Message + Environment.NewLine + ex.StackTrace);
                ConvertMethods.utilities.AddListString(CONVERT_ERROR, Convert.ToString("ERROR: Conversion Incomplete.", CultureInfo.CurrentCulture), 0);
                operationStatus = CONVERT_ERROR;
            }

            // Close the NIST Database and free Database browse object
            searchIo.nistms_search(NISTMSCL2.MSSEARCH_TYPE.MSSEARCH_FINISHED);

            // The ANDI-MS file is closed after the NIST search is finished. Both steps also run
            // after an exception in the loop.
            af.CloseNetCDFFile();

            // An abort returns straight away, skipping the 100% update and the summary.
            if (bAbortOperation)
            {
                return operationStatus;
            }

            // The 100% update is sent only if at least one entry was written. The summary below is
            // shown even when none were written, and also after an exception.
            if (entriesWritten > 0)
            {
                ConvertMethods.utilities.UpdateConvertStatus(100, totalEntries);
            }
            ConvertMethods.DisplayConversionStatus(entriesWritten);
            return operationStatus;
        }

        /// <summary>
        /// Converts a NIST protien library to a Daltelix LAP protien library.
        /// </summary>
        /// <param name="cp"><see cref="ConvertParameters"/> object containing
        /// conversion parameters.</param>
        /// <returns></returns>
        public static int ConvertFromNistToIcis(ConvertParameters cp)
        {
            // Both LAP structures are created first, and every return path from here on disposes
            // both of them.
            LAPFileStruct icisFile = new LAPFileStruct();
            LAPHeaderStruct lapHead = new LAPHeaderStruct();
            NISTMSCL2.SEARCH_IO searchIo = new NISTMSCL2.SEARCH_IO();
            int totalEntries, statusDivision, operationStatus = CONVERT_COMPLETED;
            bool bMoreEntries = true, bAbortOperation = false;
            int entriesWritten = 0;

            // Unlike the other three methods, this writes the substituted range back into cp
            // itself, so the caller afterwards sees FirstEntry 1 and LastEntry equal to the
            // library's entry count.
            if (cp.FirstEntry == 0 && cp.LastEntry == 0)
            {
                cp.FirstEntry = 1;
                NISTMSCL2.SEARCH_IO.GetNumberOfEntries(cp.SourceFile);
                cp.LastEntry = NISTMSCL2.SEARCH_IO.GetNumberOfEntries(cp.SourceFile);
            }

            long entry;

            // determine the total number of entries for status tracking
            totalEntries = cp.LastEntry - cp.FirstEntry + 1;
            // The total is built from cp directly. For example, cp.FirstEntry 1 and cp.LastEntry
            // 100 with a 20-entry replicate file gives 100 - 1 + 1 + 20 = 120.
            if (cp.Replicates > 0)
            {
                totalEntries += NISTMSCL2.SEARCH_IO.GetNumberOfEntries(cp.ReplicateFile);
            }
            if (totalEntries <= 0)
            {
                // Problem determining number of entries in NIST library
                ConvertMethods.utilities.AddListString(CONVERT_ERROR,
                    Convert.ToString("ERROR - Problem determining number of entries in NIST library!", CultureInfo.CurrentCulture), 0);
                ConvertMethods.utilities.AddListString((int)ConvertMethods.list_base_type.LIST_TEXT,
                    Convert.ToString("", CultureInfo.CurrentCulture), 0);
                icisFile.Dispose();
                lapHead.Dispose();
                return CONVERT_ERROR;
            }

            // Initialize the Daltelix Protein and NIST libraries
            if (cp.Replicates > 0)
            {
                // With replicates, no combine
                if (Convert.ToBoolean(Utilities.InitializeNIST(cp.SourceFile, cp.ReplicateFile, ref searchIo)))
                {
                    ConvertMethods.utilities.AddListString(CONVERT_ERROR,
                        Convert.ToString("ERROR - Unable to open the NIST library!", CultureInfo.CurrentCulture), 0);
                    ConvertMethods.utilities.AddListString((int)ConvertMethods.list_base_type.LIST_TEXT,
                        Convert.ToString("", CultureInfo.CurrentCulture), 0);
                    icisFile.Dispose();
                    lapHead.Dispose();
                    return CONVERT_ERROR;
                }
            }
            else
            {// Without replicates
                if (Convert.ToBoolean(Utilities.InitializeNIST(cp.SourceFile, null, ref searchIo)))
                {
                    ConvertMethods.utilities.AddListString(CONVERT_ERROR,
                        Convert.ToString("ERROR - Unable to open the NIST library!", CultureInfo.CurrentCulture), 0);
                    ConvertMethods.utilities.AddListString((int)ConvertMethods.list_base_type.LIST_TEXT,
                        Convert.ToString("", CultureInfo.CurrentCulture), 0);
                    icisFile.Dispose();
                    lapHead.Dispose();
                    return CONVERT_ERROR;
                }
            }

            searchIo.string_in = string_in;

            // ActionMode 1 opens the existing LAP library for update. Any other value, such as 0
            // or 2, creates a new library titled with cp.Title.
            if (cp.ActionMode == APPEND_LIBRARY)
            {
                // A negative return means the open failed. The NIST search is already initialised
                // at this point, so it is finished before the structures are disposed.
                if (Lap.LibOpenUpdate(ref icisFile, cp.TargetFile, ref lapHead) < 0)
                {
                    ConvertMethods.utilities.AddListString(CONVERT_ERROR,
                        Convert.ToString("ERROR - Unable to open the Daltelix library!", CultureInfo.CurrentCulture), 0);
                    ConvertMethods.utilities.AddListString((int)ConvertMethods.list_base_type.LIST_TEXT,
                        Convert.ToString("", CultureInfo.CurrentCulture), 0);
                    searchIo.nistms_search(NISTMSCL2.MSSEARCH_TYPE.MSSEARCH_FINISHED);
                    icisFile.Dispose();
                    lapHead.Dispose();
                    return CONVERT_ERROR;
                }
            }
            else
            {
                if (Lap.LibOpenCreate(ref icisFile, cp.TargetFile, ref lapHead, cp.Title) < 0)
                {
                    ConvertMethods.utilities.AddListString(CONVERT_ERROR,
                        Convert.ToString("ERROR - Unable to open the Daltelix library!", CultureInfo.CurrentCulture), 0);
                    ConvertMethods.utilities.AddListString((int)ConvertMethods.list_base_type.LIST_TEXT,
                        Convert.ToString("", CultureInfo.CurrentCulture), 0);
                    searchIo.nistms_search(NISTMSCL2.MSSEARCH_TYPE.MSSEARCH_FINISHED);
                    icisFile.Dispose();
                    lapHead.Dispose();
                    return CONVERT_ERROR;
                }
            }

            string textLine = Convert.ToString("Started the conversion on ", CultureInfo.CurrentCulture) + Utilities.ConvertTime() + Convert.ToString(", please wait ...", CultureInfo.CurrentCulture);
            ConvertMethods.utilities.AddListString(CONVERT_ERROR, textLine, 0);
            ConvertMethods.utilities.UpdateConvertStatus(0, totalEntries);

            // set number of entrys to modulo status display
            statusDivision = ConvertMethods.GetStatusDivision(totalEntries);

            // Set up counter for the entries not written
            int unwritten = 0;

            // Determine the entry range
            entry = (cp.FirstEntry == 0) ?
                (1) : (cp.FirstEntry);
            try
            {
                do
                {
                    // Each pass positions the NIST search on the record whose number is held in
                    // entry.
                    searchIo.string_in = entry.ToString(CultureInfo.CurrentCulture);

                    //Seek to record
                    searchIo.nistms_search(NISTMSCL2.MSSEARCH_TYPE.MSSEARCH_DIRECT_TO_FILE);

                    NISTMSCL2.RECLOC r = searchIo.output_spec_loc;
                    // No record at this number: counted unwritten, and the loop goes on to the
                    // next number.
                    if (r.loc == 0)
                    {
                        unwritten = unwritten + 1;
                        bMoreEntries = true;
                    }
                    else
                    {
                        // A negative read result stops the loop and leaves this entry uncounted.
                        if (Utilities.ReadNISTEntry(ref searchIo, r) < 0)
                        {
                            bMoreEntries = false;
                        }
                        else
                        {
                            // The LAP writer receives the header and the running count by
                            // reference. Success adds one to entriesWritten here; failure is
                            // logged and counted as unwritten.
                            if (WriteConversionEntry.WriteIcisEntryFromNist(ref searchIo, icisFile, ref lapHead, ref entriesWritten, cp.Replicates) == true)
                            {
                                entriesWritten++;
                            }
                            else
                            {
                                textLine = Convert.ToString("ERROR - Unable to write entry ", CultureInfo.CurrentCulture) + entry + Convert.ToString("!", CultureInfo.CurrentCulture);
                                unwritten = unwritten + 1;
                                ConvertMethods.utilities.AddListString(CONVERT_ERROR, textLine, 0);
                            }
                        }
                    }

                    //Update Status
                    if (!Convert.ToBoolean((entriesWritten + unwritten) % statusDivision))
                    {
                        float convertPercentage = 100 * ((float)(entriesWritten + unwritten) / (float)totalEntries);
                        ConvertMethods.utilities.UpdateConvertStatus(convertPercentage, totalEntries);
                    }

                    // check for aborting the operation
                    if (entry == 0 || cp.LastEntry != 0 && entry == cp.LastEntry)
                    {
                        bMoreEntries = false;
                    }
                    // Here only a return value of exactly 1 counts as an abort, whereas the other
                    // three methods treat any non-zero value as an abort.
                    if (Utilities.CheckForAbortOperation() == 1)
                    {
                        bAbortOperation = true;
                        operationStatus = CONVERT_ABORTED;
                        bMoreEntries = false;
                    }
                    entry = entry + 1;
                } while (bMoreEntries);
            }
            catch (Exception ex)
            {
                LibraryManagerHelper.LogErrors("ConvertFromNistType.cs", "ConvertFromNistToIcis", ex.Message + Environment.NewLine + ex.StackTrace);
                ConvertMethods.utilities.AddListString(CONVERT_ERROR, Convert.ToString("ERROR: Conversion Incomplete.", CultureInfo.CurrentCulture), 0);
                operationStatus = CONVERT_ERROR;
            }

            // Close the Daltelix library
            Lap.LibClose(ref icisFile);

            // Close the NIST Database and free Database browse object
            searchIo.nistms_search(NISTMSCL2.MSSEARCH_TYPE.MSSEARCH_FINISHED);

            // An abort disposes the structures and returns without the 100% update or the summary.
            if (bAbortOperation)
            {
                icisFile.Dispose();
                lapHead.Dispose();
                return operationStatus;
            }

            // 100% is reported only when something was written; the summary and disposal follow on
            // every non-abort path.
            if (entriesWritten > 0)
            {
                ConvertMethods.utilities.UpdateConvertStatus(100, totalEntries);
            }
            ConvertMethods.DisplayConversionStatus(entriesWritten);
            icisFile.Dispose();
            lapHead.Dispose();
            return operationStatus;
        }

        /// <summary>
        /// Converts a NIST protein library to a Masslab protein library.
        /// </summary>
        /// <param name="cp"><see cref="ConvertParameters"/> object containing
        /// conversion parameters.</param>
        /// <returns></returns>
        public static int ConvertFromNistToMasslab(ConvertParameters cp)
        {
            // Assigned by either the create call or the open call below; a null result from either
            // means the target could not be used.
            LibIDStruct aLib;
            NISTMSCL2.SEARCH_IO searchIo = new NISTMSCL2.SEARCH_IO();
            int totalEntries, statusDivision, operationStatus = CONVERT_COMPLETED;
            long entry;
            bool bMoreEntries = true, bAbortOperation = false;
            int entriesWritten = 0;
            // Local copies of the range, so cp is left unchanged.
            int startEntry = cp.FirstEntry;
            int endEntry = cp.LastEntry;
            string textLine;

            if (startEntry == 0 && endEntry == 0)
            {
                startEntry = 1;
                NISTMSCL2.SEARCH_IO.GetNumberOfEntries(cp.SourceFile);
                endEntry = NISTMSCL2.SEARCH_IO.GetNumberOfEntries(cp.SourceFile);
            }

            // determine the total number of entries for status tracking
            totalEntries = endEntry - startEntry + 1;
            // Replicate entries are counted only when Replicates is positive, matching how the
            // replicate file is passed to InitializeNIST below.
            if (cp.Replicates > 0)
            {
                totalEntries += NISTMSCL2.SEARCH_IO.GetNumberOfEntries(cp.ReplicateFile);
            }
            // A non-positive total, such as a reversed range like 30..10 giving -19, returns an
            // error before anything is opened.
            if (totalEntries <= 0)
            {
                // Problem determining number of entries in NIST library
                ConvertMethods.utilities.AddListString(CONVERT_ERROR,
                    Convert.ToString("ERROR - Problem determining number of entries in NIST library!", CultureInfo.CurrentCulture), 0);
                ConvertMethods.utilities.AddListString((int)ConvertMethods.list_base_type.LIST_TEXT,
                    Convert.ToString("", CultureInfo.CurrentCulture), 0);
                return CONVERT_ERROR;
            }

            // Initialize the Masslab Protein and NIST libraries
            if (cp.Replicates > 0)
            {
                // With replicates, no combine
                if (Convert.ToBoolean(Utilities.InitializeNIST(cp.SourceFile, cp.ReplicateFile, ref searchIo)))
                {
                    ConvertMethods.utilities.AddListString(CONVERT_ERROR,
                        Convert.ToString("ERROR - Unable to open the NIST library!", CultureInfo.CurrentCulture), 0);
                    ConvertMethods.utilities.AddListString((int)ConvertMethods.list_base_type.LIST_TEXT,
                        Convert.ToString("", CultureInfo.CurrentCulture), 0);
                    return CONVERT_ERROR;
                }
            }
            else
            {// Without replicates
                if (Convert.ToBoolean(Utilities.InitializeNIST(cp.SourceFile, null, ref searchIo)))
                {
                    ConvertMethods.utilities.AddListString(CONVERT_ERROR,
                        Convert.ToString("ERROR - Unable to open the NIST library!", CultureInfo.CurrentCulture), 0);
                    ConvertMethods.utilities.AddListString((int)ConvertMethods.list_base_type.LIST_TEXT,
                        Convert.ToString("", CultureInfo.CurrentCulture), 0);
                    return CONVERT_ERROR;
                }
            }

            searchIo.string_in = string_in;

            // ActionMode 0 creates a new Masslab library titled cp.Title. Any other value opens
            // the existing file for reading and writing, so a value of 2 opens here but would
            // create a new library in the LAP-based methods.
            if (cp.ActionMode == REPLACE_LIBRARY)
            {
                aLib = MLap.CreateMasslabLibrary(cp.TargetFile, cp.Title);
                // The NIST search has already been started, so it is finished before returning on
                // a null library.
                if (aLib == null)
                {
                    ConvertMethods.utilities.AddListString(CONVERT_ERROR,
                        Convert.ToString("ERROR - Unable to create the MassLab library!", CultureInfo.CurrentCulture), 0);
                    ConvertMethods.utilities.AddListString((int)ConvertMethods.list_base_type.LIST_TEXT,
                        Convert.ToString("", CultureInfo.CurrentCulture), 0);
                    searchIo.nistms_search(NISTMSCL2.MSSEARCH_TYPE.MSSEARCH_FINISHED);
                    return CONVERT_ERROR;
                }
            }
            else
            {
                aLib = MLap.OpenMasslabLibrary(cp.TargetFile, (int)ConvertMethods.msmslab_iostatus_type.MSMSLAB_IOSTATUS_READWRITE);
                if (aLib == null)
                {
                    ConvertMethods.utilities.AddListString(CONVERT_ERROR,
                        Convert.ToString("ERROR - Unable to open the MassLab file!", CultureInfo.CurrentCulture), 0);
                    ConvertMethods.utilities.AddListString((int)ConvertMethods.list_base_type.LIST_TEXT,
                        Convert.ToString("", CultureInfo.CurrentCulture), 0);
                    searchIo.nistms_search(NISTMSCL2.MSSEARCH_TYPE.MSSEARCH_FINISHED);
                    return CONVERT_ERROR;
                }
            }

            textLine = Convert.ToString("Started the conversion on ", CultureInfo.CurrentCulture) + Utilities.ConvertTime() + Convert.ToString(", please wait ...", CultureInfo.CurrentCulture);
            ConvertMethods.utilities.AddListString(CONVERT_ERROR, textLine, 0);
            ConvertMethods.utilities.UpdateConvertStatus(0, totalEntries);

            // set number of entrys to modulo status display
            statusDivision = ConvertMethods.GetStatusDivision(totalEntries);

            // Set up counter for the entries not written
            int unwritten = 0;

            // Determine the entry range
            entry = (startEntry == 0) ?
                (1) : (startEntry);
            try
            {
                do
                {
                    // The entry number text drives the seek, exactly as in the other methods.
                    searchIo.string_in = entry.ToString(CultureInfo.CurrentCulture);

                    //Seek to record
                    searchIo.nistms_search(NISTMSCL2.MSSEARCH_TYPE.MSSEARCH_DIRECT_TO_FILE);

                    NISTMSCL2.RECLOC r = searchIo.output_spec_loc;
                    // A missing record location is counted as unwritten, and the loop continues.
                    if (r.loc == 0)
                    {
                        unwritten = unwritten + 1;
                        bMoreEntries = true;
                    }
                    else
                    {
                        // A negative read result ends the loop.
                        if (Utilities.ReadNISTEntry(ref searchIo, r) < 0)
                        {
                            bMoreEntries = false;
                        }
                        else
                        {
                            // The Masslab writer signals success by returning 1 and receives the
                            // NIST entry number, cast to int. Any other return is logged as a
                            // failed write.
                            if (WriteConversionEntry.WriteMasslabEntryFromNist(aLib, searchIo, (int)entry) == 1)
                            {
                                entriesWritten++;
                            }
                            else
                            {
                                textLine = Convert.ToString("ERROR - Unable to write entry ", CultureInfo.CurrentCulture) + entry + Convert.ToString("!", CultureInfo.CurrentCulture);
                                unwritten = unwritten + 1;
                                ConvertMethods.utilities.AddListString(CONVERT_ERROR, textLine, 0);
                            }
                        }
                    }

                    //Update Status
                    if (!Convert.ToBoolean((entriesWritten + unwritten) % statusDivision))
                    {
                        float convertPercentage = 100 * ((float)(entriesWritten + unwritten) / (float)totalEntries);
                        ConvertMethods.utilities.UpdateConvertStatus(convertPercentage, totalEntries);
                    }

                    // check for aborting the operation
                    if (endEntry != 0 && entry == endEntry)
                    {
                        bMoreEntries = false;
                    }
                    // Any non-zero abort result stops the loop and marks the run as aborted.
                    if (Convert.ToBoolean(Utilities.CheckForAbortOperation()))
                    {
                        bAbortOperation = true;
                        bMoreEntries = false;
                        operationStatus = CONVERT_ABORTED;
                    }
                    entry = entry + 1;
                } while (bMoreEntries);
            }
            catch (Exception ex)
            {
                LibraryManagerHelper.LogErrors("ConvertFromNistType.cs", "ConvertFromIcisToMasslab", ex.Message + Environment.NewLine + ex.StackTrace);
                ConvertMethods.utilities.AddListString(CONVERT_ERROR, Convert.ToString("ERROR: Conversion Incomplete.", CultureInfo.CurrentCulture), 0);
                operationStatus = CONVERT_ERROR;
            }

            // create presearch files for creation of Masslab SQL and db libraries
            if (!bAbortOperation)
            {
                if (MLap.WriteMasslabPresearchFiles(ref aLib) == 0)
                {
                    ConvertMethods.utilities.AddListString(CONVERT_ERROR,
                        Convert.ToString("\tERROR - Unable to create the presearch files!", CultureInfo.CurrentCulture), 0);
                }
            }

            // Close the NIST Database and free Database browse object
            searchIo.nistms_search(NISTMSCL2.MSSEARCH_TYPE.MSSEARCH_FINISHED);

            // The library is closed before it is disposed; disposal happens on both the abort path
            // and the normal path.
            MLap.CloseMasslabLibrary(ref aLib);

            if (bAbortOperation)
            {
                aLib.Dispose();
                return operationStatus;
            }

            // The 100% update is sent only when entries were written; the summary is shown on
            // every non-abort path.
            if (entriesWritten > 0)
            {
                ConvertMethods.utilities.UpdateConvertStatus(100, totalEntries);
            }
            ConvertMethods.DisplayConversionStatus(entriesWritten);
            aLib.Dispose();
            return operationStatus;
        }

        /// <summary>
        /// Converts a NIST library to an AutoMass library.
        /// </summary>
        /// <param name="cp"><see cref="ConvertParameters"/> object containing
        /// conversion parameters.</param>
        /// <returns></returns>
        public static int ConvertFromNistToAutoMass(ConvertParameters cp)
        {
            // As in ConvertFromNistToIcis, both LAP structures are disposed on every return path.
            LAPFileStruct icisFile = new LAPFileStruct();
            LAPHeaderStruct lapHead = new LAPHeaderStruct();
            NISTMSCL2.SEARCH_IO searchIo = new NISTMSCL2.SEARCH_IO();
            int totalEntries, statusDivision, operationStatus = CONVERT_COMPLETED;
            bool bMoreEntries = true, bAbortOperation = false;
            int entriesWritten = 0;
            int startEntry = cp.FirstEntry;
            int endEntry = cp.LastEntry;

            // Both bounds zero selects 1 to the source's entry count, kept in locals so cp is
            // unchanged.
            if (startEntry == 0 && endEntry == 0)
            {
                startEntry = 1;
                endEntry = NISTMSCL2.SEARCH_IO.GetNumberOfEntries(cp.SourceFile);
            }

            long entry;

            // determine the total number of entries for status tracking
            totalEntries = endEntry - startEntry + 1;
            // Any non-zero Replicates counts here, including a negative value, whereas the other
            // methods require a positive value.
            if (Convert.ToBoolean(cp.Replicates))
            {
                totalEntries += NISTMSCL2.SEARCH_IO.GetNumberOfEntries(cp.ReplicateFile);
            }
            // A total of zero or less means the entry count could not be read or the range is
            // reversed.
            if (totalEntries <= 0)
            {
                // Problem determining number of entries in NIST library
                ConvertMethods.utilities.AddListString(CONVERT_ERROR,
                    Convert.ToString("Problem determining number of entries in NIST library!", CultureInfo.CurrentCulture), 0);
                ConvertMethods.utilities.AddListString((int)ConvertMethods.list_base_type.LIST_TEXT,
                    Convert.ToString("", CultureInfo.CurrentCulture), 0);
                icisFile.Dispose();
                lapHead.Dispose();
                return CONVERT_ERROR;
            }

            // Initialize the AutoMass and NIST libraries
            if (Convert.ToBoolean(cp.Replicates))
            {
                // With replicates, no combine
                if (Convert.ToBoolean(Utilities.InitializeNIST(cp.SourceFile, cp.ReplicateFile, ref searchIo)))
                {
                    ConvertMethods.utilities.AddListString(CONVERT_ERROR,
                        Convert.ToString("Unable to open the NIST library!", CultureInfo.CurrentCulture), 0);
                    ConvertMethods.utilities.AddListString((int)ConvertMethods.list_base_type.LIST_TEXT,
                        Convert.ToString("", CultureInfo.CurrentCulture), 0);
                    icisFile.Dispose();
                    lapHead.Dispose();
                    return CONVERT_ERROR;
                }
            }
            else
            {
                // Without replicates
                if (Convert.ToBoolean(Utilities.InitializeNIST(cp.SourceFile, string.Empty, ref searchIo)))
                {
                    ConvertMethods.utilities.AddListString(CONVERT_ERROR,
                        Convert.ToString("Unable to open the NIST library!", CultureInfo.CurrentCulture), 0);
                    ConvertMethods.utilities.AddListString((int)ConvertMethods.list_base_type.LIST_TEXT,
                        Convert.ToString("", CultureInfo.CurrentCulture), 0);
                    icisFile.Dispose();
                    lapHead.Dispose();
                    return CONVERT_ERROR;
                }
            }

            searchIo.string_in = string_in;

            // The same open-or-create rule as ConvertFromNistToIcis: 1 updates an existing
            // library, and any other value creates one titled cp.Title.
            if (cp.ActionMode == APPEND_LIBRARY)
            {
                if (Lap.LibOpenUpdate(ref icisFile, cp.TargetFile, ref lapHead) < 0)
                {
                    ConvertMethods.utilities.AddListString(CONVERT_ERROR,
                        Convert.ToString("Unable to open the Daltelix library!", CultureInfo.CurrentCulture), 0);
                    ConvertMethods.utilities.AddListString((int)ConvertMethods.list_base_type.LIST_TEXT,
                        Convert.ToString("", CultureInfo.CurrentCulture), 0);
                    searchIo.nistms_search(NISTMSCL2.MSSEARCH_TYPE.MSSEARCH_FINISHED);
                    icisFile.Dispose();
                    lapHead.Dispose();
                    return CONVERT_ERROR;
                }
            }
            else
            {
                if (Lap.LibOpenCreate(ref icisFile, cp.TargetFile, ref lapHead, cp.Title) < 0)
                {
                    ConvertMethods.utilities.AddListString(CONVERT_ERROR,
                        Convert.ToString("Unable to open the Daltelix library!", CultureInfo.CurrentCulture), 0);
                    ConvertMethods.utilities.AddListString((int)ConvertMethods.list_base_type.LIST_TEXT,
                        Convert.ToString("", CultureInfo.CurrentCulture), 0);
                    searchIo.nistms_search(NISTMSCL2.MSSEARCH_TYPE.MSSEARCH_FINISHED);
                    icisFile.Dispose();
                    lapHead.Dispose();
                    return CONVERT_ERROR;
                }
            }

            // Unlike the other three methods, no 0% status update is sent before the loop starts.
            string textLine = Convert.ToString("Started the conversion on ", CultureInfo.CurrentCulture) + Utilities.ConvertTime() + Convert.ToString(", please wait..", CultureInfo.CurrentCulture);
            ConvertMethods.utilities.AddListString(CONVERT_ERROR, textLine, 0);

            // set number of entrys to modulo status display
            statusDivision = ConvertMethods.GetStatusDivision(totalEntries);

            // Set up counter for the entries not written
            int unwritten = 0;

            // Determine the entry range
            entry = (startEntry == 0) ?
                (1) : (startEntry);
            try
            {
                do
                {
                    searchIo.string_in = entry.ToString(CultureInfo.CurrentCulture);

                    //Seek to record
                    searchIo.nistms_search(NISTMSCL2.MSSEARCH_TYPE.MSSEARCH_DIRECT_TO_FILE);

                    NISTMSCL2.RECLOC r = searchIo.output_spec_loc;
                    // No record at this number: counted unwritten, and the loop continues.
                    if (r.loc == 0)
                    {
                        unwritten = unwritten + 1;
                        bMoreEntries = true;
                    }
                    else
                    {
                        // A negative read result stops the loop.
                        if (Utilities.ReadNISTEntry(ref searchIo, r) < 0)
                        {
                            bMoreEntries = false;
                        }
                        else
                        {
                            // Entries are written through the same LAP writer that
                            // ConvertFromNistToIcis uses, with the same by-reference count and the
                            // same increment on success.
                            if (WriteConversionEntry.WriteIcisEntryFromNist(ref searchIo, icisFile, ref lapHead, ref entriesWritten, cp.Replicates) == true)
                            {
                                entriesWritten++;
                            }
                            else
                            {
                                // The failure text carries the entry number but no trailing
                                // exclamation mark.
                                textLine = Convert.ToString("Unable to write entry ", CultureInfo.CurrentCulture) + entry.ToString(CultureInfo.CurrentCulture);
                                unwritten = unwritten + 1;
                                ConvertMethods.utilities.AddListString(CONVERT_ERROR, textLine, 0);
                            }
                        }
                    }

                    //Update Status
                    if (!Convert.ToBoolean((entriesWritten + unwritten) % statusDivision))
                    {
                        float convertPercentage = 100 * ((float)(entriesWritten + unwritten) / (float)totalEntries);
                        ConvertMethods.utilities.UpdateConvertStatus(convertPercentage, totalEntries);
                    }

                    // check for aborting the operation
                    if (endEntry != 0 && entry == endEntry)
                    {
                        bMoreEntries = false;
                    }
                    // Any non-zero abort result stops the loop and marks the run as aborted.
                    if (Convert.ToBoolean(Utilities.CheckForAbortOperation()))
                    {
                        bAbortOperation = true;
                        bMoreEntries = false;
                        operationStatus = CONVERT_ABORTED;
                    }
                    entry = entry + 1;
                } while (bMoreEntries);
            }
            catch (Exception ex)
            {
                LibraryManagerHelper.LogErrors("ConvertFromNistType.cs", "ConvertFromNistToAutoMass", ex.Message + Environment.NewLine + ex.StackTrace);
                ConvertMethods.utilities.AddListString(CONVERT_ERROR, Convert.ToString("ERROR: Conversion Incomplete.", CultureInfo.CurrentCulture), 0);
                operationStatus = CONVERT_ERROR;
            }

            // Close the Daltelix library
            Lap.LibClose(ref icisFile);

            // Close the NIST Database and free Database browse object
            searchIo.nistms_search(NISTMSCL2.MSSEARCH_TYPE.MSSEARCH_FINISHED);

            // An abort returns after disposing the structures, without showing the summary.
            if (bAbortOperation)
            {
                icisFile.Dispose();
                lapHead.Dispose();
                return operationStatus;
            }

            // No final 100% update is sent here; only the summary is shown before the structures
            // are disposed.
            ConvertMethods.DisplayConversionStatus(entriesWritten);
            icisFile.Dispose();
            lapHead.Dispose();
            return operationStatus;
        }

        #endregion Methods
    }
}
