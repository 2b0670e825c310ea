/*
 * Drives the study dialog, the Convert tab's audit records, the About box, Help, Exit and the
 * Authorization checks, mostly inside a TestEnvironment whose audit files are read back with
 * AuditLines. Each dialog's handler is set up before the call that opens it, and event handlers
 * are invoked by their method names. The stored study name outlives the environment, so the tests
 * that change it put it back in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LibraryManager.Resources;
using Microsoft.Win32;
using ThermoFisher.Foundation.Auditing.FinSSClientLibrary;
using ThermoFisher.Foundation.Configuration;
using ThermoFisher.Foundation.Utilities;
using Xunit;

namespace LibraryManager.Tests
{
    /// <summary>
    /// The study choice, the audit trail, About, Help and Exit.
    /// </summary>
    public class StudyAuditTests
    {
        private static void NewStudy(FormDataSetListDialog dialog, string name)
        {
            // Set up before the New click below, which opens FormNewComment; the handler types the
            // name and presses OK.
            Ui.WhenShown<FormNewComment>(newComment =>
            {
                Ui.Field<TextBox>(newComment, "txtNewComment").Text = name;
                Ui.Call(newComment, "btnOk_Click", newComment, EventArgs.Empty);
            });
            Ui.Call(dialog, "btnNew_Click", dialog, EventArgs.Empty);
        }

        [Fact]
        public void StudyDialogPutsTheStoredStudyFirstAddsANewOneAndStoresTheChoice()
        {
            string stored = LibraryManagerHelper.GetNewDataSetName;
            try
            {
                using (TestEnvironment machine = new TestEnvironment())
                {
                    // studies.txt starts with Study A alone; Study B is appended and made the
                    // stored study.
                    File.AppendAllText(Path.Combine(machine.AuditFolder, "studies.txt"), "Study B\n");
                    LibraryManagerHelper.WriteDataSetName("Study B");

                    FormDataSetListDialog dialog = new FormDataSetListDialog();
                    string[] listed = null;
                    object selected = null;
                    Ui.WhenShown<FormDataSetListDialog>(shown =>
                    {
                        ListBox list = Ui.Field<ListBox>(shown, "lstDataSet");
                        listed = list.Items.Cast<string>().ToArray();
                        selected = list.SelectedItem;
                        NewStudy(shown, "Study C");
                        Ui.Call(shown, "btnOk_Click", shown, EventArgs.Empty);
                    });
                    dialog.ShowDialog();

                    // The stored study is moved to the top and selected, and the rest follow in
                    // file order.
                    Assert.Equal(new[] { "Study B", "Study A" }, listed);
                    Assert.Equal("Study B", selected);
                    // The new study is appended to studies.txt, and OK then takes it as the choice
                    // and stores it.
                    Assert.Equal(new[] { "Study A", "Study B", "Study C" }, machine.AuditLines("studies.txt"));
                    Assert.False(dialog.ExitClicked);
                    Assert.Equal("Study C", dialog.DataSetName);
                    Assert.Equal("Study C", LibraryManagerHelper.GetNewDataSetName);
                }
            }
            finally
            {
                LibraryManagerHelper.WriteDataSetName(stored);
            }
        }

        [Fact]
        public void StudyDialogStoresTheRowChosenWithTheArrowKeys()
        {
            string stored = LibraryManagerHelper.GetNewDataSetName;
            try
            {
                using (TestEnvironment machine = new TestEnvironment())
                {
                    File.AppendAllText(Path.Combine(machine.AuditFolder, "studies.txt"), "Study B\n");
                    // Study A is stored, so it heads the list and Study B is row 1.
                    LibraryManagerHelper.WriteDataSetName("Study A");

                    FormDataSetListDialog dialog = new FormDataSetListDialog();
                    Ui.WhenShown<FormDataSetListDialog>(shown =>
                    {
                        // The Down key moves the selection from the stored study to the next row
                        // without a click.
                        Ui.Field<ListBox>(shown, "lstDataSet").SelectedIndex = 1;
                        Ui.Call(shown, "btnOk_Click", shown, EventArgs.Empty);
                    });
                    dialog.ShowDialog();

                    Assert.Equal("Study B", dialog.DataSetName);
                    Assert.Equal("Study B", LibraryManagerHelper.GetNewDataSetName);
                }
            }
            finally
            {
                LibraryManagerHelper.WriteDataSetName(stored);
            }
        }

        [Fact]
        public void StudyDialogRefusesBlankAndDuplicateNamesAndOkWithoutAChoiceAndExitEndsTheProgram()
        {
            using (TestEnvironment machine = new TestEnvironment())
            {
                string[] messages = new string[3];
                FormLibraryManager window = new FormLibraryManager();
                Ui.WhenShown<FormDataSetListDialog>(dialog =>
                {
                    // With no row selected, the OK below has no choice to take.
                    Ui.Field<ListBox>(dialog, "lstDataSet").ClearSelected();
                    Ui.WhenMessage(text => messages[0] = text);
                    NewStudy(dialog, "   ");
                    Ui.WhenMessage(text => messages[1] = text);
                    // "study a" differs from Study A only in case and is still refused as an
                    // existing name.
                    NewStudy(dialog, "study a");
                    Ui.WhenMessage(text => messages[2] = text);
                    Ui.Call(dialog, "btnOk_Click", dialog, EventArgs.Empty);
                    Ui.Call(dialog, "btnExit_Click", dialog, EventArgs.Empty);
                });
                // Run returns once Exit has closed the window, and the study dialog shows as the
                // window starts.
                Application.Run(window);

                Assert.Equal(new[] { LibraryManagerRespource.ErrorNoName, LibraryManagerRespource.ErrorNameExists, LibraryManagerRespource.ErrorNoStudyList }, messages);
                // Neither refused name reached studies.txt.
                Assert.Equal(new[] { "Study A" }, machine.AuditLines("studies.txt"));
                Assert.True(window.IsDisposed);
            }
        }

        /// <summary>
        /// Runs a conversion from the Convert tab whose source can't be opened, and dismisses the
        /// status dialog once it has reported.
        /// </summary>
        private static void Convert(FormLibraryManager main)
        {
            Ui.WhenShown<LibraryConversionStatus>(status =>
            {
                // The cancel button's caption turning to Dismiss is taken as the sign that the
                // conversion has finished reporting; the assertion fails if the wait gives up.
                Assert.True(Ui.WaitFor(() => Ui.Field<Button>(status, "btnCancel").Text == "Dismiss"));
                Ui.Call(status, "btnCancel_Click", status, EventArgs.Empty);
            });
            Ui.Call(main, "btnConvert_Click", main, EventArgs.Empty);
        }

        [Fact]
        public void EachConversionRecordsTheConvertTabFieldsChangedSinceTheLastOne()
        {
            using (TestEnvironment machine = new TestEnvironment())
            {
                // A '/' path, as Browse... gives under Mono.
                string target = Path.Combine(machine.Root, "out.idb");
                Ui.RunMainWindow(main =>
                {
                    // Tab 1 is the Convert tab; target type 1 is MassLab, replacing the NIST
                    // default.
                    Ui.Field<TabControl>(main, "tabCtrlManager").SelectedIndex = 1;
                    Ui.Field<ComboBox>(main, "cmbTargetType").SelectedIndex = 1;
                    // The source doesn't exist, so each conversion fails, yet its field changes
                    // are still recorded.
                    Ui.Field<TextBox>(main, "txtSourceLib").Text = Path.Combine(machine.Root, "missing.lib");
                    Ui.Field<TextBox>(main, "txtTargetLib").Text = target;
                    Ui.Field<TextBox>(main, "txtTargetTitile").Text = "T1";
                    Convert(main);
                    Ui.Field<TextBox>(main, "txtTargetTitile").Text = "T2";
                    Ui.Field<RadioButton>(main, "rdButtonAppend").Checked = true;
                    Convert(main);
                });

                // Tab-separated columns: 5 and 6 hold the target's file name and folder, 7 the
                // field, and 9 and 10 the old and new values.
                string[][] records = machine.AuditLines("history.txt").Select(line => line.Split('\t')).ToArray();
                Assert.All(records, r => Assert.Equal(new[] { "out.idb", machine.Root }, r.Skip(5).Take(2)));
                // The first conversion records the source, type, target and title set since the
                // start; the second records only the title and the two radio buttons changed after
                // it. The target's old value is NistPath.
                Assert.Equal(new[]
                {
                    "Edit: Source library details / Library||" + Path.Combine(machine.Root, "missing.lib"),
                    "Combo: Target library details / Type|NIST|MassLab",
                    "Edit: Target library details / Library|" + machine.NistPath + "|" + target,
                    "Edit: Target library details / Title||T1",
                    "Edit: Target library details / Title|T1|T2",
                    "Radio button: Options / Create/Replace|Yes|NO",
                    "Radio button: Options / Append|NO|Yes",
                }, records.Select(r => r[7] + "|" + r[9] + "|" + r[10]));
                Assert.Contains(machine.AuditLines("events.txt"), line => line.Contains("Library Manager created library : \tNA \t" + target + " with title T2"));
            }
        }

        [Fact]
        public void AboutMenuItemOpensTheAboutBoxWithTheRegistryVersionAndBuildDate()
        {
            using (TestEnvironment machine = new TestEnvironment())
            using (RegistryKey audit = PlatformRegistry.GetLocalMachineRegistryKey(AuditingLocalMachineRegistryKey.Audit, RegistryKeyPermissionCheck.ReadWriteSubTree))
            {
                // The About box shows these two values, and they are deleted afterwards whatever
                // the window run did.
                audit.SetValue("Build Version", "1.2.3");
                audit.SetValue("ReleaseDateStr", "Aug 01, 2026");
                string[] texts = null;
                try
                {
                    Ui.RunMainWindow(main =>
                    {
                        Ui.WhenShown<FormAboutBox>(about =>
                        {
                            texts = about.Controls.Cast<Control>().Select(c => c.Text).ToArray();
                            about.Close();
                        });
                        // The last context menu item opens the About box.
                        main.ContextMenuStrip.Items.Cast<ToolStripItem>().Last().PerformClick();
                    });
                }
                finally
                {
                    audit.DeleteValue("Build Version");
                    audit.DeleteValue("ReleaseDateStr");
                }

                // The controls' texts in order: the name, the registry version, the registry build
                // date, then the Close button.
                Assert.Equal(new[] { "Library Manager", "Version: 1.2.3", "Build date: Aug 01, 2026", "Close" }, texts);
            }
        }

        [Fact]
        public void HelpSaysThatTheHelpFileCouldNotBeFound()
        {
            using (new TestEnvironment())
            {
                string message = null;
                Ui.RunMainWindow(main =>
                {
                    Ui.WhenMessage(text => message = text);
                    // No help file exists in the test environment, so the click reports
                    // HelpFileError.
                    Ui.Call(main, "btnHelp_Click", main, EventArgs.Empty);
                });

                Assert.Equal(LibraryManagerRespource.HelpFileError, message);
            }
        }

        [Fact]
        public void ExitLogsTheStopAndClosesTheWindow()
        {
            using (TestEnvironment machine = new TestEnvironment())
            {
                FormLibraryManager window = Ui.RunMainWindow(main => Ui.Call(main, "btnExit_Click", main, EventArgs.Empty));

                Assert.True(window.IsDisposed);
                // The stop must be the last event logged.
                Assert.Contains("Application stopped", machine.AuditLines("events.txt").Last());
            }
        }

        [Fact]
        public void AuthorizationAsksTheSecurityCheckAndRefusesWithoutOne()
        {
            Authorization authorization = new Authorization();
            SecurityCheck check = new SecurityCheck();
            SecurityCheck none = null;

            // With a SecurityCheck, the user passes and the Delete button is neither hidden nor
            // forbidden; with none, every check refuses.
            Assert.True(authorization.IdCheckForUser(LibraryManagerHelper.DeleteButton, false, ref check, "Authorize Delete", ""));
            Assert.False(authorization.IsTheControlHidden(LibraryManagerHelper.DeleteButton, ref check));
            Assert.False(authorization.IsTheControlForbidden(LibraryManagerHelper.DeleteButton, ref check));
            Assert.False(authorization.IdCheckForUser(LibraryManagerHelper.DeleteButton, false, ref none, "Authorize Delete", ""));
            Assert.True(authorization.IsTheControlHidden(LibraryManagerHelper.DeleteButton, ref none));
            Assert.True(authorization.IsTheControlForbidden(LibraryManagerHelper.DeleteButton, ref none));
            // Security warnings are off, and the setting is stored as 0 when it is missing.
            Assert.False(authorization.UseSecurityWarnings("Library Manager"));
            using (RegistryKey key = PlatformRegistry.GetCurrentUserRegistryKey(AuditingCurrentUserRegistryKey.AUDITING_CURRENT_USER_APPLICATION_ROOT, RegistryKeyPermissionCheck.ReadSubTree))
            {
                Assert.Equal(0, key.GetValue("Use Security Warnings"));
            }
        }
    }
}
