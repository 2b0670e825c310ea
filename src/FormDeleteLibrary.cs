using System;
using System.Windows.Forms;
using LibraryManager.Resources;

namespace LibraryManager
{
    /// <summary>
    /// Asks to confirm the removal of a NIST library, removes it and shows the result.
    /// </summary>
    public partial class FormDeleteLibrary : Form
    {
        private string libraryFolder = string.Empty;
        private string fullFileName = string.Empty;
        private bool deleteConfirmed;

        public FormDeleteLibrary()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The library's folder name under the NIST folder.
        /// </summary>
        public string LibraryFolder
        {
            set
            {
                libraryFolder = value;
                lblQuestion.Text = "Delete the library \"" + value + "\" and its files from the NIST folder?";
            }
        }

        /// <summary>
        /// True once the user confirmed the removal, whatever its result.
        /// </summary>
        public bool DeleteConfirmed
        {
            get { return deleteConfirmed; }
        }

        /// <summary>
        /// The full path of the removed folder; empty unless the removal succeeded.
        /// </summary>
        public string FullFileName
        {
            get { return fullFileName; }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            NistLibrary nistLibrary = new NistLibrary();
            string result = nistLibrary.RemoveLibrary(libraryFolder);
            deleteConfirmed = true;
            if (result == LibraryManagerRespource.IDS_DELETE_OK)
            {
                fullFileName = nistLibrary.FullFileName;
            }
            MessageBox.Show(result, "Library Manager", MessageBoxButtons.OK, MessageBoxIcon.Information);
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
