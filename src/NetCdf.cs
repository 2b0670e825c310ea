/*
 * Wraps one NetCDF dataset behind an integer handle and offers overloaded calls to open or create
 * the file, define dimensions, variables and attributes, and read or write variable data. Every
 * instance method checks the handle in id against BLANK_ID, and most methods return this class's
 * TRUE or FALSE instead of the library's status code. The nc_state field records whether the
 * dataset is in define or data mode. Attribute writes and dimension and variable definitions ask
 * SetNetCDFState for define mode first, and variable reads and writes ask for data mode, so
 * callers can mix them in any order. A file opened with NC_WRITE is created and starts in define
 * mode, while one opened with NC_NOWRITE starts in data mode.
 */
using System;
using System.Collections.Generic;
using ThermoFisher.Foundation.NetCDF;

namespace LibraryManager
{
    /// <summary>
    /// Holds a single dataset's handle, file name, open mode and define/data state, so each file
    /// needs its own instance.
    /// </summary>
    public class NetCdf
    {

        #region NetCDF constants
        /// <summary>
        /// Integer results returned by the yes/no methods in place of a C# bool; callers compare
        /// against these two values.
        /// </summary>
        private const int TRUE = 1;
        private const int FALSE = 0;
        /// <summary>
        /// Width of the blank buffer DimInquire(string, ref long) hands over to receive a dimension
        /// name.
        /// </summary>
        private const int NC_MAX_NAME = 128;

        /// <summary>
        /// Values kept in nc_state; 0 stands for neither and is what a fresh object or an unknown
        /// open mode leaves behind.
        /// </summary>
        private const int DATA_MODE = 1;
        private const int DEFINE_MODE = 2;

        /// <summary>
        /// Marks "no open dataset" in id and an unresolved variable id; OpenNetCDFFile and VarType
        /// also return it on failure.
        /// </summary>
        private const int BLANK_ID = -1;

        private const int NC_NOWRITE = 0x0000;         // set read-only access for nc_open() 
        private const int NC_WRITE = 0x0001;           // set read-write access for nc_open() and nc_create()

        /// <summary>
        /// Passed to SetFillMode right after a file is created, so the library does not pre-write
        /// fill values into new variables.
        /// </summary>
        private const int NC_NOFILL = 0x0100;
        /// <summary>
        /// Status that every library call is compared against; any other value is treated as
        /// failure.
        /// </summary>
        private const int NC_NOERR = 0;
        /// <summary>
        /// Variable id that addresses the dataset itself, used by the overloads without a varid
        /// argument to reach global attributes.
        /// </summary>
        private const int NC_GLOBAL = -1;
        #endregion
        #region
        /// <summary>
        /// Open mode supplied by the caller; only NC_WRITE and NC_NOWRITE lead to a file being
        /// created or opened.
        /// </summary>
        private int nc_mode = 0;
        /// <summary>
        /// Mode as last recorded here, DATA_MODE or DEFINE_MODE, or 0 before any open;
        /// SetNetCDFState compares against it to avoid repeating a mode change.
        /// </summary>
        private int nc_state = 0;
        /// <summary>
        /// Library handle, BLANK_ID while no dataset is open; the default constructor leaves it at
        /// 0, not BLANK_ID.
        /// </summary>
        private int id = 0;
        private string nc_filename = string.Empty;
        private const int NC_MAX_VAR_DIMS = 100;
        /// <summary>
        /// Length of the dimension-id buffer that VarType allocates for NcInqVar.
        /// </summary>
        private const int MAX_VAR_DIMS = 100;
        /// <summary>
        /// Upper bound on ndims accepted by the array DimDef and the array VarDef, which return
        /// FALSE above 100.
        /// </summary>
        private const int NC_MAX_DIMS = 100;
        #endregion

        /// <summary>
        /// The setter replaces the handle directly without opening or closing anything, and every
        /// other method then works with whatever value it holds.
        /// </summary>
        public int Id { get { return this.id; } set { this.id = value; } }
        #region OpenNetCDFFile
        /// <summary>
        /// Leaves id at 0 and nc_mode at NC_NOWRITE, so open through OpenNetCDFFile(string), which
        /// resets id first; the parameterless overload would see 0 as already open and return at
        /// once.
        /// </summary>
        public NetCdf()
        {

        }
        /// <summary>
        /// Opens the file immediately; since a constructor cannot report a status, check FileId or
        /// Id afterwards, where BLANK_ID means the open failed or no name was given.
        /// </summary>
        public NetCdf(string netcdfFileName, int mode)
        {
            // Cleared before opening so the already-open guard in OpenNetCDFFile does not stop the
            // attempt.
            id = BLANK_ID;
            // With no name nothing is opened, and the object is left read-only with id at
            // BLANK_ID.
            if (string.IsNullOrEmpty(netcdfFileName))
            {
                nc_mode = NC_NOWRITE;
                return;
            }
            nc_filename = netcdfFileName;
            nc_mode = mode;
            OpenNetCDFFile();
        }

        /// <summary>
        /// Creates (NC_WRITE) or opens read-only (NC_NOWRITE) the file in nc_filename and returns
        /// the new handle, or BLANK_ID on failure, on an unknown mode, or when a handle is already
        /// held.
        /// </summary>
        public int OpenNetCDFFile()
        {
            // Any id of 0 or more counts as open; the result is then BLANK_ID even though id still
            // holds the existing handle.
            if (id > BLANK_ID)
            {
                return BLANK_ID;
            }
            if (nc_mode == NC_WRITE)
            {
                // The new handle comes back into id through the ref argument; NC_WRITE is passed
                // as the create mode.
                if (NetCDF.NcCreate(nc_filename, NC_WRITE, ref id) != NC_NOERR)
                {
                    return BLANK_ID;
                }
                // A new dataset starts in define mode, so dimension, variable and attribute
                // definitions can follow without an NcRedef.
                nc_state = NetCdf.DEFINE_MODE;
                // Fill is switched off only when a handle came back; the status of SetFillMode is
                // not used.
                if (this.id != BLANK_ID)
                {
                    //	ncsetfill { NC_FILL (default) | NC_NOFILL },
                    SetFillMode(NC_NOFILL);
                }
            }
            else if (nc_mode == NC_NOWRITE)
            {
                // Existing files are only ever opened read-only along this path.
                if (NetCDF.NcOpen(nc_filename, NC_NOWRITE, ref id) != NC_NOERR)
                {
                    return BLANK_ID;
                }
                // An opened file starts in data mode; a later define or attribute-put call
                // switches it with NcRedef through SetNetCDFState.
                nc_state = NetCdf.DATA_MODE;
            }
            else
            {
                // Any other mode value leaves no handle and a neutral state of 0.
                id = BLANK_ID;
                nc_state = 0;
                return BLANK_ID;
            }
            return id;
        }

        /// <summary>
        /// Points this object at a new file name and opens it with the stored nc_mode, returning id
        /// afterwards. The previous handle is overwritten rather than closed, so call
        /// CloseNetCDFFile first if a file is already open.
        /// </summary>
        public int OpenNetCDFFile(string fileName)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                nc_filename = fileName;
                // Clearing id lets the parameterless overload get past its already-open guard.
                id = BLANK_ID;
                OpenNetCDFFile();
            }
            else
            {
                // An empty or null name resets the object to an unopened, read-only state.
                id = BLANK_ID;
                nc_filename = "";
                nc_mode = NC_NOWRITE;
            }
            // Returns id as it stands after the attempt, not the inner call's result.
            return id;
        }

        public string FileName { get { return nc_filename; } }
        /// <summary>
        /// Reports the open mode passed in (NC_WRITE or NC_NOWRITE in normal use), not the
        /// define/data state held in nc_state.
        /// </summary>
        public int GetNetCDFMode { get { return this.nc_mode; } }

        /// <summary>
        /// Hands back the library status directly, 0 on success, unlike the methods that return
        /// TRUE or FALSE.
        /// </summary>
        public int SetFillMode(int mode)
        {
            return NetCDF.NcSetFill(id, mode);
        }
        /// <summary>
        /// Moves the dataset into DATA_MODE via NcEnddef or into DEFINE_MODE via NcRedef when it is
        /// not already there, and returns the state afterwards. Callers compare that result with
        /// the mode they asked for. With no open file it returns 0, which never matches, so those
        /// callers return FALSE.
        /// </summary>
        public int SetNetCDFState(int mode)
        {
            if (this.id == BLANK_ID)
            {
                return 0;
            }
            // Asking for the mode already held makes no library call; for example, a run of AttPut
            // calls after a VarDef issues NcRedef at most once.
            if ((mode == NetCdf.DATA_MODE) && (this.nc_state != NetCdf.DATA_MODE))
            {
                NetCDF.NcEnddef(this.id);
                this.nc_state = NetCdf.DATA_MODE;
                return this.nc_state;
            }
            if ((mode == NetCdf.DEFINE_MODE) && (this.nc_state != NetCdf.DEFINE_MODE))
            {
                NetCDF.NcRedef(this.id);
                this.nc_state = NetCdf.DEFINE_MODE;
                return this.nc_state;
            }
            // A mode value other than the two known ones changes nothing and only reports the
            // current state.
            return this.nc_state;
        }
        #endregion

        #region Variable Management
        /// <summary>
        /// Returns TRUE if an attribute named keyField exists on varid (NC_GLOBAL for dataset
        /// attributes); its type and length are fetched but discarded. The numeric AttGet overloads
        /// use it for their open-file, empty-name and existence checks.
        /// </summary>
        public int AttInquire(string keyField, int varid)
        {
            if ((this.id == BLANK_ID) || string.IsNullOrEmpty(keyField))
            {
                return FALSE;
            }
            int length = 0;
            NcType dataType = NcType.NC_INT;
            if (NetCDF.NcInqAtt(this.id, varid, keyField, ref dataType, ref length) == NC_NOERR)
            {
                return TRUE;
            }

            return FALSE;
        }


        /// <summary>
        /// Closes the dataset if a handle is set; id and nc_state keep their values afterwards, and
        /// OpenNetCDFFile(string) resets id before opening again.
        /// </summary>
        public void CloseNetCDFFile()
        {
            if (id > BLANK_ID)
            {
                NetCDF.NcClose(id);
            }
        }

        /// <summary>
        /// Read-only view of the same handle that Id exposes.
        /// </summary>
        public int FileId
        {
            get
            {
                return this.id;
            }
        }

        /// <summary>
        /// Fills in the counts of dimensions, variables and global attributes and the record
        /// dimension id; those ref values are meaningful only when TRUE comes back.
        /// </summary>
        public int Inquire(ref int ndims, ref int nvars, ref int ngatts, ref int recid)
        {
            if (id == BLANK_ID)
            {
                return FALSE;
            }

            if (NetCDF.Ncinquire(this.id, ref ndims, ref nvars, ref ngatts, ref recid) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }


        /// <summary>
        /// Static, so it needs no open file; returns the library's version text.
        /// </summary>
        public static string NetCDFVersion()
        {
            return NetCDF.NcInqLibvers();
        }
        /// <summary>
        /// Returns the NcType of the variable named keyField cast to int, or BLANK_ID when no file
        /// is open, the name is empty, or the variable does not exist.
        /// </summary>
        public int VarType(string keyField)
        {
            if ((id == BLANK_ID) || string.IsNullOrEmpty(keyField))
            {
                return BLANK_ID;  // DEFAULT TO GLOBAL
            }

            NcType dataType = NcType.NC_INT;
            int varid = BLANK_ID;
            int ndims = 0;
            // Dimension-id buffer of MAX_VAR_DIMS entries passed by ref to NcInqVar; only the type
            // is used from that call.
            int[] dimids = new int[MAX_VAR_DIMS];
            int natts = 0;
            string varName = string.Empty;

            if (NetCDF.NcInqVarid(id, keyField, ref varid) != NC_NOERR)
            {
                return BLANK_ID;
            }

            // If this call fails, dataType keeps its NC_INT starting value, and that is what gets
            // returned.
            NetCDF.NcInqVar(this.id, varid, ref varName, ref dataType, ref ndims, ref dimids, ref natts);

            return (int)dataType;
        }
        /// <summary>
        /// Defines up to ndims dimensions in one call: the i-th uses sizes[i] as its length and
        /// receives its id in dims[i]. ndims must not exceed the lengths of sizes or dims.
        /// </summary>
        public int DimDef(string keyField, int length, long[] sizes, int[] dims, int ndims)
        {
            // An ndims above NC_MAX_DIMS (100) is rejected before anything changes; a zero or
            // negative ndims passes and defines nothing.
            if ((id == BLANK_ID) || string.IsNullOrEmpty(keyField) || (ndims > NC_MAX_DIMS))
            {
                return FALSE;
            }
            // Dimensions can be added only in define mode, so a file in data mode is switched with
            // NcRedef first.
            if (SetNetCDFState(NetCdf.DEFINE_MODE) != NetCdf.DEFINE_MODE)
            {
                return FALSE;
            }

            // Null or empty arrays skip the loop but still return TRUE.
            if ((sizes != null) && (sizes.Length > 0) && (dims != null) && (dims.Length > 0))
            {
                int i = 0;
                while (i < ndims)
                {
                    // Each size is cast to int, and the NcDefDim status is not examined, so TRUE
                    // only means the loop ran.
                    NetCDF.NcDefDim(this.id, keyField, (int)sizes[i], ref dims[i]);
                    i++;

                    // Each pass appends the digits of length to the name; for example "scan" with
                    // length 5 gives the names "scan", "scan5" and "scan55" for three dimensions.
                    keyField = keyField + length;
                }
            }
            return TRUE;
        }

        /// <summary>
        /// Defines one dimension named keyField with length size and returns its new id through
        /// dims; the NcDefDim status is not passed on, so TRUE means only that define mode was
        /// reached.
        /// </summary>
        public int DimDef(string keyField, long size, ref int dims)
        {
            if ((id == BLANK_ID) || string.IsNullOrEmpty(keyField))
            {
                return FALSE;
            }
            if (SetNetCDFState(NetCdf.DEFINE_MODE) != NetCdf.DEFINE_MODE)
            {
                return FALSE;
            }
            // size is cast to int, so lengths must fit in int.
            NetCDF.NcDefDim(this.id, keyField, (int)size, ref dims);
            return TRUE;
        }



        /// <summary>
        /// Looks up a dimension by name and returns its length through size; on FALSE, size is left
        /// unchanged.
        /// </summary>
        public int DimInquire(string keyField, ref long size)
        {
            if ((id == BLANK_ID) || string.IsNullOrEmpty(keyField))
            {
                return FALSE;
            }
            int dimid = 0;
            // keyField is passed by ref to the wrapper, but it is this method's own parameter, so
            // the caller's string is not affected.
            if (NetCDF.NcInqDimid(id, ref keyField, ref dimid) != NC_NOERR)
            {
                return FALSE;
            }
            // The incoming size only seeds the ref argument; on success size takes the length that
            // comes back.
            int length = (int)size;
            // Blank buffer of NC_MAX_NAME (128) spaces for the dimension name, which this overload
            // then drops.
            string dimName = new string(' ', NC_MAX_NAME);
            if (NetCDF.NcInqDim(id, dimid, ref dimName, ref length) == NC_NOERR)
            {
                size = length;
                return TRUE;
            }
            return FALSE;
        }

        /// <summary>
        /// Same name lookup, but it also returns the dimension id through dimid; if the length
        /// query fails, dimid already holds the id found by NcInqDimid while FALSE is returned.
        /// </summary>
        public int DimInquire(string keyField, ref int dimid, ref long size)
        {
            if ((id == BLANK_ID) || string.IsNullOrEmpty(keyField))
            {
                return FALSE;
            }
            string dimname = string.Empty;
            if (NetCDF.NcInqDimid(this.id, ref keyField, ref dimid) != NC_NOERR)
            {
                return FALSE;
            }
            int length = (int)size;
            if (NetCDF.NcInqDim(this.id, dimid, ref dimname, ref length) == NC_NOERR)
            {
                size = length;
                return TRUE;
            }
            return FALSE;
        }
        /// <summary>
        /// Reverse lookup: given a dimension id, returns its name through keyField and its length
        /// through size.
        /// </summary>
        public int DimInquire(int dimid, ref string keyField, ref long size)
        {
            // Only a dimid equal to BLANK_ID is rejected here; other negative ids are passed on to
            // the library.
            if ((id == BLANK_ID) || (dimid == BLANK_ID))
            {
                return FALSE;
            }

            int sizeOut = (int)size;
            if (NetCDF.NcInqDim(this.id, dimid, ref keyField, ref sizeOut) == NC_NOERR)
            {
                size = sizeOut;
                return TRUE;
            }
            return FALSE;
        }
        /// <summary>
        /// Reads a global text attribute: NcInqAtt supplies its length, a buffer of that many
        /// spaces is built, and NcGetAttText fills it. value is assigned only on success, and the
        /// attribute's type is not checked.
        /// </summary>
        public int AttGet(string keyField, ref string value)
        {
            if ((id == BLANK_ID) || string.IsNullOrEmpty(keyField))
            {
                return FALSE;
            }
            int length = 0;
            NcType dataType = NcType.NC_INT;
            if (NetCDF.NcInqAtt(this.id, NC_GLOBAL, keyField, ref dataType, ref length) != NC_NOERR)
            {
                return FALSE;
            }
            // For a zero-length attribute the buffer is empty, and this overload still reads it
            // and can return TRUE with an empty value.
            string retVal = new string(' ', length);

            if (NetCDF.NcGetAttText(this.id, NC_GLOBAL, keyField, ref retVal) != NC_NOERR)
            {
                return FALSE;
            }
            value = retVal;
            return TRUE;
        }
        /// <summary>
        /// Per-variable text attribute read; unlike the global overload, a zero-length attribute
        /// returns FALSE and leaves value untouched.
        /// </summary>
        public int AttGet(string keyField, int varid, ref string value)
        {
            if ((id == BLANK_ID) || string.IsNullOrEmpty(keyField))
            {
                return FALSE;
            }
            int length = 0;
            NcType dataType = NcType.NC_INT;
            if (NetCDF.NcInqAtt(this.id, varid, keyField, ref dataType, ref length) != NC_NOERR)
            {
                return FALSE;
            }
            string retVal = new string(' ', length);
            if (length > 0)
            {
                if (NetCDF.NcGetAttText(this.id, varid, keyField, ref retVal) != NC_NOERR)
                {
                    return FALSE;
                }
                value = retVal;
                return TRUE;
            }
            return FALSE;
        }

        /// <summary>
        /// AttInquire supplies the open-file, empty-name and existence checks before the typed read
        /// of a short on varid.
        /// </summary>
        public int AttGet(string keyField, int varid, ref short value)
        {
            if (AttInquire(keyField, varid) == FALSE)
            {
                return FALSE;
            }
            if (NetCDF.NcGetAttShort(id, varid, keyField, ref value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }
        /// <summary>
        /// Global form of the short read, checking existence through AttInquire with NC_GLOBAL.
        /// </summary>
        public int AttGet(string keyField, ref short value)
        {
            if (AttInquire(keyField, NC_GLOBAL) == FALSE)
            {
                return FALSE;
            }

            if (NetCDF.NcGetAttShort(id, NC_GLOBAL, keyField, ref value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }

        /// <summary>
        /// The library reads into an int, so value is truncated to int only to seed the call, and
        /// on success it receives the 32-bit result widened to long; for example, a stored -5 comes
        /// back as -5L.
        /// </summary>
        public int AttGet(string keyField, int varid, ref long value)
        {
            if (AttInquire(keyField, varid) == FALSE)
            {
                return FALSE;
            }

            int retVal = (int)value;
            if (NetCDF.NcGetAttLong(this.id, varid, keyField, ref retVal) == NC_NOERR)
            {
                value = retVal;
                return TRUE;
            }
            return FALSE;
        }


        /// <summary>
        /// Global form of the long read, with the same int round trip as the per-variable overload.
        /// </summary>
        public int AttGet(string keyField, ref long value)
        {
            if (AttInquire(keyField, NC_GLOBAL) == FALSE)
            {
                return FALSE;
            }
            int retVal = (int)value;
            if (NetCDF.NcGetAttLong(this.id, NC_GLOBAL, keyField, ref retVal) == NC_NOERR)
            {
                value = retVal;
                return TRUE;
            }
            return FALSE;
        }


        /// <summary>
        /// Reads a float attribute from varid straight into value after the existence check.
        /// </summary>
        public int AttGet(string keyField, int varid, ref float value)
        {
            if (AttInquire(keyField, varid) == FALSE)
            {
                return FALSE;
            }
            if (NetCDF.NcGetAttFloat(this.id, varid, keyField, ref value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }

        /// <summary>
        /// Global form of the float read.
        /// </summary>
        public int AttGet(string keyField, ref float value)
        {
            if (AttInquire(keyField, NC_GLOBAL) == FALSE)
            {
                return FALSE;
            }

            if (NetCDF.NcGetAttFloat(this.id, NC_GLOBAL, keyField, ref value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }

        /// <summary>
        /// Reads a double attribute from varid straight into value after the existence check.
        /// </summary>
        public int AttGet(string keyField, int varid, ref double value)
        {
            if (AttInquire(keyField, varid) == FALSE)
            {
                return FALSE;
            }

            if (NetCDF.NcGetAttDouble(this.id, varid, keyField, ref value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }

        /// <summary>
        /// Global form of the double read.
        /// </summary>
        public int AttGet(string keyField, ref double value)
        {
            if (AttInquire(keyField, NC_GLOBAL) == FALSE)
            {
                return FALSE;
            }
            //   NC_GLOBAL = -1
            if (NetCDF.NcGetAttDouble(this.id, NC_GLOBAL, keyField, ref value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }
        /// <summary>
        /// Writes value as a text attribute on varid. The length passed is value.Length + 1, one
        /// more than the characters, so "abc" is written with length 4. A null or empty value
        /// returns FALSE without writing.
        /// </summary>
        public int AttPut(string keyField, int varid, ref string value)
        {
            // The define-mode switch is evaluated last in the condition, so it happens only once
            // the id and name checks pass.
            if ((this.id == BLANK_ID) || string.IsNullOrEmpty(keyField) || (SetNetCDFState(NetCdf.DEFINE_MODE) != NetCdf.DEFINE_MODE))
            {
                return FALSE;
            }
            if (!string.IsNullOrEmpty(keyField) && !string.IsNullOrEmpty(value))
            {
                if (NetCDF.NcPutAttText(this.id, varid, keyField, value.Length + 1, value) == NC_NOERR)
                {
                    return TRUE;
                }
            }
            return FALSE;
        }
        /// <summary>
        /// The caller supplies the length; no null or empty check is made on value in this
        /// overload.
        /// </summary>
        public int AttPut(string keyField, int varid, string value, int length)
        {
            if ((this.id == BLANK_ID) || string.IsNullOrEmpty(keyField) || (SetNetCDFState(NetCdf.DEFINE_MODE) != NetCdf.DEFINE_MODE))
            {
                return FALSE;
            }
            if (NetCDF.NcPutAttText(this.id, varid, keyField, length, value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }
        /// <summary>
        /// Global form of the text write, likewise using value.Length + 1 and refusing an empty or
        /// null value.
        /// </summary>
        public int AttPut(string keyField, string value)
        {
            if ((this.id == BLANK_ID) || string.IsNullOrEmpty(keyField) || (SetNetCDFState(NetCdf.DEFINE_MODE) != NetCdf.DEFINE_MODE))
            {
                return FALSE;
            }
            if (!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(keyField))
            {
                if (NetCDF.NcPutAttText(this.id, NC_GLOBAL, keyField, value.Length + 1, value) == NC_NOERR)
                {
                    return TRUE;
                }
            }
            return FALSE;
        }
        /// <summary>
        /// Global text write with a caller-supplied length and no check on value.
        /// </summary>
        public int AttPut(string keyField, ref string value, int length)
        {
            if ((this.id == BLANK_ID) || string.IsNullOrEmpty(keyField) || (SetNetCDFState(NetCdf.DEFINE_MODE) != NetCdf.DEFINE_MODE))
            {
                return FALSE;
            }
            if (NetCDF.NcPutAttText(this.id, NC_GLOBAL, keyField, length, value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }

        /// <summary>
        /// Writes one NC_SHORT to varid; value is taken by ref but not changed here.
        /// </summary>
        public int AttPut(string keyField, int varid, ref short value)
        {
            if ((this.id == BLANK_ID) || string.IsNullOrEmpty(keyField) || (SetNetCDFState(NetCdf.DEFINE_MODE) != NetCdf.DEFINE_MODE))
            {
                return FALSE;
            }
            if (NetCDF.NcPutAttShort(this.id, varid, keyField, NcType.NC_SHORT, 1, value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }
        /// <summary>
        /// Same as the single-value short write, except that length is passed as the count instead
        /// of 1.
        /// </summary>
        public int AttPut(string keyField, int varid, short value, int length)
        {
            if ((this.id == BLANK_ID) || string.IsNullOrEmpty(keyField) || (SetNetCDFState(NetCdf.DEFINE_MODE) != NetCdf.DEFINE_MODE))
            {
                return FALSE;
            }
            if (NetCDF.NcPutAttShort(this.id, varid, keyField, NcType.NC_SHORT, length, value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }
        /// <summary>
        /// Global single short write.
        /// </summary>
        public int AttPut(string keyField, short value)
        {
            if ((this.id == BLANK_ID) || string.IsNullOrEmpty(keyField) || (SetNetCDFState(NetCdf.DEFINE_MODE) != NetCdf.DEFINE_MODE))
            {
                return FALSE;
            }
            if (NetCDF.NcPutAttShort(this.id, NC_GLOBAL, keyField, NcType.NC_SHORT, 1, value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }
        /// <summary>
        /// Global short write with a caller-supplied count.
        /// </summary>
        public int AttPut(string keyField, short value, int length)
        {
            if ((this.id == BLANK_ID) || string.IsNullOrEmpty(keyField) || (SetNetCDFState(NetCdf.DEFINE_MODE) != NetCdf.DEFINE_MODE))
            {
                return FALSE;
            }
            if (NetCDF.NcPutAttShort(this.id, NC_GLOBAL, keyField, NcType.NC_SHORT, length, value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }

        /// <summary>
        /// Stored as NC_INT, so value is cast to int and only values within int range keep their
        /// meaning; for example, 5000000000 would be written as 705032704.
        /// </summary>
        public int AttPut(string keyField, int varid, long value)
        {
            if ((this.id == BLANK_ID) || string.IsNullOrEmpty(keyField) || (SetNetCDFState(NetCdf.DEFINE_MODE) != NetCdf.DEFINE_MODE))
            {
                return FALSE;
            }
            if (NetCDF.NcPutAttLong(this.id, varid, keyField, NcType.NC_INT, 1, (int)value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }
        /// <summary>
        /// Per-variable int write with a caller-supplied count, using the same cast to int.
        /// </summary>
        public int AttPut(string keyField, int varid, long value, int length)
        {
            if ((this.id == BLANK_ID) || string.IsNullOrEmpty(keyField) || (SetNetCDFState(NetCdf.DEFINE_MODE) != NetCdf.DEFINE_MODE))
            {
                return FALSE;
            }
            if (NetCDF.NcPutAttLong(this.id, varid, keyField, NcType.NC_INT, length, (int)value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }

        /// <summary>
        /// Global long write, stored as a single NC_INT after the int cast.
        /// </summary>
        public int AttPut(string keyField, long value)
        {
            if ((this.id == BLANK_ID) || string.IsNullOrEmpty(keyField) || (SetNetCDFState(NetCdf.DEFINE_MODE) != NetCdf.DEFINE_MODE))
            {
                return FALSE;
            }
            if (NetCDF.NcPutAttLong(this.id, NC_GLOBAL, keyField, NcType.NC_INT, 1, (int)value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }
        /// <summary>
        /// Global long write with a caller-supplied count, also cast to int.
        /// </summary>
        public int AttPut(string keyField, long value, int length)
        {
            if ((this.id == BLANK_ID) || string.IsNullOrEmpty(keyField) || (SetNetCDFState(NetCdf.DEFINE_MODE) != NetCdf.DEFINE_MODE))
            {
                return FALSE;
            }
            if (NetCDF.NcPutAttLong(this.id, NC_GLOBAL, keyField, NcType.NC_INT, length, (int)value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }

        /// <summary>
        /// Writes one NC_FLOAT to varid.
        /// </summary>
        public int AttPut(string keyField, int varid, float value)
        {
            if ((this.id == BLANK_ID) || string.IsNullOrEmpty(keyField) || (SetNetCDFState(NetCdf.DEFINE_MODE) != NetCdf.DEFINE_MODE))
            {
                return FALSE;
            }
            if (NetCDF.NcPutAttFloat(this.id, varid, keyField, NcType.NC_FLOAT, 1, value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }
        /// <summary>
        /// Float write to varid with a caller-supplied count.
        /// </summary>
        public int AttPut(string keyField, int varid, float value, int length)
        {
            if ((this.id == BLANK_ID) || string.IsNullOrEmpty(keyField) || (SetNetCDFState(NetCdf.DEFINE_MODE) != NetCdf.DEFINE_MODE))
            {
                return FALSE;
            }
            if (NetCDF.NcPutAttFloat(this.id, varid, keyField, NcType.NC_FLOAT, length, value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }
        /// <summary>
        /// Global single float write.
        /// </summary>
        public int AttPut(string keyField, float value)
        {
            if ((this.id == BLANK_ID) || string.IsNullOrEmpty(keyField) || (SetNetCDFState(NetCdf.DEFINE_MODE) != NetCdf.DEFINE_MODE))
            {
                return FALSE;
            }
            if (NetCDF.NcPutAttFloat(this.id, NC_GLOBAL, keyField, NcType.NC_FLOAT, 1, value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }
        /// <summary>
        /// Global float write with a caller-supplied count.
        /// </summary>
        public int AttPut(string keyField, float value, int length)
        {
            if ((this.id == BLANK_ID) || string.IsNullOrEmpty(keyField) || (SetNetCDFState(NetCdf.DEFINE_MODE) != NetCdf.DEFINE_MODE))
            {
                return FALSE;
            }
            if (NetCDF.NcPutAttFloat(this.id, NC_GLOBAL, keyField, NcType.NC_FLOAT, length, value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }

        /// <summary>
        /// Writes one NC_DOUBLE to varid.
        /// </summary>
        public int AttPut(string keyField, int varid, double value)
        {
            if ((this.id == BLANK_ID) || string.IsNullOrEmpty(keyField) || (SetNetCDFState(NetCdf.DEFINE_MODE) != NetCdf.DEFINE_MODE))
            {
                return FALSE;
            }
            if (NetCDF.NcPutAttDouble(this.id, varid, keyField, NcType.NC_DOUBLE, 1, value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }
        /// <summary>
        /// Double write to varid with a caller-supplied count.
        /// </summary>
        public int AttPut(string keyField, int varid, double value, int length)
        {
            if ((this.id == BLANK_ID) || string.IsNullOrEmpty(keyField) || (SetNetCDFState(NetCdf.DEFINE_MODE) != NetCdf.DEFINE_MODE))
            {
                return FALSE;
            }
            if (NetCDF.NcPutAttDouble(this.id, varid, keyField, NcType.NC_DOUBLE, length, value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }
        /// <summary>
        /// Global single double write.
        /// </summary>
        public int AttPut(string keyField, double value)
        {
            if ((this.id == BLANK_ID) || string.IsNullOrEmpty(keyField) || (SetNetCDFState(NetCdf.DEFINE_MODE) != NetCdf.DEFINE_MODE))
            {
                return FALSE;
            }
            if (NetCDF.NcPutAttDouble(this.id, NC_GLOBAL, keyField, NcType.NC_DOUBLE, 1, value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }
        /// <summary>
        /// Global double write with a caller-supplied count.
        /// </summary>
        public int AttPut(string keyField, double value, int length)
        {
            if ((this.id == BLANK_ID) || string.IsNullOrEmpty(keyField) || (SetNetCDFState(NetCdf.DEFINE_MODE) != NetCdf.DEFINE_MODE))
            {
                return FALSE;
            }
            if (NetCDF.NcPutAttDouble(this.id, NC_GLOBAL, keyField, NcType.NC_DOUBLE, length, value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }

        /// <summary>
        /// Defines a variable of the given type over ndims dimensions whose ids are in dims; the
        /// new variable id is not returned, so look it up later by name with VarInquire.
        /// </summary>
        public int VarDef(string keyField, int[] dims, int ndims, NcType type)
        {
            // An ndims of 0 passes the range check and, under NetCDF rules, defines a scalar
            // variable.
            if ((id == BLANK_ID) || string.IsNullOrEmpty(keyField) || (ndims < 0) || (ndims > NC_MAX_DIMS) || (SetNetCDFState(NetCdf.DEFINE_MODE) != NetCdf.DEFINE_MODE))
            {
                return FALSE;
            }
            int varid = BLANK_ID;
            if (NetCDF.NcDefVar(this.id, keyField, type, ndims, dims, ref varid) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }

        /// <summary>
        /// Defines a variable over a single dimension, whose id is dims, passed to the library with
        /// a count of 1.
        /// </summary>
        public int VarDef(string keyField, int dims, NcType type)
        {
            if ((id == BLANK_ID) || string.IsNullOrEmpty(keyField) || (SetNetCDFState(NetCdf.DEFINE_MODE) != NetCdf.DEFINE_MODE))
            {
                return FALSE;
            }
            int varid = BLANK_ID;
            if (NetCDF.NcDefVar(this.id, keyField, type, 1, dims, ref varid) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }

        /// <summary>
        /// Returns the new variable id through varid.
        /// </summary>
        public int VarDef(string keyField, int dims, int ndims, ref int varid, NcType type)
        {
            // Failure to reach define mode returns FALSE before varid is touched.
            if ((id == BLANK_ID) || string.IsNullOrEmpty(keyField) || (SetNetCDFState(NetCdf.DEFINE_MODE) != DEFINE_MODE))
            {
                return FALSE;
            }
            if (NetCDF.NcDefVar(this.id, keyField, type, ndims, dims, ref varid) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }
        /// <summary>
        /// Single-dimension definition that also returns the new variable id through varid.
        /// </summary>
        public int VarDef(string keyField, int dims, ref int varid, NcType type)
        {
            if ((id == BLANK_ID) || string.IsNullOrEmpty(keyField) || (SetNetCDFState(NetCdf.DEFINE_MODE) != DEFINE_MODE))
            {
                return FALSE;
            }
            if (NetCDF.NcDefVar(this.id, keyField, type, 1, dims, ref varid) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }


        /// <summary>
        /// Reads text over a hyperslab described by the start and size arrays, each element cast to
        /// int; if the range read fails, it retries as a single-value read at start.
        /// </summary>
        public int VarGet(string keyField, ref string value, long[] start, long[] size)
        {
            // Switching to data mode here runs NcEnddef on a file still in define mode, which ends
            // its definitions before the read.
            if (SetNetCDFState(NetCdf.DATA_MODE) != NetCdf.DATA_MODE)
            {
                return FALSE;
            }
            int varid = BLANK_ID;
            // VarInquire also rejects a file that is not open and an empty name.
            if (VarInquire(keyField, ref varid) == FALSE)
            {
                return FALSE;
            }
            // Null or empty range arrays return FALSE, but only after the mode switch has already
            // happened.
            if ((size == null) || (start == null))
            {
                return FALSE;
            }

            if ((size.Length <= 0) || (start.Length <= 0))
            {
                return FALSE;
            }

            int[] iStart = new int[start.Length];
            int i;
            for (i = 0; i < start.Length; i++)
            {
                iStart[i] = (int)start[i];
            }
            int[] iSize = new int[size.Length];
            for (int j = 0; j < size.Length; j++)
            {
                iSize[j] = (int)size[j];
            }
            if (NetCDF.NcGetVaraText(this.id, varid, iStart, iSize, ref value) == NC_NOERR)
            {
                return TRUE;
            }
            // Fallback: a failed range read is retried as one element at iStart, so TRUE can mean
            // only a single value was read.
            if (NetCDF.NcGetVar1Text(this.id, varid, iStart, ref value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;

        }

        /// <summary>
        /// Single-index text read: a size above 0 reads size characters from start, while 0 or less
        /// reads one value at start.
        /// </summary>
        public int VarGet(string keyField, ref string value, long start, long size)
        {
            if (SetNetCDFState(NetCdf.DATA_MODE) != NetCdf.DATA_MODE)
            {
                return FALSE;
            }
            int varid = BLANK_ID;
            if (VarInquire(keyField, ref varid) == FALSE)
            {
                return FALSE;
            }
            if (size > 0)
            {
                if (NetCDF.NcGetVaraText(this.id, varid, (int)start, (int)size, ref value) == NC_NOERR)
                {
                    return TRUE;
                }
            }
            else
            {
                //just get a single value.
                if (NetCDF.NcGetVar1Text(this.id, varid, (int)start, ref value) == NC_NOERR)
                {
                    return TRUE;
                }
            }
            return FALSE;
        }

        /// <summary>
        /// The range arguments are passed straight through as start and count; a null array returns
        /// FALSE without reading.
        /// </summary>
        public int VarGet(string keyField, ref short[] value, long start, long count)
        {
            // The mode switch runs before the null check, so even a FALSE result can leave the
            // file in data mode.
            if (SetNetCDFState(NetCdf.DATA_MODE) != NetCdf.DATA_MODE)
            {
                return FALSE;
            }

            int varid = BLANK_ID;
            if (VarInquire(keyField, ref varid) == FALSE)
            {
                return FALSE;
            }
            if (value != null)
            {
                if (NetCDF.NcGetVaraShort(this.id, varid, (int)start, (int)count, ref value) == NC_NOERR)
                {
                    return TRUE;
                }
            }
            return FALSE;
        }
        /// <summary>
        /// A size above 0 goes through the range read into the scalar ref value; 0 or less reads
        /// one int at start.
        /// </summary>
        public int VarGet(string keyField, ref int value, long start, long size)
        {
            if (SetNetCDFState(NetCdf.DATA_MODE) != NetCdf.DATA_MODE)
            {
                return FALSE;
            }
            int varid = BLANK_ID;
            if (VarInquire(keyField, ref varid) == FALSE)
            {
                return FALSE;
            }
            if (size > 0)
            {
                if (NetCDF.NcGetVaraInt(this.id, varid, (int)start, (int)size, ref value) == NC_NOERR)
                {
                    return TRUE;
                }
            }
            else
            {
                if (NetCDF.NcGetVar1Int(this.id, varid, (int)start, ref value) == NC_NOERR)
                {
                    return TRUE;
                }
            }
            return FALSE;
        }

        /// <summary>
        /// A size above 0 reads size values from start into the array; otherwise one value at start
        /// goes through NcGetVar1Int, with the array passed without ref.
        /// </summary>
        public int VarGet(string keyField, ref int[] value, long start, long size)
        {
            if (SetNetCDFState(NetCdf.DATA_MODE) != NetCdf.DATA_MODE)
            {
                return FALSE;
            }

            int varid = BLANK_ID;
            if (VarInquire(keyField, ref varid) == FALSE)
            {
                return FALSE;
            }

            if (size > 0)
            {
                if (NetCDF.NcGetVaraInt(this.id, varid, (int)start, (int)size, ref value) == NC_NOERR)
                {
                    return TRUE;
                }
            }
            else
            {
                if (NetCDF.NcGetVar1Int(this.id, varid, (int)start, value) == NC_NOERR)
                {
                    return TRUE;
                }
            }
            return FALSE;
        }

        /// <summary>
        /// Reads one value at start and returns it through value; this overload skips the name check
        /// in VarInquire and uses NcInqVarid directly.
        /// </summary>
        public int VarGet(string keyField, long start, ref long value)
        {
            if (SetNetCDFState(NetCdf.DATA_MODE) != NetCdf.DATA_MODE)
            {
                return FALSE;
            }
            int varid = BLANK_ID;
            // There is no open-file or empty-name check in this overload, so an unset handle or
            // empty name is left for the library call to reject.
            if (NetCDF.NcInqVarid(this.id, keyField, ref varid) != NC_NOERR)
            {
                return FALSE;
            }
            // The library works on an int: value is cast down to seed it, and on success the
            // 32-bit result is widened back into value.
            int recordValue = (int)value;
            if (NetCDF.NcGetVar1Long(this.id, varid, (int)start, ref recordValue) == NC_NOERR)
            {
                value = recordValue;
                return TRUE;
            }
            return FALSE;
        }

        /// <summary>
        /// Copies value into an int buffer of the same length, reads size values from start into
        /// it, and on success copies them back widened to long.
        /// </summary>
        public int VarGet(string keyField, ref long[] value, long start, long size)
        {
            if (SetNetCDFState(NetCdf.DATA_MODE) != NetCdf.DATA_MODE)
            {
                return FALSE;
            }
            int varid = BLANK_ID;
            if (VarInquire(keyField, ref varid) == FALSE)
            {
                return FALSE;
            }
            if (value != null)
            {
                // An empty array returns FALSE without any read.
                if (value.Length > 0)
                {
                    int[] iValue = new int[value.Length];
                    for (int i = 0; i < value.Length; i++)
                    {
                        iValue[i] = (int)value[i];
                    }
                    if (NetCDF.NcGetVaraLong(this.id, varid, (int)start, (int)size, ref iValue) == NC_NOERR)
                    {
                        // Array.CopyTo performs the int-to-long widening for each element while
                        // copying.
                        iValue.CopyTo(value, 0);
                        return TRUE;
                    }
                }
            }
            return FALSE;
        }

        /// <summary>
        /// A size above 0 uses the range read into the scalar; 0 or less reads one float at start.
        /// </summary>
        public int VarGet(string keyField, ref float value, long start, long size)
        {
            if (SetNetCDFState(NetCdf.DATA_MODE) != NetCdf.DATA_MODE)
            {
                return FALSE;
            }
            int varid = BLANK_ID;
            if (VarInquire(keyField, ref varid) == FALSE)
            {
                return FALSE;
            }
            if (size > 0)
            {
                if (NetCDF.NcGetVaraFloat(this.id, varid, (int)start, (int)size, ref value) == NC_NOERR)
                {
                    return TRUE;
                }
            }
            else
            {
                if (NetCDF.NcGetVar1Float(this.id, varid, (int)start, ref value) == NC_NOERR)
                {
                    return TRUE;
                }
            }
            return FALSE;
        }

        /// <summary>
        /// Reads through a copy of value, so the caller's array is updated only if the read
        /// succeeds; a null or empty array returns FALSE.
        /// </summary>
        public int VarGet(string keyField, ref float[] value, long start, long size)
        {
            if (SetNetCDFState(NetCdf.DATA_MODE) != NetCdf.DATA_MODE)
            {
                return FALSE;
            }
            int varid = BLANK_ID;
            if (VarInquire(keyField, ref varid) == FALSE)
            {
                return FALSE;
            }
            if (value != null)
            {
                if (value.Length > 0)
                {
                    float[] iValue = new float[value.Length];
                    // Seeding the copy with the current contents keeps any elements the read does
                    // not fill at their old values.
                    value.CopyTo(iValue, 0);
                    if (NetCDF.NcGetVaraFloat(this.id, varid, (int)start, (int)size, ref iValue) == NC_NOERR)
                    {
                        iValue.CopyTo(value, 0);
                        return TRUE;
                    }
                }
            }
            return FALSE;
        }

        /// <summary>
        /// A size above 0 uses the range read into the scalar; 0 or less reads one double at start.
        /// </summary>
        public int VarGet(string keyField, ref double value, long start, long size)
        {
            if (SetNetCDFState(NetCdf.DATA_MODE) != NetCdf.DATA_MODE)
            {
                return FALSE;
            }
            int varid = BLANK_ID;
            if (VarInquire(keyField, ref varid) == FALSE)
            {
                return FALSE;
            }
            if (size > 0)
            {
                if (NetCDF.NcGetVaraDouble(this.id, varid, (int)start, (int)size, ref value) == NC_NOERR)
                {
                    return TRUE;
                }
            }
            else
            {
                if (NetCDF.NcGetVar1Double(this.id, varid, (int)start, ref value) == NC_NOERR)
                {
                    return TRUE;
                }
            }
            return FALSE;
        }

        /// <summary>
        /// Checks value for null before any mode change, so a null array leaves the file's mode as
        /// it was.
        /// </summary>
        public int VarGet(string keyField, ref double[] value, long start, long size)
        {
            if (value == null)
            {
                return FALSE;
            }
            if (SetNetCDFState(NetCdf.DATA_MODE) != NetCdf.DATA_MODE)
            {
                return FALSE;
            }

            int varid = BLANK_ID;
            if (VarInquire(keyField, ref varid) == FALSE)
            {
                return FALSE;
            }

            // An empty array returns FALSE; otherwise the read goes through a copy that is written
            // back only on success.
            if (value.Length > 0)
            {
                double[] iValue = new double[value.Length];
                value.CopyTo(iValue, 0);
                if (NetCDF.NcGetVaraDouble(this.id, varid, (int)start, (int)size, ref iValue) == NC_NOERR)
                {
                    iValue.CopyTo(value, 0);
                    return TRUE;
                }
            }
            return FALSE;

        }
        /// <summary>
        /// Fetches type, dimension count, dimension ids and attribute count for varid; the name is
        /// written only into the local keyField parameter, so callers read the other ref values.
        /// </summary>
        public int VarInquire(int varid, string keyField, ref NcType dataType, ref int ndims, ref int[] dimid, ref int natts)
        {
            if ((this.id == BLANK_ID) || (varid == BLANK_ID))
            {
                return FALSE;
            }

            if (NetCDF.NcInqVar(this.id, varid, ref keyField, ref dataType, ref ndims, ref dimid, ref natts) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }
        /// <summary>
        /// Resolves a variable name to its id through varid; most VarGet and VarPut overloads use
        /// it as their existence check.
        /// </summary>
        public int VarInquire(string keyField, ref int varid)
        {
            if ((this.id == BLANK_ID) || string.IsNullOrEmpty(keyField))
            {
                return FALSE;
            }
            if (NetCDF.NcInqVarid(this.id, keyField, ref varid) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }

        /// <summary>
        /// Writes text from a scalar start with per-dimension counts taken from size. A null size
        /// instead writes one value at start, while an empty size array returns FALSE.
        /// </summary>
        public int VarPut(string keyField, string value, long start, long[] size)
        {
            if (SetNetCDFState(NetCdf.DATA_MODE) != NetCdf.DATA_MODE)
            {
                return FALSE;
            }
            int varid = BLANK_ID;
            if (VarInquire(keyField, ref varid) == FALSE)
            {
                return FALSE;
            }

            if (size != null)
            {
                if (size.Length > 0)
                {
                    int[] iSize = new int[size.Length];
                    for (int i = 0; i < size.Length; i++)
                    {
                        iSize[i] = (int)size[i];
                    }
                    if (NetCDF.NcPutVaraText(this.id, varid, (int)start, iSize, value) == NC_NOERR)
                    {
                        return TRUE;
                    }
                }
            }
            else
            {
                if (NetCDF.NcPutVar1Text(this.id, varid, (int)start, value) == NC_NOERR)
                {
                    return TRUE;
                }
            }
            return FALSE;
        }
        /// <summary>
        /// Writes text over a hyperslab given by origin and size. A null size writes one value at
        /// index 0, and a null origin returns FALSE without writing.
        /// </summary>
        public int VarPut(string keyField, string value, long[] origin, long[] size)
        {
            if (SetNetCDFState(NetCdf.DATA_MODE) != NetCdf.DATA_MODE)
            {
                return FALSE;
            }
            int varid = BLANK_ID;
            if (VarInquire(keyField, ref varid) == FALSE)
            {
                return FALSE;
            }

            if (size != null)
            {
                if (size.Length > 0)
                {
                    int[] iSize = new int[size.Length];
                    for (int i = 0; i < size.Length; i++)
                    {
                        iSize[i] = (int)size[i];
                    }
                    if (origin != null)
                    {
                        int[] iOrigin = new int[origin.Length];
                        for (int j = 0; j < origin.Length; j++)
                        {
                            iOrigin[j] = (int)origin[j];
                        }
                        if (NetCDF.NcPutVaraText(this.id, varid, iOrigin, iSize, value) == NC_NOERR)
                        {
                            return TRUE;
                        }
                    }
                }
            }
            else
            {
                if (NetCDF.NcPutVar1Text(this.id, varid, 0, value) == NC_NOERR)
                {
                    return TRUE;
                }
            }

            return FALSE;
        }

        /// <summary>
        /// A size above 1 writes size characters from start; 1 or less writes a single value at
        /// start, so a size of 3 takes the range path and a size of 1 the single-value path.
        /// </summary>
        public int VarPut(string keyField, string value, long start, long size)
        {
            if (SetNetCDFState(NetCdf.DATA_MODE) != NetCdf.DATA_MODE)
            {
                return FALSE;
            }
            int varid = BLANK_ID;
            if (VarInquire(keyField, ref varid) == FALSE)
            {
                return FALSE;
            }

            if (size > 1)
            {
                if (NetCDF.NcPutVaraText(this.id, varid, (int)start, (int)size, value) == NC_NOERR)
                {
                    return TRUE;
                }
            }
            else
            {
                if (NetCDF.NcPutVar1Text(this.id, varid, (int)start, value) == NC_NOERR)
                {
                    return TRUE;
                }
            }
            return FALSE;
        }

        /// <summary>
        /// size is checked for null before any mode change; an empty size array falls back to
        /// writing one short at start.
        /// </summary>
        public int VarPut(string keyField, short value, long start, long[] size)
        {
            if (size == null)
            {
                return FALSE;
            }

            if (SetNetCDFState(NetCdf.DATA_MODE) != NetCdf.DATA_MODE)
            {
                return FALSE;
            }
            int varid = BLANK_ID;
            if (VarInquire(keyField, ref varid) == FALSE)
            {
                return FALSE;
            }
            if (size.Length > 0)
            {
                int[] iSize = new int[size.Length];
                for (int i = 0; i < size.Length; i++)
                {
                    iSize[i] = (int)size[i];
                }
                if (NetCDF.NcPutVaraShort(this.id, varid, (int)start, iSize, value) == NC_NOERR)
                {
                    return TRUE;
                }
            }
            else
            {
                if (NetCDF.NcPutVar1Short(this.id, varid, (int)start, value) == NC_NOERR)
                {
                    return TRUE;
                }
            }
            return FALSE;
        }
        /// <summary>
        /// A size above 1 writes a range of the array from start; otherwise the array goes to the
        /// single-value write at start.
        /// </summary>
        public int VarPut(string keyField, short[] value, long start, long size)
        {
            if (SetNetCDFState(NetCdf.DATA_MODE) != NetCdf.DATA_MODE)
            {
                return FALSE;
            }
            int varid = BLANK_ID;
            if (VarInquire(keyField, ref varid) == FALSE)
            {
                return FALSE;
            }
            if (size > 1)
            {
                if (NetCDF.NcPutVaraShort(this.id, varid, (int)start, (int)size, value) == NC_NOERR)
                {
                    return TRUE;
                }
            }
            else
            {
                if (NetCDF.NcPutVar1Short(this.id, varid, (int)start, value) == NC_NOERR)
                {
                    return TRUE;
                }
            }
            return FALSE;
        }

        /// <summary>
        /// Int write: counts come from size, and a null size writes one value at start, while an
        /// empty array returns FALSE.
        /// </summary>
        public int VarPut(string keyField, int value, long start, long[] size)
        {
            if (SetNetCDFState(NetCdf.DATA_MODE) != NetCdf.DATA_MODE)
            {
                return FALSE;
            }
            int varid = BLANK_ID;
            if (VarInquire(keyField, ref varid) == FALSE)
            {
                return FALSE;
            }

            if (size != null)
            {
                if (size.Length > 0)
                {
                    int[] iSize = new int[size.Length];
                    for (int i = 0; i < size.Length; i++)
                    {
                        iSize[i] = (int)size[i];
                    }
                    if (NetCDF.NcPutVaraInt(this.id, varid, (int)start, iSize, value) == NC_NOERR)
                    {
                        return TRUE;
                    }
                }
            }
            else
            {
                if (NetCDF.NcPutVar1Int(this.id, varid, (int)start, value) == NC_NOERR)
                {
                    return TRUE;
                }
            }
            return FALSE;
        }


        /// <summary>
        /// A size above 1 writes a range of the int array from start; otherwise a single value is
        /// written at start.
        /// </summary>
        public int VarPut(string keyField, int[] value, long start, long size)
        {
            if (SetNetCDFState(NetCdf.DATA_MODE) != NetCdf.DATA_MODE)
            {
                return FALSE;
            }
            int varid = BLANK_ID;
            if (VarInquire(keyField, ref varid) == FALSE)
            {
                return FALSE;
            }

            if (size > 1)
            {
                if (NetCDF.NcPutVaraInt(this.id, varid, (int)start, (int)size, value) == NC_NOERR)
                {
                    return TRUE;
                }
            }
            else
            {
                if (NetCDF.NcPutVar1Int(this.id, varid, (int)start, value) == NC_NOERR)
                {
                    return TRUE;
                }
            }
            return FALSE;
        }

        /// <summary>
        /// Only a range write: value is cast to int and written with the counts in size. A null
        /// size returns FALSE, while an empty size array is still passed to the library.
        /// </summary>
        public int VarPut(string keyField, long value, long start, long[] size)
        {
            if (SetNetCDFState(NetCdf.DATA_MODE) != NetCdf.DATA_MODE)
            {
                return FALSE;
            }
            int varid = BLANK_ID;
            if (VarInquire(keyField, ref varid) == FALSE)
            {
                return FALSE;
            }

            if (size != null)
            {
                int[] iSize = new int[size.Length];
                for (int i = 0; i < size.Length; i++)
                {
                    iSize[i] = (int)size[i];
                }
                if (NetCDF.NcPutVaraLong(this.id, varid, (int)start, iSize, (int)value) == NC_NOERR)
                {
                    return TRUE;
                }
            }
            return FALSE;
        }

        /// <summary>
        /// A null size is rejected before any mode change; an empty size array is still passed to
        /// the range write.
        /// </summary>
        public int VarPut(string keyField, float value, long start, long[] size)
        {
            if (size == null)
            {
                return FALSE;
            }
            if (SetNetCDFState(NetCdf.DATA_MODE) != NetCdf.DATA_MODE)
            {
                return FALSE;
            }
            int varid = BLANK_ID;
            if (VarInquire(keyField, ref varid) == FALSE)
            {
                return FALSE;
            }
            int[] iSize = new int[size.Length];
            for (int i = 0; i < size.Length; i++)
            {
                iSize[i] = (int)size[i];
            }
            if (NetCDF.NcPutVaraFloat(this.id, varid, (int)start, iSize, value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }

        /// <summary>
        /// A null or empty size returns FALSE, and there is no single-value fallback in this
        /// overload.
        /// </summary>
        public int VarPut(string keyField, double value, long start, long[] size)
        {
            if (SetNetCDFState(NetCdf.DATA_MODE) != NetCdf.DATA_MODE)
            {
                return FALSE;
            }
            int varid = BLANK_ID;
            if (VarInquire(keyField, ref varid) == FALSE)
            {
                return FALSE;
            }

            if (size != null)
            {
                if (size.Length > 0)
                {
                    int[] iSize = new int[size.Length];
                    for (int i = 0; i < size.Length; i++)
                    {
                        iSize[i] = (int)size[i];
                    }
                    if (NetCDF.NcPutVaraDouble(this.id, varid, (int)start, iSize, value) == NC_NOERR)
                    {
                        return TRUE;
                    }
                }
            }
            return FALSE;
        }

        /// <summary>
        /// Writes one double at start with the single-value call.
        /// </summary>
        public int VarPut(string keyField, double value, long start)
        {
            if (SetNetCDFState(NetCdf.DATA_MODE) != NetCdf.DATA_MODE)
            {
                return FALSE;
            }
            int varid = BLANK_ID;
            if (VarInquire(keyField, ref varid) == FALSE)
            {
                return FALSE;
            }
            if (NetCDF.NcPutVar1Double(this.id, varid, (int)start, value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }

        /// <summary>
        /// Writes one long as a range of count 1 at start, cast to int, unlike the single-value
        /// call the double overload uses.
        /// </summary>
        public int VarPut(string keyField, long value, long start)
        {
            if (SetNetCDFState(NetCdf.DATA_MODE) != NetCdf.DATA_MODE)
            {
                return FALSE;
            }
            int varid = BLANK_ID;
            if (VarInquire(keyField, ref varid) == FALSE)
            {
                return FALSE;
            }
            if (NetCDF.NcPutVaraLong(this.id, varid, (int)start, 1, (int)value) == NC_NOERR)
            {
                return TRUE;
            }
            return FALSE;
        }
        #endregion
    }
}
