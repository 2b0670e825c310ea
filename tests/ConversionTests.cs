/*
 * Builds small ICIS, MassLab and ANDI libraries in a temporary folder with the Lap, MLap and ANDI
 * APIs, runs each conversion through the status dialog, then reads the target back and compares
 * entries as text through Spectrum.ToString. Expected entries are taken from the source as read
 * back, with Weigh and Scale reproducing the peak weighting and intensity scaling the targets
 * show. Further tests drive the dialog's list, bar and label directly, parse the entry range box,
 * and call the per-entry writers one at a time. xUnit builds a new instance for every test, so
 * each test gets its own folder from the constructor and loses it in Dispose.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using LibraryManager.Classes;
using ThermoFisher.Foundation.Lap;
using ThermoFisher.Foundation.Mlap;
using Xunit;

namespace LibraryManager.Tests
{
    /// <summary>
    /// The conversions between ICIS, MassLab and ANDI-MS libraries, each run through the
    /// LibraryConversionStatus dialog, and the rules they rest on.
    /// </summary>
    public sealed class ConversionTests : IDisposable
    {
        /// <summary>
        /// Three entries with ascending masses, each with a largest intensity of 1000, so every
        /// scaled expectation has a simple base.
        /// </summary>
        private static readonly Spectrum[] Source =
        {
            new Spectrum("Benzene", "C6H6", 71432, 78, new[] { 51, 77, 78 }, new[] { 200, 300, 1000 }),
            new Spectrum("Toluene", "C7H8", 108883, 92, new[] { 65, 91, 92 }, new[] { 100, 1000, 600 }),
            new Spectrum("Phenol", "C6H6O", 108952, 94, new[] { 66, 94 }, new[] { 250, 1000 }),
        };

        /// <summary>
        /// A one-entry library written to the target first, so append runs can show that earlier
        /// entries stay in front of the new ones.
        /// </summary>
        private static readonly Spectrum Existing = new Spectrum("Water", "H2O", 7732185, 18, new[] { 17, 18 }, new[] { 250, 1000 });

        /// <summary>
        /// A GUID in "N" format has no hyphens, which keeps the folder name short and unique for
        /// each test instance.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "lm-conv-" + Guid.NewGuid().ToString("N"));

        public ConversionTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The delete is recursive, so every file a test wrote goes with the folder, including
            // companion files written beside a library.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void IcisToMasslabCreatesTheTitledLibraryWithWeightedPeaks()
        {
            string source = WriteIcis("s.lib", Source);
            // Converted count 3 with range 0..0 and mode 0 converts the whole source into a newly
            // created target.
            Spectrum[] target = Run(ConvertMethods.Direction.IcisToMasslab, source, "t.idb", 3, 0, 0, 0, ReadMasslab);

            // The header line of the new library ends with a tab and the title taken from
            // cp.Title.
            Assert.EndsWith("\tMy title", File.ReadLines(Path.Combine(folder, "t.idb")).First());
            // Weights to 100 are truncated and then scaled to 255. For Benzene, 784.3, 1168.8 and
            // 12820.5 become 6, 9 and 100, then 15 (15.3), 23 (22.95) and 255.
            AssertSame(ReadIcis(source).Select(s => s.With(Scale(Weigh(s, 100d).Select(w => (int)w).ToArray(), 255))), target);
        }

        [Fact]
        public void IcisToAndiConvertsEveryEntryWithWeightedPeaks()
        {
            string source = WriteIcis("s.lib", Source);
            Spectrum[] target = Run(ConvertMethods.Direction.IcisToAndi, source, "t.cdf", 3, 0, 0, 0, ReadAndi);

            // Weights are scaled to 32767 and truncated by the cast to short. None of them exceeds
            // 32767, so the short cast only drops the fraction.
            AssertSame(ReadIcis(source).Select(s => s.With(Weigh(s, 32767).Select(w => (int)(short)w).ToArray())), target);
        }

        [Fact]
        public void MasslabToIcisAppendsTheRangeToAnExistingLibrary()
        {
            string source = WriteMasslab("s.idb", Source);
            WriteIcis("t.lib", Existing);
            // Range 2..3 in mode 1 appends the second and third source entries, hence Skip(1).
            // Every entry read back, Existing included, has its largest intensity at 32767, so
            // Existing's 250 becomes 8192 (8191.75 rounded).
            Spectrum[] target = Run(ConvertMethods.Direction.MasslabToIcis, source, "t.lib", 2, 2, 3, 1, ReadIcis);

            AssertSame(new[] { Existing.With(Scale(Existing.Ints, 32767)) }.Concat(ReadMasslab(source).Skip(1).Select(s => s.With(Scale(s.Ints, 32767)))), target);
        }

        [Fact]
        public void MasslabToAndiConvertsEveryEntry()
        {
            string source = WriteMasslab("s.idb", Source);
            Spectrum[] target = Run(ConvertMethods.Direction.MasslabToAndi, source, "t.cdf", 3, 0, 0, 0, ReadAndi);

            // MassLab intensities reach the ANDI target unchanged, so the source as read back is
            // the whole expectation.
            AssertSame(ReadMasslab(source), target);
        }

        [Fact]
        public void MasslabToAndiStampsTheDatesAndKeepsAMissingFormulaEmpty()
        {
            // A second is subtracted because the stamps carry whole seconds and would otherwise
            // fall before a start time that has a fraction.
            DateTime before = DateTime.UtcNow.AddSeconds(-1);
            // The second entry has an empty formula and CAS number 0; AssertSame then proves the
            // formula comes back empty rather than filled in.
            string source = WriteMasslab("s.idb", Source[0], new Spectrum("Unknown", "", 0, 100, new[] { 50, 100 }, new[] { 1000, 500 }));
            Spectrum[] target = Run(ConvertMethods.Direction.MasslabToAndi, source, "t.cdf", 2, 0, 0, 0, ReadAndi);

            AssertSame(ReadMasslab(source), target);
            int count = 0;
            // The last argument 0 opens the file for reading, as ReadAndi does.
            ANDIFile file = Utilities.InitializeANDI(Path.Combine(folder, "t.cdf"), ref count, 0);
            foreach (string name in new[] { "experiment_date_time_stamp", "netcdf_file_date_time_stamp", "source_file_date_time_stamp" })
            {
                string stamp = null;
                // AttGet returns 1 when the named global attribute exists and fills stamp with its
                // text.
                Assert.Equal(1, file.AttGet(name, ref stamp));
                // Each stamp must be fourteen digits of UTC date and time followed by seven
                // literal zeros, and must fall between the start of the test and now; any other
                // shape makes ParseExact throw.
                Assert.InRange(DateTime.ParseExact(stamp, "yyyyMMddHHmmss'0000000'", CultureInfo.InvariantCulture), before, DateTime.UtcNow);
            }
            file.CloseNetCDFFile();
        }

        [Fact]
        public void AndiToIcisCreatesTheTitledLibraryFromTheRange()
        {
            string source = WriteAndi("s.cdf", Source);
            // The range counts entries from 1, so 2..3 picks Toluene and Phenol even though
            // WriteAndi numbers records from 0. ANDI peaks are scaled, not weighted, so Scale
            // alone gives the expectation.
            Spectrum[] target = Run(ConvertMethods.Direction.AndiToIcis, source, "t.lib", 2, 2, 3, 0, ReadIcis);

            Assert.EndsWith("\tMy title", File.ReadLines(Path.Combine(folder, "t.lib")).First());
            AssertSame(Source.Skip(1).Select(s => s.With(Scale(s.Ints, 32767))), target);
        }

        [Fact]
        public void AndiToMasslabAppendsTheRangeToAnExistingLibrary()
        {
            string source = WriteAndi("s.cdf", Source);
            WriteMasslab("t.idb", Existing);
            // Range 1..1 in mode 1 adds only Benzene after Existing, and both come back scaled to
            // 255.
            Spectrum[] target = Run(ConvertMethods.Direction.AndiToMasslab, source, "t.idb", 1, 1, 1, 1, ReadMasslab);

            AssertSame(new[] { Existing }.Concat(Source.Take(1)).Select(s => s.With(Scale(s.Ints, 255))), target);
        }

        [Fact]
        public void AnAndiEntryTooLargeForTheReadBufferEndsTheConversionAsAFailure()
        {
            // 1025 peaks, one more than the ANDI source routines' entry buffer holds.
            Spectrum large = new Spectrum("Large", "C6H6", 71432, 78, Enumerable.Range(10, 1025).ToArray(), Enumerable.Repeat(100, 1025).ToArray());
            // Benzene comes before the large entry, so each run converts one entry before it
            // fails.
            string source = WriteAndi("s.cdf", Source[0], large);
            // Both directions that read ANDI are run; the range and mode are left at their
            // defaults.
            foreach (var run in new[] { Tuple.Create(ConvertMethods.Direction.AndiToIcis, "t.lib"), Tuple.Create(ConvertMethods.Direction.AndiToMasslab, "t.idb") })
            {
                ConvertParameters cp = new ConvertParameters { Direction = run.Item1, SourceFile = source, TargetFile = Path.Combine(folder, run.Item2), Title = "t" };
                using (LibraryConversionStatus form = Ui.RunConversion(cp))
                {
                    // The failure is reported as the last list line, after whatever the run had
                    // already written.
                    Assert.Equal("ERROR: Conversion Incomplete.", Ui.Field<ListBox>(form, "lstConversion").Items.Cast<string>().Last());
                }
            }

            // The entry written before the failure stays in each target, so a failed run does not
            // remove partial output.
            Assert.Equal(new[] { "Benzene" }, ReadIcis(Path.Combine(folder, "t.lib")).Select(s => s.Name));
            Assert.Equal(new[] { "Benzene" }, ReadMasslab(Path.Combine(folder, "t.idb")).Select(s => s.Name));
            // The failed MassLab run leaves no .presearch file beside its target.
            Assert.False(File.Exists(Path.Combine(folder, "t.idb.presearch")));
        }

        [Fact]
        public void ASourceThatCannotBeOpenedIsReportedAndTheDialogOffersDismiss()
        {
            string source = Path.Combine(folder, "missing");
            // Each opener is called directly, outside a conversion run, against a path that does
            // not exist.
            foreach (var run in new[]
            {
                Tuple.Create<Func<ConvertParameters, int>, string>(ConvertMethods.ConvertFromIcisToMasslab, "ERROR - Unable to open the Daltelix library!"),
                Tuple.Create<Func<ConvertParameters, int>, string>(ConvertMethods.ConvertFromMasslabToIcis, "ERROR - Unable to open the MasLab file!"),
                Tuple.Create<Func<ConvertParameters, int>, string>(ConvertMethods.ConvertFromAndiToIcis, "ERROR - Unable to open the ANDI file!"),
            })
            {
                // A fresh dialog for each opener, so the list holds only the lines from that call.
                using (LibraryConversionStatus form = StatusForm())
                {
                    ConvertParameters cp = new ConvertParameters();
                    cp.SourceFile = source;
                    cp.TargetFile = Path.Combine(folder, "t");
                    // The opener returns 1 when the source cannot be opened.
                    Assert.Equal(1, run.Item1(cp));
                    // The error is the only line: no start line is written before the source is
                    // opened.
                    Assert.Equal(new[] { run.Item2 }, Ui.Field<ListBox>(form, "lstConversion").Items.Cast<string>());
                    Assert.Equal("Dismiss", Ui.Field<Button>(form, "btnCancel").Text);
                    // No target file is created when the source cannot be opened.
                    Assert.False(File.Exists(cp.TargetFile));
                }
            }
        }

        [Fact]
        public void TheProcessEntriesBoxGivesTheFirstAndLastEntry()
        {
            using (new TestEnvironment())
            using (FormLibraryManager window = new FormLibraryManager())
            {
                // Covers a plain range, empty text, a single number, leading and doubled minus
                // signs, an extra part, and stray letters.
                string[] texts = { "5-12", "", "7", "-3-7", "5--2", "1-2-3", "5x-9", "a5-9" };
                string[] parsed = texts.Select(text =>
                {
                    Ui.Field<TextBox>(window, "txtSourceProcessEntries").Text = text;
                    // GetEntries fills FirstEntry and LastEntry of the object it is given from the
                    // text box and returns it.
                    ConvertParameters cp = (ConvertParameters)Ui.Call(window, "GetEntries", new ConvertParameters());
                    return cp.FirstEntry + ".." + cp.LastEntry;
                }).ToArray();
                // A single number sets only the first entry and leaves the last at 0; a third part
                // is ignored; "5x-9" still gives 5..9; text starting with a letter gives 0..-10.
                Assert.Equal(new[] { "5..12", "0..0", "7..0", "-3..7", "5..-2", "1..2", "5..9", "0..-10" }, parsed);
            }
        }

        [Fact]
        public void TheProgressIsUpdatedMoreRarelyForLargerLibraries()
        {
            int[] totals = { 0, 49, 50, 100, 101, 1000, 1001, 10000, 25000 };
            // Below 50 entries the status is updated every entry, from 50 to 100 every 10, up to
            // 1000 every 25, and up to 10000 every 100. The table also pins 25 for 25000 entries.
            Assert.Equal(new[] { 1, 1, 10, 10, 25, 25, 100, 100, 25 }, totals.Select(ConvertMethods.GetStatusDivision));
        }

        [Fact]
        public void TheProgressLineShowsThePercentOfTheEntriesAndFinishesAtAHundred()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // The label prints a decimal fraction, so the invariant culture fixes the separator as
            // a point; the previous culture is restored in the finally block.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                using (LibraryConversionStatus form = StatusForm())
                {
                    Label label = Ui.Field<Label>(form, "lblProgressStatus");
                    string[] shown = new[] { float.PositiveInfinity, 5.25f, 42f, 100f }.Select(percent =>
                    {
                        // Infinity is sent with 0 entries and the other percentages with 8, giving
                        // one case with nothing to count.
                        ConvertMethods.utilities.UpdateConvertStatus(percent, percent > 100 ? 0 : 8);
                        return label.Text;
                    }).ToArray();
                    // The percent is shown with one decimal (5.25 gives 5.3), and "finished!"
                    // replaces "continuing on ..." at 100 or above, infinity included.
                    Assert.Equal(new[]
                    {
                        "processed 1% of the 0 entries, finished!",
                        "processed 5.3% of the 8 entries, continuing on ...",
                        "processed 42.0% of the 8 entries, continuing on ...",
                        "processed 100.0% of the 8 entries, finished!",
                    }, shown);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TheListHoldsTheLatestLineUntilTheBarIsFullAndTheBarOnlyMovesForward()
        {
            using (LibraryConversionStatus form = StatusForm())
            {
                ListBox list = Ui.Field<ListBox>(form, "lstConversion");
                ProgressBar bar = Ui.Field<ProgressBar>(form, "progressBar1");
                Label label = Ui.Field<Label>(form, "lblProgressStatus");
                // Each call sends one message and reports the list lines joined by "|", the bar
                // value, and the label text.
                Func<int, string, float, string> send = (status, message, percent) =>
                {
                    form.SendMessageToControls(status, message, percent);
                    return string.Join("|", list.Items.Cast<string>()) + " / " + bar.Value + " " + label.Text;
                };
                // While the bar is below 100, status 1 at 0 percent replaces the list's line (b
                // replaces a), while status 1 at -1 and status 3 add a line, trimmed of leading
                // spaces. Status 0 sets the label and moves the bar only forward (40.7 gives 40,
                // 30 leaves 40), and -1 changes nothing. Once the bar is at 100, status 1 adds a
                // line and status 2 clears the list.
                Assert.Equal(new[]
                {
                    "a / 0 ",
                    "b / 0 ",
                    "b|c / 0 ",
                    "b|c|d / 0 ",
                    "b|c|d / 40 p",
                    "b|c|d / 40 q",
                    "b|c|d / 40 q",
                    "b|c|d / 100 s",
                    "b|c|d|e / 100 s",
                    "b|c|d|e / 100 t",
                    " / 100 t",
                }, new[]
                {
                    send(1, "a", 0),
                    send(1, "b", 0),
                    send(1, "c", -1),
                    send(3, "  d", 0),
                    send(0, "p", 40.7f),
                    send(0, "q", 30),
                    send(0, "r", -1),
                    send(0, "s", 100),
                    send(1, "e", 0),
                    send(0, "t", 50),
                    send(2, "f", 0),
                });
                // Status 4 is the one that turns the Cancel button into Dismiss.
                send(4, "", 0);
                Assert.Equal("Dismiss", Ui.Field<Button>(form, "btnCancel").Text);
            }
        }

        [Fact]
        public void PeaksAreWeighedFromIcisAndEmptyOnesDroppedFromMasslab()
        {
            // Weights 100*100/50 = 200 and 100*100/200 = 50.
            LAPEntryStruct icis = new LAPEntryStruct { Name = "Ethanol hydrate", Formula = "C2H6O.H2O", CasNumber = 64175, Peaks = 2 };
            icis.SetMasses(50, 0);
            icis.SetIntensities(100, 0);
            icis.SetMasses(200, 1);
            icis.SetIntensities(100, 1);
            LAPIndexStruct index = new LAPIndexStruct { MolWeight = 64 };
            string andiPath = Path.Combine(folder, "t.cdf");
            int count = 1;
            ANDIFile andi = Utilities.InitializeANDI(andiPath, ref count, 1);
            // The writer returns 1 after writing the entry to record 0 of a file created for one
            // record.
            Assert.Equal(1, WriteConversionEntry.WriteAndiEntryFromIcis(andi, index, icis, 0));
            andi.CloseNetCDFFile();
            LibIDStruct lib = MLap.CreateMasslabLibrary(Path.Combine(folder, "t.idb"), "");
            Assert.Equal(1, WriteConversionEntry.WriteMasslabEntryFromIcis(lib, 1, index, icis));
            MLap.CloseMasslabLibrary(ref lib);

            // The weighted peaks 200 and 50 become 32767 and 8191 (8191.75 truncated), the period
            // is dropped from the formula, and MolWeight comes from the index.
            Assert.Equal("Ethanol hydrate C2H6OH2O 64175 64 50:32767,200:8191", ReadAndi(andiPath).Single().ToString());
            // 100 and 25, then scaled by the MassLab stand-in to 255.
            Assert.Equal("Ethanol hydrate C2H6OH2O 64175 64 50:255,200:64", ReadMasslab(Path.Combine(folder, "t.idb")).Single().ToString());

            // A peak at mass 0 and a peak with zero intensity are added around the two real peaks
            // of water.
            string masslab = WriteMasslab("s.idb", new Spectrum("Water", "H2O", 7732185, 18, new[] { 0, 16, 17, 18 }, new[] { 500, 0, 250, 1000 }));
            LibEntryStruct entry = new LibEntryStruct();
            lib = MLap.OpenMasslabLibrary(masslab, 0);
            MLap.GetMasslabEntry(ref lib, ref entry, 1);
            count = 1;
            andi = Utilities.InitializeANDI(andiPath, ref count, 1);
            Assert.True(WriteConversionEntry.WriteAndiEntryFromMasslab(andi, entry, 0));
            andi.CloseNetCDFFile();
            // Only masses 17 and 18 reach the ANDI file, with the intensities the MassLab library
            // returned: 250 of 1000 scaled to 255 is 64 (63.75 rounded).
            Assert.Equal("Water H2O 7732185 18 17:64,18:255", ReadAndi(andiPath).Single().ToString());
        }

        [Fact]
        public void TheIcisWritersKeepEveryNameAndNamesLongerThan126Characters()
        {
            // With no spectra, WriteIcis only creates an empty library to update.
            string path = WriteIcis("t.lib");
            LAPFileStruct file = new LAPFileStruct();
            LAPHeaderStruct header = new LAPHeaderStruct();
            Lap.LibOpenUpdate(ref file, path, ref header);
            // 120 characters plus " | Benzene" is 130 and plus " benzene" is 128, both over 126.
            string longName = new string('x', 120);
            Func<string, string, string, string, ANDILibEntry> andi = (name, casName, other1, other2) => new ANDILibEntry
            {
                Name = name, CasName = casName, OtherName1 = other1, OtherName2 = other2, Formula = "C6H6", CasNumber = 71432, Weight = 78, Peaks = 1, mass = new[] { 78 }, intensity = new[] { 1000 },
            };
            // All four ANDI names are kept, joined by " | ".
            Assert.True(WriteConversionEntry.WriteIcisEntryFromAndi(andi("Benzene", "Benzol", "Phene", "Cyclohexatriene"), file, header));
            // Empty name fields are skipped, so only the first other name is joined to the long
            // name.
            Assert.True(WriteConversionEntry.WriteIcisEntryFromAndi(andi(longName, "", "Benzene", ""), file, header));
            LibEntryStruct masslab = new LibEntryStruct { Name = longName + " benzene", Formula = "C6H6", Weight = 78, CasNumber = 71432 };
            Assert.True(WriteConversionEntry.WriteIcisEntryFromMasslab(masslab, file, ref header));
            Lap.LibClose(ref file);

            Assert.Equal(new[] { "Benzene | Benzol | Phene | Cyclohexatriene", longName + " | Benzene", longName + " benzene" }, ReadIcis(path).Select(s => s.Name));
        }

        [Fact]
        public void AMasslabEntryThatCannotBePutIsNotCountedAsWritten()
        {
            string path = WriteMasslab("t.idb", Existing);
            LibIDStruct lib = MLap.OpenMasslabLibrary(path, 0);
            LAPEntryStruct icis = new LAPEntryStruct { Name = "Benzene", Formula = "C6H6", CasNumber = 71432, Peaks = 1 };
            icis.SetMasses(78, 0);
            icis.SetIntensities(1000, 0);
            ANDILibEntry andi = new ANDILibEntry { Name = "Benzene", Formula = "C6H6", CasNumber = 71432, Weight = 78, Peaks = 1, mass = new[] { 78 }, intensity = new[] { 1000 } };

            // The library was opened with mode 0, as ReadMasslab does, and both writers report
            // failure for entry 2: 0 from the ICIS writer and false from the ANDI one.
            Assert.Equal(0, WriteConversionEntry.WriteMasslabEntryFromIcis(lib, 2, new LAPIndexStruct { MolWeight = 78 }, icis));
            Assert.False(WriteConversionEntry.WriteMasslabEntryFromAndi(ref lib, 2, andi));
            // The failed puts leave the library holding only Existing.
            Assert.Equal(new[] { Existing.With(Scale(Existing.Ints, 255)).ToString() }, ReadMasslab(path).Select(s => s.ToString()));
        }

        private static LibraryConversionStatus StatusForm()
        {
            LibraryConversionStatus form = new LibraryConversionStatus();
            // CreateControl makes the form's controls without showing the form, so tests can read
            // their state.
            form.CreateControl();
            new ConvertMethods(form);
            return form;
        }

        /// <summary>
        /// Runs one conversion through the status dialog as btnConvert_Click does, checks what the
        /// dialog shows for a run that converts every entry asked for, and reads the target back.
        /// </summary>
        private Spectrum[] Run(ConvertMethods.Direction direction, string source, string target, int converted, int first, int last, short mode, Func<string, Spectrum[]> read)
        {
            ConvertParameters cp = new ConvertParameters();
            cp.Direction = direction;
            cp.SourceFile = source;
            cp.TargetFile = Path.Combine(folder, target);
            cp.Title = "My title";
            cp.FirstEntry = first;
            cp.LastEntry = last;
            cp.ActionMode = mode;

            using (LibraryConversionStatus form = Ui.RunConversion(cp))
            {
                string[] lines = Ui.Field<ListBox>(form, "lstConversion").Items.Cast<string>().ToArray();
                // The second line of a completed run is the finish line; the run's other messages
                // follow it.
                Assert.StartsWith("Started the conversion on ", lines[0]);
                Assert.StartsWith("Finished the conversion on ", lines[1]);
                // The last line reports the converted count, which must match the entries in the
                // range asked for.
                Assert.Equal("Converted " + converted + " entries", lines.Last());
                Assert.Equal("processed 100.0% of the " + converted + " entries, finished!", Ui.Field<Label>(form, "lblProgressStatus").Text);
                Assert.Equal(100, Ui.Field<ProgressBar>(form, "progressBar1").Value);
                Assert.Equal("Dismiss", Ui.Field<Button>(form, "btnCancel").Text);
                return read(cp.TargetFile);
            }
        }

        private static void AssertSame(System.Collections.Generic.IEnumerable<Spectrum> expected, Spectrum[] actual)
        {
            // Comparing the ToString texts makes a mismatch show which names, formulas or peaks
            // differ.
            Assert.Equal(expected.Select(s => s.ToString()).ToArray(), actual.Select(s => s.ToString()).ToArray());
        }

        /// <summary>
        /// The ICIS conversions weigh each peak by intensity squared over mass, the largest weight
        /// becoming full.
        /// </summary>
        private static double[] Weigh(Spectrum s, double full)
        {
            // Computed in float so the weights keep single-precision rounding. For Benzene:
            // 200*200/51 is about 784.3, 300*300/77 about 1168.8, and 1000*1000/78 about 12820.5.
            float[] weights = s.Ints.Select((intensity, i) => (float)intensity * (float)intensity / (float)s.Masses[i]).ToArray();
            // The largest weight becomes exactly full; the others keep their ratios, in double.
            return weights.Select(w => full * (double)w / weights.Max()).ToArray();
        }

        /// <summary>
        /// The stand-ins' scaling of a peak list so that its largest intensity becomes full.
        /// </summary>
        private static int[] Scale(int[] ints, int full)
        {
            // Math.Round rounds halves to even; 250 of 1000 scaled to 255 is 63.75, which gives
            // 64.
            return ints.Select(i => (int)Math.Round(i * (double)full / ints.Max())).ToArray();
        }

        private string WriteIcis(string name, params Spectrum[] spectra)
        {
            string path = Path.Combine(folder, name);
            LAPFileStruct file = new LAPFileStruct();
            LAPHeaderStruct header = new LAPHeaderStruct();
            // Creates a new library titled "source".
            Lap.LibOpenCreate(ref file, path, ref header, "source");
            foreach (Spectrum s in spectra)
            {
                LAPEntryStruct entry = new LAPEntryStruct { Name = s.Name, Formula = s.Formula, CasNumber = s.Cas };
                LAPIndexStruct index = new LAPIndexStruct { MolWeight = s.Weight };
                // The masses are passed as floats together with the integer intensities to build
                // the entry's peaks.
                Lap.CreateMwi(ref entry, s.Masses.Length, s.Masses.Select(m => (float)m).ToArray(), s.Ints);
                // The index is filled from the finished entry, so it must follow CreateMwi and
                // precede LibAppend.
                Lap.CreatePresearch(ref index, ref entry);
                Lap.LibAppend(ref file, ref header, ref entry, ref index);
            }
            Lap.LibClose(ref file);
            return path;
        }

        private static Spectrum[] ReadIcis(string path)
        {
            LAPFileStruct file = new LAPFileStruct();
            LAPHeaderStruct header = new LAPHeaderStruct();
            // LibOpenRead returns 1 on success; any other value fails the test before entries are
            // read.
            Assert.Equal(1, Lap.LibOpenRead(ref file, path, ref header));
            // Entries are numbered from 1 up to header.Entries; each index gives the entry's
            // address in Vfa.
            return Enumerable.Range(1, header.Entries).Select(n =>
            {
                LAPIndexStruct index = new LAPIndexStruct();
                LAPEntryStruct entry = new LAPEntryStruct();
                Lap.LibGetIndex(ref file, n, ref index);
                Lap.LibGetEntry(ref file, index.Vfa, ref entry);
                int[] peaks = Enumerable.Range(0, entry.Peaks).ToArray();
                return new Spectrum(entry.Name, entry.Formula, entry.CasNumber, index.MolWeight,
                    peaks.Select(i => (int)entry.GetMasses(i)).ToArray(), peaks.Select(i => (int)entry.GetIntensities(i)).ToArray());
            }).ToArray();
        }

        private string WriteMasslab(string name, params Spectrum[] spectra)
        {
            string path = Path.Combine(folder, name);
            // Creates a new library titled "source".
            LibIDStruct lib = MLap.CreateMasslabLibrary(path, "source");
            foreach (Spectrum s in spectra)
            {
                LibEntryStruct entry = new LibEntryStruct { Name = s.Name, Formula = s.Formula, Weight = s.Weight, CasNumber = s.Cas };
                MassListStruct[] peaks = s.Masses.Select((m, i) => new MassListStruct { Mass = m, Intensity = s.Ints[i] }).ToArray();
                // The mass and intensity pairs are put into the entry through ProcessMiPairs
                // before it is stored.
                MLap.ProcessMiPairs(ref peaks, peaks.Length, 0, ref entry);
                MLap.PutMasslabEntry(ref lib, entry, 0);
            }
            MLap.CloseMasslabLibrary(ref lib);
            return path;
        }

        private static Spectrum[] ReadMasslab(string path)
        {
            LibIDStruct lib = MLap.OpenMasslabLibrary(path, 0);
            // Entries are numbered from 1 up to TotalEntries.
            return Enumerable.Range(1, lib.TotalEntries).Select(n =>
            {
                LibEntryStruct entry = new LibEntryStruct();
                MLap.GetMasslabEntry(ref lib, ref entry, n);
                // The entry's peak arrays are cut to NumberPeaks, so unused slots beyond the count
                // are ignored.
                return new Spectrum(entry.Name, entry.Formula, entry.CasNumber, entry.Weight,
                    entry.Mass.Take(entry.NumberPeaks).ToArray(), entry.Intensity.Take(entry.NumberPeaks).ToArray());
            }).ToArray();
        }

        /// <summary>
        /// Writes the spectra as the ANDI writers do: record n holds entry number n, counted from 0.
        /// </summary>
        private string WriteAndi(string name, params Spectrum[] spectra)
        {
            string path = Path.Combine(folder, name);
            int count = spectra.Length;
            // The last argument 1 creates the file with room for count records.
            ANDIFile file = Utilities.InitializeANDI(path, ref count, 1);
            for (int n = 0; n < spectra.Length; n++)
            {
                Spectrum s = spectra[n];
                file.WriteLibraryEntry(new ANDILibEntry { Name = s.Name, Formula = s.Formula, CasNumber = s.Cas, Weight = s.Weight, Peaks = s.Masses.Length, mass = s.Masses, intensity = s.Ints, EntryNumber = n });
            }
            file.CloseNetCDFFile();
            return path;
        }

        private static Spectrum[] ReadAndi(string path)
        {
            int count = 0;
            ANDIFile file = Utilities.InitializeANDI(path, ref count, 0);
            Spectrum[] spectra = Enumerable.Range(1, count).Select(n =>
            {
                // Arrays of 1024 slots are supplied for the reader to fill.
                ANDILibEntry entry = new ANDILibEntry { mass = new int[1024], intensity = new int[1024] };
                // Records are read from 1 to count and ReadLibraryEntry must return 1 for each.
                Assert.Equal(1, file.ReadLibraryEntry(n, ref entry));
                return new Spectrum(entry.Name, entry.Formula, (int)entry.CasNumber, (int)entry.Weight,
                    entry.mass.Take(entry.Peaks).ToArray(), entry.intensity.Take(entry.Peaks).ToArray());
            }).ToArray();
            file.CloseNetCDFFile();
            return spectra;
        }

        /// <summary>
        /// An immutable entry used to write, read back and compare libraries of every format.
        /// </summary>
        private sealed class Spectrum
        {
            public Spectrum(string name, string formula, int cas, int weight, int[] masses, int[] ints)
            {
                Name = name;
                Formula = formula;
                Cas = cas;
                Weight = weight;
                Masses = masses;
                Ints = ints;
            }

            public string Name { get; }
            public string Formula { get; }
            public int Cas { get; }
            public int Weight { get; }
            public int[] Masses { get; }
            public int[] Ints { get; }

            /// <summary>
            /// The same entry with other intensities.
            /// </summary>
            public Spectrum With(int[] ints)
            {
                return new Spectrum(Name, Formula, Cas, Weight, Masses, ints);
            }

            public override string ToString()
            {
                // One line per entry, such as "Water H2O 7732185 18 17:250,18:1000", so
                // comparisons cover every field and every peak in order.
                return string.Join(" ", Name, Formula, Cas, Weight, string.Join(",", Masses.Select((m, i) => m + ":" + Ints[i])));
            }
        }
    }
}
