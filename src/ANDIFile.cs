/*
 * Reads and writes a mass-spectral library as an ANDI netCDF file through the NetCdf base class.
 * Writing runs FillLibraryHeaderSections, DefineDimensions and WriteLibraryHeader, then calls
 * WriteLibraryEntry once per entry. Each entry appends its peaks to the shared mass_values and
 * intensity_values arrays at start_point. Reading sets the scan count with GetNumberScans or
 * SetNumberScans, then calls ReadLibraryHeader to load attributes and size int or short point
 * buffers to the file's types. It then calls ReadLibraryEntry once per entry. The header sections
 * and buffers are state shared across these calls, and every status method returns 1 on success
 * and 0 on failure.
 */
using ThermoFisher.Foundation.NetCDF;
using System;
using LibraryManager.Classes;

namespace LibraryManager
{
    /// <summary>
    /// An instance carries section and buffer state from one call to the next, so one instance
    /// serves a single read sequence or a single write sequence.
    /// </summary>
    public class ANDIFile : NetCdf
    {
        #region DECLARATIONS

        /// <summary>
        /// Status values returned by every int method here and compared against the results of the
        /// base class's DimDef, VarDef, VarGet, VarPut and AttPut.
        /// </summary>
        private const int TRUE = 1;
        private const int FALSE = 0;

        /// <summary>
        /// Header sections are filled by FillLibraryHeaderSections or ReadLibraryHeader and
        /// consumed by WriteLibraryHeader, WriteLibraryEntry and ReadLibraryEntry. All five are
        /// allocated in the constructor, so their fields can be assigned before any file access.
        /// </summary>
        private LibraryManager.Classes.AdminSection ash;
        private LibraryManager.Classes.ComponentSection csh;   // component_section_head
        private LibraryManager.Classes.GlobalDataSection gsh;  // global_data_section_head
        private LibraryManager.Classes.ScanDataSection dsh;    // scan_data_section_head
        private LibraryManager.Classes.LibrarySection lsh;     // library_section_head

        /// <summary>
        /// Dimension ids are set by DefineDimensions and passed to VarDef in WriteLibraryHeader, so
        /// DefineDimensions has to run first.
        /// </summary>
        private int string_2_dim;
        private int string_4_dim;
        private int string_8_dim;
        private int string_16_dim;
        private int string_32_dim;
        private int string_64_dim;
        private int string_80_dim;
        private int string_128_dim;
        private int string_256_dim;
        private int scans_dim;
        private int cdf_points_dim;
        private int components_dim;
        private int error_dim;

        /// <summary>
        /// Offset on the point axis where the next entry's peaks go. WriteLibraryEntry advances it
        /// by the peak count, so entries of 10 and 7 peaks are written at 0 and 10, leaving it at
        /// 17.
        /// </summary>
        private int start_point = 0;

        /// <summary>
        /// Stored from the constructor and only returned by ProcessMode.
        /// </summary>
        private int process_mode;
        /// <summary>
        /// Scan count from GetNumberScans or SetNumberScans; ReadLibraryHeader falls back to it
        /// when the file has no number_of_scans attribute.
        /// </summary>
        private long number_scans;

        /// <summary>
        /// Point buffers of 25000 elements. ReadLibraryHeader allocates the int or short member of
        /// each pair to match the file's variable type, and FillLibraryHeaderSections allocates the
        /// short pair used for writing. An entry can hold no more peaks than these buffers.
        /// </summary>
        private int[]   imass = null;
        private int[]   iintensity = null;
        private short[] smass = null;
        private short[] sintensity = null;

        public enum ProgramMode { ErrorMode = 0, WriteNetcdfLibrary, ReadNetcdfLibrary, ProblemMsFile, ProblemNetcdfFile};

        /// <summary>
        /// Fixed choices indexed when filling headers: FillLibraryHeaderSections takes
        /// languages[0], dataType[2] and vendor[0].
        /// </summary>
        private static string[] languages = new string[]
        { 
		"English", "German", "French", "Italian", "Spanish",
		"Japanese", "Chinese", "Other", "None" 
	    };

        /// <summary>
        /// ReadLibraryHeader accepts a file only when experiment_type starts with 'L', the first
        /// letter of dataType[2].
        /// </summary>
        private static string[] dataType = new string[]
        {
		"Centroided Mass Spectrum", 
	    "Continuum Mass Spectrum", 
	    "Library Mass Spectrum"
        };

        private static readonly string[] vendor = new string[] 
	    {
            "Finnigan-MAT", "Hewlett-Packard", "VG", "Perkin Elmer", "Kratos",
            "Varian", "Extrel", "Nermag", "Tracor", "Shimadzu", "Vestec", "Jeol", "Hitachi", "Other"
        };
        #endregion

        /// <summary>
        /// fileMode is passed unchanged to the NetCdf base constructor, and processMode is kept for
        /// ProcessMode.
        /// </summary>
        public ANDIFile(string netCdffileName, int processMode, int fileMode)
            : base(netCdffileName, fileMode)
        {
            process_mode = processMode;
            ash = new LibraryManager.Classes.AdminSection();   // Allocate memory 
            gsh = new LibraryManager.Classes.GlobalDataSection();
            csh = new LibraryManager.Classes.ComponentSection();
            lsh = new LibraryManager.Classes.LibrarySection();
            dsh = new LibraryManager.Classes.ScanDataSection();
        }
        #region PUBLIC METHODS

        /**
         * Checks whether the point dimension is non-zero
         **/
        public int CheckpointsDimension()
        {
            // The size stays 0 unless DimInquire sets it, so 0 is reported both for an empty point
            // axis and when the inquiry leaves the value untouched.
            long myDimSize = 0L;
            DimInquire("point_number", ref myDimSize);
            // DefineDimensions gives point_number a length of 0, so a freshly defined file reports
            // 0 here until that size changes.
            if (myDimSize != 0)
            {
                return (TRUE);
            }
            else
            {
                return (FALSE);
            }
        }

        public string ConvertDate()
        {
            // This is never changed, so the last seven digits of every stamp are 0000000.
            long nanoseconds = 0L; //relates to milliseconds
            string dateNumeric;           //YYYYMMDDhhmmssnnnnnnn
            System.DateTime now = System.DateTime.UtcNow;
            // Fourteen digits of UTC time in the invariant culture, followed by the seven-digit
            // zero field, give a 21-character stamp.
            dateNumeric = String.Concat(now.ToString("yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture)
                , nanoseconds.ToString("D7", System.Globalization.CultureInfo.InvariantCulture));
            //
            ash.NetcdfDate = dateNumeric;
            // The stamp is also stored as ash.NetcdfDate. Every call reads the clock again, so
            // repeated calls can return different stamps.
            return dateNumeric;
        }

        // This one needs to be static so it can be public and used by the util.
        public static int[] DimIds(int first, int second)
        {
            // Packs two dimension ids for the 2-D VarDef calls, for example DimIds(components_dim,
            // string_32_dim) for a 32-character string per component.
            int[] myDims = new int[2];
            myDims[0] = first;
            myDims[1] = second;
            return (myDims);
        }  // DimIds

        // This one needs to be static so it can be public and used by the util.
        public static long[] DimSizes(long first, long second)
        {
            // Packs a 2-D count for string reads and writes; DimSizes(1, 255) covers one row of
            // 255 characters.
            long[] myDims = new long[2];
            myDims[0] = first;
            myDims[1] = second;
            return (myDims);
        }  // dimSizes

        /// FillLibraryHeaderSections( ) -
        /// Fills in the administrative and other parts of
        /// the library headers
        public int FillLibraryHeaderSections(string fileName, int entries)
        {
            // Replaces the admin section with a new object. The component and global sections keep
            // any earlier values and are only overwritten field by field.
            ash = new LibraryManager.Classes.AdminSection();
            ash.asmsRevision = "1.0.1";
            ash.netcdfRevision = NetCDFVersion();
            ash.SourceReference = fileName;                // always the input file
            ash.SourceFormat = "Finnigan";
            ash.Languages = languages[0];
            ash.experimentType = dataType[2];                        // always a library 
            csh.manufacturer = vendor[0];                  // Finnigan 
            //
            gsh.MassUnits = "M/Z";
            gsh.IntensityUnits = "Total Counts";
            gsh.TotalIntensityUnits = "Total Counts";
            gsh.MassLabel = "M/Z";
            gsh.IntensityLabel = "Abundance";
            gsh.MassFormat = "Short";
            gsh.intensityFormat = "Short";
            //
            ash.completeness = "C1+C2";
            //
            csh.osVersion = GetOSVersion();
            // A single instrument component; WriteLibraryHeader writes this as the
            // instrument_number attribute.
            csh.numberComponents = 1L;
            // entries becomes the number_of_scans attribute written by WriteLibraryHeader.
            gsh.NumberScans = entries;
            // The first call only sets ash.NetcdfDate; the next two take fresh stamps for the
            // experiment and source dates.
            ConvertDate();
            ash.experimentDate = ConvertDate();
            ash.sourceDate = ConvertDate();
            //
            if ((smass = new short[25000]) == null)
                return (FALSE);
            // These short buffers are the ones WriteLibraryEntry fills, so this method has to run
            // before any entry is written.
            if ((sintensity = new short[25000]) == null)
                return (FALSE);
            return TRUE;
        }  // fillHead


        /// GetOSVersion( ) - 
        /// Gets OS Name and Version 
        /// In Java you can use getProperty("os.name"), in C++ 
        /// you can use Microsoft's #define Macros to find out 
        /// what machine and operating system you are building. 
        /// It is not easy!
        static public string GetOSVersion()
        {
            int major;           // Major version number
            int minor;           // Minor version number 

            // The two numbers are concatenated with no separator, so major 6 and minor 1 give Win
            // NT 61.
            major = Environment.OSVersion.Version.Major;
            minor = Environment.OSVersion.Version.Minor;
            return System.String.Concat("Win NT ", major, minor);
        }  // getOSVersion()


        /// <summary>
        /// Read the arrays stored in done BIG CHUNK for each scan
        /// </summary>
        /// <param name="start">Index to first group</param>
        /// <param name="count">data size</param>
        /// <returns> >Zero  if all OK</returns>
        public int ReadDataArrays(long start, long count)
        {
            // Fills whichever mass buffer was allocated from offset start for count points, where
            // start is the entry's scan_index and count its point_count. A failed mass read
            // returns 0 before any intensity is read.
            if (imass != null && imass.Length > 0 && VarGet("mass_values", ref imass, start, count) == FALSE)
            {
                return FALSE;
            }
            if (smass != null && smass.Length > 0 && VarGet("mass_values", ref smass, start, count) == FALSE)
            {
                return FALSE;
            }
            // The result is 1 only when an intensity read reports success. With no intensity
            // buffer allocated, or after a failed intensity read, control falls through to 0.
            if (iintensity != null && iintensity.Length > 0 && VarGet("intensity_values", ref iintensity, start, count) == TRUE)
            {
                return TRUE;
            }
            if (sintensity != null && sintensity.Length > 0 && VarGet("intensity_values", ref sintensity, start, count) == TRUE)
            {
                return TRUE;
            }
            return FALSE;
        }  // readDataArrays( )


        /// <summary>
        /// Write the intensity and mass arrays done BIG CHUNK for each scan
        /// </summary>
        /// <param name="start">Index to first group</param>
        /// <param name="count">Number of points in the group</param>
        /// <returns>nonzero  if no error</returns>
        public int WriteDataArrays(long start, long count)
        {
            // Writes from every non-null buffer, so on the write path these are the short pair
            // from FillLibraryHeaderSections; start is the point offset and count the number of
            // peaks.
            if (imass != null && VarPut("mass_values", imass, start, count) == (FALSE))
            {
                return (FALSE);
            }
            if (smass != null && VarPut("mass_values", smass, start, count) == (FALSE))
            {
                return (FALSE);
            }
            // Success depends on the intensity write; a successful mass write alone still returns
            // 0.
            if (iintensity != null && VarPut("intensity_values", iintensity, start, count) != (FALSE))
            {
                return (TRUE);
            }
            if (sintensity != null && VarPut("intensity_values", sintensity, start, count) != (FALSE))
            {
                return (TRUE);
            }
            return FALSE;
        }  // writeDataArrays()

        /// <summary>
        /// Define the dimensions that will be used throughout the file. At this
        /// point the number of scans and points are known and we can store the 
        /// data in the more efficient multivariate format.
        /// </summary>
        /// <param name="scans">Number of scans in file</param>
        /// <param name="components">Number of components</param>
        /// Returns 1 on success and 0 on error
        public int DefineDimensions(long scans, long components)
        {
            /* Define NetCDF dimensions for applications using ANDI */
            if (DimDef("_2_byte_string", 2, ref string_2_dim) == (FALSE))
            {
                // Each DimDef stores its id in the matching field. The first failure returns 0 and
                // leaves the later ids unset, so WriteLibraryHeader cannot rely on them after a
                // failure.
                return (FALSE);
            }
            if (DimDef("_4_byte_string", 4, ref string_4_dim) == (FALSE))
            {
                return (FALSE);
            }
            if (DimDef("_8_byte_string", 8, ref string_8_dim) == (FALSE))
            {
                return (FALSE);
            }
            if (DimDef("_16_byte_string", 16, ref string_16_dim) == (FALSE))
            {
                return (FALSE);
            }
            if (DimDef("_32_byte_string", 32, ref string_32_dim) == (FALSE))
            {
                return (FALSE);
            }
            if (DimDef("_64_byte_string", 64, ref string_64_dim) == (FALSE))
            {
                return (FALSE);
            }
            if (DimDef("_80_byte_string", 80, ref string_80_dim) == (FALSE))
            {
                return (FALSE);
            }
            if (DimDef("_128_byte_string", 128, ref string_128_dim) == (FALSE))
            {
                return (FALSE);
            }
            if (DimDef("_255_byte_string", 256, ref string_256_dim) == (FALSE))
            {
                return (FALSE);
            }
            // scan_number has one row per library entry, sized by scans, and every per-entry
            // variable in WriteLibraryHeader is defined on it.
            if (DimDef("scan_number", scans, ref scans_dim) == (FALSE))
            {
                return (FALSE);
            }
            if (DimDef("instrument_number", components, ref components_dim) == (FALSE))
            {
                return (FALSE);
            }
            if (DimDef("instrument_number", components, ref components_dim) == (FALSE))
            {
                return (FALSE);
            }
            if (DimDef("error_number", 1, ref error_dim) == (FALSE))
            {
                return (FALSE);
            }
            // point_number is given length 0. mass_values and intensity_values are defined on it
            // and hold every entry's peaks back to back.
            if (DimDef("point_number", 0, ref cdf_points_dim) == FALSE)
            {
                return (FALSE);
            }
            return (TRUE);
        }

        public string GetNCFileName
        {
            get
            {
                return this.FileName;
            }
        }

        public void GetNumberScans(ref long counter)
        {
            // counter receives the size as reported, and only the stored copy is clamped. A
            // reported -1 is kept as 0 in number_scans while the caller still sees -1.
            DimInquire("scan_number", ref counter);
            number_scans = (counter < 0L) ? 0 : counter;
        }


        /// <summary>
        /// Return the type of the running program
        /// </summary>
        public int ProcessMode()
        {
            return (process_mode);
        }  // getMode()


        /// Read entry #<i>entryNumber</i> from the library and return the result in the 
        /// variable <i>entry</i>.  Return 1 if successful and 0 if the operation failed.
        /// <param name="entryNumber">Lookup key</param>
        /// <param name="entry">result</param>
        /// Returns 1 if successful and 0 if the operation failed
        public int ReadLibraryEntry(long entryNumber, ref ANDILibEntry entry)
        {
            long[] start = new long[2];
            long i = 0;     // An integer counter

            // Entries are numbered from 1 in this call but rows from 0, so entry 1 reads row 0.
            i = entryNumber - 1L;
            start[0] = i;
            // start addresses column 0 of that row for the 2-D character variables entry_name and
            // chemical_formula.
            start[1] = 0L;
            dsh.Points = 0L;
            lsh.EntryNumber = 0L;
            lsh.CasNumber = 0L;
            lsh.NominalMass = 0L;

            // scan_index is the offset of this entry's first point in mass_values and
            // intensity_values, and point_count is its number of points. Both feed ReadDataArrays
            // below.
            if (VarGet("scan_index", i, ref dsh.ScanIndex) == FALSE)
            {
                return (FALSE);
            }
            if (VarGet("point_count", i, ref dsh.Points) == FALSE)
            {
                return (FALSE);
            }
            if (VarGet("total_intensity", ref dsh.TotalIntensity, i, 0L) == FALSE)
            {
                return (FALSE);
            }
            // The strings are prefilled with spaces to the row widths requested through DimSizes,
            // 255 for the name and 64 for the formula.
            string entryName = new string(' ', 255);
            if (VarGet("entry_name", ref entryName, start, DimSizes(1L, 255L)) == FALSE)
            {
                return (FALSE);
            }
            lsh.Name = entryName;
            string chemicalFormula = new string(' ', 64);
            if (VarGet("chemical_formula", ref chemicalFormula, start, DimSizes(1, 64)) == FALSE)
            {
                return (FALSE);
            }
            lsh.ChemicalFormula = chemicalFormula;
            if (VarGet("entry_number", i, ref lsh.EntryNumber) == FALSE)
            {
                return (FALSE);
            }
            if (VarGet("CAS_number", i, ref lsh.CasNumber) == FALSE)
            {
                return (FALSE);
            }
            if (VarGet("nominal_mass", i, ref lsh.NominalMass) == FALSE)
            {
                return (FALSE);
            }
            if (VarGet("flag_count", i, ref dsh.NumberFlags) == FALSE)
            {
                return (FALSE);
            }

            // Read in the data arrays
            if (ReadDataArrays(dsh.ScanIndex, dsh.Points) == FALSE)
            {
                // On a failed point read, start_point is lowered by this entry's point count
                // unless it is already 0. On success it rises by that count.
                if (start_point != 0)
                {
                    start_point = start_point - (int)dsh.Points;
                }
                return (FALSE);
            }
            start_point = start_point + (int)dsh.Points;

            // Set the max intensity value
            entry.MaxIntensity = 0;
            // entry must be non-null, and entry.mass and entry.intensity must already hold at
            // least Points elements, since they are indexed directly. When both widths are
            // allocated, the int buffer is used.
            for (i = 0; i < (int)dsh.Points; i++)
            {
                if (imass != null)
                {
                    entry.mass[i] = imass[i];
                }
                else if (smass != null)
                {
                    entry.mass[i] = smass[i];
                }
                if (iintensity != null)
                {
                    entry.intensity[i] = iintensity[i];
                }
                else if (sintensity != null)
                {
                    entry.intensity[i] = sintensity[i];
                }
                // The running maximum starts at 0 and uses >=, so an entry whose intensities are
                // all zero or negative reports 0.
                if (entry.intensity[i] >= entry.MaxIntensity)
                {
                    entry.MaxIntensity = entry.intensity[i];
                }
            }
            entry.Name = lsh.Name;
            entry.Formula = lsh.ChemicalFormula;
            entry.CasNumber = lsh.CasNumber;
            entry.EntryNumber = (int)lsh.EntryNumber;
            // A nominal mass of -9999 makes the weight fall back to the library section's chemical
            // mass, truncated to a long; this method does not read that value from the file.
            entry.Weight = (lsh.NominalMass != -9999) ? lsh.NominalMass : (long)lsh.ChemicalMass;
            entry.Peaks = (int)dsh.Points;
            return (TRUE);
        }  // readLibraryEntry

        /**
	 * Read the data header and local attributes, then process the 
	 * <global_att>, <dataset> and NetCDF standard sections of the header.
	 * 
	 * Return 1 if successful and 0 if it fails.<p>
	 * 
	 * @return 1 for success and 0 for failure.
	 **/
        public int ReadLibraryHeader()
        {
            long[] start = new long[2];
            start[0] = 0L;
            start[1] = 0L;

            // Get Attributes *initialized in constructor
            AttGet("dataset_completeness", ref ash.completeness);
            // The return values of these attribute reads are not checked, so a read that reports
            // failure does not stop the header load.
            AttGet("ms_template_revision", ref ash.asmsRevision);
            AttGet("netcdf_revision", ref ash.netcdfRevision);
            AttGet("administrative_comments", ref ash.comments);
            AttGet("experiment_type", ref ash.experimentType);
            AttGet("raw_data_intensity_format", ref gsh.intensityFormat);
            // The manufacturer string is read from row 0, the first component, with a width of 32.
            VarGet("instrument_mfr", ref csh.manufacturer, start, DimSizes(1, 32));
            long numberOfScans = gsh.NumberScans;
            // A found value of 0 means the attribute was not read. The scan count then comes from
            // GetNumberScans or SetNumberScans, and is 0 if neither ran.
            int found = AttGet("number_of_scans", ref numberOfScans);
            if (!Convert.ToBoolean(found))
            {
                gsh.NumberScans = number_scans;
            }
            else
            {
                gsh.NumberScans = numberOfScans;
            }

            // An empty experiment type makes this index throw, so the attribute has to be
            // non-empty; only types beginning with 'L' are accepted.
            if (ash.experimentType.ToCharArray()[0] != 'L')
            {
                return (FALSE); // not a library data set
            }
            // Buffer width follows the file's variable type, and any type other than int or short
            // returns 0. Mass is handled before intensity, so a bad intensity type returns 0 with
            // the mass buffer already allocated.
            int massType = VarType("mass_values");
            switch (massType)   // Cast the values - 4 is 32 bit int, 3 is 16 bit int
            {
                case (int)NcType.NC_INT:
                    if ((imass = new int[25000]) == null)
                        return (FALSE);
                    break;
                case (int)NcType.NC_SHORT:
                    if ((smass = new short[25000]) == null)
                        return (FALSE);
                    break;
                default:
                    return (FALSE);
            }
            int intensityType = VarType("intensity_values");
            switch (intensityType)
            {
                case (int)NcType.NC_INT:
                    if ((iintensity = new int[25000]) == null)
                        return (FALSE);
                    break;
                case (int)NcType.NC_SHORT:
                    if ((sintensity = new short[25000]) == null)
                        return (FALSE);
                    break;
                default:
                    return (FALSE);
            }
            return (TRUE);
        }  // readHead

        public void SetNumberScans(long entries)
        {
            number_scans = entries;
        }

        /**
	 * Write the data for library entry #<i>entryNumber</i> to the library to the file named
         * in the AndiFile constructor.  If the entry exist at the specified location it is overwritten.
	 * Return 1 if successful and 0 if the operation failed.
	 * @param entry  Entry to store.
	 * @return 1 for success and 0 for failure.
	**/
        public int WriteLibraryEntry(ANDILibEntry entry)
        {
            if (entry == null)
            {
                return (FALSE);
            }
            long[] start = new long[2];
            // EntryNumber is used directly as the row with no subtraction, so an entry numbered 0
            // lands in row 0, the row that ReadLibraryEntry(1) reads.
            long i = entry.EntryNumber;
            start[0] = i;
            start[1] = 0L;

            // Null strings become empty, so the Length used for the write counts below is always
            // defined.
            lsh.Name = entry.Name ?? String.Empty;
            lsh.ChemicalFormula = entry.Formula ?? String.Empty;
            dsh.TotalIntensity = 0.0;
            dsh.Points = entry.Peaks;
            dsh.NumberFlags = 0;
            lsh.EntryNumber = entry.EntryNumber;
            lsh.CasNumber = entry.CasNumber;
            lsh.NominalMass = entry.Weight;

            double total_intensity = 0.0;
            long num_peaks = dsh.Points;
            // The loop indexes smass, sintensity and both entry arrays up to Peaks, so Peaks must
            // not exceed 25000 or the entry's array lengths.
            if (entry.Peaks > 0 && entry.mass.Length > 0 && entry.intensity.Length > 0)
            {
                for (int n = 0; n < num_peaks; ++n)
                {
                    // The casts to short keep the low 16 bits, so an intensity of 40000 is stored
                    // as -25536, and the total is summed from the stored shorts.
                    smass[n] = (short)entry.mass[n];
                    sintensity[n] = (short)entry.intensity[n];
                    total_intensity += sintensity[n];
                }
                dsh.TotalIntensity = total_intensity;
            }

            // scan_index records dsh.ScanIndex before it advances, so each entry points at its
            // first point: starting from 0, entries of 10 and 7 peaks store 0 and 10.
            if (VarPut("scan_index", dsh.ScanIndex, i) == FALSE)
            {
                return (FALSE);
            }
            if (VarPut("point_count", dsh.Points, i) == FALSE)
            {
                return (FALSE);
            }
            if (VarPut("total_intensity", dsh.TotalIntensity, i) == FALSE)
            {
                return (FALSE);
            }
            // The count is the string length plus one, so a 10-character name is written with a
            // count of 11 into an entry_name row 256 wide.
            if (VarPut("entry_name", lsh.Name, start, DimSizes(1L, lsh.Name.Length + 1)) == FALSE)
            {
                return (FALSE);
            }
            if (VarPut("chemical_formula", lsh.ChemicalFormula, start,
                DimSizes(1L, lsh.ChemicalFormula.Length + 1)) == FALSE)
            {
                return (FALSE);
            }
            if (VarPut("entry_number", lsh.EntryNumber, i) == FALSE)
            {
                return (FALSE);
            }
            if (VarPut("CAS_number", lsh.CasNumber, i) == FALSE)
            {
                return (FALSE);
            }
            if (VarPut("nominal_mass", lsh.NominalMass, i) == FALSE)
            {
                return (FALSE);
            }
            if (VarPut("flag_count", dsh.NumberFlags, i) == FALSE)
            {
                return (FALSE);
            }

            // Write the data array
            if (WriteDataArrays(start_point, num_peaks) == FALSE)
            {
                return (FALSE);
            }
            // Both offsets advance by the peak count. The next entry's stored scan_index therefore
            // matches where its points are written, as long as the two offsets started equal.
            start_point += (int)num_peaks;
            dsh.ScanIndex += entry.Peaks;
            return (TRUE);
        }  // writeLibraryEntry ()


        /// Write the data header and local attributes to the cdf file. The
        /// <global_att>, <dataset> and NetCDF standard sections
        /// of the header are written in this order.
        /// Returns 1 if success and 0 for failure.
        public int WriteLibraryHeader()
        {
            long[] start = new long[2];  // <-- This was originally has a value of (0, 0) in PBDLL 
            start[0] = 0L;
            start[1] = 0L;
            // Global attributes are written first and the variables are defined next. The two
            // instrument strings are written with VarPut only after every definition.
            int varid = 0;
            // This will be (0, 0) for a library/***/
            if (AttPut("dataset_completeness", ash.completeness) == FALSE)
            {
                return (FALSE);
            }
            if (AttPut("ms_template_revision", ash.asmsRevision) == FALSE)
            {
                return (FALSE);
            }
            if (AttPut("netcdf_revision", ash.netcdfRevision) == FALSE)
            {
                return (FALSE);
            }
            if (AttPut("experiment_date_time_stamp", ash.experimentDate) == FALSE)
            {
                return (FALSE);
            }
            if (AttPut("netcdf_file_date_time_stamp", ash.NetcdfDate) == FALSE)
            {
                return (FALSE);
            }
            if (AttPut("experiment_type", ash.experimentType) == FALSE)
            {
                return (FALSE);
            }
            if (AttPut("source_file_reference", ash.SourceReference) == FALSE)
            {
                return (FALSE);
            }
            if (AttPut("source_file_date_time_stamp", ash.sourceDate) == FALSE)
            {
                return (FALSE);
            }
            if (AttPut("source_file_format", ash.SourceFormat) == FALSE)
            {
                return (FALSE);
            }
            if (AttPut("languages", ash.Languages) == FALSE)
            {
                return (FALSE);
            }
            if (AttPut("instrument_number", csh.numberComponents) == FALSE)
            {
                return (FALSE);
            }
            if (AttPut("number_of_scans", gsh.NumberScans) == FALSE)
            {
                return (FALSE);
            }
            if (AttPut("mass_axis_label", gsh.MassLabel) == FALSE)
            {
                return (FALSE);
            }
            if (AttPut("intensity_axis_label", gsh.IntensityLabel) == FALSE)
            {
                return (FALSE);
            }
            // Dimension ids come from DefineDimensions. The character widths match what the read
            // methods request: 32 for instrument strings, 256 for names and 64 for formulas.
            if (VarDef("instrument_mfr",
                DimIds(components_dim, string_32_dim), 2, NcType.NcChar) == FALSE)
            {
                return (FALSE);
            }
            if (VarDef("instrument_os_version",
                DimIds(components_dim, string_32_dim), 2, NcType.NcChar) == FALSE)
            {
                return (FALSE);
            }
            if (VarDef("scan_index", scans_dim, NcType.NcInt) == FALSE)
            {
                return (FALSE);
            }
            if (VarDef("point_count", scans_dim, NcType.NcInt) == FALSE)
            {
                return (FALSE);
            }
            if (VarDef("flag_count", scans_dim, NcType.NcInt) == FALSE)
            {
                return (FALSE);
            }
            if (VarDef("entry_name",
                DimIds(scans_dim, string_256_dim), 2, NcType.NcChar) == FALSE)
            {
                return (FALSE);
            }
            if (VarDef("CAS_number", scans_dim, NcType.NcInt) == FALSE)
            {
                return (FALSE);
            }
            if (VarDef("nominal_mass", scans_dim, NcType.NcInt) == FALSE)
            {
                return (FALSE);
            }
            if (VarDef("chemical_formula",
                DimIds(scans_dim, string_64_dim), 2, NcType.NcChar) == FALSE)
            {
                return (FALSE);
            }
            if (VarDef("entry_number", scans_dim, NcType.NcInt) == FALSE)
            {
                return (FALSE);
            }
            // From here each VarDef fills varid, and the AttPut calls that follow attach units or
            // scale_factor to that id, so each group must stay right after its own VarDef.
            if (VarDef("total_intensity", scans_dim, ref varid, NcType.NcDouble) == FALSE)
            {
                return (FALSE);
            }

            if (AttPut("units", varid, gsh.TotalIntensityUnits, 80) == FALSE)
            {
                return (FALSE);
            }
            // Points are stored as shorts, matching the short buffers that WriteDataArrays writes
            // on this path. The scale factors are taken from the global section as it stands.
            if (VarDef("mass_values", cdf_points_dim, ref varid, NcType.NcShort) == FALSE)
            {
                return (FALSE);
            }
            if (AttPut("scale_factor", varid, gsh.MassScaleFactor) == FALSE)
            {
                return (FALSE);
            }
            if (AttPut("units", varid, gsh.MassUnits, 80) == FALSE)
            {
                return (FALSE);
            }
            if (VarDef("intensity_values", cdf_points_dim, ref varid, NcType.NcShort) == FALSE)
            {
                return (FALSE);
            }
            if (AttPut("scale_factor", varid, gsh.IntensityScaleFactor) == FALSE)
            {
                return (FALSE);
            }
            if (AttPut("units", varid, gsh.IntensityUnits, 80) == FALSE)
            {
                return (FALSE);
            }
            // Both strings go to row 0 of the component dimension with a count of 32.
            if (VarPut("instrument_mfr", csh.manufacturer, start, DimSizes(1, 32)) == FALSE)
            {
                return (FALSE);
            }
            if (VarPut("instrument_os_version", csh.osVersion, start, DimSizes(1, 32)) == FALSE)
            {
                return (FALSE);
            }
            return (TRUE);
        }  // writeHead()

        #endregion
    }  // rev_netcdf
}  // namespace
