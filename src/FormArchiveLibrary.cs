using System;
using System.Windows.Forms;

namespace LibraryManager
{
    /// <summary>
    /// Asks for the folder to archive a NIST library into, then runs the file status dialog that
    /// copies the library's files into a new folder of the library's name there.
    /// </summary>
    public partial class FormArchiveLibrary : Form
    {
        private NistLibrary nistLib;
        private string libraryFolder = string.Empty;

        public FormArchiveLibrary()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The NIST library set the library belongs to.
        /// </summary>
        public NistLibrary NistLib
        {
            set { nistLib = value; }
        }

        /// <summary>
        /// The library's folder name under the NIST folder.
        /// </summary>
        public string LibraryFolder
        {
            set
            {
                libraryFolder = value;
                lblTarget.Text = "Archive the library \"" + value + "\" into this folder:";
            }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderDlg = new FolderBrowserDialog();
            folderDlg.Description = "Select the archive folder";
            folderDlg.SelectedPath = txtTarget.Text;
            if (folderDlg.ShowDialog() == DialogResult.OK)
            {
                txtTarget.Text = folderDlg.SelectedPath;
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            new FormFileStatus(libraryFolder, txtTarget.Text.Trim(), (int)ConvertMethods.ManagerAction.ArchiveLibrary, nistLib).ShowDialog();
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
