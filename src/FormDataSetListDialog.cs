#region Using directives

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.IO;
using System.Security.Principal;
using System.Threading;
#endregion

namespace LibraryManager
{
    /// <summary>
    /// This class is to get the study list
    /// </summary>
    public partial class FormDataSetListDialog : Form
    {
        #region variable
        /// <summary>
        /// store whether form closed
        /// </summary>
        private bool exitClicked=false;
        /// <summary>
        /// to store the study list
        /// </summary>
        private ThermoFisher.Foundation.Auditing.CFRDBResources.ThermoXcaliburList list = new ThermoFisher.Foundation.Auditing.CFRDBResources.ThermoXcaliburList();
        private string datasetName = string.Empty;
        #endregion

        #region constructor
        /// <summary>
        /// constructor of FormDataSetListDialog
        /// </summary>
        public FormDataSetListDialog()
        {
            InitializeComponent();
        }
        #endregion

        #region property
        /// <summary>
        /// get property of Close
        /// </summary>
        /// <returns>returns the exitClicked</returns>
        public bool ExitClicked
        {
            // The dialog has no control box, and only Exit sets this. Closing with OK leaves it
            // false.
            get
            {
                return exitClicked;
            }
        }

        /// <summary>
        /// get/set study Name
        /// </summary>
        public string DataSetName
        {
            get
            {
                return datasetName;
            }
            set
            {
                datasetName = value;
            }
        }

        /// <summary>
        /// Read only during Load, so it must be set before the dialog is shown.
        /// </summary>
        public bool HideNewButton { private get; set; }

        #endregion

        #region methods
        /// <summary>
        /// catch whether form is closed
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">event arguments</param>
        private void btnExit_Click(object sender, EventArgs e)
        {
            exitClicked = true;
            Close();
        }

        /// <summary>
        /// to get the new studyname using FormNewComment
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">event arguments</param>
        private void btnNew_Click(object sender, EventArgs e)
        {
            FormNewComment dlgNewComment = new FormNewComment();
            dlgNewComment.ShowDialog();
            // isNewName stays true only when no listed name matches; a match sets it false.
            bool isNewName = true;
            //check it is empty
            if (!(string.IsNullOrEmpty(dlgNewComment.NewComment)))
            {
                if (lstDataSet.Items.Count > 0)
                {
                    //check whether new item exists
                    foreach (string name in lstDataSet.Items)
                    {
                        // The match ignores case, so "Run A" and "run a" count as the same name.
                        if (String.Equals(dlgNewComment.NewComment, name, StringComparison.OrdinalIgnoreCase))
                        {
                            isNewName = false;
                            break;
                        }
                    }
                }
                //if duplicate not found 
                if (isNewName)
                {
                    //add the new study in the list
                    lstDataSet.Items.Add(dlgNewComment.NewComment);
                    // Setting SelectedIndex in code does not raise Click, so datasetName is set
                    // here directly.
                    datasetName = dlgNewComment.NewComment;
                    // The new name is stored through ObjCFRUtility at once, before OK, so it stays
                    // stored even if the user then leaves with Exit.
                    FormLibraryManager.ObjCFRUtility.AddDataSetName(datasetName);                    
                    lstDataSet.SelectedIndex = lstDataSet.Items.Count - 1;
                }
                else
                {
                    //pass a invalid string and a title bar text to show in the message box.
                    MessageBox.Show(System.Convert.ToString(Resources.LibraryManagerRespource.ErrorNameExists, Thread.CurrentThread.CurrentCulture),
                                System.Convert.ToString(Resources.LibraryManagerRespource.Errorlabel, Thread.CurrentThread.CurrentCulture),
                                MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
            }
        }

        /// <summary>
        /// this form is loaded
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">event arguments</param>
        private void FormDataSetListDialog_Load(object sender, EventArgs e)
        {
            if (HideNewButton)
            {
                btnNew.Visible = false;
            }
            else
            {
                btnNew.Visible = true;
            }
            object[] dataSetNames = null;
            // The list is seeded with one null entry, and element 0 is read back as the name array
            // after the call.
            list.Add(dataSetNames);
            Int64 dataSetCount = 0;
            
            // The database and helper calls run under the process identity until the Undo below.
            WindowsImpersonationContext wiCtx = WindowsIdentity.Impersonate(IntPtr.Zero);
            //get the study list from database
            FormLibraryManager.ObjCFRUtility.GetDBDataSetNames(ref dataSetCount, ref list);
            //typcast to the object array as studylist is object as val
            dataSetNames = (object[])list[0]; 
            //check if list not empty
            if (dataSetNames != null)
            {
                //loop thru the list
                for (int iIndex = 0; iIndex < dataSetNames.Length; iIndex++)
                {
                    //add to the study list box
                    if (!(string.IsNullOrEmpty(dataSetNames[iIndex].ToString().Trim())))
                    {
                        // Blank or whitespace-only names from the database are not listed.
                        lstDataSet.Items.Add(dataSetNames[iIndex]);
                    }
                }
            }
           // datasetName starts as the helper's name whether or not that name is listed.
           datasetName=LibraryManagerHelper.GetNewDataSetName;
           wiCtx.Undo();
           //check whether it is user defined/given study name, if so bring it first
            if ((lstDataSet.Items.Count > 0)
                && (lstDataSet.Items.Contains(datasetName)))
            {
                    // A listed default name is moved to the top and selected. Otherwise nothing is
                    // selected, and OK is refused until a row is picked.
                    lstDataSet.Items.Remove(datasetName);
                    lstDataSet.Items.Insert(0, datasetName);
                    lstDataSet.SelectedItem = datasetName;
            }
        }

        /// <summary>
        /// btn ok is clicked
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">event arguments</param>
        private void btnOk_Click(object sender, EventArgs e)
        {
            //get the selected study name
            if (lstDataSet.SelectedIndex > -1)
            {
                //write the study name
                WindowsImpersonationContext wiCtx = WindowsIdentity.Impersonate(IntPtr.Zero);
                // Writes the selected row, however it was selected (a click, the arrow keys, a
                // newly added name or the default from Load).
                datasetName = lstDataSet.SelectedItem.ToString();
                LibraryManagerHelper.WriteDataSetName(datasetName);
                wiCtx.Undo();
                Close();
            }
            else
            {
                //pass a invalid string and a title bar text to show in the message box.
                MessageBox.Show(System.Convert.ToString(Resources.LibraryManagerRespource.ErrorNoStudyList, Thread.CurrentThread.CurrentCulture),
                            System.Convert.ToString(Resources.LibraryManagerRespource.Errorlabel, Thread.CurrentThread.CurrentCulture),
                            MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// show the help
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">event arguments</param>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            const String htmHelp = @"/Disk_Space_Dialog_Box.htm";

            string helpPath = ThermoFisher.Foundation.Auditing.CommonUtil.CommonUtils.GetPlatformHelpFilePath;
            //check whether file exists or not
            if (File.Exists(helpPath))
            {
                Help.ShowHelp(this,helpPath, htmHelp);
            }
            else
            {
                 MessageBox.Show(System.Convert.ToString(Resources.LibraryManagerRespource.HelpFileError, Thread.CurrentThread.CurrentCulture),
                             System.Convert.ToString(Resources.LibraryManagerRespource.Errorlabel, Thread.CurrentThread.CurrentCulture),
                             MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }

        }


        private void lstDataSet_Click(object sender, EventArgs e)
        {
            if (lstDataSet.Items.Count > 0)
            {
                // Only a click that leaves a row selected changes datasetName.
                if (lstDataSet.SelectedItem != null)
                datasetName = lstDataSet.SelectedItem.ToString();
            }
        }
        #endregion
    }
}
