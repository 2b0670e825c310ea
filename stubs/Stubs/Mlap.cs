// Stand-in for the MassLab library access layer. A library is one UTF-8 text file of this
// stand-in's own design: a title line, then one tab-separated line per entry; the presearch index
// is a second text file beside it, named after the library with ".presearch" added.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using static Stubs.StandInText;

namespace ThermoFisher.Foundation.Mlap
{
    /// <summary>
    /// Creates, opens, reads and appends to MassLab library files.
    /// </summary>
    /// <remarks>
    /// Library file, one record a line, fields separated by tabs, lines ended by "\n":
    /// <code>
    /// #MASSLAB-STANDIN-1  title
    /// name  formula  weight  casNumber  masses  intensities
    /// </code>
    /// Presearch file (library path + ".presearch"):
    /// <code>
    /// #MASSLAB-PRESEARCH-STANDIN-1  library file name
    /// entryNumber  masses of the entry's (up to) 8 most intense peaks, most intense first
    /// </code>
    /// Lists are comma-separated integers. In text fields a backslash, tab, carriage return or
    /// newline is written as \\, \t, \r or \n; null is written as an empty field and read back as "".
    /// Entries are numbered 1..TotalEntries in file order.
    /// </remarks>
    public static class MLap
    {
        private const string Magic = "#MASSLAB-STANDIN-1";
        private const string PresearchMagic = "#MASSLAB-PRESEARCH-STANDIN-1";
        private const int FullScale = 255;
        private const int PresearchMasses = 8;
        private static readonly Encoding Utf8 = new UTF8Encoding(false);

        /// <summary>
        /// Creates a new, empty library titled title, replacing any file at path and removing its
        /// old presearch file, open for appending.
        /// </summary>
        /// <returns>the open library, or null if the file cannot be written</returns>
        public static LibIDStruct CreateMasslabLibrary(string path, string title)
        {
            try
            {
                File.WriteAllText(path, Magic + "\t" + Escape(title) + "\n", Utf8);
                File.Delete(path + ".presearch");
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return null;
            }

            return OpenMasslabLibrary(path, 1);
        }

        /// <summary>
        /// Opens an existing library: mode 0 for reading, mode 1 for reading and appending.
        /// </summary>
        /// <returns>the open library, or null if the file is missing or not a library, or the
        /// mode is neither 0 nor 1</returns>
        public static LibIDStruct OpenMasslabLibrary(string path, int mode)
        {
            if (mode != 0 && mode != 1)
            {
                return null;
            }

            var offsets = new List<long>();
            try
            {
                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    if (!ReadLine(stream).StartsWith(Magic + "\t", StringComparison.Ordinal))
                    {
                        return null;
                    }

                    long length = stream.Length;
                    while (stream.Position < length)
                    {
                        offsets.Add(stream.Position);
                        ReadLine(stream);
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return null;
            }

            return new LibIDStruct(path, mode == 1, offsets);
        }

        /// <summary>
        /// Closes the library. Closing a closed library does nothing.
        /// </summary>
        public static void CloseMasslabLibrary(ref LibIDStruct lib)
        {
            lib.IsOpen = false;
            lib.IsWritable = false;
            lib.Offsets.Clear();
        }

        /// <summary>
        /// Reads entry entryNumber (1..TotalEntries) into entry; its EntryNumber becomes entryNumber.
        /// </summary>
        /// <returns>1 on success, 0 if the library is not open or there is no such entry</returns>
        public static int GetMasslabEntry(ref LibIDStruct lib, ref LibEntryStruct entry, int entryNumber)
        {
            if (!lib.IsOpen || entryNumber < 1 || entryNumber > lib.Offsets.Count)
            {
                return 0;
            }

            string line;
            try
            {
                using (var stream = new FileStream(lib.Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    stream.Seek(lib.Offsets[entryNumber - 1], SeekOrigin.Begin);
                    line = ReadLine(stream);
                }
            }
            catch (IOException)
            {
                return 0;
            }

            string[] fields = line.Split('\t');
            entry.Name = Unescape(fields[0]);
            entry.Formula = Unescape(fields[1]);
            entry.Weight = ParseInt(fields[2]);
            entry.CasNumber = ParseInt(fields[3]);
            int[] masses = ParseList(fields[4]);
            int[] intensities = ParseList(fields[5]);
            Array.Clear(entry.Mass, 0, entry.Mass.Length);
            Array.Clear(entry.Intensity, 0, entry.Intensity.Length);
            masses.CopyTo(entry.Mass, 0);
            intensities.CopyTo(entry.Intensity, 0);
            entry.NumberPeaks = masses.Length;
            entry.EntryNumber = entryNumber;
            return 1;
        }

        /// <summary>
        /// Appends entry, as ProcessMiPairs prepared it, to a library open for appending.
        /// </summary>
        /// <param name="lib">the library</param>
        /// <param name="entry">the entry</param>
        /// <param name="zero">not used; callers pass 0</param>
        /// <returns>1 on success, 0 if the library is not open for appending or the write fails</returns>
        public static int PutMasslabEntry(ref LibIDStruct lib, LibEntryStruct entry, int zero)
        {
            if (!lib.IsOpen || !lib.IsWritable)
            {
                return 0;
            }

            string line = string.Join("\t",
                Escape(entry.Name),
                Escape(entry.Formula),
                Format(entry.Weight),
                Format(entry.CasNumber),
                FormatList(entry.Mass.Take(entry.NumberPeaks)),
                FormatList(entry.Intensity.Take(entry.NumberPeaks)));
            try
            {
                using (var stream = new FileStream(lib.Path, FileMode.Append, FileAccess.Write))
                {
                    long offset = stream.Position;
                    byte[] bytes = Utf8.GetBytes(line + "\n");
                    stream.Write(bytes, 0, bytes.Length);
                    lib.Offsets.Add(offset);
                }
            }
            catch (IOException)
            {
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// Copies the peaks into entry: at most 50, the most intense ones, in ascending mass
        /// order, masses rounded and intensities scaled so that the largest becomes 255. Sets
        /// NumberPeaks and EntryNumber.
        /// </summary>
        /// <returns>1</returns>
        public static int ProcessMiPairs(ref MassListStruct[] peaks, int npeaks, int entryNumber, ref LibEntryStruct entry)
        {
            List<MassListStruct> kept = peaks.Take(npeaks)
                .OrderByDescending(p => p.Intensity)
                .ThenBy(p => p.Mass)
                .Take(LibEntryStruct.Capacity)
                .OrderBy(p => p.Mass)
                .ToList();
            int largest = kept.Select(p => p.Intensity).DefaultIfEmpty(0).Max();
            double scale = largest > 0 ? (double)FullScale / largest : 0;
            Array.Clear(entry.Mass, 0, entry.Mass.Length);
            Array.Clear(entry.Intensity, 0, entry.Intensity.Length);
            for (int i = 0; i < kept.Count; i++)
            {
                entry.Mass[i] = (int)Math.Round(kept[i].Mass);
                entry.Intensity[i] = (int)Math.Round(Math.Max(0, kept[i].Intensity) * scale);
            }

            entry.NumberPeaks = kept.Count;
            entry.EntryNumber = entryNumber;
            return 1;
        }

        /// <summary>
        /// Writes the presearch file beside the library (library path + ".presearch"), replacing
        /// any old one: for each entry, the masses of its 8 most intense peaks.
        /// </summary>
        /// <returns>1 on success, 0 if the library is not open for appending or a file cannot be
        /// read or written</returns>
        public static int WriteMasslabPresearchFiles(ref LibIDStruct lib)
        {
            if (!lib.IsOpen || !lib.IsWritable)
            {
                return 0;
            }

            var text = new StringBuilder();
            text.Append(PresearchMagic).Append('\t').Append(Escape(Path.GetFileName(lib.Path))).Append('\n');
            try
            {
                using (var stream = new FileStream(lib.Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    ReadLine(stream);
                    for (int n = 1; n <= lib.Offsets.Count; n++)
                    {
                        string[] fields = ReadLine(stream).Split('\t');
                        int[] masses = ParseList(fields[4]);
                        int[] intensities = ParseList(fields[5]);
                        IEnumerable<int> largest = Enumerable.Range(0, masses.Length)
                            .OrderByDescending(i => intensities[i])
                            .ThenBy(i => masses[i])
                            .Take(PresearchMasses)
                            .Select(i => masses[i]);
                        text.Append(Format(n)).Append('\t').Append(FormatList(largest)).Append('\n');
                    }
                }

                File.WriteAllText(lib.Path + ".presearch", text.ToString(), Utf8);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// Reads the bytes from the stream's position up to the next "\n" (or the end) as text.
        /// </summary>
        private static string ReadLine(Stream stream)
        {
            var bytes = new MemoryStream();
            int b;
            while ((b = stream.ReadByte()) != -1 && b != '\n')
            {
                bytes.WriteByte((byte)b);
            }

            return Utf8.GetString(bytes.ToArray());
        }

        private static string FormatList(IEnumerable<int> values)
        {
            return string.Join(",", values.Select(Format));
        }

        private static int[] ParseList(string text)
        {
            return text.Length == 0 ? new int[0] : text.Split(',').Select(ParseInt).ToArray();
        }
    }

    /// <summary>
    /// An open library. It holds no system resources: the file is opened for each read or write.
    /// </summary>
    public class LibIDStruct
    {
        internal string Path;
        internal bool IsOpen;
        internal bool IsWritable;
        internal List<long> Offsets;

        internal LibIDStruct(string path, bool writable, List<long> offsets)
        {
            Path = path;
            IsOpen = true;
            IsWritable = writable;
            Offsets = offsets;
        }

        /// <summary>
        /// The number of entries in the library.
        /// </summary>
        public int TotalEntries
        {
            get { return Offsets.Count; }
        }

        /// <summary>
        /// Does nothing; there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// One library entry: the compound's name, formula, weight, CAS number and up to 50 peaks
    /// with intensities on a 0..255 scale.
    /// </summary>
    public class LibEntryStruct
    {
        internal const int Capacity = 50;

        /// <summary>
        /// The compound name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The chemical formula.
        /// </summary>
        public string Formula { get; set; }

        /// <summary>
        /// The molecular weight.
        /// </summary>
        public int Weight { get; set; }

        /// <summary>
        /// The CAS registry number.
        /// </summary>
        public int CasNumber { get; set; }

        /// <summary>
        /// The number of peaks.
        /// </summary>
        public int NumberPeaks { get; internal set; }

        /// <summary>
        /// The peak masses.
        /// </summary>
        public int[] Mass { get; } = new int[Capacity];

        /// <summary>
        /// The peak intensities.
        /// </summary>
        public int[] Intensity { get; } = new int[Capacity];

        /// <summary>
        /// The entry's number: the one given to ProcessMiPairs, or its place in the library it
        /// was read from.
        /// </summary>
        public int EntryNumber { get; internal set; }

        /// <summary>
        /// Does nothing; there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// One mass and intensity pair.
    /// </summary>
    public class MassListStruct
    {
        /// <summary>
        /// The mass.
        /// </summary>
        public float Mass { get; set; }

        /// <summary>
        /// The intensity.
        /// </summary>
        public int Intensity { get; set; }

        /// <summary>
        /// Does nothing; there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
