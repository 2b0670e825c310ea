using System;
using System.Windows.Forms;

namespace LibraryManager
{
    /// <summary>
    /// Asks for a NIST library folder and whether to copy it into the NIST folder or link to it,
    /// then runs the file status dialog that does the work.
    /// </summary>
    public partial class FormAddLibrary : Form
    {
        private static string addedString = string.Empty;
        private NistLibrary nistLib;

        public FormAddLibrary()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The folder of the last add. The file status dialog clears it when the add fails or is
        /// cancelled.
        /// </summary>
        public static string AddedString
        {
            get { return addedString; }
            set { addedString = value; }
        }

        /// <summary>
        /// The NIST library set the new library is added to.
        /// </summary>
        public NistLibrary NistLib
        {
            get { return nistLib; }
            set { nistLib = value; }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderDlg = new FolderBrowserDialog();
            folderDlg.ShowNewFolderButton = false;
            folderDlg.Description = "Select the library folder";
            folderDlg.SelectedPath = txtFolder.Text;
            if (folderDlg.ShowDialog() == DialogResult.OK)
            {
                txtFolder.Text = folderDlg.SelectedPath;
            }
        }

        /// <summary>
        /// Action 1 copies the library, action 2 links to it.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            string folder = txtFolder.Text.Trim();
            AddedString = folder;
            int action = rdCopy.Checked ? (int)ConvertMethods.ManagerAction.CopyLibrary : (int)ConvertMethods.ManagerAction.LinkLibrary;
            new FormFileStatus(folder, action, NistLib).ShowDialog();
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
