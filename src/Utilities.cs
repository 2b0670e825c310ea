using System;
using System.Globalization;
using NISTMSCL2;

namespace LibraryManager
{
    /// <summary>
    ///     Utilities class for Main Form operations
    /// </summary>
    public class Utilities
    {
        #region Private member vars

        /// <summary>
        /// Mode value passed by callers of InitializeANDI. Any other value is treated as read-only.
        /// </summary>
        private const int NC_WRITE = 1;
        private const int NC_NOWRITE = 0;
        private const int BLANK_ID = -1;
        private const int NISTMS_MAIN_LIB = 1;
        private const int NISTMS_USER_LIB = 2;
        private const int NISTMS_REP_LIB = 4;
        private const String m_Add = "Add";

        private static bool abortOperation;
        /// <summary>
        /// The three slots hold at most one main library, one replicate library and a zero
        /// terminator.
        /// </summary>
        private static sbyte[] lib_types = new sbyte[3];
        private static sbyte[] active_libs = new sbyte[3];
        private static String lib_paths = String.Empty;
        /// <summary>
        /// Separates the main and replicate paths inside the single lib_paths string handed to the
        /// search.
        /// </summary>
        private static String NISTMS_PATH_SEPARATOR = "\r";
        private static int MAX_NUM_REPLICATES = 10;
        private static String work_dir_path = string.Empty;
        private static String synonyms = string.Empty;
        private static String contributor = string.Empty;

        /// <summary>
        /// These shared static slots are reset on each ReadNISTEntry call and then handed to the
        /// search as the replicate location buffer.
        /// </summary>
        private static RECLOC[] rep_locs = new RECLOC[MAX_NUM_REPLICATES];
        private System.Windows.Forms.Form m_Form;

        /// <summary>
        /// File kinds passed as the mode of InitializeANDI; ANDI opens the file for writing.
        /// </summary>
        public enum FileType
        {
            ANDI = 1
        }

        #endregion

        #region Accessor Methods

        /// <summary>
        ///     Access to the main form
        /// </summary>
        public System.Windows.Forms.Form MainForm { get { return m_Form; } set { m_Form = value; } }

        #endregion

        #region MasspecPlugInManager

        /// <summary>
        ///     Create a new NIST Library
        /// </summary>
        /// <param name="name">fully qualified name</param>
        /// <param name="direction">Direction</param>
        /// <returns>Whether it succeeded or not</returns>
        public static int CreateNISTLibrary(string name, ConvertMethods.Direction direction)
        {
            var pathSb = new System.Text.StringBuilder();
            // Return codes: -2 means the target directory already exists (ToNist), -1 means the
            // target file exists or creation failed, and 1 means success.
            var status = -1;
            if (direction.ToString().EndsWith("ToNist", StringComparison.Ordinal))
            {
                if (System.IO.Directory.Exists(name))
                {
                    var form = new FormExistsDialog();
                    form.ShowDialog();
                    status = -2;
                    return status;
                }
            }
            else
            {
                // In the other direction the target is a file, and an existing one returns -1
                // without the -2 marker.
                if (System.IO.File.Exists(name))
                {
                    var form = new FormExistsDialog();
                    form.ShowDialog();
                    return status;
                }
            }


            // The WorkDir32 profile value is read with a 260-character buffer, and C:\NISTMS is
            // used when the key is absent.
            SafeNativeMethods.GetProfileStringMethod("NISTMS", "WorkDir32", "C:\\NISTMS", pathSb, 260U);
            var nistRootDir = pathSb.ToString();
            // Drops the last path segment: for example, "C:\NISTMS\MSSEARCH" becomes "C:\NISTMS".
            // A value with no backslash makes LastIndexOf return -1 and Substring throw.
            nistRootDir = nistRootDir.Substring(0, nistRootDir.LastIndexOf("\\", StringComparison.CurrentCulture));
            status = SEARCH_IO.CreateUserLibrary(nistRootDir, name);
            // Any non-negative status is folded into 1, so callers test for 1 instead of the raw
            // status.
            if (status >= 0)
            {
                return 1;
            }

            return status;
        }

        /// <summary>
        ///     Initialize the NetCDF Library File
        /// </summary>
        /// <param name="fileName">Fully qualified file name</param>
        /// <param name="entries">number of entries</param>
        /// <param name="mode">Desc. Same follows for (mode); // 0 = Read only, 1 = Write</param>
        /// <returns>ANDIFile if it was created, else null</returns>
        public static ANDIFile InitializeANDI(string fileName, ref int entries, int mode)
        {
            ANDIFile andiFile = null;
            long numberScans = 0;
            int variables = 0, attributes = 0, dimensions = 0, unlimitedDims = 0;
            int netCdfMode, processMode;

            // Write mode opens the file with netCDF mode NC_WRITE to write a library. Every other
            // mode opens it with NC_NOWRITE to read one.
            if (mode == NC_WRITE)
            {
                netCdfMode = NC_WRITE;
                processMode = (int)ANDIFile.ProgramMode.WriteNetcdfLibrary;
            }
            else
            {
                netCdfMode = NC_NOWRITE;
                processMode = (int)ANDIFile.ProgramMode.ReadNetcdfLibrary;
            }

            andiFile = new ANDIFile(fileName, processMode, netCdfMode);
            // A FileId of -1 means the open failed, and the caller gets null.
            if (andiFile.FileId == -1)
            {
                return null;
            }


            if (mode == NC_WRITE)
            {
                // In write mode, dimensions and the scan count are both sized from entries before
                // the header is written. The header must therefore be written after they are set.
                andiFile.DefineDimensions(Convert.ToInt64(entries), 1);
                andiFile.SetNumberScans(Convert.ToInt64(entries));
                andiFile.FillLibraryHeaderSections(fileName, entries);
                andiFile.WriteLibraryHeader();

                andiFile.Inquire(ref variables, ref attributes, ref dimensions, ref unlimitedDims);
                // The file counts as unusable only when variables, attributes, dimensions and
                // unlimited dimensions are all zero.
                if (!Convert.ToBoolean(variables) && !Convert.ToBoolean(attributes)
                    && !Convert.ToBoolean(dimensions) && !Convert.ToBoolean(unlimitedDims))
                {
                    andiFile.CloseNetCDFFile();
                    return null;
                }
            }
            else
            {
                andiFile.Inquire(ref variables, ref attributes, ref dimensions, ref unlimitedDims);
                if (!Convert.ToBoolean(variables) && !Convert.ToBoolean(attributes) &&
                    !Convert.ToBoolean(dimensions) && !Convert.ToBoolean(unlimitedDims))
                {
                    andiFile.CloseNetCDFFile();
                    return null;
                }
                andiFile.ReadLibraryHeader();
                andiFile.GetNumberScans(ref numberScans);
                // An entries value of 0 on input is replaced by the file's scan count. Any other
                // value is kept as the caller's limit.
                if (entries == 0)
                {
                    entries = Convert.ToInt32(numberScans);
                }

                // A read-mode file without a checkpoints dimension is closed and rejected with
                // null even after its header has been read.
                if (Convert.ToBoolean(andiFile.CheckpointsDimension()))
                {
                    return andiFile;
                }
                andiFile.CloseNetCDFFile();
                return null;
            }

            return andiFile;
        }

        /// <summary>
        ///     Initialize the NIST Library
        /// </summary>
        /// <param name="mainLibrary">main library path</param>
        /// <param name="replicateLibrary">replicate library path</param>
        /// <param name="objectSearch">Pass in a SEARCH_IO object to receive the variables</param>
        /// <returns>success or failure</returns>
        public static int InitializeNIST(string mainLibrary, string replicateLibrary, ref SEARCH_IO objectSearch)
        {
            var idx = 0;
            String libraryPath = mainLibrary;
            // This static path state is overwritten on every call, so concurrent initialisations
            // would share it.
            lib_paths = libraryPath;
            // libraryPath is passed by ref and may come back rewritten. It is also the base for the
            // TMP work directory set further down.
            var libraryType = SEARCH_IO.GetLibraryType(ref libraryPath, 260);
            if (libraryType == NISTMS_MAIN_LIB)
            {
                lib_types[idx] = NISTMS_MAIN_LIB;
            }
            else
            {
                lib_types[idx] = NISTMS_USER_LIB;
            }

            active_libs[idx] = 1;
            idx++;

            // A replicate path of one character or less is ignored, and only the main library is
            // searched.
            if (!string.IsNullOrEmpty(replicateLibrary) && replicateLibrary.Length > 1)
            {
                lib_paths += NISTMS_PATH_SEPARATOR;
                lib_paths += replicateLibrary;
                lib_types[idx] = (NISTMS_REP_LIB);
                active_libs[idx] = 2;
                idx++;
            }

            // A zero terminator follows the last library entry. With two libraries this fills the
            // third and final slot.
            lib_types[idx] = Convert.ToSByte('\0');
            active_libs[idx] = Convert.ToSByte('\0');

            // num_libs is 1 or 2 and matches the number of entries before the terminator.
            objectSearch.num_libs = Convert.ToUInt32(idx);

            objectSearch.lib_paths = lib_paths;
            objectSearch.lib_types = lib_types;
            objectSearch.error_code = 0;

            libraryPath += "\\TMP";
            work_dir_path = libraryPath;
            objectSearch.work_dir_path = work_dir_path;
            objectSearch.active_libs = active_libs;

            objectSearch.nistms_search(MSSEARCH_TYPE.HITLIST_SEARCH);

            // The search's error_code is returned unchanged, and 0 is what the fields were reset
            // to before the call.
            return objectSearch.error_code;
        }

        /// <summary>
        ///     Install a NIST Library file into NIST and alert NIST to it's existence
        /// </summary>
        /// <param name="fileName">Fully qualified file name</param>
        public static void InstallNISTLibrary(string fileName)
        {
            var nistLib = new NistLibrary();
            String filePath;
            String path = nistLib.GetNistPath;
            filePath = path + fileName;


            // A path containing a backslash updates the startup file with only the file name.
            // Otherwise the library is linked by its bare name.
            if (filePath.Contains("\\"))
            {
                nistLib.UpdateStartUpFile(System.IO.Path.GetFileName(filePath), m_Add);
            }
            else
            {
                nistLib.LinkLibrary(fileName);
            }
        }

        /// <summary>
        ///     Open the NIST Library File
        /// </summary>
        /// <param name="objectSearch">The SEARCH_IO object</param>
        /// <param name="position">The record position in the library to read</param>
        /// <returns>The mass spectrum array of summations</returns>
        public static int ReadNISTEntry(ref SEARCH_IO objectSearch, RECLOC position)
        {
            // All replicate slots are cleared to location 0 so that no values from a previous read
            // leak into this entry.
            for (var idx = 0; idx < MAX_NUM_REPLICATES; idx++)
            {
                rep_locs[idx] = new RECLOC { loc = 0 };
            }

            // Fresh spectrum buffers are allocated for every entry read, using fixed capacities of
            // 10000 and 140000.
            objectSearch.libms = new MASS_SPECTRUM(10000, 140000);
            objectSearch.aux_data = new AUX_DATA();
            objectSearch.input_spec_loc = position;
            objectSearch.aux_data.synonyms = synonyms;
            objectSearch.aux_data.synonyms_len = synonyms.Length;
            objectSearch.aux_data.contributor = contributor;
            objectSearch.aux_data.contributor_len = contributor.Length;
            objectSearch.stdata = null;
            objectSearch.aux_data.num_rep_locs = 0;
            objectSearch.aux_data.rep_locs = null;
            // The search is told it may fill up to MAX_NUM_REPLICATES (10) replicate locations.
            objectSearch.aux_data.num_rep_locs = MAX_NUM_REPLICATES;
            objectSearch.aux_data.rep_locs = rep_locs;
            objectSearch.nistms_search(MSSEARCH_TYPE.GET_SPECTRUM);
            return objectSearch.error_code;
        }

        #endregion

        #region Timer Methods

        /// <summary>
        ///     Set the abort flag
        /// </summary>
        /// <param name="value">value to mark</param>
        public static void SetAbort(bool value)
        {
            abortOperation = value;
        }

        /// <summary>
        ///     Check if the process was cancelled
        /// </summary>
        /// <returns>0 if no abort required else 1</returns>
        public static int CheckForAbortOperation()
        {
            return Convert.ToInt32(abortOperation);
        }

        /// <summary>
        ///     Get the current time
        /// </summary>
        /// <returns>Returns the time in it's standard form</returns>
        public static string ConvertTime()
        {
            var localTime = DateTime.Now;
            // The output is an upper-cased month abbreviation, day and year, then " at " and a
            // 24-hour HH:mm time.
            const string format = "MMM dd, yyyy";

            return localTime.ToString(format, CultureInfo.CurrentCulture).ToUpper(CultureInfo.CurrentCulture) + " at " +
                   (DateTime.Now.ToString("HH:mm", CultureInfo.CurrentCulture));
        }

        #endregion

        /// <summary>
        ///     Add to the Listbox for messages
        /// </summary>
        /// <param name="status">a ConvertMethods.StatusType value</param>
        /// <param name="message">message to insert</param>
        /// <param name="percent">current progress for the progress bar</param>
        public void AddListString(int status, string message, float percent)
        {
            ((LibraryConversionStatus)m_Form).SendMessageToControls(status,message,percent);
        }

        /// <summary>
        ///     Update the progress bar of the current operation
        /// </summary>
        /// <param name="percent">the current percentage that is done with the operation</param>
        /// <param name="total"> the quantity that makes up the total</param>
        public void UpdateConvertStatus(float percent, int total)
        {
            String message;
            // The pattern widens with the value: 5.25 shows "5.3", 42 shows "42.0" and 100 shows
            // "100.0".
            if (percent < 10)
            {
                message = Convert.ToString("processed ", CultureInfo.CurrentCulture) +
                       percent.ToString("0.0", CultureInfo.CurrentCulture) +
                       Convert.ToString("% of the ", CultureInfo.CurrentCulture) + total +
                       Convert.ToString(" entries, continuing on ...", CultureInfo.CurrentCulture);
            }
            else if (percent < 100)
            {
                message = Convert.ToString("processed ", CultureInfo.CurrentCulture) +
                       percent.ToString("00.0", CultureInfo.CurrentCulture) +
                       Convert.ToString("% of the ", CultureInfo.CurrentCulture) + total +
                       Convert.ToString(" entries, continuing on ...", CultureInfo.CurrentCulture);
            }
            else
            {
                // Any percent of 100 or more is reported as finished instead of continuing.
                message = Convert.ToString("processed ", CultureInfo.CurrentCulture) +
                       percent.ToString("000.0", CultureInfo.CurrentCulture) +
                       Convert.ToString("% of the ", CultureInfo.CurrentCulture) + total +
                       Convert.ToString(" entries, finished!", CultureInfo.CurrentCulture);
            }
            // Progress lines are always sent as PROGRESSBAR messages.
            AddListString((int)ConvertMethods.StatusType.PROGRESSBAR, message, percent);
        }

        /// <summary>
        ///     Read an entry from a LAP library
        /// </summary>
        /// <param name="lap">the open library file</param>
        /// <param name="lapIndex">receives the index record of the entry</param>
        /// <param name="lapEntryStructure">receives the entry</param>
        /// <param name="entry">the entry number</param>
        /// <returns>1 on success, 0 on failure</returns>
        public static int ReadDaltelixEntry(ThermoFisher.Foundation.Lap.LAPFileStruct lap, ref ThermoFisher.Foundation.Lap.LAPIndexStruct lapIndex, ref ThermoFisher.Foundation.Lap.LAPEntryStruct lapEntryStructure, ref int entry)
        {
            var vfaIdx = 0;
            // With a null lapIndex the index lookup is skipped and the entry is read from vfa
            // position 0.
            if (lapIndex != null)
            {
                if (ThermoFisher.Foundation.Lap.Lap.LibGetIndex(ref lap, entry, ref lapIndex) == 0)
                {
                    // On failure the library is closed here, so the caller must not use lap again
                    // after a 0 return.
                    ThermoFisher.Foundation.Lap.Lap.LibClose(ref lap);
                    return 0;
                }

                if (lapIndex != null)
                {
                    vfaIdx = lapIndex.Vfa;
                }
            }

            if (lapIndex != null)
            {
                vfaIdx = lapIndex.Vfa;
            }

            if (ThermoFisher.Foundation.Lap.Lap.LibGetEntry(ref lap, vfaIdx, ref lapEntryStructure) == 0)
            {
                // A failed entry read also closes the library before returning 0.
                ThermoFisher.Foundation.Lap.Lap.LibClose(ref lap);
                return 0;
            }


            return 1;
        }
    }
}
