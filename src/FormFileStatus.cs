#region Using directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Security.Principal;
using System.Globalization;
#endregion

namespace LibraryManager
{
    /// <summary>
    /// This class is the file status dialog class
    /// </summary>
    public partial class FormFileStatus : Form
    {
        #region variables
        /// <summary>
        /// store the action of the dialog
        /// </summary>
        private int m_Action = 0;
        /// <summary>
        /// store the s ource folder path
        /// </summary>
        private string m_SourceFolder = string.Empty;
        /// <summary>
        /// store the target folder path
        /// </summary>
        private string m_TargetFolder = string.Empty;
        /// <summary>
        /// store whether archived or not
        /// </summary>
        private bool m_bArchivedOk = false;
        /// <summary>
        /// store the nist library object
        /// </summary>
        private NistLibrary nistLibrary;
        /// <summary>
        /// store whether the closed
        /// </summary>
        bool formClosed;
        /// <summary>
        /// store the thread object
        /// </summary>
        private Thread m_pCopyThread;
        /// <summary>
        /// store whether to cancel the copy or not
        /// </summary>
        private bool m_bAbortCopy = false;
        /// <summary>
        /// store the file info
        /// </summary>
        System.IO.FileInfo[] allFileNames;
        /// <summary>
        /// store the destination full path
        /// </summary>
        string destinationPathAndFile;
        /// <summary>
        /// store the maximum value to process
        /// </summary>
        int maximumValue=0;
        /// <summary>
        /// thes delegate for the SetLabel
        /// </summary>
        /// <param name="source">source file path</param>
        private delegate void SetLabelTextDelegate(string source);
        /// <summary>
        /// thes delegate for the SetStatus method
        /// </summary>
        /// <param name="source">source file path</param>
        private delegate void SetStatusDelegate(string source);
        /// <summary>
        /// thes delegate for the SetProgressBar
        /// </summary>
        /// <param name="fileLength">source file path</param>
        private delegate void SetProgressBarDelegate(int fileLength);
        #endregion variables

        #region constructor
        /// <summary>
        /// constructor of the FormFileStatus class
        /// </summary>
        public FormFileStatus()
        {
            InitializeComponent();
        }

        /// <summary>
        /// constructor of the FormFileStatus
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="action"></param>
        /// <param name="nistLib"></param>
        public FormFileStatus(string folder, int action, NistLibrary nistLib)
        {
            // The target folder stays empty here. Action 1 builds its own target, and action 2
            // links without one.
            InitializeComponent();           
            this.m_SourceFolder = folder;
            this.m_Action = action;
            this.nistLibrary = nistLib;
        }

        /// <summary>
        /// constructor of the FormFileStatus class
        /// </summary>
        /// <param name="sourceFolder">sourcefolder path</param>
        /// <param name="targetFolder">targetfolder path</param>
        /// <param name="action">action to perform</param>
        /// <param name="nistLib">nist library object</param>
        public FormFileStatus(string sourceFolder, string targetFolder, int action, NistLibrary nistLib) 
        { 
            // For action 4 the target folder given here is the archive location passed to
            // GetArchiveFileName, and the source is a library name under NISTPATH rather than a
            // full path. Action 1 replaces this target with its own.
            InitializeComponent();
            this.m_SourceFolder=sourceFolder; 
            this.m_TargetFolder=targetFolder;
            this.nistLibrary = nistLib;
            this.m_Action = action;
        }
        #endregion constructor

        /// <summary>
        /// to initialize the dialog
        /// </summary>
        /// <remarks>function called during load</remarks>
        public void OnInitDialog()
        {
            //clear the list box contents
            lstFileList.ResetText();
            // Cleared first so a refused or failed run never reports an earlier archive as
            // successful.
            m_bArchivedOk = false;

            //check if action add and launch library  
            if (m_Action == (int)ConvertMethods.ManagerAction.CopyLibrary)
            {
                //launch the copy thread for each file
                CopyThreadProcedure();
            }
            //check if action Add
            else if (m_Action == (int)ConvertMethods.ManagerAction.LinkLibrary)
            {   //launch the copy thread for each file
                // Action 2 runs the same procedure, which branches on m_Action again to link
                // instead of copy.
                CopyThreadProcedure();
            } //check if action Archive
            else if (m_Action == (int)ConvertMethods.ManagerAction.ArchiveLibrary)
            {   //launch the Archive thread 
                // Only actions 1, 2 and 4 do any work; any other value leaves the dialog showing
                // nothing.
                ArchiveThreadProcedure();
            }
        }

        #region property
        /// <summary>
        /// get/set property of NistLib
        /// </summary>
        public NistLibrary NistLib
        {
            get { return nistLibrary; }
            set { nistLibrary = value; }
        }

        /// <summary>
        /// get property of formClosed
        /// </summary>
        public bool Cancel
        {
            // True once the button has been clicked at all, including after it reads Dismiss, so
            // it does not by itself mean the work was cancelled.
            get { return formClosed; }
        }
        /// <summary>
        /// get/set property of ArchivedOk
        /// </summary>
        public bool ArchivedOk
        {
            get { return m_bArchivedOk; }
            set { m_bArchivedOk = value; }
        }
        #endregion property

        #region methods
        /// <summary>
        /// this function will copy the file contents based on the action 
        /// one by one
        /// </summary>
        private void CopyThreadProcedure()
        {
            string copyThreadResult = string.Empty;
            try
            {
                //checkfor valid nist library
                if (!(nistLibrary.CheckIsNISTLibrary(m_SourceFolder, false)))
                {
                    // A source that fails the check stops here, before any target is built or any
                    // file copied.
                    lstFileList.Items.Add(Resources.LibraryManagerRespource.IDS_NOT_A_NIST_LIBRARY);
                    FormAddLibrary.AddedString = "";
                    lblFileStatic.Text = Resources.LibraryManagerRespource.IDC_FILE_STATIC;
                    return;
                }
                //if action add launch 
                if (m_Action == (int)ConvertMethods.ManagerAction.CopyLibrary)
                {
                    //build the target path inside the nist folder
                    if (nistLibrary.NISTPATH.EndsWith("\\", StringComparison.CurrentCulture))
                    {
                        // The target is NISTPATH plus the last segment of the source, e.g.
                        // "D:\Data\Mainlib" copied into "C:\Lib" gives "C:\Lib\Mainlib". A source
                        // ending in a backslash has an empty last segment, so the target is then
                        // NISTPATH itself.
                        m_TargetFolder = nistLibrary.NISTPATH + Path.GetFileName(m_SourceFolder);
                    }
                    else
                    {
                        m_TargetFolder = nistLibrary.NISTPATH + "\\" + Path.GetFileName(m_SourceFolder);
                    }
                    // Success is judged by an exact match with the IDS_ARCHIVE_OK text. Any other
                    // returned string is shown as the error message.
                    copyThreadResult = nistLibrary.CopyLibrary(this.m_SourceFolder);
                    if (copyThreadResult == Resources.LibraryManagerRespource.IDS_ARCHIVE_OK)
                    {
                        //update the startup.ini file if copied succeeds
                        nistLibrary.CheckForStartupValue(Path.GetFileName(m_SourceFolder));
                        DirectoryInfo directoryInfo = new DirectoryInfo(m_SourceFolder);
                        // Only files directly in the source folder are listed, so subfolders are
                        // not copied. This local array hides the field of the same name, which
                        // CopyWithProgress sets.
                        System.IO.FileInfo[] allFileNames = directoryInfo.GetFiles("*.*");
                        //Target path
                        if (copyThreadResult == this.CopyWithProgress(allFileNames, this.m_TargetFolder))
                        {
                            //copy the ini file contents for modified ini file
                            string statusStartUpIni = nistLibrary.CheckForStartupValue(Path.GetFileName(m_SourceFolder));
                            if (statusStartUpIni == Resources.LibraryManagerRespource.IDS_STARTUP_INI)
                            {
                            }
                        }
                        //operation canceled
                        else
                        {
                            lstFileList.Items.Clear();
                            lblFileStatic.Text = Resources.LibraryManagerRespource.IDC_FILE_STATIC;
                            // Convert.ToString on a literal returns it unchanged, so the swap to
                            // Dismiss happens only when the button text is exactly "Cancel". The
                            // same test is repeated wherever the button changes.
                            if (System.Convert.ToString("Cancel", CultureInfo.CurrentCulture) == btnCancel.Text)
                            {
                                btnCancel.Text = System.Convert.ToString("Dismiss", CultureInfo.CurrentCulture);
                            }
                        }
                    }
                    //cloud not copy the files , display error message
                    else
                    {
                        FormAddLibrary.AddedString = "";
                        lstFileList.Items.Add(copyThreadResult);
                        lblFileStatic.Text = Resources.LibraryManagerRespource.IDC_FILE_STATIC;
                        if (System.Convert.ToString("Cancel", CultureInfo.CurrentCulture) == btnCancel.Text)
                        {
                            btnCancel.Text = System.Convert.ToString("Dismiss", CultureInfo.CurrentCulture);
                        }   
                    }
                    //refresh the cancel button
                    btnCancel.Refresh();
                }//if action Add
                else if (m_Action == (int)ConvertMethods.ManagerAction.LinkLibrary)
                {
                    //add the link of the library to list box
                    copyThreadResult = nistLibrary.LinkLibrary(this.m_SourceFolder);
                    // Only the IDS_ADD_OK result is shown; any other link result adds nothing to
                    // the list.
                    if (copyThreadResult == Resources.LibraryManagerRespource.IDS_ADD_OK)
                    {
                        FormAddLibrary.AddedString = "";
                        lstFileList.Items.Add(copyThreadResult);
                        lblFileStatic.Text = Resources.LibraryManagerRespource.IDC_FILE_STATIC;
                        //replace the cancel as dismiss
                        if (System.Convert.ToString("Cancel", CultureInfo.CurrentCulture) == btnCancel.Text)
                        {
                            btnCancel.Text = System.Convert.ToString("Dismiss", CultureInfo.CurrentCulture);
                        } 
                    }
                }
                else
                {
                    //archive thread
                    lstFileList.Items.Add(copyThreadResult);
                    //replace the button text
                    if (System.Convert.ToString("Cancel", CultureInfo.CurrentCulture) == btnCancel.Text)
                    {
                        btnCancel.Text = System.Convert.ToString("Dismiss", CultureInfo.CurrentCulture);
                    } 
                    //refresh the cancel
                    btnCancel.Refresh();
                }
            }
            //gernal exception
            catch (Exception e)
            {
                // Exceptions from the library calls are shown as a plain message and the dialog
                // stays open.
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// this function will perform the archive operation
        /// </summary>
        private void ArchiveThreadProcedure()
        {
            // An empty status after the checks means the copy thread was started. Every refusal
            // replaces it with a resource message that becomes the single list entry.
            string status = string.Empty;

            // Only NotSupportedException is caught here, e.g. a colon after the drive part of a
            // path. Other exceptions leave the Shown handler.
            try
            {
            //set the target path
            string archiveFolder = m_TargetFolder;
            //check whether the source path is a valid library
            //if yes then perform the operation
            if (nistLibrary.CheckIsNISTLibrary(m_SourceFolder, true) == true)
            {
                // In an archive the source is a folder name under NISTPATH: NISTPATH "C:\Lib" or
                // "C:\Lib\" with source "Mainlib" both give "C:\Lib\Mainlib".
                string sourceFolder=string.Empty;
                //convert the source name to full path 
                if (!(nistLibrary.NISTPATH.EndsWith("\\", StringComparison.CurrentCulture)))
                {
                    sourceFolder = nistLibrary.NISTPATH + "\\" + m_SourceFolder;
                }
                else
                {
                    sourceFolder = nistLibrary.NISTPATH + m_SourceFolder;
                }
                //check whether the source exists
                if (Directory.Exists(sourceFolder))
                {
                    //return targetpath
                    m_TargetFolder=NistLibrary.GetArchiveFileName(m_SourceFolder, archiveFolder);
                    //check if exist
                    if (!(string.IsNullOrEmpty(m_TargetFolder)))
                    {
                        //check whether the path exists
                        if (!(Directory.Exists(m_TargetFolder)))
                        {
                            string rootDrive = string.Empty;
                            try
                            {
                                // Only the last segment of the target is checked for characters
                                // not allowed in a file name, e.g. "E:\Arch\Main*lib" is refused
                                // for '*'.
                                int lastSeparator = m_TargetFolder.LastIndexOf('\\');
                                if (lastSeparator != -1)
                                {
                                    if (m_TargetFolder.Substring(lastSeparator + 1).IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
                                    {
                                        status = LibraryManager.Resources.LibraryManagerRespource.IDS_FOLDER_CREATE;
                                    }
                                    //check whether name empty
                                    if (String.IsNullOrEmpty(status))
                                    {
                                        FileInfo fileInfo = new FileInfo(m_TargetFolder);
                                        // A target with no parent directory, such as a drive root,
                                        // is refused.
                                        if (fileInfo.Directory != null)
                                        {
                                            rootDrive = fileInfo.Directory.Root.ToString();
                                        }
                                        else
                                        {
                                            status = LibraryManager.Resources.LibraryManagerRespource.IDS_FOLDER_CREATE;
                                            //replace the cancel as dismiss
                                            if (System.Convert.ToString("Cancel", CultureInfo.CurrentCulture) == btnCancel.Text)
                                            {
                                                btnCancel.Text = System.Convert.ToString("Dismiss", CultureInfo.CurrentCulture);
                                            }
                                        }
                                    }
                                }
                            }
                            catch (ArgumentException ae)
                            {
                                LibraryManagerHelper.LogErrors("FormFileStatus", "ArchiveThreadProcedure", ae.StackTrace);
                                status = LibraryManager.Resources.LibraryManagerRespource.IDS_FOLDER_CREATE;
                            }
                            //check whether the status is empty
                            if (String.IsNullOrEmpty(status))
                            {
                                //check whether root directory exists
                                if (m_TargetFolder.Contains(rootDrive))
                                {
                                    // The root must start the target, e.g. "E:\" at index 0 of
                                    // "E:\Arch\Mainlib". A target whose root appears anywhere else
                                    // is refused.
                                    if (m_TargetFolder.IndexOf(rootDrive, StringComparison.CurrentCulture) == 0)
                                    {
                                        try
                                        {
                                            // Impersonating IntPtr.Zero runs the directory
                                            // creation under the process identity instead of any
                                            // identity the thread is impersonating. Undo restores
                                            // the thread identity.
                                            WindowsImpersonationContext wiCtx = WindowsIdentity.Impersonate(System.IntPtr.Zero);
                                            //Create the Directory        
                                            Directory.CreateDirectory(m_TargetFolder);
                                            wiCtx.Undo();
                                        }
                                        catch (Exception excep)
                                        {
                                            // Any failure to create the folder is reported only as
                                            // IDS_FOLDER_CREATE; the stack trace goes to the log.
                                            LibraryManagerHelper.LogErrors("FormFileStatus", "ArchiveThreadProcedure", excep.StackTrace);
                                            status = LibraryManager.Resources.LibraryManagerRespource.IDS_FOLDER_CREATE;
                                        }
                                        //check whether status is empty
                                        if (String.IsNullOrEmpty(status))
                                        {
                                            //if path exists
                                            if (Directory.Exists(m_TargetFolder))
                                            {
                                                //get the source path
                                                string sourcePath=string.Empty;
                                                if(nistLibrary.NISTPATH.EndsWith("\\",StringComparison.CurrentCulture))
                                                {
                                                    sourcePath=nistLibrary.NISTPATH+m_SourceFolder;
                                                }
                                                else
                                                {
                                                    sourcePath = nistLibrary.NISTPATH + "\\" + m_SourceFolder;
                                                }
                                                DirectoryInfo directoryInfo = new DirectoryInfo(sourcePath);
                                                // Only top-level files of the library are archived;
                                                // subfolders are not copied.
                                                System.IO.FileInfo[] fileInfo = directoryInfo.GetFiles();
                                                status = "";
                                                {
                                                    if (status == this.CopyWithProgress(fileInfo, this.m_TargetFolder))
                                                    {
                                                        // Set as soon as the copy thread has been started,
                                                        // because CopyWithProgress returns without waiting;
                                                        // the files may still be copying or may later be
                                                        // cancelled.
                                                        m_bArchivedOk = true;
                                                    }
                                                    else
                                                    {
                                                        status = LibraryManager.Resources.LibraryManagerRespource.IDS_OPERATION_CANCELED;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            status = LibraryManager.Resources.LibraryManagerRespource.IDS_FOLDER_CREATE;
                                        }
                                    }
                                }
                                else
                                {
                                    status = LibraryManager.Resources.LibraryManagerRespource.IDS_FOLDER_CREATE;
                                }
                            }
                            else
                            {
                                status = LibraryManager.Resources.LibraryManagerRespource.IDS_FOLDER_CREATE;
                            }
                        }
                        else
                        {
                            // An existing target folder is never reused, so an archive never
                            // writes into a folder that is already there.
                            status = LibraryManager.Resources.LibraryManagerRespource.IDS_FOLDER_EXISTS;
                        }
                    }
                    else
                    {
                        status = LibraryManager.Resources.LibraryManagerRespource.IDS_FOLDER_CREATE;
                    }
                }
                else
                {
                    status = LibraryManager.Resources.LibraryManagerRespource.IDS_FOLDER_DOESNOT_EXIST;
                }
            }
            else
            {
                status = LibraryManager.Resources.LibraryManagerRespource.IDS_NOT_A_NIST_LIBRARY;
            }
            }
            catch (NotSupportedException nse)
            {
                LibraryManagerHelper.LogErrors("FormFileStatus", "ArchiveThreadProcedure", nse.StackTrace);
                status = LibraryManager.Resources.LibraryManagerRespource.IDS_FOLDER_CREATE;
            }

            //add the return string to the list box
            lblFileStatic.Text = Resources.LibraryManagerRespource.IDC_FILE_STATIC;
            // This runs on the UI thread before the Shown handler returns, so any BeginInvoke
            // queued by the copy thread is processed afterwards and its completion message
            // replaces the status shown here.
            lstFileList.Items.Clear();
            lstFileList.Items.Add(status);
        }

        /// <summary>
        /// this function will copy the files with progress bar
        /// </summary>
        /// <param name="filenames">file names to be copied</param>
        /// <param name="target">destination path</param>
        /// <remarks>this function will spwan the CopyFile thread
        /// and copy the files</remarks>
        /// <returns>blank string</returns>
        private string CopyWithProgress(System.IO.FileInfo[] filenames, string target)
        {
            // These fields are the only hand-off to CopyFile and are written before the thread
            // starts. A second call while a copy runs would replace them under the running thread.
            allFileNames = filenames;
            destinationPathAndFile = target;
            // A null list starts no thread and still returns the same empty string as a started
            // copy.
            if (allFileNames == null)
            {
                return "";
            }
            maximumValue = filenames.Length;
            //show the FormProgressBar
            prgFileProgress.Visible = true;
            //Properties of the progress bar control
            prgFileProgress.Minimum= 1;
            // The bar starts at 1 and each copied file adds 1 until Value equals the file count;
            // the call that then finds them equal shows the result. For 5 files the first four
            // copies move Value from 1 to 5 and the fifth writes the message; for a single file
            // the first copy does.
            prgFileProgress.Maximum= maximumValue;
            prgFileProgress.Value = 1;
            prgFileProgress.Step = 1;
            //create the thread to copy file with progress bar.
            m_pCopyThread = new System.Threading.Thread(CopyFile);
            //start the thread
            m_pCopyThread.Start();
            // The result is always an empty string whether or not the copy later completes, and
            // callers compare against that.
            return "";
        }

        /// <summary>
        /// this function will copy the file depending upon the input string
        /// </summary>
        /// <remarks>this function will copy the files and show progressbar</remarks>
        private void CopyFile()
        {
            try
            {
                // m_bAbortCopy is read once per file before that file's copy begins, so a file
                // already being copied always finishes before the loop stops.
                for (int i = 0; i < allFileNames.Length; i++)
                {
                    //Show the label
                    SetLabelText(Convert.ToString("Copying the file ", CultureInfo.CurrentCulture) + allFileNames[i].Name + Convert.ToString(" Please wait..", CultureInfo.CurrentCulture));
                    //check whether cancel button is clicked for copy
                    if (m_bAbortCopy)
                    {
                        //cancel the thread
                        m_pCopyThread.Abort();
                        break;
                    }
                    string sourceFileName = allFileNames[i].FullName;
                    // Each file keeps its name in the target, e.g. "a.dat" goes to
                    // "E:\Arch\Mainlib\a.dat".
                    string destinationFileName = destinationPathAndFile + "\\" + allFileNames[i].Name;
                    // An existing file of the same name in the target is overwritten.
                    File.Copy(sourceFileName, destinationFileName, true);
                    // The file count is passed, not a position; SetProgressBar compares it with
                    // the bar value to detect the last file.
                    SetProgressBar(maximumValue);
                }
            }
            catch (LibraryManagerException lexe)
            {
                LibraryManagerHelper.LogErrors("FormFileStatus", "CopyFile", lexe.StackTrace);
            }
            // A file that can't be copied (locked, access denied, disk full) ends the copy, and
            // its error replaces the "Copying" text on the label.
            catch (IOException ioe)
            {
                LibraryManagerHelper.LogErrors("FormFileStatus", "CopyFile", ioe.StackTrace);
                SetLabelText(ioe.Message);
            }
            catch (UnauthorizedAccessException uae)
            {
                LibraryManagerHelper.LogErrors("FormFileStatus", "CopyFile", uae.StackTrace);
                SetLabelText(uae.Message);
            }
        }

        /// <summary>
        /// FormFileStatus is loaded
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">event arguments</param>
        private void FormFileStatus_Shown(object sender, EventArgs e)
        {
            // OnInitDialog runs on Shown so the dialog is visible first. Checks, library calls and
            // folder creation run on the UI thread, and only file copying moves to a worker
            // thread.
            this.btnCancel.Focus();
            OnInitDialog();
        }

        /// <summary>
        /// set the label text 
        /// </summary>
        /// <param name="labelValue">source file path</param>
        private void SetLabelText(string labelValue)
        {
            if (this.InvokeRequired)
            {
                SetLabelTextDelegate labelDelegate = SetLabelText;
                // BeginInvoke does not wait, so the copy thread moves on while label and bar
                // updates are still queued.
                this.BeginInvoke(labelDelegate, new object[] { labelValue });
            }
            else
            {
                lblFileStatic.Text = labelValue;
                lblFileStatic.Refresh();
            }
        }

        /// <summary>
        /// set the progress bar value
        /// </summary>
        /// <param name="fileCount">source file path</param>
        private void SetProgressBar(int fileCount)
        {            
            if (this.InvokeRequired)
            {
                SetProgressBarDelegate progressBarDelegate = SetProgressBar;
                this.BeginInvoke(progressBarDelegate, new object[] { fileCount });
            }
            else
            {
                //check if value is increased
                if (this.prgFileProgress.Value != fileCount)
                {
                    //increment by one
                    this.prgFileProgress.Value = this.prgFileProgress.Value + 1;
                    //refresh the progress bar
                    prgFileProgress.Refresh();
                    return;
                }
                else if (this.prgFileProgress.Value == fileCount)
                {
                    //replace the cancel as dismiss
                    if (System.Convert.ToString("Cancel", CultureInfo.CurrentCulture) == btnCancel.Text)
                    {
                        btnCancel.Text = System.Convert.ToString("Dismiss", CultureInfo.CurrentCulture);
                    }
                    //add string to the list box
                    lstFileList.Items.Clear();

                    // Action 4 reports an archive; every other action reports an add.
                    if (m_Action == (int)ConvertMethods.ManagerAction.ArchiveLibrary)
                    {
                        lstFileList.Items.Add(Resources.LibraryManagerRespource.IDS_ARCHIVE_OK);
                    }
                    else
                    {
                        lstFileList.Items.Add(Resources.LibraryManagerRespource.IDS_ADD_OK);
                    }
                }   
                Show();
            }
  
        }
        #endregion methods

        private void btnCancel_Click(object sender, EventArgs e)
        {
            formClosed = true;
            // Setting the global variable
            this.m_bAbortCopy = true;
            btnCancel.Enabled = false;
            // Only a click while the button still reads "Cancel" clears AddedString; after Dismiss
            // it keeps its value.
            if (btnCancel.Text == "Cancel")
            {
                FormAddLibrary.AddedString = "";
            }
            // Only the copy started for actions 1 and 2 is aborted here. An archive copy keeps
            // running until CopyFile reads m_bAbortCopy before its next file.
            if (m_Action != (int)ConvertMethods.ManagerAction.ArchiveLibrary && m_pCopyThread != null && m_pCopyThread.IsAlive)
            {
                m_pCopyThread.Abort();
            }
            Close();
        }
    }
}
