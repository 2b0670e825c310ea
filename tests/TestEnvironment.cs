using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Forms and the shared static state of the program (the status target of ConvertMethods, the
// environment) allow one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LibraryManager.Tests
{
    /// <summary>
    /// A machine of its own for one test: a Windows folder whose win.ini names a NIST work folder
    /// (WINDIR), and an audit folder for the audit stand-in (AUDIT_FOLDER), all under one temporary
    /// folder that is deleted afterwards.
    /// </summary>
    public sealed class TestEnvironment : IDisposable
    {
        public TestEnvironment()
        {
            Root = Path.Combine(Path.GetTempPath(), "lm-test-" + Guid.NewGuid().ToString("N"));
            NistFolder = Path.Combine(Root, "MSSEARCH");
            AuditFolder = Path.Combine(Root, "audit");
            string windowsFolder = Path.Combine(Root, "windows");
            Directory.CreateDirectory(NistFolder);
            Directory.CreateDirectory(windowsFolder);
            File.WriteAllText(Path.Combine(windowsFolder, "win.ini"), "[NISTMS]\nWorkDir32=" + NistPath + "\n");
            Environment.SetEnvironmentVariable("WINDIR", windowsFolder);
            Environment.SetEnvironmentVariable("AUDIT_FOLDER", AuditFolder);
            Directory.CreateDirectory(AuditFolder);
            File.WriteAllLines(Path.Combine(AuditFolder, "studies.txt"), new[] { "Study A" });
        }

        public string Root { get; private set; }

        /// <summary>
        /// The NIST work folder without a trailing separator.
        /// </summary>
        public string NistFolder { get; private set; }

        /// <summary>
        /// WorkDir32 as win.ini holds it: the NIST work folder followed by a backslash.
        /// </summary>
        public string NistPath
        {
            get { return NistFolder + "\\"; }
        }

        public string AuditFolder { get; private set; }

        /// <summary>
        /// Makes a folder of the given name under Root; with a type, a NIST library (1 main, 2 user,
        /// 4 replicate) whose spectra are the given lines of the NIST stand-in's data file.
        /// </summary>
        public string MakeFolder(string relativePath, int libraryType = 0, params string[] spectra)
        {
            string folder = Path.Combine(Root, relativePath);
            Directory.CreateDirectory(folder);
            if (libraryType != 0)
            {
                File.WriteAllLines(Path.Combine(folder, "library.txt"), new[] { "type\t" + libraryType }.Concat(spectra));
            }
            return folder;
        }

        public string[] AuditLines(string fileName)
        {
            string file = Path.Combine(AuditFolder, fileName);
            return File.Exists(file) ? File.ReadAllLines(file) : new string[0];
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("WINDIR", null);
            Environment.SetEnvironmentVariable("AUDIT_FOLDER", null);
            try
            {
                Directory.Delete(Root, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>
    /// Drives modal windows from the test's own thread: the action runs from a timer once a form of
    /// the given type is open, while the test thread sits in ShowDialog or Application.Run.
    /// </summary>
    public static class Ui
    {
        public static void WhenShown<T>(Action<T> action, Func<T, bool> match = null) where T : Form
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (match == null || match(f)));
                if (form != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    action(form);
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Closes the next message box once it is shown and hands its text to the action.
        /// </summary>
        public static void WhenMessage(Action<string> action)
        {
            WhenShown<Form>(box =>
            {
                string text = Field<string>(box, "msgbox_text");
                box.Close();
                action(text);
            }, form => form.GetType().Name == "MessageBoxForm");
        }

        /// <summary>
        /// Opens the main window as Main does, takes the first study in the study dialog, runs the
        /// work once the main window is shown and closes it afterwards.
        /// </summary>
        public static FormLibraryManager RunMainWindow(Action<FormLibraryManager> work)
        {
            FormLibraryManager window = new FormLibraryManager();
            WhenShown<FormDataSetListDialog>(dialog =>
            {
                Field<ListBox>(dialog, "lstDataSet").SelectedIndex = 0;
                Call(dialog, "lstDataSet_Click", dialog, EventArgs.Empty);
                Call(dialog, "btnOk_Click", dialog, EventArgs.Empty);
                WhenShown<FormLibraryManager>(main =>
                {
                    try
                    {
                        work(main);
                    }
                    finally
                    {
                        if (!main.IsDisposed)
                        {
                            main.Close();
                        }
                    }
                });
            });
            Application.Run(window);
            return window;
        }

        /// <summary>
        /// Runs a conversion as btnConvert_Click does: shows a status dialog given the parameters,
        /// whose worker converts in the direction they name, waits for the worker to end and
        /// dismisses the dialog; its controls still show the end.
        /// </summary>
        public static LibraryConversionStatus RunConversion(ConvertParameters cp)
        {
            LibraryConversionStatus dialog = new LibraryConversionStatus();
            dialog.SetConvertParams = cp;
            WhenShown<LibraryConversionStatus>(shown =>
            {
                WaitFor(() =>
                {
                    Thread worker = Field<Thread>(shown, "m_pConversionThread");
                    return worker != null && !worker.IsAlive;
                });
                Application.DoEvents();
                Call(shown, "btnCancel_Click", shown, EventArgs.Empty);
            });
            dialog.ShowDialog();
            return dialog;
        }

        /// <summary>
        /// Pumps messages until the condition holds or the timeout passes; true when it holds.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int timeoutMilliseconds = 20000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > timeoutMilliseconds)
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>
        /// The value of a private field of the form, such as one of its controls.
        /// </summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>
        /// Runs a private method of the object, such as a click handler.
        /// </summary>
        public static object Call(object owner, string name, params object[] arguments)
        {
            return owner.GetType().GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(owner, arguments);
        }
    }

    /// <summary>
    /// The security service stand-in, started for a test that reaches startup.ini and ended by its
    /// process id.
    /// </summary>
    public sealed class SecurityServiceProcess : IDisposable
    {
        private readonly Process process;

        public SecurityServiceProcess()
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SecurityService.exe");
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\"");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            process = Process.Start(start);
            // The service prints its one line once the channel listens.
            process.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            Process.Start("kill", process.Id.ToString()).WaitForExit();
            process.WaitForExit();
        }
    }
}
