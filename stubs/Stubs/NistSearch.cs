// Stand-in for the NIST mass spectral search library (NISTMSCL2). A NIST library is a folder
// holding one text data file of this stand-in's own design, library.txt: a first line
// "type<TAB>n" (1 main, 2 user, 4 replicate library), then one line per spectrum.
using System;
using System.IO;
using System.Linq;

namespace NISTMSCL2
{
    public enum MSSEARCH_TYPE
    {
        HITLIST_SEARCH,
        GET_SPECTRUM,
        NO_MISTRES_HITS,
        NISTMS_SEARCH_LIB,
        MSSEARCH_DIRECT_TO_FILE,
        MSSEARCH_FINISHED
    }

    /// <summary>
    /// The location of a spectrum; 0 means none.
    /// </summary>
    public struct RECLOC
    {
        public int loc;
    }

    public class MASS_SPECTRUM
    {
        public uint num_peaks;
        public uint[] mass;
        public uint[] abund;

        public MASS_SPECTRUM(int maxPeaks, int maxSize)
        {
            mass = new uint[NistLibraryFile.MaxPeaks];
            abund = new uint[NistLibraryFile.MaxPeaks];
        }
    }

    public class AUX_DATA
    {
        public string name;
        public string formula;
        public int casno;
        public uint mw;
        public int specno;
        public string synonyms;
        public int synonyms_len;
        public int num_synonyms;
        public string contributor;
        public int contributor_len;
        public int num_rep_locs;
        public RECLOC[] rep_locs;
    }

    public class SEARCH_IO
    {
        public uint num_libs;
        public string lib_paths;
        public sbyte[] lib_types;
        public sbyte[] active_libs;
        public string work_dir_path;
        public int error_code;
        public string string_in;
        public MASS_SPECTRUM userms;
        public MASS_SPECTRUM libms;
        public AUX_DATA aux_data;
        public RECLOC input_spec_loc;
        public RECLOC output_spec_loc;
        public object stdata;

        /// <summary>
        /// 1, 2 or 4 for a library folder, 0 for anything else.
        /// </summary>
        public static int GetLibraryType(ref string path, int bufferSize)
        {
            return NistLibraryFile.ReadType(path);
        }

        /// <summary>
        /// Creates an empty user library at libraryPath: 0 when done, -1 when it cannot.
        /// </summary>
        public static int CreateUserLibrary(string nistRootDir, string libraryPath)
        {
            try
            {
                Directory.CreateDirectory(libraryPath);
                File.WriteAllText(NistLibraryFile.DataFile(libraryPath), "type\t2\n");
                return 0;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// The number of spectra in the library, -1 when the path is not a library.
        /// </summary>
        public static int GetNumberOfEntries(string libraryPath)
        {
            if (NistLibraryFile.ReadType(libraryPath) == 0)
            {
                return -1;
            }
            return File.ReadAllLines(NistLibraryFile.DataFile(libraryPath)).Length - 1;
        }

        public void nistms_search(MSSEARCH_TYPE type)
        {
            error_code = -1;
        }
    }

    /// <summary>
    /// The library.txt data file of a library folder.
    /// </summary>
    internal static class NistLibraryFile
    {
        public const int MaxPeaks = 800;

        public static string DataFile(string folder)
        {
            return Path.Combine(folder, "library.txt");
        }

        public static int ReadType(string folder)
        {
            if (String.IsNullOrEmpty(folder) || !File.Exists(DataFile(folder)))
            {
                return 0;
            }
            string[] first = File.ReadLines(DataFile(folder)).FirstOrDefault()?.Split('\t') ?? new string[0];
            int type;
            if (first.Length == 2 && first[0] == "type" && Int32.TryParse(first[1], out type) && (type == 1 || type == 2 || type == 4))
            {
                return type;
            }
            return 0;
        }
    }
}
