/*
 * Drives the Libraries tab end to end by pressing the main window's Add, Delete and Archive
 * buttons and the buttons of the dialogs they open, then checks the files on disk, startup.ini,
 * the list box and the audit history. Each UI test builds a throwaway machine folder, registers
 * handlers for the dialogs it expects, presses the main button last, and stores what it reads in
 * outer variables. The asserts run only after the main window has closed. The last tests call
 * NistLibrary and the profile-string wrappers directly to pin their refusals, counts and
 * fallbacks.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using LibraryManager.Resources;
using Xunit;

namespace LibraryManager.Tests
{
    /// <summary>
    /// The Libraries tab's jobs, run through the main window's buttons and the dialogs they open.
    /// </summary>
    public class LibrariesTabTests
    {
        /// <summary>
        /// Returns the names in the main list sorted by name, so the tests do not depend on the
        /// order the window adds them in.
        /// </summary>
        private static string[] Listed(FormLibraryManager main)
        {
            // The items are cast to string, so every item the window puts in NistList must be a
            // string or this throws.
            return Ui.Field<ListBox>(main, "NistList").Items.Cast<string>().OrderBy(n => n).ToArray();
        }

        /// <summary>
        /// Setting SelectedItem to a name that is not in the list leaves no selection, which is the
        /// state the refusal test needs before its first clicks.
        /// </summary>
        private static void Select(FormLibraryManager main, string library)
        {
            Ui.Field<ListBox>(main, "NistList").SelectedItem = library;
        }

        /// <summary>
        /// Reads startup.ini from the NIST folder; the callers strip carriage returns first, so the
        /// expected texts only contain newlines.
        /// </summary>
        private static string StartupIni(TestEnvironment machine)
        {
            return File.ReadAllText(Path.Combine(machine.NistFolder, "startup.ini"));
        }

        /// <summary>
        /// What the file status dialog lists once it shows a result; a started copy lists nothing
        /// or an empty line until it has copied the last file.
        /// </summary>
        private static string[] Status(FormFileStatus files)
        {
            // Returns the list only once it holds a line with text. The test fails here if WaitFor
            // returns false.
            ListBox list = Ui.Field<ListBox>(files, "lstFileList");
            Assert.True(Ui.WaitFor(() => list.Items.Cast<string>().Any(line => line.Length > 0)));
            return list.Items.Cast<string>().ToArray();
        }

        /// <summary>
        /// Runs the add dialog from the Add button with the folder and the copy or link choice,
        /// and returns what the file status dialog listed.
        /// </summary>
        private static string[] Add(FormLibraryManager main, string folder, bool link)
        {
            // Stays null if no file status dialog is ever shown, so the caller's Assert.Equal then
            // fails instead of passing.
            string[] status = null;
            Ui.WhenShown<FormAddLibrary>(add =>
            {
                // These fields are filled before OK is pressed, because the OK handler reads the
                // folder and the copy or link choice from them.
                Ui.Field<TextBox>(add, "txtFolder").Text = folder;
                Ui.Field<RadioButton>(add, "rdLink").Checked = link;
                // The status dialog's handler is registered before OK is pressed, since that click
                // is what opens the status dialog.
                Ui.WhenShown<FormFileStatus>(files =>
                {
                    status = Status(files);
                    // Cancel is pressed only after the list has been read, so the result is
                    // captured before the status dialog goes away.
                    Ui.Call(files, "btnCancel_Click", files, EventArgs.Empty);
                });
                Ui.Call(add, "btnOk_Click", add, EventArgs.Empty);
            });
            // The main button is pressed last, after both dialog handlers are in place, and status
            // is read only after this call returns.
            Ui.Call(main, "btnAdd_Click", main, EventArgs.Empty);
            return status;
        }

        /// <summary>
        /// Works like Add but selects the library first, because the Archive button acts on the
        /// main list's selection.
        /// </summary>
        private static string[] Archive(FormLibraryManager main, string library, string target)
        {
            string[] status = null;
            Select(main, library);
            Ui.WhenShown<FormArchiveLibrary>(archive =>
            {
                Ui.Field<TextBox>(archive, "txtTarget").Text = target;
                Ui.WhenShown<FormFileStatus>(files =>
                {
                    status = Status(files);
                    Ui.Call(files, "btnCancel_Click", files, EventArgs.Empty);
                });
                Ui.Call(archive, "btnOk_Click", archive, EventArgs.Empty);
            });
            Ui.Call(main, "btnArchive_Click", main, EventArgs.Empty);
            return status;
        }

        [Fact]
        public void AddByCopyCopiesTheFilesAndRegistersTheLibrary()
        {
            using (TestEnvironment machine = new TestEnvironment())
            using (new SecurityServiceProcess())
            {
                machine.MakeFolder("MSSEARCH/mainlib", 1);
                // Starts with one registered library, so a successful add must raise LibsCount
                // from 1 to 2 and append the new name.
                File.WriteAllText(Path.Combine(machine.NistFolder, "startup.ini"), "[Libraries]\nLibsCount =1\nmainlib\n");
                string source = machine.MakeFolder("elsewhere/userlib", 2);
                // The extra file gives the copy something to carry that can be checked by its
                // content once it is in the NIST folder.
                File.WriteAllText(Path.Combine(source, "extra.dat"), "data");

                string[] status = null, listed = null;
                Ui.RunMainWindow(main =>
                {
                    status = Add(main, source, false);
                    listed = Listed(main);
                });

                // Exactly one line is expected: the add message and nothing else.
                Assert.Equal(new[] { LibraryManagerRespource.IDS_ADD_OK }, status);
                Assert.Equal("data", File.ReadAllText(Path.Combine(machine.NistFolder, "userlib", "extra.dat")));
                // Traced: LibsCount 1 becomes 2, mainlib stays, and userlib is appended with a
                // trailing newline.
                Assert.Equal("[Libraries]\nLibsCount =2\nmainlib\nuserlib\n", StartupIni(machine).Replace("\r", ""));
                Assert.Equal(new[] { "mainlib", "userlib" }, listed);
            }
        }

        [Fact]
        public void AddByLinkWritesTheSourcePathIntoAliasMsdAndRegistersTheName()
        {
            using (TestEnvironment machine = new TestEnvironment())
            {
                string source = machine.MakeFolder("elsewhere/linked", 2);

                string[] status = null, listed = null;
                Ui.RunMainWindow(main =>
                {
                    status = Add(main, source, true);
                    listed = Listed(main);
                });

                Assert.Equal(new[] { LibraryManagerRespource.IDS_ADD_OK }, status);
                // A link copies no files. alias.msd must hold exactly one line, and that line is
                // the source folder's full path.
                Assert.Equal(source, File.ReadAllLines(Path.Combine(machine.NistFolder, "linked", "alias.msd")).Single());
                Assert.Equal("[Libraries]\nLibsCount =1\nlinked\n", StartupIni(machine).Replace("\r", ""));
                Assert.Equal(new[] { "linked" }, listed);
            }
        }

        [Fact]
        public void DeleteRemovesTheLibraryUpdatesStartupIniAndWritesItsHistoryRecord()
        {
            using (TestEnvironment machine = new TestEnvironment())
            using (new SecurityServiceProcess())
            {
                machine.MakeFolder("MSSEARCH/mainlib", 1);
                machine.MakeFolder("MSSEARCH/userlib", 2);
                File.WriteAllText(Path.Combine(machine.NistFolder, "startup.ini"), "[Libraries]\nLibsCount =2\nmainlib\nuserlib\n");

                string message = null;
                string[] listed = null;
                Ui.RunMainWindow(main =>
                {
                    Select(main, "userlib");
                    Ui.WhenShown<FormDeleteLibrary>(delete =>
                    {
                        // The message handler is registered inside the delete dialog's handler,
                        // just before that dialog's Delete click that shows the message.
                        Ui.WhenMessage(text => message = text);
                        Ui.Call(delete, "btnDelete_Click", delete, EventArgs.Empty);
                    });
                    Ui.Call(main, "btnDelete_Click", main, EventArgs.Empty);
                    listed = Listed(main);
                });

                Assert.Equal(LibraryManagerRespource.IDS_DELETE_OK, message);
                Assert.False(Directory.Exists(Path.Combine(machine.NistFolder, "userlib")));
                // After removal the count drops from 2 to 1. The file keeps an empty last line
                // where userlib's line was, and the test pins that.
                Assert.Equal("[Libraries]\nLibsCount =1\nmainlib\n\n", StartupIni(machine).Replace("\r", ""));
                Assert.Equal(new[] { "mainlib" }, listed);
                string[] record = machine.AuditLines("history.txt").Single().Split('\t');
                // Only fields 4 through 8 of the tab-separated record are checked; the first four
                // fields are not compared.
                Assert.Equal(new[] { "Study A", "userlib", machine.NistFolder, "NIST Library", "Deleted" }, record.Skip(4).Take(5));
            }
        }

        [Fact]
        public void ArchiveCopiesTheLibraryIntoANewFolderOfItsNameAndKeepsIt()
        {
            using (TestEnvironment machine = new TestEnvironment())
            {
                string library = machine.MakeFolder("MSSEARCH/mainlib", 1);
                File.WriteAllText(Path.Combine(library, "extra.dat"), "data");
                // The target must exist beforehand; the archive goes into a new subfolder named
                // after the library inside it.
                string archive = machine.MakeFolder("archive");

                string[] status = null, listed = null;
                Ui.RunMainWindow(main =>
                {
                    status = Archive(main, "mainlib", archive);
                    listed = Listed(main);
                });

                Assert.Equal(new[] { LibraryManagerRespource.IDS_ARCHIVE_OK }, status);
                // The archive folder holds exactly the library's files, compared sorted by name.
                Assert.Equal(new[] { "extra.dat", "library.txt" }, Directory.GetFiles(Path.Combine(archive, "mainlib")).Select(Path.GetFileName).OrderBy(n => n));
                // Archiving copies rather than moves, so the source file must still be there.
                Assert.True(File.Exists(Path.Combine(library, "extra.dat")));
                Assert.Equal(new[] { "mainlib" }, listed);
            }
        }

        [Fact]
        public void ArchiveShowsTheErrorOfAFileThatCannotBeCopied()
        {
            using (TestEnvironment machine = new TestEnvironment())
            {
                string library = machine.MakeFolder("MSSEARCH/mainlib", 1);
                string locked = Path.Combine(library, "extra.dat");
                File.WriteAllText(locked, "data");
                string archive = machine.MakeFolder("archive");

                string label = null;
                string[] status = null;
                // The file is held open with FileShare.None for the whole run, so the copy cannot
                // read it. It is released only after the window has closed.
                using (new FileStream(locked, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    Ui.RunMainWindow(main =>
                    {
                        Select(main, "mainlib");
                        Ui.WhenShown<FormArchiveLibrary>(dialog =>
                        {
                            Ui.Field<TextBox>(dialog, "txtTarget").Text = archive;
                            Ui.WhenShown<FormFileStatus>(files =>
                            {
                                // This waits for the copy thread to finish rather than using
                                // Status, because a copy that fails before its last file may never
                                // list a line with text.
                                Ui.WaitFor(() =>
                                {
                                    System.Threading.Thread copy = Ui.Field<System.Threading.Thread>(files, "m_pCopyThread");
                                    return copy != null && !copy.IsAlive;
                                });
                                // Processes queued window messages so that updates the finished
                                // thread posted reach the label and list before they are read.
                                Application.DoEvents();
                                label = Ui.Field<Label>(files, "lblFileStatic").Text;
                                status = Ui.Field<ListBox>(files, "lstFileList").Items.Cast<string>().ToArray();
                                Ui.Call(files, "btnCancel_Click", files, EventArgs.Empty);
                            });
                            Ui.Call(dialog, "btnOk_Click", dialog, EventArgs.Empty);
                        });
                        Ui.Call(main, "btnArchive_Click", main, EventArgs.Empty);
                    });
                }

                // The failure is reported in the label by the locked file's path, and the success
                // message must not appear in the list.
                Assert.Contains(locked, label);
                Assert.DoesNotContain(LibraryManagerRespource.IDS_ARCHIVE_OK, status);
            }
        }

        [Fact]
        public void TheButtonsRefuseNoSelectionANonLibraryFolderAndAnExistingArchiveFolder()
        {
            using (TestEnvironment machine = new TestEnvironment())
            {
                machine.MakeFolder("MSSEARCH/mainlib", 1);
                string notALibrary = machine.MakeFolder("elsewhere/notalib");
                File.WriteAllText(Path.Combine(notALibrary, "x.txt"), "x");
                string archive = machine.MakeFolder("archive");
                // An existing mainlib folder in the target makes the later archive attempt refuse
                // with the folder-exists message.
                machine.MakeFolder("archive/mainlib");

                string deleteMessage = null, archiveMessage = null;
                string[] addStatus = null, archiveStatus = null;
                Ui.RunMainWindow(main =>
                {
                    // Nothing is selected at this point, so both Delete and Archive should show
                    // the no-selection message instead of opening their dialogs.
                    Ui.WhenMessage(text => deleteMessage = text);
                    Ui.Call(main, "btnDelete_Click", main, EventArgs.Empty);
                    Ui.WhenMessage(text => archiveMessage = text);
                    Ui.Call(main, "btnArchive_Click", main, EventArgs.Empty);
                    // This folder has only x.txt, so the add is refused and nothing may be created
                    // under the NIST folder.
                    addStatus = Add(main, notALibrary, false);
                    archiveStatus = Archive(main, "mainlib", archive);
                });

                Assert.Equal(LibraryManagerRespource.IDS_NO_SELECTION, deleteMessage);
                Assert.Equal(LibraryManagerRespource.IDS_NO_SELECTION, archiveMessage);
                Assert.Equal(new[] { LibraryManagerRespource.IDS_NOT_A_NIST_LIBRARY }, addStatus);
                Assert.False(Directory.Exists(Path.Combine(machine.NistFolder, "notalib")));
                Assert.Equal(new[] { LibraryManagerRespource.IDS_FOLDER_EXISTS }, archiveStatus);
            }
        }

        [Fact]
        public void StartupIniCountsAndNamesAddedAndRemovedLibraries()
        {
            using (TestEnvironment machine = new TestEnvironment())
            using (new SecurityServiceProcess())
            {
                machine.MakeFolder("MSSEARCH/mainlib", 1);
                NistLibrary nist = new NistLibrary();

                // Without a startup file, the count is the folders found plus one.
                Assert.True(nist.UpdateStartUpFile("lib1", "Add"));
                // Traced: one folder (mainlib) plus one gives 2, and lib1 is written as the only
                // name.
                Assert.Equal("[Libraries]\nLibsCount =2\nlib1\n", StartupIni(machine).Replace("\r", ""));
                // The lowercase "add" counts as an add too, so the action word is matched without
                // regard to case and the count rises to 3.
                Assert.True(nist.UpdateStartUpFile("lib2", "add"));
                Assert.Equal("[Libraries]\nLibsCount =3\nlib1\nlib2\n", StartupIni(machine).Replace("\r", ""));
                // Any other action removes: the count goes down and the name's line goes.
                Assert.True(nist.UpdateStartUpFile("lib1", "Remove"));
                // Traced: 3 drops to 2 and lib1's line is removed, leaving lib2 followed by an
                // empty line.
                Assert.Equal("[Libraries]\nLibsCount =2\nlib2\n\n", StartupIni(machine).Replace("\r", ""));
            }
        }

        [Fact]
        public void StartupIniUpdateFailsWhenTheFileCannotBeWritten()
        {
            using (TestEnvironment machine = new TestEnvironment())
            {
                // With the NIST folder gone, startup.ini cannot be written, and the update must
                // report false rather than throw.
                Directory.Delete(machine.NistFolder);
                NistLibrary nist = new NistLibrary();

                Assert.False(nist.UpdateStartUpFile("lib1", "Add"));
            }
        }

        [Fact]
        public void AddRefusesAFileThatTakesTheLibrarysNameInTheNistFolder()
        {
            using (TestEnvironment machine = new TestEnvironment())
            {
                string source = machine.MakeFolder("elsewhere/userlib", 2);
                // A plain file with the library's name blocks creating the folder, and linking and
                // copying both refuse with the same message.
                File.WriteAllText(Path.Combine(machine.NistFolder, "userlib"), "x");
                NistLibrary nist = new NistLibrary();

                Assert.Equal(LibraryManagerRespource.IDS_FOLDER_CREATE, nist.LinkLibrary(source));
                Assert.Equal(LibraryManagerRespource.IDS_FOLDER_CREATE, nist.CopyLibrary(source));
            }
        }

        [Fact]
        public void RemoveLibraryRefusesAMissingFolderOneWithoutFilesAndOneWithSubfolders()
        {
            using (TestEnvironment machine = new TestEnvironment())
            {
                machine.MakeFolder("MSSEARCH/empty");
                machine.MakeFolder("MSSEARCH/nested/sub");
                File.WriteAllText(Path.Combine(machine.NistFolder, "nested", "a.txt"), "a");
                NistLibrary nist = new NistLibrary();

                // The checks cover, in order, a missing folder, a folder with no files, and a
                // folder that has files plus a subfolder.
                Assert.Equal(LibraryManagerRespource.IDS_FOLDER_DOESNOT_EXIST, nist.RemoveLibrary("missing"));
                Assert.Equal(LibraryManagerRespource.IDS_NO_FILES, nist.RemoveLibrary("empty"));
                Assert.Equal(LibraryManagerRespource.IDS_SUBFOLDER_EXISTS, nist.RemoveLibrary("nested"));
                // The refused removal must leave the nested folder and its subfolder in place.
                Assert.True(Directory.Exists(Path.Combine(machine.NistFolder, "nested", "sub")));
                // None of the refusals touches startup.ini, so it is never created.
                Assert.False(File.Exists(Path.Combine(machine.NistFolder, "startup.ini")));
            }
        }

        [Fact]
        public void GetArchiveFileNameJoinsWithOneBackslashAndFallsBackToDriveC()
        {
            // A trailing backslash on the target is not doubled, and one is added when it is
            // missing.
            Assert.Equal(@"D:\Arch\lib", NistLibrary.GetArchiveFileName("lib", @"D:\Arch\"));
            Assert.Equal(@"D:\Arch\lib", NistLibrary.GetArchiveFileName("lib", @"D:\Arch"));
            // An empty target falls back to the root of drive C.
            Assert.Equal(@"C:\lib", NistLibrary.GetArchiveFileName("lib", ""));
        }

        [Fact]
        public void ProfileStringsComeFromTheIniFileOrTheDefault()
        {
            using (TestEnvironment machine = new TestEnvironment())
            {
                string ini = Path.Combine(machine.Root, "test.ini");
                // The target section and key are written in another case and with spaces around
                // the value, after an unrelated section.
                File.WriteAllText(ini, "[Other]\nKey=other\n[libraries]\n  libscount =  7  \n");
                StringBuilder value = new StringBuilder();

                // Section and key ignore case and the value is trimmed.
                Assert.Equal(1u, SafeNativeMethods.GetPrivateProfileStringMethod("Libraries", "LibsCount", "0", value, 32, ini));
                Assert.Equal("7", value.ToString());
                // A missing key, section or file gives the default.
                SafeNativeMethods.GetPrivateProfileStringMethod("Libraries", "Key", "none", value, 32, ini);
                Assert.Equal("none", value.ToString());
                SafeNativeMethods.GetPrivateProfileStringMethod("Missing", "Key", "none", value, 32, ini);
                Assert.Equal("none", value.ToString());
                SafeNativeMethods.GetPrivateProfileStringMethod("Other", "Key", "none", value, 32, ini + ".missing");
                Assert.Equal("none", value.ToString());
                // At most size - 1 characters are copied.
                Assert.Equal(3u, SafeNativeMethods.GetPrivateProfileStringMethod("Other", "Key", "", value, 4, ini));
                Assert.Equal("oth", value.ToString());
                // The profile is win.ini in the WINDIR folder.
                SafeNativeMethods.GetProfileStringMethod("NISTMS", "WorkDir32", @"C:\NISTMS", value, 260);
                Assert.Equal(machine.NistPath, value.ToString());
            }
        }
    }
}
