// Stand-in for the ICIS (LAP) library access layer. A library is one UTF-8 text file of this
// stand-in's own design: a title line, then for each entry an "E" line (the entry) followed by an
// "I" line (its index record, whose Vfa is the byte offset of the "E" line).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using static Stubs.StandInText;

namespace ThermoFisher.Foundation.Lap
{
    /// <summary>
    /// Opens, reads and appends to ICIS (LAP) library files.
    /// </summary>
    /// <remarks>
    /// File layout, one record a line, fields separated by tabs, lines ended by "\n":
    /// <code>
    /// #LAP-STANDIN-1  title
    /// E  name  nameLength  formula  formulaLength  casNumber  normInts  countedStrings  userPtr  masses  intensities
    /// I  molWeight  vfa  flags  massList
    /// </code>
    /// Lists (masses, intensities, massList) are comma-separated integers. In text fields a
    /// backslash, tab, carriage return or newline is written as \\, \t, \r or \n; null is written
    /// as an empty field and read back as "". Entries are numbered 1..Entries in file order.
    /// Every call returns 1 on success; on failure the opens return -1 and the others 0.
    /// </remarks>
    public static class Lap
    {
        private const string Magic = "#LAP-STANDIN-1";
        private const int FullScale = 32767;
        private static readonly Encoding Utf8 = new UTF8Encoding(false);

        /// <summary>
        /// Opens an existing library for reading and puts its entry count in header.Entries.
        /// </summary>
        /// <returns>1 on success, -1 if the file is missing or not a library</returns>
        public static int LibOpenRead(ref LAPFileStruct file, string path, ref LAPHeaderStruct header)
        {
            return Open(file, path, false, header);
        }

        /// <summary>
        /// Creates a new, empty library titled title, replacing any file at path.
        /// </summary>
        /// <returns>1 on success, -1 if the file cannot be written</returns>
        public static int LibOpenCreate(ref LAPFileStruct file, string path, ref LAPHeaderStruct header, string title)
        {
            try
            {
                File.WriteAllText(path, Magic + "\t" + Escape(title) + "\n", Utf8);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return -1;
            }

            return Open(file, path, true, header);
        }

        /// <summary>
        /// Opens an existing library for appending and puts its entry count in header.Entries.
        /// </summary>
        /// <returns>1 on success, -1 if the file is missing or not a library</returns>
        public static int LibOpenUpdate(ref LAPFileStruct file, string path, ref LAPHeaderStruct header)
        {
            return Open(file, path, true, header);
        }

        /// <summary>
        /// Closes the library. Closing a closed library does nothing.
        /// </summary>
        public static void LibClose(ref LAPFileStruct file)
        {
            file.IsOpen = false;
            file.IsWritable = false;
            file.IndexLines.Clear();
        }

        /// <summary>
        /// Reads the index record of entry entryNumber (1..Entries).
        /// </summary>
        /// <returns>1 on success, 0 if the library is not open or there is no such entry</returns>
        public static int LibGetIndex(ref LAPFileStruct file, int entryNumber, ref LAPIndexStruct index)
        {
            if (!file.IsOpen || entryNumber < 1 || entryNumber > file.IndexLines.Count)
            {
                return 0;
            }

            string[] fields = file.IndexLines[entryNumber - 1].Split('\t');
            index.MolWeight = ParseInt(fields[1]);
            index.Vfa = ParseInt(fields[2]);
            Unescape(fields[3]).CopyTo(0, index.Flags, 0, index.Flags.Length);
            ParseList(fields[4]).CopyTo(index.MassList, 0);

            return 1;
        }

        /// <summary>
        /// Reads the entry stored at address vfa (an index record's Vfa).
        /// </summary>
        /// <returns>1 on success, 0 if the library is not open or no entry starts at vfa</returns>
        public static int LibGetEntry(ref LAPFileStruct file, int vfa, ref LAPEntryStruct entry)
        {
            if (!file.IsOpen || vfa < 0)
            {
                return 0;
            }

            string line;
            try
            {
                line = ReadLineAt(file.Path, vfa);
            }
            catch (IOException)
            {
                return 0;
            }

            if (!line.StartsWith("E\t", StringComparison.Ordinal))
            {
                return 0;
            }

            string[] fields = line.Split('\t');
            entry.Name = Unescape(fields[1]);
            entry.NameLength = ParseShort(fields[2]);
            entry.Formula = Unescape(fields[3]);
            entry.FormulaLength = ParseShort(fields[4]);
            entry.CasNumber = ParseInt(fields[5]);
            entry.NormInts = ParseShort(fields[6]);
            entry.CountedStrings = ParseShort(fields[7]);
            entry.UserPtr = ParseShort(fields[8]);
            short[] masses = ParseList(fields[9]);
            short[] intensities = ParseList(fields[10]);
            for (int i = 0; i < masses.Length; i++)
            {
                entry.SetMasses(masses[i], i);
                entry.SetIntensities(intensities[i], i);
            }

            entry.Peaks = (short)masses.Length;
            return 1;
        }

        /// <summary>
        /// Fills the entry's peaks from the arrays. When there are more than the entry's capacity
        /// of 255 peaks, the most intense ones are kept; the given order is kept. Intensities are
        /// scaled so that the largest becomes 32767 and masses are rounded to whole numbers.
        /// </summary>
        /// <returns>1</returns>
        public static int CreateMwi(ref LAPEntryStruct entry, int npeaks, float[] masses, int[] intensities)
        {
            IEnumerable<int> kept = Enumerable.Range(0, npeaks);
            if (npeaks > LAPEntryStruct.Capacity)
            {
                kept = kept.OrderByDescending(i => intensities[i]).Take(LAPEntryStruct.Capacity).OrderBy(i => i);
            }

            int largest = intensities.Take(npeaks).DefaultIfEmpty(0).Max();
            double scale = largest > 0 ? (double)FullScale / largest : 0;
            short count = 0;
            foreach (int i in kept)
            {
                entry.SetMasses((short)Math.Round(masses[i]), count);
                entry.SetIntensities((short)Math.Round(Math.Max(0, intensities[i]) * scale), count);
                count++;
            }

            entry.Peaks = count;
            return 1;
        }

        /// <summary>
        /// Fills the index record's presearch masses with the masses of the entry's most intense
        /// peaks, most intense first; unused places are 0.
        /// </summary>
        /// <returns>1</returns>
        public static int CreatePresearch(ref LAPIndexStruct index, ref LAPEntryStruct entry)
        {
            LAPEntryStruct source = entry;
            List<int> largest = Enumerable.Range(0, source.Peaks)
                .OrderByDescending(i => source.GetIntensities(i))
                .ThenBy(i => source.GetMasses(i))
                .Take(index.MassList.Length)
                .ToList();
            for (int k = 0; k < index.MassList.Length; k++)
            {
                index.MassList[k] = k < largest.Count ? source.GetMasses(largest[k]) : (short)0;
            }

            return 1;
        }

        /// <summary>
        /// Appends the entry and its index record to a library opened by LibOpenCreate or
        /// LibOpenUpdate. Sets index.Vfa to the entry's address and header.Entries to the new
        /// entry count; the count the caller put in header.Entries is not used.
        /// </summary>
        /// <returns>1 on success, 0 if the library is not open for writing or the write fails</returns>
        public static int LibAppend(ref LAPFileStruct file, ref LAPHeaderStruct header, ref LAPEntryStruct entry, ref LAPIndexStruct index)
        {
            if (!file.IsOpen || !file.IsWritable)
            {
                return 0;
            }

            var peakMasses = new short[entry.Peaks];
            var peakIntensities = new short[entry.Peaks];
            for (int i = 0; i < entry.Peaks; i++)
            {
                peakMasses[i] = entry.GetMasses(i);
                peakIntensities[i] = entry.GetIntensities(i);
            }

            string entryLine = string.Join("\t",
                "E",
                Escape(entry.Name),
                Format(entry.NameLength),
                Escape(entry.Formula),
                Format(entry.FormulaLength),
                Format(entry.CasNumber),
                Format(entry.NormInts),
                Format(entry.CountedStrings),
                Format(entry.UserPtr),
                FormatList(peakMasses),
                FormatList(peakIntensities));

            try
            {
                using (var stream = new FileStream(file.Path, FileMode.Append, FileAccess.Write))
                {
                    index.Vfa = (int)stream.Position;
                    string indexLine = string.Join("\t",
                        "I",
                        Format(index.MolWeight),
                        Format(index.Vfa),
                        Escape(new string(index.Flags)),
                        FormatList(index.MassList));
                    byte[] bytes = Utf8.GetBytes(entryLine + "\n" + indexLine + "\n");
                    stream.Write(bytes, 0, bytes.Length);
                    file.IndexLines.Add(indexLine);
                }
            }
            catch (IOException)
            {
                return 0;
            }

            if (header != null)
            {
                header.Entries = file.IndexLines.Count;
            }

            return 1;
        }

        /// <summary>
        /// Loads the index records of the library at path into file.
        /// </summary>
        private static int Open(LAPFileStruct file, string path, bool writable, LAPHeaderStruct header)
        {
            var indexLines = new List<string>();
            try
            {
                using (var reader = new StreamReader(path, Utf8))
                {
                    string line = reader.ReadLine();
                    if (line == null || !line.StartsWith(Magic + "\t", StringComparison.Ordinal))
                    {
                        return -1;
                    }

                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line.StartsWith("I\t", StringComparison.Ordinal))
                        {
                            indexLines.Add(line);
                        }
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return -1;
            }

            file.Path = path;
            file.IsOpen = true;
            file.IsWritable = writable;
            file.IndexLines = indexLines;
            header.Entries = indexLines.Count;
            return 1;
        }

        /// <summary>
        /// Reads the line that starts at byte offset offset.
        /// </summary>
        private static string ReadLineAt(string path, long offset)
        {
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Seek(offset, SeekOrigin.Begin);
                var bytes = new MemoryStream();
                int b;
                while ((b = stream.ReadByte()) != -1 && b != '\n')
                {
                    bytes.WriteByte((byte)b);
                }

                return Utf8.GetString(bytes.ToArray());
            }
        }

        private static string FormatList(short[] values)
        {
            return string.Join(",", values.Select(v => Format(v)));
        }

        private static short ParseShort(string text)
        {
            return short.Parse(text, CultureInfo.InvariantCulture);
        }

        private static short[] ParseList(string text)
        {
            return text.Length == 0 ? new short[0] : text.Split(',').Select(ParseShort).ToArray();
        }
    }

    /// <summary>
    /// An open library. It holds no system resources: the file is opened for each read or append.
    /// </summary>
    public class LAPFileStruct
    {
        internal string Path;
        internal bool IsOpen;
        internal bool IsWritable;
        internal List<string> IndexLines = new List<string>();

        /// <summary>
        /// Does nothing: the library stays usable until LibClose, which callers rely on.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A library header.
    /// </summary>
    public class LAPHeaderStruct
    {
        /// <summary>
        /// The number of entries in the library.
        /// </summary>
        public int Entries { get; set; }

        /// <summary>
        /// Does nothing; there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The index record of one entry.
    /// </summary>
    public class LAPIndexStruct
    {
        /// <summary>
        /// The address of the entry (the byte offset of its line in the library file).
        /// </summary>
        public int Vfa { get; set; }

        /// <summary>
        /// The molecular weight.
        /// </summary>
        public int MolWeight { get; set; }

        /// <summary>
        /// Four flag characters.
        /// </summary>
        public char[] Flags { get; } = new char[4];

        /// <summary>
        /// The eight presearch masses.
        /// </summary>
        public short[] MassList { get; } = new short[8];

        /// <summary>
        /// Does nothing; there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// One library entry: the compound's name, formula, CAS number and up to 255 peaks.
    /// </summary>
    public class LAPEntryStruct
    {
        internal const int Capacity = 255;
        private readonly short[] masses = new short[Capacity];

        /// <summary>
        /// The compound name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The length of the name as the writer counts it.
        /// </summary>
        public short NameLength { get; set; }

        /// <summary>
        /// The chemical formula.
        /// </summary>
        public string Formula { get; set; }

        /// <summary>
        /// The length of the formula as the writer counts it.
        /// </summary>
        public short FormulaLength { get; set; }

        /// <summary>
        /// The number of peaks.
        /// </summary>
        public short Peaks { get; set; }

        /// <summary>
        /// The CAS registry number.
        /// </summary>
        public int CasNumber { get; set; }

        /// <summary>
        /// The full-scale intensity.
        /// </summary>
        public short NormInts { get; set; }

        /// <summary>
        /// The number of counted strings.
        /// </summary>
        public short CountedStrings { get; set; }

        /// <summary>
        /// The user pointer.
        /// </summary>
        public short UserPtr { get; set; }

        /// <summary>
        /// The peak intensities; the same storage as GetIntensities and SetIntensities.
        /// </summary>
        public short[] Intensities { get; } = new short[Capacity];

        /// <summary>
        /// The mass of peak index.
        /// </summary>
        public short GetMasses(int index)
        {
            return masses[index];
        }

        /// <summary>
        /// The intensity of peak index.
        /// </summary>
        public short GetIntensities(int index)
        {
            return Intensities[index];
        }

        /// <summary>
        /// Sets the mass of peak index.
        /// </summary>
        public void SetMasses(short value, int index)
        {
            masses[index] = value;
        }

        /// <summary>
        /// Sets the intensity of peak index.
        /// </summary>
        public void SetIntensities(short value, int index)
        {
            Intensities[index] = value;
        }

        /// <summary>
        /// Does nothing; there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
