using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace LibraryManager.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowOpensWithTheStudyDialogFirstAndListsTheNistLibraries()
        {
            using (TestEnvironment machine = new TestEnvironment())
            {
                machine.MakeFolder(@"MSSEARCH/mainlib", 1);
                machine.MakeFolder(@"MSSEARCH/replib", 4);
                machine.MakeFolder(@"MSSEARCH/other");
                Directory.CreateDirectory(machine.AuditFolder);
                File.WriteAllLines(Path.Combine(machine.AuditFolder, "studies.txt"), new[] { "Study A" });

                FormLibraryManager window = new FormLibraryManager();
                string[] listed = null;
                Ui.WhenShown<FormDataSetListDialog>(dialog =>
                {
                    Ui.Field<ListBox>(dialog, "lstDataSet").SelectedIndex = 0;
                    Ui.Call(dialog, "lstDataSet_Click", dialog, System.EventArgs.Empty);
                    Ui.Call(dialog, "btnOk_Click", dialog, System.EventArgs.Empty);
                    Ui.WhenShown<FormLibraryManager>(main =>
                    {
                        listed = Ui.Field<ListBox>(main, "NistList").Items.Cast<string>().OrderBy(n => n).ToArray();
                        main.Close();
                    });
                });
                Application.Run(window);

                Assert.Equal(new[] { "mainlib", "replib" }, listed);
                Assert.EndsWith(" - Study: Study A", window.Text);
                Assert.Contains(machine.AuditLines("events.txt"), line => line.Contains("Application started"));
            }
        }
    }
}
