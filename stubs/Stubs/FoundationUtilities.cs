// Stand-in for the foundation UI utilities: a plain about box and the window's system menu.
// Without a Windows system menu, the appended items appear as a context menu of the form;
// choosing one delivers WM_SYSCOMMAND with the item's id to the form's WndProc, as Windows would.
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace ThermoFisher.Foundation.Utilities
{
    public enum AboutDialogBackground
    {
        Plain
    }

    public enum AboutDialogButtons
    {
        Close
    }

    /// <summary>
    /// Shows the program's title, version and build date with a Close button.
    /// </summary>
    public class FormAboutBox : Form
    {
        private readonly Label lblVersion = new Label();
        private readonly Label lblBuildData = new Label();

        public FormAboutBox(AboutDialogBackground background, string title, AboutDialogButtons buttons)
        {
            Label lblTitle = new Label();
            lblTitle.Text = title;
            lblTitle.Font = new Font(Font, FontStyle.Bold);
            lblTitle.SetBounds(12, 12, 300, 20);
            lblVersion.SetBounds(12, 40, 300, 20);
            lblBuildData.SetBounds(12, 64, 300, 20);
            Button btnClose = new Button();
            btnClose.Text = "Close";
            btnClose.SetBounds(232, 96, 80, 25);
            btnClose.Click += delegate { Close(); };
            Controls.AddRange(new Control[] { lblTitle, lblVersion, lblBuildData, btnClose });
            Text = "About " + title;
            ClientSize = new Size(324, 133);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = btnClose;
            Version = null;
            BuildData = null;
        }

        public string Version
        {
            set { lblVersion.Text = "Version: " + value; }
        }

        public string BuildData
        {
            set { lblBuildData.Text = "Build date: " + value; }
        }
    }

    public class SystemMenu
    {
        private const int WM_SYSCOMMAND = 0x0112;
        private static Form formInstance;
        private readonly Form form;
        private readonly ContextMenuStrip menu = new ContextMenuStrip();

        private SystemMenu(Form form)
        {
            this.form = form;
            form.ContextMenuStrip = menu;
        }

        /// <summary>
        /// The form whose menu FromForm returns.
        /// </summary>
        public static Form FormInstance
        {
            set { formInstance = value; }
        }

        public static SystemMenu FromForm()
        {
            return new SystemMenu(formInstance);
        }

        public void AppendSeparator()
        {
            menu.Items.Add(new ToolStripSeparator());
        }

        public void AppendMenu(int id, string text)
        {
            menu.Items.Add(text, null, delegate { SendSysCommand(id); });
        }

        private void SendSysCommand(int id)
        {
            object[] arguments = new object[] { Message.Create(form.Handle, WM_SYSCOMMAND, new IntPtr(id), IntPtr.Zero) };
            typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, arguments);
        }
    }
}
