// Stand-in for the ThermoFisher.Foundation.NetCDF wrapper: a thin P/Invoke layer over Debian's
// netCDF-C library (libnetcdf.so.19). Each NetCDF.Ncxxx member calls the matching nc_xxx function
// and returns its status (0 = NC_NOERR); the "Long" members use the int forms of the C API.
// Only the members and overloads that LibraryManager.NetCdf and ANDIFile call are declared.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ThermoFisher.Foundation.NetCDF
{
    /// <summary>
    /// netCDF-C external type codes (nc_type), under both spellings the callers use.
    /// </summary>
    public enum NcType
    {
        NcChar = 2,
        NC_SHORT = 3,
        NcShort = 3,
        NC_INT = 4,
        NcInt = 4,
        NC_FLOAT = 5,
        NC_DOUBLE = 6,
        NcDouble = 6
    }

    /// <summary>
    /// Static wrapper over netCDF-C. size_t arguments are passed as native-size IntPtr values
    /// and arrays. The scalar start, count and index overloads address dimension 0; any further
    /// dimensions of the variable get start 0 and count 1. Text is stored one byte per character
    /// (ISO-8859-1), padded with NUL up to the count asked, and text read back ends at the first NUL.
    /// </summary>
    public static class NetCDF
    {
        private const string Library = "libnetcdf.so.19";
        private const int NC_NOERR = 0;
        private const int NC_EINVAL = -36;
        private const int NC_MAX_NAME = 256;
        private const int NC_MAX_VAR_DIMS = 1024;

        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        #region File
        public static int NcCreate(string path, int cmode, ref int ncid)
        {
            return nc_create(path, cmode, ref ncid);
        }

        public static int NcOpen(string path, int mode, ref int ncid)
        {
            return nc_open(path, mode, ref ncid);
        }

        /// <summary>
        /// Sets the fill mode; the previous mode is dropped.
        /// </summary>
        public static int NcSetFill(int ncid, int fillmode)
        {
            int oldMode = 0;
            return nc_set_fill(ncid, fillmode, ref oldMode);
        }

        public static int NcEnddef(int ncid)
        {
            return nc_enddef(ncid);
        }

        public static int NcRedef(int ncid)
        {
            return nc_redef(ncid);
        }

        public static int NcClose(int ncid)
        {
            return nc_close(ncid);
        }

        public static int Ncinquire(int ncid, ref int ndims, ref int nvars, ref int ngatts, ref int unlimdimid)
        {
            return nc_inq(ncid, ref ndims, ref nvars, ref ngatts, ref unlimdimid);
        }

        public static string NcInqLibvers()
        {
            // The library owns the returned string, so it is copied and not freed.
            return Marshal.PtrToStringAnsi(nc_inq_libvers());
        }
        #endregion

        #region Dimensions and variables
        public static int NcDefDim(int ncid, string name, int len, ref int dimid)
        {
            return nc_def_dim(ncid, name, new IntPtr(len), ref dimid);
        }

        /// <summary>
        /// The name is only read; it is passed by reference because the callers do so.
        /// </summary>
        public static int NcInqDimid(int ncid, ref string name, ref int dimid)
        {
            return nc_inq_dimid(ncid, name, ref dimid);
        }

        /// <summary>
        /// Replaces name with the dimension's name and len with its length.
        /// </summary>
        public static int NcInqDim(int ncid, int dimid, ref string name, ref int len)
        {
            byte[] buffer = new byte[NC_MAX_NAME + 1];
            IntPtr length = new IntPtr(len);
            int status = nc_inq_dim(ncid, dimid, buffer, ref length);
            if (status == NC_NOERR)
            {
                name = Decode(buffer, Encoding.UTF8);
                len = (int)length.ToInt64();
            }
            return status;
        }

        public static int NcInqVarid(int ncid, string name, ref int varid)
        {
            return nc_inq_varid(ncid, name, ref varid);
        }

        /// <summary>
        /// Replaces name with the variable's name. The dimension ids are copied into dimids, which
        /// is replaced by a new array when it is missing or too short.
        /// </summary>
        public static int NcInqVar(int ncid, int varid, ref string name, ref NcType xtype, ref int ndims, ref int[] dimids, ref int natts)
        {
            byte[] buffer = new byte[NC_MAX_NAME + 1];
            int[] ids = new int[NC_MAX_VAR_DIMS];
            int count = ndims;
            int status = nc_inq_var(ncid, varid, buffer, ref xtype, ref count, ids, ref natts);
            if (status == NC_NOERR)
            {
                name = Decode(buffer, Encoding.UTF8);
                ndims = count;
                if ((dimids == null) || (dimids.Length < count))
                {
                    dimids = new int[count];
                }
                Array.Copy(ids, dimids, count);
            }
            return status;
        }

        public static int NcDefVar(int ncid, string name, NcType xtype, int ndims, int[] dimids, ref int varid)
        {
            if ((dimids == null) || (dimids.Length < ndims))
            {
                // The stub returns NC_EINVAL (-36) on its own when dimids is null or shorter than
                // ndims, so netCDF-C's nc_def_var is never reached; nc_def_var itself takes the
                // array as given and does no such length check.
                return NC_EINVAL;
            }
            return nc_def_var(ncid, name, xtype, ndims, dimids, ref varid);
        }

        /// <summary>
        /// Variable over a single dimension id, so ndims can only be 0 or 1.
        /// </summary>
        public static int NcDefVar(int ncid, string name, NcType xtype, int ndims, int dimid, ref int varid)
        {
            if (ndims > 1)
            {
                return NC_EINVAL;
            }
            return nc_def_var(ncid, name, xtype, ndims, new int[] { dimid }, ref varid);
        }
        #endregion

        #region Attributes
        public static int NcInqAtt(int ncid, int varid, string name, ref NcType xtype, ref int len)
        {
            IntPtr length = new IntPtr(len);
            int status = nc_inq_att(ncid, varid, name, ref xtype, ref length);
            len = (int)length.ToInt64();
            return status;
        }

        /// <summary>
        /// Replaces value with the attribute text, up to its first NUL.
        /// </summary>
        public static int NcGetAttText(int ncid, int varid, string name, ref string value)
        {
            int len;
            int status = AttLength(ncid, varid, name, out len);
            if (status != NC_NOERR)
            {
                return status;
            }
            byte[] buffer = new byte[len];
            status = nc_get_att_text(ncid, varid, name, buffer);
            if (status == NC_NOERR)
            {
                value = Decode(buffer, Latin1);
            }
            return status;
        }

        /// <summary>
        /// Reads the first value of the attribute as short.
        /// </summary>
        public static int NcGetAttShort(int ncid, int varid, string name, ref short value)
        {
            int len;
            int status = AttLength(ncid, varid, name, out len);
            if (status != NC_NOERR)
            {
                return status;
            }
            // netCDF-C's nc_get_att_short fills the caller's array with every value of the
            // attribute. Here all len values go into a scratch buffer and only buffer[0] is handed
            // back. An attribute of length 0 leaves the caller's value untouched, while the status
            // still reports success.
            short[] buffer = new short[Math.Max(len, 1)];
            status = nc_get_att_short(ncid, varid, name, buffer);
            if ((status == NC_NOERR) && (len > 0))
            {
                value = buffer[0];
            }
            return status;
        }

        /// <summary>
        /// Reads the first value of the attribute as int.
        /// </summary>
        public static int NcGetAttLong(int ncid, int varid, string name, ref int value)
        {
            int len;
            int status = AttLength(ncid, varid, name, out len);
            if (status != NC_NOERR)
            {
                return status;
            }
            int[] buffer = new int[Math.Max(len, 1)];
            status = nc_get_att_int(ncid, varid, name, buffer);
            if ((status == NC_NOERR) && (len > 0))
            {
                value = buffer[0];
            }
            return status;
        }

        public static int NcGetAttFloat(int ncid, int varid, string name, ref float value)
        {
            int len;
            int status = AttLength(ncid, varid, name, out len);
            if (status != NC_NOERR)
            {
                return status;
            }
            float[] buffer = new float[Math.Max(len, 1)];
            status = nc_get_att_float(ncid, varid, name, buffer);
            if ((status == NC_NOERR) && (len > 0))
            {
                value = buffer[0];
            }
            return status;
        }

        public static int NcGetAttDouble(int ncid, int varid, string name, ref double value)
        {
            int len;
            int status = AttLength(ncid, varid, name, out len);
            if (status != NC_NOERR)
            {
                return status;
            }
            double[] buffer = new double[Math.Max(len, 1)];
            status = nc_get_att_double(ncid, varid, name, buffer);
            if ((status == NC_NOERR) && (len > 0))
            {
                value = buffer[0];
            }
            return status;
        }

        /// <summary>
        /// Writes len characters: the text is cut or padded with NUL to that length.
        /// </summary>
        public static int NcPutAttText(int ncid, int varid, string name, int len, string value)
        {
            return nc_put_att_text(ncid, varid, name, new IntPtr(len), Encode(value, len));
        }

        /// <summary>
        /// The numeric attribute writers store len copies of the one value given.
        /// </summary>
        public static int NcPutAttShort(int ncid, int varid, string name, NcType xtype, int len, short value)
        {
            return nc_put_att_short(ncid, varid, name, xtype, new IntPtr(len), Fill(value, len));
        }

        public static int NcPutAttLong(int ncid, int varid, string name, NcType xtype, int len, int value)
        {
            return nc_put_att_int(ncid, varid, name, xtype, new IntPtr(len), Fill(value, len));
        }

        public static int NcPutAttFloat(int ncid, int varid, string name, NcType xtype, int len, float value)
        {
            return nc_put_att_float(ncid, varid, name, xtype, new IntPtr(len), Fill(value, len));
        }

        public static int NcPutAttDouble(int ncid, int varid, string name, NcType xtype, int len, double value)
        {
            return nc_put_att_double(ncid, varid, name, xtype, new IntPtr(len), Fill(value, len));
        }
        #endregion

        #region Reading variables
        /// <summary>
        /// Replaces value with the text read, up to its first NUL.
        /// </summary>
        public static int NcGetVaraText(int ncid, int varid, int[] start, int[] count, ref string value)
        {
            IntPtr[] counts = Sizes(ncid, varid, count, 1);
            byte[] buffer = new byte[Elements(counts)];
            int status = nc_get_vara_text(ncid, varid, Sizes(ncid, varid, start, 0), counts, buffer);
            if (status == NC_NOERR)
            {
                value = Decode(buffer, Latin1);
            }
            return status;
        }

        public static int NcGetVaraText(int ncid, int varid, int start, int count, ref string value)
        {
            return NcGetVaraText(ncid, varid, new int[] { start }, new int[] { count }, ref value);
        }

        /// <summary>
        /// Replaces value with the one character read, or an empty string for NUL.
        /// </summary>
        public static int NcGetVar1Text(int ncid, int varid, int[] index, ref string value)
        {
            byte[] buffer = new byte[1];
            int status = nc_get_var1_text(ncid, varid, Sizes(ncid, varid, index, 0), buffer);
            if (status == NC_NOERR)
            {
                value = Decode(buffer, Latin1);
            }
            return status;
        }

        public static int NcGetVar1Text(int ncid, int varid, int index, ref string value)
        {
            return NcGetVar1Text(ncid, varid, new int[] { index }, ref value);
        }

        /// <summary>
        /// Reads count values into the caller's array, which must hold them.
        /// </summary>
        public static int NcGetVaraShort(int ncid, int varid, int start, int count, ref short[] values)
        {
            IntPtr[] counts = Sizes(ncid, varid, new int[] { count }, 1);
            if ((values == null) || (values.Length < Elements(counts)))
            {
                return NC_EINVAL;
            }
            return nc_get_vara_short(ncid, varid, Sizes(ncid, varid, new int[] { start }, 0), counts, values);
        }

        /// <summary>
        /// Returns the first of the count values read.
        /// </summary>
        public static int NcGetVaraInt(int ncid, int varid, int start, int count, ref int value)
        {
            IntPtr[] counts = Sizes(ncid, varid, new int[] { count }, 1);
            int[] buffer = new int[Elements(counts)];
            int status = nc_get_vara_int(ncid, varid, Sizes(ncid, varid, new int[] { start }, 0), counts, buffer);
            if (status == NC_NOERR)
            {
                // When count is 0, Elements still makes a one-element buffer, but netCDF-C reads
                // nothing into it, so value is overwritten with 0 from the fresh buffer. netCDF-C
                // itself writes nothing to the caller's memory in that case.
                value = buffer[0];
            }
            return status;
        }

        public static int NcGetVaraInt(int ncid, int varid, int start, int count, ref int[] values)
        {
            IntPtr[] counts = Sizes(ncid, varid, new int[] { count }, 1);
            if ((values == null) || (values.Length < Elements(counts)))
            {
                return NC_EINVAL;
            }
            return nc_get_vara_int(ncid, varid, Sizes(ncid, varid, new int[] { start }, 0), counts, values);
        }

        public static int NcGetVar1Int(int ncid, int varid, int index, ref int value)
        {
            int[] buffer = new int[1];
            int status = nc_get_var1_int(ncid, varid, Sizes(ncid, varid, new int[] { index }, 0), buffer);
            if (status == NC_NOERR)
            {
                value = buffer[0];
            }
            return status;
        }

        /// <summary>
        /// Reads one value into values[0].
        /// </summary>
        public static int NcGetVar1Int(int ncid, int varid, int index, int[] values)
        {
            if ((values == null) || (values.Length < 1))
            {
                return NC_EINVAL;
            }
            return nc_get_var1_int(ncid, varid, Sizes(ncid, varid, new int[] { index }, 0), values);
        }

        public static int NcGetVar1Long(int ncid, int varid, int index, ref int value)
        {
            return NcGetVar1Int(ncid, varid, index, ref value);
        }

        public static int NcGetVaraLong(int ncid, int varid, int start, int count, ref int[] values)
        {
            return NcGetVaraInt(ncid, varid, start, count, ref values);
        }

        /// <summary>
        /// Returns the first of the count values read.
        /// </summary>
        public static int NcGetVaraFloat(int ncid, int varid, int start, int count, ref float value)
        {
            IntPtr[] counts = Sizes(ncid, varid, new int[] { count }, 1);
            float[] buffer = new float[Elements(counts)];
            int status = nc_get_vara_float(ncid, varid, Sizes(ncid, varid, new int[] { start }, 0), counts, buffer);
            if (status == NC_NOERR)
            {
                value = buffer[0];
            }
            return status;
        }

        public static int NcGetVaraFloat(int ncid, int varid, int start, int count, ref float[] values)
        {
            IntPtr[] counts = Sizes(ncid, varid, new int[] { count }, 1);
            if ((values == null) || (values.Length < Elements(counts)))
            {
                return NC_EINVAL;
            }
            return nc_get_vara_float(ncid, varid, Sizes(ncid, varid, new int[] { start }, 0), counts, values);
        }

        public static int NcGetVar1Float(int ncid, int varid, int index, ref float value)
        {
            float[] buffer = new float[1];
            int status = nc_get_var1_float(ncid, varid, Sizes(ncid, varid, new int[] { index }, 0), buffer);
            if (status == NC_NOERR)
            {
                value = buffer[0];
            }
            return status;
        }

        /// <summary>
        /// Returns the first of the count values read.
        /// </summary>
        public static int NcGetVaraDouble(int ncid, int varid, int start, int count, ref double value)
        {
            IntPtr[] counts = Sizes(ncid, varid, new int[] { count }, 1);
            double[] buffer = new double[Elements(counts)];
            int status = nc_get_vara_double(ncid, varid, Sizes(ncid, varid, new int[] { start }, 0), counts, buffer);
            if (status == NC_NOERR)
            {
                value = buffer[0];
            }
            return status;
        }

        public static int NcGetVaraDouble(int ncid, int varid, int start, int count, ref double[] values)
        {
            IntPtr[] counts = Sizes(ncid, varid, new int[] { count }, 1);
            if ((values == null) || (values.Length < Elements(counts)))
            {
                return NC_EINVAL;
            }
            return nc_get_vara_double(ncid, varid, Sizes(ncid, varid, new int[] { start }, 0), counts, values);
        }

        public static int NcGetVar1Double(int ncid, int varid, int index, ref double value)
        {
            double[] buffer = new double[1];
            int status = nc_get_var1_double(ncid, varid, Sizes(ncid, varid, new int[] { index }, 0), buffer);
            if (status == NC_NOERR)
            {
                value = buffer[0];
            }
            return status;
        }
        #endregion

        #region Writing variables
        /// <summary>
        /// Writes as many characters as the counts cover: the text is cut or padded with NUL.
        /// </summary>
        public static int NcPutVaraText(int ncid, int varid, int[] start, int[] count, string value)
        {
            IntPtr[] counts = Sizes(ncid, varid, count, 1);
            return nc_put_vara_text(ncid, varid, Sizes(ncid, varid, start, 0), counts, Encode(value, Elements(counts)));
        }

        public static int NcPutVaraText(int ncid, int varid, int start, int[] count, string value)
        {
            return NcPutVaraText(ncid, varid, new int[] { start }, count, value);
        }

        public static int NcPutVaraText(int ncid, int varid, int start, int count, string value)
        {
            return NcPutVaraText(ncid, varid, new int[] { start }, new int[] { count }, value);
        }

        /// <summary>
        /// Writes the first character of value, or NUL for an empty string.
        /// </summary>
        public static int NcPutVar1Text(int ncid, int varid, int index, string value)
        {
            return nc_put_var1_text(ncid, varid, Sizes(ncid, varid, new int[] { index }, 0), Encode(value, 1));
        }

        /// <summary>
        /// The scalar-value writers store the one value given in every place the counts cover.
        /// </summary>
        public static int NcPutVaraShort(int ncid, int varid, int start, int[] count, short value)
        {
            IntPtr[] counts = Sizes(ncid, varid, count, 1);
            return nc_put_vara_short(ncid, varid, Sizes(ncid, varid, new int[] { start }, 0), counts, Fill(value, Elements(counts)));
        }

        /// <summary>
        /// Writes the first count values of the caller's array, which must hold them.
        /// </summary>
        public static int NcPutVaraShort(int ncid, int varid, int start, int count, short[] values)
        {
            IntPtr[] counts = Sizes(ncid, varid, new int[] { count }, 1);
            if ((values == null) || (values.Length < Elements(counts)))
            {
                return NC_EINVAL;
            }
            return nc_put_vara_short(ncid, varid, Sizes(ncid, varid, new int[] { start }, 0), counts, values);
        }

        public static int NcPutVar1Short(int ncid, int varid, int index, short value)
        {
            return NcPutVar1Short(ncid, varid, index, new short[] { value });
        }

        /// <summary>
        /// Writes values[0].
        /// </summary>
        public static int NcPutVar1Short(int ncid, int varid, int index, short[] values)
        {
            if ((values == null) || (values.Length < 1))
            {
                return NC_EINVAL;
            }
            return nc_put_var1_short(ncid, varid, Sizes(ncid, varid, new int[] { index }, 0), values);
        }

        public static int NcPutVaraInt(int ncid, int varid, int start, int[] count, int value)
        {
            IntPtr[] counts = Sizes(ncid, varid, count, 1);
            return nc_put_vara_int(ncid, varid, Sizes(ncid, varid, new int[] { start }, 0), counts, Fill(value, Elements(counts)));
        }

        public static int NcPutVaraInt(int ncid, int varid, int start, int count, int[] values)
        {
            IntPtr[] counts = Sizes(ncid, varid, new int[] { count }, 1);
            if ((values == null) || (values.Length < Elements(counts)))
            {
                return NC_EINVAL;
            }
            return nc_put_vara_int(ncid, varid, Sizes(ncid, varid, new int[] { start }, 0), counts, values);
        }

        public static int NcPutVar1Int(int ncid, int varid, int index, int value)
        {
            return NcPutVar1Int(ncid, varid, index, new int[] { value });
        }

        /// <summary>
        /// Writes values[0].
        /// </summary>
        public static int NcPutVar1Int(int ncid, int varid, int index, int[] values)
        {
            if ((values == null) || (values.Length < 1))
            {
                return NC_EINVAL;
            }
            return nc_put_var1_int(ncid, varid, Sizes(ncid, varid, new int[] { index }, 0), values);
        }

        public static int NcPutVaraLong(int ncid, int varid, int start, int[] count, int value)
        {
            return NcPutVaraInt(ncid, varid, start, count, value);
        }

        public static int NcPutVaraLong(int ncid, int varid, int start, int count, int value)
        {
            return NcPutVaraInt(ncid, varid, start, new int[] { count }, value);
        }

        public static int NcPutVaraFloat(int ncid, int varid, int start, int[] count, float value)
        {
            IntPtr[] counts = Sizes(ncid, varid, count, 1);
            return nc_put_vara_float(ncid, varid, Sizes(ncid, varid, new int[] { start }, 0), counts, Fill(value, Elements(counts)));
        }

        public static int NcPutVaraDouble(int ncid, int varid, int start, int[] count, double value)
        {
            IntPtr[] counts = Sizes(ncid, varid, count, 1);
            return nc_put_vara_double(ncid, varid, Sizes(ncid, varid, new int[] { start }, 0), counts, Fill(value, Elements(counts)));
        }

        public static int NcPutVar1Double(int ncid, int varid, int index, double value)
        {
            return nc_put_var1_double(ncid, varid, Sizes(ncid, varid, new int[] { index }, 0), new double[] { value });
        }
        #endregion

        #region Marshalling
        /// <summary>
        /// Builds a size_t start, count or index array with one entry per dimension of the
        /// variable; dimensions the caller did not give get rest (0 for a start, 1 for a count).
        /// When the variable is unknown the caller's values are passed on and the library reports
        /// the error.
        /// </summary>
        private static IntPtr[] Sizes(int ncid, int varid, int[] values, int rest)
        {
            int ndims = 0;
            // netCDF-C expects the caller to pass one start and count entry per dimension. The
            // stub looks up the variable's shape instead. For example, a 2-D variable read with
            // start 5 and count 10 is sent start {5, 0} and count {10, 1}, while extra caller
            // entries beyond ndims are ignored.
            if (nc_inq_varndims(ncid, varid, ref ndims) != NC_NOERR)
            {
                ndims = (values == null) ? 0 : values.Length;
            }
            IntPtr[] sizes = new IntPtr[ndims];
            for (int i = 0; i < ndims; i++)
            {
                // A negative value widens to a huge size_t, which the library rejects.
                sizes[i] = new IntPtr(((values != null) && (i < values.Length)) ? values[i] : rest);
            }
            return sizes;
        }

        /// <summary>
        /// Number of values a count array covers, at least 1 so a buffer can always be made.
        /// </summary>
        private static int Elements(IntPtr[] counts)
        {
            long product = 1;
            foreach (IntPtr count in counts)
            {
                product *= count.ToInt64();
            }
            // The result is never below 1, so a zero count still yields a one-element buffer for
            // the library to point at. A product above int.MaxValue is cut to int.MaxValue,
            // whereas netCDF-C counts in size_t.
            return (int)Math.Max(1, Math.Min(product, int.MaxValue));
        }

        private static int AttLength(int ncid, int varid, string name, out int len)
        {
            IntPtr length = IntPtr.Zero;
            int status = nc_inq_attlen(ncid, varid, name, ref length);
            len = (int)length.ToInt64();
            return status;
        }

        /// <summary>
        /// The text as length bytes, cut or padded with NUL.
        /// </summary>
        private static byte[] Encode(string value, int length)
        {
            // netCDF-C's text writers store exactly the bytes passed. Here null and empty text
            // both become a single NUL byte when length is 0 or 1, and longer text is cut, so
            // "ABCDE" with length 3 is stored as "ABC".
            byte[] bytes = new byte[Math.Max(length, 1)];
            if (!string.IsNullOrEmpty(value))
            {
                Latin1.GetBytes(value, 0, Math.Min(value.Length, bytes.Length), bytes, 0);
            }
            return bytes;
        }

        /// <summary>
        /// The bytes up to the first NUL as a string.
        /// </summary>
        private static string Decode(byte[] bytes, Encoding encoding)
        {
            // netCDF-C's text readers return the raw bytes, with no terminator and with any
            // embedded NULs kept. The stub stops at the first NUL, so stored bytes "AB", NUL, "CD"
            // come back as "AB" and the rest is lost.
            int end = Array.IndexOf(bytes, (byte)0);
            return encoding.GetString(bytes, 0, (end < 0) ? bytes.Length : end);
        }

        private static T[] Fill<T>(T value, int length)
        {
            // netCDF-C's numeric writers take len separate values from an array. The stub repeats
            // one value instead, so a length of 3 with value 7 writes 7, 7, 7. A length of 0 still
            // gives one slot, which the library then does not read.
            T[] values = new T[Math.Max(length, 1)];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = value;
            }
            return values;
        }
        #endregion

        #region netCDF-C
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_create(string path, int cmode, ref int ncidp);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_open(string path, int mode, ref int ncidp);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_set_fill(int ncid, int fillmode, ref int old_modep);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_enddef(int ncid);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_redef(int ncid);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_close(int ncid);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_inq(int ncid, ref int ndimsp, ref int nvarsp, ref int nattsp, ref int unlimdimidp);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr nc_inq_libvers();

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_def_dim(int ncid, string name, IntPtr len, ref int idp);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_inq_dimid(int ncid, string name, ref int idp);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_inq_dim(int ncid, int dimid, byte[] name, ref IntPtr lenp);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_inq_varid(int ncid, string name, ref int varidp);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_inq_var(int ncid, int varid, byte[] name, ref NcType xtypep, ref int ndimsp, int[] dimidsp, ref int nattsp);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_inq_varndims(int ncid, int varid, ref int ndimsp);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_def_var(int ncid, string name, NcType xtype, int ndims, int[] dimidsp, ref int varidp);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_inq_att(int ncid, int varid, string name, ref NcType xtypep, ref IntPtr lenp);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_inq_attlen(int ncid, int varid, string name, ref IntPtr lenp);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_get_att_text(int ncid, int varid, string name, byte[] value);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_get_att_short(int ncid, int varid, string name, short[] value);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_get_att_int(int ncid, int varid, string name, int[] value);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_get_att_float(int ncid, int varid, string name, float[] value);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_get_att_double(int ncid, int varid, string name, double[] value);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_put_att_text(int ncid, int varid, string name, IntPtr len, byte[] op);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_put_att_short(int ncid, int varid, string name, NcType xtype, IntPtr len, short[] op);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_put_att_int(int ncid, int varid, string name, NcType xtype, IntPtr len, int[] op);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_put_att_float(int ncid, int varid, string name, NcType xtype, IntPtr len, float[] op);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_put_att_double(int ncid, int varid, string name, NcType xtype, IntPtr len, double[] op);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_get_vara_text(int ncid, int varid, IntPtr[] startp, IntPtr[] countp, byte[] ip);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_get_var1_text(int ncid, int varid, IntPtr[] indexp, byte[] ip);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_get_vara_short(int ncid, int varid, IntPtr[] startp, IntPtr[] countp, short[] ip);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_get_vara_int(int ncid, int varid, IntPtr[] startp, IntPtr[] countp, int[] ip);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_get_var1_int(int ncid, int varid, IntPtr[] indexp, int[] ip);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_get_vara_float(int ncid, int varid, IntPtr[] startp, IntPtr[] countp, float[] ip);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_get_var1_float(int ncid, int varid, IntPtr[] indexp, float[] ip);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_get_vara_double(int ncid, int varid, IntPtr[] startp, IntPtr[] countp, double[] ip);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_get_var1_double(int ncid, int varid, IntPtr[] indexp, double[] ip);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_put_vara_text(int ncid, int varid, IntPtr[] startp, IntPtr[] countp, byte[] op);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_put_var1_text(int ncid, int varid, IntPtr[] indexp, byte[] op);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_put_vara_short(int ncid, int varid, IntPtr[] startp, IntPtr[] countp, short[] op);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_put_var1_short(int ncid, int varid, IntPtr[] indexp, short[] op);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_put_vara_int(int ncid, int varid, IntPtr[] startp, IntPtr[] countp, int[] op);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_put_var1_int(int ncid, int varid, IntPtr[] indexp, int[] op);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_put_vara_float(int ncid, int varid, IntPtr[] startp, IntPtr[] countp, float[] op);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_put_vara_double(int ncid, int varid, IntPtr[] startp, IntPtr[] countp, double[] op);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nc_put_var1_double(int ncid, int varid, IntPtr[] indexp, double[] op);
        #endregion
    }
}
