/*
 * Starts the main window on three folders under MSSEARCH and, while it runs, collects the NIST
 * list and every nested control through Descendants, checking them once the window is gone. Only
 * folders made with a number are listed. The chosen study names the window, the start is logged,
 * and every control has a size and, where it has a caption, text.
 */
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

                string[] listed = null;
                Control[] controls = null;
                FormLibraryManager window = Ui.RunMainWindow(main =>
                {
                    // Sorted so that the check doesn't depend on the list's own order.
                    listed = Ui.Field<ListBox>(main, "NistList").Items.Cast<string>().OrderBy(n => n).ToArray();
                    controls = Descendants(main).ToArray();
                });

                Assert.Equal(new[] { "mainlib", "replib" }, listed);
                Assert.EndsWith(" - Study: Study A", window.Text);
                Assert.Contains(machine.AuditLines("events.txt"), line => line.Contains("Application started"));
                // Every control has its layout from the .resx files, and every captioned one its text.
                Assert.Equal(37, controls.Length);
                Assert.All(controls, c => Assert.True(c.Width > 0 && c.Height > 0, c.Name));
                Assert.All(controls.Where(c => c is ButtonBase || c is Label || c is GroupBox || c is TabPage), c => Assert.NotEmpty(c.Text));
                Assert.Equal(new object[] { "ICIS/GCQ/ITS40", "MassLab", "ANDI-MS", "NIST", "AutoMass" },
                    controls.OfType<ComboBox>().Single(c => c.Name == "cmbSourceType").Items.Cast<object>());
                // The target list holds four formats, one fewer than the source's five.
                Assert.Equal(4, controls.OfType<ComboBox>().Single(c => c.Name == "cmbTargetType").Items.Count);
            }
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
        {
            // Depth first: each control is followed by all of its own descendants, so controls at
            // any depth are counted.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }
    }
}
