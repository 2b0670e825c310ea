using System;
using System.Windows.Forms;

namespace LibraryManager
{
    /// <summary>
    /// Tells the user that the target library of a conversion already exists.
    /// </summary>
    public partial class FormExistsDialog : Form
    {
        public FormExistsDialog()
        {
            InitializeComponent();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
