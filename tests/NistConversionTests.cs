/*
 * Every conversion direction is run end to end here. A test writes a source library with that
 * format's own writer and runs it through Convert, which returns the lines the status dialog's
 * list showed. It then reads the target back with NistRecords, IcisNames, AndiEntries or the MLap
 * reader and compares it field by field. A NIST target is a folder whose library.txt holds a
 * "type\t2" line, then one tab-separated record per entry with peaks as mass:intensity pairs. The
 * install tests seed startup.ini first, so the assertions can tell whether the new library was
 * added to it or left alone. Parameters fills in the common fields, and each test then sets the
 * ones its direction needs.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LibraryManager.Classes;
using ThermoFisher.Foundation.Lap;
using ThermoFisher.Foundation.Mlap;
using Xunit;

namespace LibraryManager.Tests
{
    /// <summary>
    /// The conversions to and from NIST libraries, run as LibraryConversionStatus runs them, on
    /// libraries the tests write; each target is read back.
    /// </summary>
    public class NistConversionTests
    {
        // A compound's record in the NIST stand-in's data file.
        private const string Benzene = "Benzene\tC6H6\t71432\t78\t78:999 52:200";
        /// <summary>
        /// Same layout as Benzene: name, formula, CAS number, molecular weight, then
        /// space-separated mass:intensity peaks; Toluene's first peak, 91, is what the ICIS read
        /// expects as its first mass.
        /// </summary>
        private const string Toluene = "Toluene\tC7H8\t108883\t92\t91:999 92:600";

        /// <summary>
        /// Runs a conversion through the status dialog as btnConvert_Click does; the lines the
        /// dialog's list shows at the end.
        /// </summary>
        private static string[] Convert(ConvertParameters cp)
        {
            // The using disposes the dialog only after its list has been copied into the array;
            // Cast<string> assumes every item in the list is a string.
            using (LibraryConversionStatus form = Ui.RunConversion(cp))
            {
                return Ui.Field<ListBox>(form, "lstConversion").Items.Cast<string>().ToArray();
            }
        }

        /// <summary>
        /// FirstEntry and LastEntry left at 0 convert the whole source, as the two-entry runs show;
        /// a range such as 2 and 3 takes the second and third entries, counting from 1.
        /// </summary>
        private static ConvertParameters Parameters(ConvertMethods.Direction direction, string source, string target, int first = 0, int last = 0)
        {
            return new ConvertParameters { Direction = direction, SourceFile = source, TargetFile = target, FirstEntry = first, LastEntry = last, Title = "t" };
        }

        /// <summary>
        /// The spectrum lines of a NIST library folder under the work folder.
        /// </summary>
        private static string[] NistRecords(TestEnvironment machine, string name)
        {
            // Conversions are aimed at NistPath plus the name, while the records are read from
            // NistFolder joined with the name; the assertions rely on both naming the same folder.
            return File.ReadAllLines(Path.Combine(machine.NistFolder, name, "library.txt"));
        }

        /// <summary>
        /// One line per entry: the name, the molecular weight from the index and the first stored
        /// mass. That is enough to check both the order and the content.
        /// </summary>
        private static string[] IcisNames(string path)
        {
            LAPFileStruct file = new LAPFileStruct();
            LAPHeaderStruct header = new LAPHeaderStruct();
            Lap.LibOpenRead(ref file, path, ref header);
            // Entries are numbered from 1 to header.Entries, and the number goes to
            // ReadDaltelixEntry by ref.
            return Enumerable.Range(1, header.Entries).Select(n =>
            {
                LAPIndexStruct index = new LAPIndexStruct();
                LAPEntryStruct entry = new LAPEntryStruct();
                Utilities.ReadDaltelixEntry(file, ref index, ref entry, ref n);
                return entry.Name + " " + index.MolWeight + " " + entry.GetMasses(0);
            }).ToArray();
        }

        /// <summary>
        /// Each entry gets buffers of 800 masses and intensities, and only the first Peaks values
        /// of each are meaningful.
        /// </summary>
        private static ANDILibEntry[] AndiEntries(string path)
        {
            int count = 0;
            // Called with 0 here and with 1 where the tests write a file; count comes back as the
            // number of entries to read.
            ANDIFile file = Utilities.InitializeANDI(path, ref count, 0);
            ANDILibEntry[] entries = Enumerable.Range(1, count).Select(n =>
            {
                ANDILibEntry entry = new ANDILibEntry { mass = new int[800], intensity = new int[800] };
                file.ReadLibraryEntry(n, ref entry);
                return entry;
            }).ToArray();
            file.CloseNetCDFFile();
            return entries;
        }

        [Fact]
        public void IcisToNistCreatesAUserLibraryWithSortedWeightedPeaksAndInstallsIt()
        {
            using (TestEnvironment machine = new TestEnvironment())
            using (new SecurityServiceProcess())
            {
                // startup.ini starts with one library, so an install shows up as LibsCount going
                // to 2 and the new name being appended.
                File.WriteAllLines(Path.Combine(machine.NistFolder, "startup.ini"), new[] { "[Libraries]", "LibsCount =1", "mainlib" });
                string source = Path.Combine(machine.Root, "source.lib");
                LAPFileStruct file = new LAPFileStruct();
                LAPHeaderStruct header = new LAPHeaderStruct();
                Lap.LibOpenCreate(ref file, source, ref header, "t");
                foreach (string name in new[] { "Water", "Ethanol" })
                {
                    // Peaks out of mass order; weights I*I/m: 100*100/50 = 200 and 100*100/200 = 50.
                    LAPEntryStruct entry = new LAPEntryStruct { Name = name, Formula = "H2.O", CasNumber = 7732185, Peaks = 2 };
                    // The formula is written as "H2.O", and the NIST record expects "H2O", so the
                    // conversion drops the dot.
                    entry.SetMasses(200, 0);
                    entry.SetIntensities(100, 0);
                    entry.SetMasses(50, 1);
                    entry.SetIntensities(100, 1);
                    LAPIndexStruct index = new LAPIndexStruct { MolWeight = 18 };
                    Lap.LibAppend(ref file, ref header, ref entry, ref index);
                }
                Lap.LibClose(ref file);
                // FirstEntry and LastEntry stay 0, so the whole library is converted;
                // InstallAction 1 is what adds the result to startup.ini.
                ConvertParameters cp = Parameters(ConvertMethods.Direction.IcisToNist, source, machine.NistPath + "fromicis");
                cp.InstallAction = 1;

                string[] lines = Convert(cp);

                // Peaks come out sorted by mass, with the largest weight scaled to 999: 50 -> 999
                // * 50 / 200 = 249.75, expected as 249, so the fraction is dropped. The weight 18
                // comes from the index.
                Assert.Equal(new[] { "type\t2", "Water\tH2O\t7732185\t18\t50:999 200:249", "Ethanol\tH2O\t7732185\t18\t50:999 200:249" }, NistRecords(machine, "fromicis"));
                Assert.Contains("Converted 2 entries", lines);
                Assert.Equal(new[] { "[Libraries]", "LibsCount =2", "mainlib", "fromicis" }, File.ReadAllLines(Path.Combine(machine.NistFolder, "startup.ini")));
            }
        }

        [Fact]
        public void IcisToNistEntryThatCannotBeReadFailsTheConversionAndIsNotInstalled()
        {
            using (TestEnvironment machine = new TestEnvironment())
            using (new SecurityServiceProcess())
            {
                // Kept for the final comparison: a failed conversion must leave startup.ini
                // exactly as it was written.
                string[] startup = { "[Libraries]", "LibsCount =1", "mainlib" };
                File.WriteAllLines(Path.Combine(machine.NistFolder, "startup.ini"), startup);
                string source = Path.Combine(machine.Root, "source.lib");
                LAPFileStruct file = new LAPFileStruct();
                LAPHeaderStruct header = new LAPHeaderStruct();
                Lap.LibOpenCreate(ref file, source, ref header, "t");
                foreach (int cas in new[] { 7732185, 64175 })
                {
                    LAPEntryStruct entry = new LAPEntryStruct { Name = "N" + cas, Formula = "H2O", CasNumber = cas, Peaks = 1 };
                    entry.SetMasses(18, 0);
                    entry.SetIntensities(100, 0);
                    LAPIndexStruct index = new LAPIndexStruct { MolWeight = 18 };
                    Lap.LibAppend(ref file, ref header, ref entry, ref index);
                }
                Lap.LibClose(ref file);
                // The second entry's CAS number written with its hyphens, which the reader cannot parse.
                File.WriteAllText(source, File.ReadAllText(source).Replace("\t64175\t", "\t64-17-5\t"));
                ConvertParameters cp = Parameters(ConvertMethods.Direction.IcisToNist, source, machine.NistPath + "fromicis");
                cp.InstallAction = 1;

                string[] lines = Convert(cp);

                // The first entry is still written before the unreadable second one stops the
                // conversion; its single peak becomes 999.
                Assert.Equal(new[] { "type\t2", "N7732185\tH2O\t7732185\t18\t18:999" }, NistRecords(machine, "fromicis"));
                Assert.Contains("ERROR: Conversion Incomplete.", lines);
                Assert.Equal(startup, File.ReadAllLines(Path.Combine(machine.NistFolder, "startup.ini")));
            }
        }

        [Fact]
        public void MasslabToNistAppendsTheRangeScaledFrom255To999()
        {
            using (TestEnvironment machine = new TestEnvironment())
            {
                // The target folder already holds Benzene, and ActionMode 1 appends to it, so
                // Benzene stays first.
                machine.MakeFolder("MSSEARCH/user", 2, Benzene);
                string source = Path.Combine(machine.Root, "source.idb");
                LibIDStruct library = MLap.CreateMasslabLibrary(source, "t");
                foreach (string name in new[] { "A", "B", "C" })
                {
                    LibEntryStruct entry = new LibEntryStruct { Name = name, Formula = "CO2", Weight = 44, CasNumber = 124389 };
                    MassListStruct[] peaks = { new MassListStruct { Mass = 44, Intensity = 255 }, new MassListStruct { Mass = 28, Intensity = 51 } };
                    MLap.ProcessMiPairs(ref peaks, 2, 0, ref entry);
                    MLap.PutMasslabEntry(ref library, entry, 0);
                }
                MLap.CloseMasslabLibrary(ref library);
                // Range 2 to 3 picks B and C out of A, B and C.
                ConvertParameters cp = Parameters(ConvertMethods.Direction.MasslabToNist, source, machine.NistPath + "user", 2, 3);
                cp.ActionMode = 1;

                Convert(cp);

                // Intensities are rescaled from a 255 maximum to 999: 51 -> 999 * 51 / 255 =
                // 199.8, expected as 199. Peaks are also reordered by mass, 28 before 44.
                Assert.Equal(new[] { "type\t2", Benzene, "B\tCO2\t124389\t44\t28:199 44:999", "C\tCO2\t124389\t44\t28:199 44:999" }, NistRecords(machine, "user"));
            }
        }

        [Fact]
        public void AndiToNistConvertsTheRangeScaledAgainstTheLargestIntensity()
        {
            using (TestEnvironment machine = new TestEnvironment())
            {
                string source = Path.Combine(machine.Root, "source.cdf");
                int count = 3;
                // count is set to the number of entries to be written before the file is set up,
                // and the last argument is 1 where reading passes 0.
                ANDIFile file = Utilities.InitializeANDI(source, ref count, 1);
                for (int i = 0; i < 3; i++)
                {
                    // EntryNumber counts from 0, so entries 2 and 3 of the range below are N1 and
                    // N2.
                    file.WriteLibraryEntry(new ANDILibEntry { EntryNumber = i, Name = "N" + i, Formula = "CH4", CasNumber = 74828, Weight = 16, Peaks = 2, mass = new[] { 16, 15 }, intensity = new[] { 4000, 1000 } });
                }
                file.CloseNetCDFFile();

                Convert(Parameters(ConvertMethods.Direction.AndiToNist, source, machine.NistPath + "fromandi", 2, 3));

                // Scaled against 4000: 1000 -> 999 * 1000 / 4000 = 249.75, expected as 249. Unlike
                // the ICIS and Masslab sources, the peaks keep their written order, 16 before 15.
                Assert.Equal(new[] { "type\t2", "N1\tCH4\t74828\t16\t16:999 15:249", "N2\tCH4\t74828\t16\t16:999 15:249" }, NistRecords(machine, "fromandi"));
            }
        }

        [Fact]
        public void AndiToNistSpectrumOfMorePeaksThanTheBufferHoldsFailsTheConversionAndIsNotInstalled()
        {
            using (TestEnvironment machine = new TestEnvironment())
            using (new SecurityServiceProcess())
            {
                string[] startup = { "[Libraries]", "LibsCount =1", "mainlib" };
                File.WriteAllLines(Path.Combine(machine.NistFolder, "startup.ini"), startup);
                string source = Path.Combine(machine.Root, "source.cdf");
                int count = 2;
                ANDIFile file = Utilities.InitializeANDI(source, ref count, 1);
                // N0 has one peak and converts normally, which shows that the output stops just
                // before N1.
                file.WriteLibraryEntry(new ANDILibEntry { EntryNumber = 0, Name = "N0", Formula = "CH4", CasNumber = 74828, Weight = 16, Peaks = 1, mass = new[] { 16 }, intensity = new[] { 4000 } });
                // 801 peaks, one more than the converter's entry buffer of 800.
                file.WriteLibraryEntry(new ANDILibEntry { EntryNumber = 1, Name = "N1", Formula = "CH4", CasNumber = 74828, Weight = 16, Peaks = 801, mass = Enumerable.Range(10, 801).ToArray(), intensity = Enumerable.Repeat(100, 801).ToArray() });
                file.CloseNetCDFFile();
                ConvertParameters cp = Parameters(ConvertMethods.Direction.AndiToNist, source, machine.NistPath + "fromandi");
                cp.InstallAction = 1;

                string[] lines = Convert(cp);

                // Only N0 reaches the target, and the install is skipped because the conversion
                // ended incomplete.
                Assert.Equal(new[] { "type\t2", "N0\tCH4\t74828\t16\t16:999" }, NistRecords(machine, "fromandi"));
                Assert.Contains("ERROR: Conversion Incomplete.", lines);
                Assert.Equal(startup, File.ReadAllLines(Path.Combine(machine.NistFolder, "startup.ini")));
            }
        }

        [Fact]
        public void AutoMassToNistReadsTheLibraryThroughTheStatusDialogsControlAndInstallsIt()
        {
            using (TestEnvironment machine = new TestEnvironment())
            using (new SecurityServiceProcess())
            {
                File.WriteAllLines(Path.Combine(machine.NistFolder, "startup.ini"), new[] { "[Libraries]", "LibsCount =1", "mainlib" });
                string source = Path.Combine(machine.Root, "AMLIB");
                // Each .SPR line holds the name, formula, CAS number and weight, then mass and
                // intensity pairs separated by spaces: Methane has 16/1000, 15/850 and 14/200.
                File.WriteAllLines(source + ".SPR", new[] { "Methane\tCH4\t74828\t16\t16 1000 15 850 14 200", "Ammonia\tNH3\t7664417\t17\t17 500" });
                ConvertParameters cp = Parameters(ConvertMethods.Direction.AutoMassToNist, source + ".SPR", machine.NistPath + "fromam");
                cp.InstallAction = 1;

                string[] lines = Convert(cp);

                // Sorted by mass, 999 * intensity / largest rounded: 200 -> 200, 850 -> 849, 1000 -> 999.
                Assert.Equal(new[] { "type\t2", "Methane\tCH4\t74828\t16\t14:200 15:849 16:999", "Ammonia\tNH3\t7664417\t17\t17:999" }, NistRecords(machine, "fromam"));
                // Ammonia's only peak, 500, also becomes 999, since it is its own largest.
                Assert.Contains("Converted 2 entries", lines);
                Assert.Equal(new[] { "[Libraries]", "LibsCount =2", "mainlib", "fromam" }, File.ReadAllLines(Path.Combine(machine.NistFolder, "startup.ini")));
            }
        }

        [Fact]
        public void NistToIcisWritesEachEntrysReplicatesAfterIt()
        {
            using (TestEnvironment machine = new TestEnvironment())
            {
                string main = machine.MakeFolder("MSSEARCH/main", 1, Benzene, Toluene);
                // The replicate library holds two Benzene spectra and a Xylene that has no entry
                // in the main library.
                string replicates = machine.MakeFolder("MSSEARCH/replib", 4, "Benzene\tC6H6\t71432\t78\t77:999", "Xylene\tC8H10\t1330207\t106\t91:999", "Benzene\tC6H6\t71432\t78\t51:999");
                string target = Path.Combine(machine.Root, "target.lib");
                ConvertParameters cp = Parameters(ConvertMethods.Direction.NistToIcis, main, target);
                // Replicates 1 together with ReplicateFile makes each main entry followed by its
                // matching entries from that folder.
                cp.Replicates = 1;
                cp.ReplicateFile = replicates;

                Convert(cp);

                // Benzene's replicates follow it in their replib order, first masses 77 then 51,
                // and Toluene comes last. Xylene has no main entry and is never written.
                Assert.Equal(new[] { "Benzene 78 78", "Benzene 78 77", "Benzene 78 51", "Toluene 92 91" }, IcisNames(target));
            }
        }

        [Fact]
        public void NistToMasslabConvertsTheRangeWithoutReplicates()
        {
            using (TestEnvironment machine = new TestEnvironment())
            {
                string main = machine.MakeFolder("MSSEARCH/main", 1, Benzene, Toluene, "Xylene\tC8H10\t1330207\t106\t91:999 106:500");
                string target = Path.Combine(machine.Root, "target.idb");

                // Range 2 to 3 converts Toluene and Xylene and skips Benzene.
                string[] lines = Convert(Parameters(ConvertMethods.Direction.NistToMasslab, main, target, 2, 3));

                LibIDStruct library = MLap.OpenMasslabLibrary(target, 0);
                LibEntryStruct entry = new LibEntryStruct();
                // Entry numbers count from 1 here, so 2 reads the second entry written, Xylene.
                MLap.GetMasslabEntry(ref library, ref entry, 2);
                Assert.Equal(2, library.TotalEntries);
                // Intensities go from the 999 scale to a 255 maximum: 500 -> 255 * 500 / 999 =
                // 127.6, expected as 128, so this direction rounds.
                Assert.Equal(new object[] { "Xylene", "C8H10", 106, 1330207, 91, 255, 106, 128 }, new object[] { entry.Name, entry.Formula, entry.Weight, entry.CasNumber, entry.Mass[0], entry.Intensity[0], entry.Mass[1], entry.Intensity[1] });
                Assert.Contains("Converted 2 entries", lines);
            }
        }

        [Fact]
        public void NistToAndiGivesEachReplicateAnEntryOfItsOwn()
        {
            using (TestEnvironment machine = new TestEnvironment())
            {
                string main = machine.MakeFolder("MSSEARCH/main", 1, Benzene, Toluene);
                string replicates = machine.MakeFolder("MSSEARCH/replib", 4, "Benzene\tC6H6\t71432\t78\t77:999");
                string target = Path.Combine(machine.Root, "target.cdf");
                ConvertParameters cp = Parameters(ConvertMethods.Direction.NistToAndi, main, target);
                cp.Replicates = 1;
                cp.ReplicateFile = replicates;

                Convert(cp);

                // Intensities stay on the 999 scale, and each replicate is an entry of its own
                // right after its main entry. Names are trimmed of trailing '\0' and spaces before
                // comparing, because the stored name may carry them.
                Assert.Equal(new[] { "Benzene 78 78,52 999,200", "Benzene 78 77 999", "Toluene 92 91,92 999,600" },
                    AndiEntries(target).Select(e => e.Name.TrimEnd('\0', ' ') + " " + e.Weight + " " + string.Join(",", e.mass.Take(e.Peaks)) + " " + string.Join(",", e.intensity.Take(e.Peaks))));
            }
        }

        [Fact]
        public void NistToIcisAddsEachSynonymOnceToTheName()
        {
            using (TestEnvironment machine = new TestEnvironment())
            {
                string path = Path.Combine(machine.Root, "t.lib");
                LAPFileStruct file = new LAPFileStruct();
                LAPHeaderStruct header = new LAPHeaderStruct();
                Lap.LibOpenCreate(ref file, path, ref header, "t");
                // The entry writer is called directly with a SEARCH_IO built in memory, so no NIST
                // library is read.
                NISTMSCL2.SEARCH_IO searchIo = new NISTMSCL2.SEARCH_IO { libms = new NISTMSCL2.MASS_SPECTRUM(0, 0) };
                // Each synonym in synonyms is followed by '\0', and num_synonyms gives how many
                // there are.
                searchIo.aux_data = new NISTMSCL2.AUX_DATA { name = "Benzene", formula = "C6H6", casno = 71432, mw = 78, synonyms = "Benzol\0Phene\0", num_synonyms = 2 };
                searchIo.libms.num_peaks = 1;
                searchIo.libms.mass[0] = 78;
                searchIo.libms.abund[0] = 999;
                int entry = 1;
                // entry is the target entry number, passed by ref; true means the entry was
                // written.
                Assert.True(WriteConversionEntry.WriteIcisEntryFromNist(ref searchIo, file, ref header, ref entry, 0));
                Lap.LibClose(ref file);

                // The main name and each synonym are joined with " | "; the weight comes from mw
                // and the first mass from mass[0].
                Assert.Equal(new[] { "Benzene | Benzol | Phene 78 78" }, IcisNames(path));
            }
        }

        [Fact]
        public void NistSourceThatIsNoLibraryEndsWithTheCodesMessage()
        {
            using (TestEnvironment machine = new TestEnvironment())
            {
                // Made without a second argument, unlike the folders the tests use as NIST
                // libraries.
                string folder = machine.MakeFolder("MSSEARCH/other");
                string target = Path.Combine(machine.Root, "target.cdf");

                // With FirstEntry and LastEntry at 0, the conversion first has to count the
                // entries and fails there; with the range 1 to 2 it fails when opening the library
                // instead.
                Assert.Contains("ERROR - Problem determining number of entries in NIST library!", Convert(Parameters(ConvertMethods.Direction.NistToAndi, folder, target)));
                Assert.Contains("ERROR - Unable to open the NIST library!", Convert(Parameters(ConvertMethods.Direction.NistToAndi, folder, target, 1, 2)));
            }
        }

        [Fact]
        public void CreateNistLibraryRefusesAnExistingFolderAndReportsAFailedCreation()
        {
            using (TestEnvironment machine = new TestEnvironment())
            {
                // user already exists, and a plain file named file sits in the NIST folder, so no
                // folder can be created beneath it.
                machine.MakeFolder("MSSEARCH/user", 2);
                File.WriteAllText(Path.Combine(machine.NistFolder, "file"), "");
                bool shown = false;
                // The handler closes FormExistsDialog as soon as it opens, so CreateNISTLibrary
                // can return; shown proves the dialog appeared.
                Ui.WhenShown<FormExistsDialog>(dialog => { shown = true; dialog.Close(); });

                // An existing folder is refused with -2 after the dialog.
                Assert.Equal(-2, Utilities.CreateNISTLibrary(machine.NistPath + "user", ConvertMethods.Direction.IcisToNist));
                Assert.True(shown);
                // A path under a plain file can't be created, and that gives -1.
                Assert.Equal(-1, Utilities.CreateNISTLibrary(machine.NistPath + "file\\new", ConvertMethods.Direction.AndiToNist));
                // Success gives 1 and a library.txt holding only the type line.
                Assert.Equal(1, Utilities.CreateNISTLibrary(machine.NistPath + "new", ConvertMethods.Direction.MasslabToNist));
                Assert.Equal(new[] { "type\t2" }, NistRecords(machine, "new"));
            }
        }
    }
}
