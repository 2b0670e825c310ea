// Stand-in for the NIST mass spectral search library (NISTMSCL2). A NIST library is a folder
// holding one text data file of this stand-in's own design, library.txt: a first line
// "type<TAB>n" (1 main, 2 user, 4 replicate library), then one line per spectrum, record 1 first:
// "name<TAB>formula<TAB>CAS number<TAB>molecular weight<TAB>mass:abundance mass:abundance ...".
// A spectrum's location is (opened library number, from 1) * 1000000 + record number.
using System;
using System.Collections.Generic;
using System.Globalization;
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

        // The libraries opened by HITLIST_SEARCH: folder, the caller's type for it, its records.
        private List<string> openedPaths = new List<string>();
        private List<int> openedTypes = new List<int>();
        private List<string[]> openedRecords = new List<string[]>();
        // Spectra added by NISTMS_SEARCH_LIB, written to the user library by NO_MISTRES_HITS.
        private List<string> added = new List<string>();

        public void nistms_search(MSSEARCH_TYPE type)
        {
            switch (type)
            {
                case MSSEARCH_TYPE.HITLIST_SEARCH:
                    Open();
                    break;
                case MSSEARCH_TYPE.NISTMS_SEARCH_LIB:
                    error_code = UserLibrary() < 0 ? -1 : 0;
                    if (error_code == 0)
                    {
                        added.Add(NistLibraryFile.FormatRecord(aux_data, userms));
                    }
                    break;
                case MSSEARCH_TYPE.NO_MISTRES_HITS:
                    if (added.Count > 0 && UserLibrary() >= 0)
                    {
                        File.AppendAllLines(NistLibraryFile.DataFile(openedPaths[UserLibrary()]), added);
                    }
                    Close();
                    break;
                case MSSEARCH_TYPE.MSSEARCH_DIRECT_TO_FILE:
                    // string_in is an entry number of the first opened library, from 1.
                    int number;
                    bool found = Int32.TryParse(string_in, NumberStyles.Integer, CultureInfo.CurrentCulture, out number)
                        && openedRecords.Count > 0 && number >= 1 && number <= openedRecords[0].Length;
                    output_spec_loc = new RECLOC { loc = found ? Location(0, number) : 0 };
                    break;
                case MSSEARCH_TYPE.GET_SPECTRUM:
                    GetSpectrum();
                    break;
                case MSSEARCH_TYPE.MSSEARCH_FINISHED:
                    Close();
                    break;
            }
        }

        private const int RecordsPerLibrary = 1000000;

        private static int Location(int library, int record)
        {
            return (library + 1) * RecordsPerLibrary + record;
        }

        private void Open()
        {
            Close();
            string[] paths = (lib_paths ?? String.Empty).Split('\r');
            for (int i = 0; i < num_libs; i++)
            {
                if (i >= paths.Length || NistLibraryFile.ReadType(paths[i]) == 0)
                {
                    Close();
                    error_code = -1;
                    return;
                }
                openedPaths.Add(paths[i]);
                openedTypes.Add(lib_types[i]);
                openedRecords.Add(File.ReadAllLines(NistLibraryFile.DataFile(paths[i])).Skip(1).ToArray());
            }
            error_code = 0;
        }

        private void Close()
        {
            openedPaths.Clear();
            openedTypes.Clear();
            openedRecords.Clear();
            added.Clear();
        }

        /// <summary>
        /// The opened library that spectra are added to (the first opened as a user library), -1
        /// when there is none.
        /// </summary>
        private int UserLibrary()
        {
            return openedTypes.IndexOf(2);
        }

        private void GetSpectrum()
        {
            int library = input_spec_loc.loc / RecordsPerLibrary - 1;
            int record = input_spec_loc.loc % RecordsPerLibrary;
            string[] fields = library >= 0 && library < openedRecords.Count && record >= 1 && record <= openedRecords[library].Length
                ? openedRecords[library][record - 1].Split('\t') : new string[0];
            if (fields.Length != 5)
            {
                error_code = -1;
                return;
            }
            aux_data.name = fields[0];
            aux_data.formula = fields[1];
            aux_data.casno = Int32.Parse(fields[2], CultureInfo.InvariantCulture);
            aux_data.mw = UInt32.Parse(fields[3], CultureInfo.InvariantCulture);
            aux_data.num_synonyms = 0;
            string[] peaks = fields[4].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            libms.num_peaks = (uint)Math.Min(peaks.Length, libms.mass.Length);
            for (int i = 0; i < libms.num_peaks; i++)
            {
                string[] pair = peaks[i].Split(':');
                libms.mass[i] = UInt32.Parse(pair[0], CultureInfo.InvariantCulture);
                libms.abund[i] = UInt32.Parse(pair[1], CultureInfo.InvariantCulture);
            }

            // The replicate library's spectra of the same compound; the rest stay loc 0.
            int replicates = openedTypes.IndexOf(4);
            int slot = 0;
            for (int i = 0; replicates >= 0 && i < openedRecords[replicates].Length && slot < aux_data.num_rep_locs; i++)
            {
                if (openedRecords[replicates][i].Split('\t')[0] == aux_data.name)
                {
                    aux_data.rep_locs[slot++] = new RECLOC { loc = Location(replicates, i + 1) };
                }
            }
            error_code = 0;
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

        public static string FormatRecord(AUX_DATA aux, MASS_SPECTRUM ms)
        {
            IEnumerable<string> peaks = Enumerable.Range(0, (int)ms.num_peaks)
                .Select(i => ms.mass[i].ToString(CultureInfo.InvariantCulture) + ":" + ms.abund[i].ToString(CultureInfo.InvariantCulture));
            return String.Join("\t", aux.name, aux.formula, aux.casno.ToString(CultureInfo.InvariantCulture),
                aux.mw.ToString(CultureInfo.InvariantCulture), String.Join(" ", peaks));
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
