#region Using directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Threading;
#endregion

namespace LibraryManager
{
    /// <summary>
    /// This class is a to get the new study name from user
    /// </summary>
    public partial class FormNewComment : Form
    {
        /// <summary>
        /// to store the new study name
        /// </summary>
        private string newComment = string.Empty;
        #region constructor
        /// <summary>
        /// constructor of FormNewComment
        /// </summary>
        public FormNewComment()
        {
            // NewComment stays empty unless OK sees non-blank text. OK closes the form even after
            // the warning, so an empty NewComment means no name was given.
            InitializeComponent();
        }
        #endregion
        #region methods
        /// <summary>
        /// catch if user closed
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">event arguments</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            //close the form
            this.Close();
        }

        /// <summary>
        /// dialog  is ok
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">event arguments</param>
        private void btnOk_Click(object sender, EventArgs e)
        {
            //if new name is  given
            if (!(String.IsNullOrEmpty(txtNewComment.Text.Trim())))
            {
                    // Blank input is refused after trimming, but the stored name keeps its spaces
                    // as typed, e.g. " Run 1 " stays " Run 1 ".
                    NewComment = txtNewComment.Text;
            }
            else
            {
                //display message that new study name must be given
               MessageBox.Show(Convert.ToString(Resources.LibraryManagerRespource.ErrorNoName, Thread.CurrentThread.CurrentCulture),
                   Convert.ToString(Resources.LibraryManagerRespource.Errorlabel, Thread.CurrentThread.CurrentCulture), 
                   MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, 0);
            }
            //close the form
            this.Close();
        }
        /// <summary>
        /// catch if enter is pressed
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">event arguments</param>
        private void txtNewComment_KeyPress(object sender, KeyPressEventArgs e)
        {
            //check if enter is pressed
            if (e.KeyChar == '\r')
            {
                //simulate the btn ok is clicked
                // Enter runs the OK handler directly; the handler ignores its sender and
                // arguments.
                btnOk_Click(new object(), new EventArgs());
            }
        }
        #endregion
    }
}
