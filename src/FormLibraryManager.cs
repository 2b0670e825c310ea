/*
 * Main window of a library manager. One tab lists the libraries reported by NistLibrary; the other
 * gathers source and target settings for a conversion that LibraryConversionStatus runs.
 * Construction checks the database service, then InitInstance reads session details, checks the
 * run permission, applies per-button permissions and registers an audit session; Shown may then
 * open the dataset dialog and fills the list. Each action button asks Authorization first, then
 * drops thread impersonation before opening its dialog. The conversion tab's values are
 * snapshotted on its first visit after load, and after each conversion only fields that changed
 * since then become history records.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Win32;
using System.Security.Principal;
using ThermoFisher.Foundation.Auditing.CFRUtil;
using ThermoFisher.Foundation.Configuration;
using ThermoFisher.Foundation.Lap;
using ThermoFisher.Foundation.Auditing.CommonUtil;
using ThermoFisher.Foundation.Auditing.CFRDBResources;
using ThermoFisher.Foundation.Auditing.FinSSClientLibrary;
using ThermoFisher.Foundation.Utilities;
using LibraryManager.Resources;

namespace LibraryManager
{
    public partial class FormLibraryManager : Form
    {
        /// <summary>
        /// Permission ids passed to Authorization: the run check in InitInstance, and the dataset
        /// selection and New-button checks in ShowDatasetDialog.
        /// </summary>
        private const int ID_RUN_APP_ALLOWED                = 8550;
        private const int ID_DATASET_SELECTION              = 10973;
        private const int ID_DATASET_NEW                    = 10976;

        /// <summary>
        /// Control ids used by HandleNistLibraryButtons to hide or disable buttons; the add and
        /// convert clicks pass the same ids to IdCheckForUser, while the delete and archive clicks
        /// pass ids from LibraryManagerHelper instead.
        /// </summary>
        private const int IDC_ADD_BUTTON					= 8506;
	    private const int IDC_DELETE_BUTTON					= 8507;
	    private const int IDC_ARCHIVE_BUTTON                = 8508;
	    private const int IDC_CONVERT_BUTTON				= 8524;

        /// <summary>
        /// Static, so every instance of the form shares one CFRUtility; it registers the audit
        /// session and receives the history records and the commit made by ProduceHistoryDiffList.
        /// </summary>
        private static CFRUtility objCfrUtility				= new CFRUtility();

        /// <summary>
        /// Session identity filled by GetSessionInfo before any logging or authorization, and
        /// copied into every history record by GetAuditingCommonInfo.
        /// </summary>
        private string m_sLogonName							= String.Empty;
        private string m_sFullName							= String.Empty;
        private string m_sWorkstationName					= String.Empty;
        private string m_sApplicationName					= String.Empty;

        /// <summary>
        /// Value names read from the auditing registry key when the About box is opened from the
        /// system menu.
        /// </summary>
        private const string ReleaseDateInRegistry			= "ReleaseDateStr";
        private const string BuildVersionInRegistry			= "Build Version";
        /// <summary>
        /// Command id of the About item that LibraryManager_Load appends to the system menu;
        /// WndProc compares it with the WParam of WM_SYSCOMMAND.
        /// </summary>
        private const int AboutId							= 0x0100;
        private const int WM_SYSCOMMAND						= 0x0112;
        /// <summary>
        /// Decides in LibraryManager_Shown whether the dataset dialog is offered. It stays false
        /// when InitInstance returns at the run-permission check and becomes true once that check
        /// passes.
        /// </summary>
        private bool m_bCFR21_PART_11;

        private Authorization objAuthorization				= null;
        /// <summary>
        /// Created by InitNistList and ReloadNistList and handed to the add and archive dialogs;
        /// the tab and target-type handlers read GetNistPath from it, so they depend on
        /// InitNistList having run in LibraryManager_Shown.
        /// </summary>
        private NistLibrary lib								= null;

        /// <summary>
        /// Mirror the SelectedIndex of cmbSourceType and cmbTargetType and are set only by the
        /// combo handlers; they stay 0 until a handler runs, and -1 means the combo has no
        /// selection.
        /// </summary>
        private int m_SourceType;
        private int m_TargetType;

        private SecurityCheck objSecurityCheck				= null;
        /// <summary>
        /// Set by LibraryManager_Load so that the first switch to the conversion tab takes the
        /// audit snapshot; cleared there, so later switches keep that first snapshot.
        /// </summary>
        private bool formLoad								= false;
        /// <summary>
        /// Holds the context returned by the latest Impersonate(IntPtr.Zero) call; each action
        /// button replaces it, and btnExit_Click calls Undo only on the one it holds at that time.
        /// </summary>
        private System.Security.Principal.WindowsImpersonationContext ctx;

        /// <summary>
        /// One audited field of the conversion tab: the label written as ItemChanged, the field's
        /// current text, and the change type written with it.
        /// </summary>
        struct STT_UI
        {
            public string sItemChanged;
            public string sData;
            public string sType;
        };

        /// <summary>
        /// Snapshot made by SetArrWithCurrentValues on the first visit to the conversion tab.
        /// ProduceHistoryDiffList compares against it by index and overwrites the entries that
        /// changed, so each conversion reports only changes since the previous one.
        /// </summary>
        STT_UI[] m_arrOldValueForCFR						= null;
        /// <summary>
        /// Set to true by btnConvert_Click just before it tests whether to produce history records.
        /// </summary>
        private bool isCFR									= false;
        /// <summary>
        /// Wrapper for the window's system menu, kept so the About item appended in Load stays
        /// reachable.
        /// </summary>
        private SystemMenu m_SystemMenu;


        /// <summary>
        /// Static accessor, so assigning a new utility affects every instance of the form.
        /// </summary>
        public static CFRUtility ObjCFRUtility
        {
            get { return FormLibraryManager.objCfrUtility; }
	        set { FormLibraryManager.objCfrUtility = value; }
        }



        public bool IsCFR
        {
            get { return isCFR; }
            set { isCFR = value; }
        }

        /// <summary>
        /// Lets SendDataToParent re-post itself to the UI thread through BeginInvoke.
        /// </summary>
        delegate  void SendDataToParentDelegate(string message);

        /// <summary>
        /// Any exception from the service check, the security objects, InitializeComponent or
        /// InitInstance is shown in a message box on the default desktop and swallowed, so the form
        /// object still exists after a failure and may be only partly set up.
        /// </summary>
        public FormLibraryManager()
        {
            try
            {
                this.objAuthorization = new Authorization();
                // The result is discarded here; InitInstance checks the service again and reacts
                // there.
                CFRUtility.IsServiceRunning("FinniganDatabaseService", true);
                this.objSecurityCheck = new SecurityCheck();
                // InitInstance must follow InitializeComponent because HandleNistLibraryButtons
                // changes buttons that InitializeComponent creates.
                InitializeComponent();
                this.InitInstance();
            }
            catch (System.Exception ex)
            {
                // The full exception text, stack trace included, is what the user sees.
                MessageBox.Show(ex.ToString(), "FormLibraryManager", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// For the NIST_TYPE source the library is a folder, so a folder picker is used; every
        /// other type picks a single file with a filter chosen from m_SourceType.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            if (m_SourceType == (int)LibraryManagerHelper.SourceLibraryType.NIST_TYPE)
            {
                StringBuilder sb = new StringBuilder();
                FolderBrowserDialog folderDlg = new FolderBrowserDialog();
                folderDlg.ShowNewFolderButton = false;
                folderDlg.Description = "Select Source Library";
                // Reads WorkDir32 from the NISTMS section into a 260-character buffer, falling
                // back to C:\NISTMS, so the picker opens at that working folder.
                SafeNativeMethods.GetProfileStringMethod("NISTMS", "WorkDir32", "C:\\NISTMS", sb, 260);
                folderDlg.SelectedPath = sb.ToString();

                if(folderDlg.ShowDialog() == DialogResult.OK)
                {
                    txtSourceLib.Text = folderDlg.SelectedPath;
                }
            }
            else
            {
                // A source type not matched by the branches below keeps this empty filter string.
                string strFilter = string.Empty;
                OpenFileDialog openFileDlg = new OpenFileDialog();
                if (m_SourceType == (int)LibraryManagerHelper.SourceLibraryType.ICIS_TYPE)
                {
                    strFilter = " ICIS/GCQ/ITS40 (*.LIB; *.LBR)|*.LIB; *.LBR";
                    
                }
                else if (m_SourceType == (int)LibraryManagerHelper.SourceLibraryType.MASSLAB_TYPE)
                {
                    strFilter = "MassLab(*.IDB) |*.IDB;";
                    
                }
                else if (m_SourceType == (int)LibraryManagerHelper.SourceLibraryType.ANDI_TYPE)
                {
                    strFilter = "ANDI-MS(*.CDF)|*.CDF;";
                    
                }
                else if (m_SourceType == (int)LibraryManagerHelper.SourceLibraryType.AUTOMASS_TYPE)
                {
                    strFilter = "AutoMass(*.SPR;*.PRS;*.NAM;*.HDR;*.FSF;*.CFS) |*.SPR;*.PRS;*.NAM;*.HDR;*.FSF;*.CFS";
                }

                // The dialog title and the chosen name pass through Convert.ToString with the
                // current culture, which leaves string values as they are.
                openFileDlg.Title = Convert.ToString("Open", CultureInfo.CurrentCulture);
                openFileDlg.Filter = strFilter;
                
                if (openFileDlg.ShowDialog() == DialogResult.OK)
                {
                    // Only an OK result replaces the text; cancelling keeps whatever was typed
                    // before.
                    txtSourceLib.Text = Convert.ToString(openFileDlg.FileName,CultureInfo.CurrentCulture);
                } 
              
            }
        }

        /// <summary>
        /// Order matters: session details must exist before the first log entry and the
        /// authorization call, and buttons are adjusted only after the run permission is granted.
        /// Returning at that check leaves m_bCFR21_PART_11 false and ctx null, which
        /// LibraryManager_Shown and btnExit_Click both rely on.
        /// </summary>
        private void InitInstance()
        {
            GetSessionInfo();
            // Logged before the permission check, so a refused start still leaves a start entry.
            LogSystemEvent("Application started");

            string strObj = string.Empty;
            // m_sApplicationName is passed by ref, so this call may change the name used in later
            // logging and checks.
            if (!objAuthorization.OperationAllowed(ID_RUN_APP_ALLOWED, true, ref m_sApplicationName, this.objSecurityCheck, "Authorize Application", strObj))
            {
                return;
            }

            this.HandleNistLibraryButtons();

            m_bCFR21_PART_11 = true;

            //support for CFR 21 Part 11
            ctx = System.Security.Principal.WindowsIdentity.Impersonate(IntPtr.Zero);
            // Receives the session status from RegisterAppSession; the code reads it back through
            // ToString and converts it to an integer, where 0 means no error.
            Object objAppSession;
            if (CFRUtility.IsServiceRunning("FinniganDatabaseService",true))
            {
	            objAppSession = objCfrUtility.RegisterAppSession(m_sWorkstationName, m_sLogonName, m_sFullName, m_sApplicationName);

            }
            else
            {
                // When the service is down the method returns with m_bCFR21_PART_11 already true,
                // so LibraryManager_Shown can still offer the dataset dialog if IsConfigured
                // passes.
                MessageBox.Show(Convert.ToString("Service is not running",CultureInfo.CurrentCulture),
                            Convert.ToString("XConvert",CultureInfo.CurrentCulture), 
                            MessageBoxButtons.OK, 
                            MessageBoxIcon.Warning, 
                            MessageBoxDefaultButton.Button1, 
                            0);
                return;
            }

            // A non-zero session result is a status code. No configuration turns auditing off
            // through m_bCFR21_PART_11. A connection error only tells the user that audit entries
            // are buffered until the connection returns. A general error ends the program, as its
            // message says.
            if (Convert.ToInt32(objAppSession.ToString(),CultureInfo.CurrentCulture) != 0)
	        {
                if (Convert.ToInt32(objAppSession.ToString(), CultureInfo.CurrentCulture) == CFRDBDeclarations.DatabaseServiceNoConfiguration)
                {
                    m_bCFR21_PART_11 = false;
                }
		        else
			        if (Convert.ToInt32(objAppSession.ToString(),CultureInfo.CurrentCulture) == CFRDBDeclarations.DatabaseServiceConfigOrConnectionError)
                    {
				        // This only informs the user; the method falls through and the form keeps
				        // running.
				        MessageBox.Show(Convert.ToString("The application has failed to connect to the compliance database.\n It will continue to run and the audit information will be buffered and then logged into the audit database once the connection has been reestablished.\n If this error come up frequently please contact your system administrator for possible configuration or network errors",CultureInfo.CurrentCulture),
                                Convert.ToString("Library Manager",CultureInfo.CurrentCulture), 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.Information, 
                                MessageBoxDefaultButton.Button1, 
                                0);
                    }
			        else
				        if (Convert.ToInt32(objAppSession.ToString(),CultureInfo.CurrentCulture) == CFRDBDeclarations.DatabaseServiceGeneralError)
                       {
                            MessageBox.Show(Convert.ToString("The application has failed to connect to the compliance database.\n It will be shut down to comply with 21 CFR Part 11 requirements.\n Please contact your system administrator for possible network errors.",CultureInfo.CurrentCulture), 
                                    Convert.ToString("Library Manager",CultureInfo.CurrentCulture), 
                                    MessageBoxButtons.OK, 
                                    MessageBoxIcon.Warning, 
                                    MessageBoxDefaultButton.Button1, 
                                    0);
                            // Ends the whole process with exit code 0 once the user dismisses the
                            // message, before the form is ever shown.
                            System.Environment.Exit(0);
                       }
	        }

        }
   
        
        /// <summary>
        /// Applies one rule to the add, delete, archive and convert buttons: a control that is
        /// forbidden while security warnings are off is hidden if so configured, otherwise
        /// disabled. With warnings on, the buttons stay usable and the click handlers rely on
        /// IdCheckForUser. Example: add forbidden, warnings off, not hidden gives a greyed-out
        /// btnAdd.
        /// </summary>
        private void HandleNistLibraryButtons()
        {
            try
            {
                // Read once for all four buttons, using the literal application name rather than
                // m_sApplicationName.
                bool useWarnings = this.objAuthorization.UseSecurityWarnings("Library Manager");
                bool isForbidden = this.objAuthorization.IsTheControlForbidden(IDC_ADD_BUTTON, ref objSecurityCheck);
                if (isForbidden && !useWarnings)
                {
                    bool isHidden = this.objAuthorization.IsTheControlHidden(IDC_ADD_BUTTON, ref objSecurityCheck);
                    if (isHidden)
                    {
                        this.btnAdd.Visible = false;
                    }
                    else
                    {
                        this.btnAdd.Enabled = false;
                    }
                }

                isForbidden = this.objAuthorization.IsTheControlForbidden(IDC_DELETE_BUTTON, ref objSecurityCheck);
                if (isForbidden && !useWarnings)
                {
                    bool isHidden = this.objAuthorization.IsTheControlHidden(IDC_DELETE_BUTTON, ref objSecurityCheck);
                    if (isHidden)
                    {
                        this.btnDelete.Visible = false;
                    }
                    else
                    {
                        this.btnDelete.Enabled = false;
                    }
                }

                isForbidden = this.objAuthorization.IsTheControlForbidden(IDC_ARCHIVE_BUTTON, ref objSecurityCheck);
                if (isForbidden && !useWarnings)
                {
                    bool isHidden = this.objAuthorization.IsTheControlHidden(IDC_ARCHIVE_BUTTON, ref objSecurityCheck);
                    if (isHidden)
                    {
                        this.btnArchive.Visible = false;
                    }
                    else
                    {
                        this.btnArchive.Enabled = false;
                    }
                }

                isForbidden = this.objAuthorization.IsTheControlForbidden(IDC_CONVERT_BUTTON, ref objSecurityCheck);
                if (isForbidden && !useWarnings)
                {
                    bool isHidden = this.objAuthorization.IsTheControlHidden(IDC_CONVERT_BUTTON, ref objSecurityCheck);
                    if (isHidden)
                    {
                        this.btnConvert.Visible = false;
                    }
                    else
                    {
                        this.btnConvert.Enabled = false;
                    }
                }
            }
            catch (LibraryManagerException excp)
            {
                // Only LibraryManagerException is caught; buttons handled before the failure keep
                // their new state and the rest stay as designed.
                LibraryManagerHelper.DoLogEvent(m_sApplicationName, "FormLibraryManager.cs", "HandleNistLibraryButtons", excp.StackTrace);
            }
        }

        /// <summary>
        /// Writes through SecurityCheck with the application name set by GetSessionInfo; used for
        /// the start and stop events.
        /// </summary>
        public void LogSystemEvent(string systemEvent)
        {
            objSecurityCheck.LogSystemEvent(m_sApplicationName, systemEvent, string.Empty, string.Empty);
        }

        private void LibraryManager_Load(object sender, EventArgs e)
        {
            // FormInstance is assigned before FromForm is called, and the separator is appended
            // before the About item whose id WndProc answers.
            SystemMenu.FormInstance = this;
            m_SystemMenu = SystemMenu.FromForm();
            m_SystemMenu.AppendSeparator();
            m_SystemMenu.AppendMenu(AboutId, "About Northwind Foundation Library Manager...");
            // Arms the one-time audit snapshot in tabCtrlManager_SelectedIndexChanged.
            formLoad = true;


        }

        /// <summary>
        /// Replaces lib with a new NistLibrary and rebuilds the list from it. Null or empty names
        /// are skipped, so list positions need not match library indexes. Example: a count of 3
        /// with names "A", "", "C" gives a two-item list.
        /// </summary>
        private void InitNistList()
        {
            lib = new NistLibrary();
            int count = 0;
            String name;

            NistList.Items.Clear();
            // The count comes back through the ref parameter; with 0 the loop does not run and the
            // list stays empty.
            lib.GetLibraryCount(ref count);

            for (int i = 0; i < count; i++)
            {
                name = lib.GetLibraryName(i);
                if (!String.IsNullOrEmpty(name))
                    NistList.Items.Add(name);
            }
        }

        /// <summary>
        /// Picks the help topic by the selected tab's name, compared without regard to case: one
        /// topic id for the conversion tab, another for any other tab.
        /// </summary>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            string dialogfile  = CommonUtils.GetPlatformHelpFilePath;
            if (File.Exists(dialogfile))
            {
                if (string.Compare(tabCtrlManager.SelectedTab.Name, "tabPageConvertLib", true, CultureInfo.CurrentCulture) == 0)
                    Help.ShowHelp(this, dialogfile, HelpNavigator.TopicId, "8509");
                else
                    Help.ShowHelp(this, dialogfile, HelpNavigator.TopicId, "8504");
            }
            else
            {
                // A missing help file yields an error box built from resource strings instead of a
                // help window.
                MessageBox.Show(Convert.ToString(LibraryManagerRespource.HelpFileError,CultureInfo.CurrentCulture),Convert.ToString(LibraryManagerRespource.Errorlabel,CultureInfo.CurrentCulture), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }
        private void btnExit_Click(object sender, EventArgs e)
        {
            // The window is hidden before the stop event is logged and impersonation is undone, so
            // it disappears at once.
            this.Hide();
            LogSystemEvent("Application stopped");
            // ctx is set only once InitInstance has got past the run permission.
            if (ctx != null)
            {
                ctx.Undo();//Turns back security context to before
            }
            Close();
        }

        /// <summary>
        /// The LinkDemand requires unmanaged-code permission from code that links to this override.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            // Only the custom About command is handled; every message, that one included, still
            // reaches base.WndProc.
            if (m.Msg == WM_SYSCOMMAND)
            {

                if (m.WParam.ToInt32() == AboutId)
                {
                    FormAboutBox popup = new FormAboutBox(AboutDialogBackground.Plain, "Library Manager", AboutDialogButtons.Close);

                    // The key is opened read-only; when it cannot be opened the About box shows
                    // without version and build data, and a missing value casts to null.
                    RegistryKey auditKey = PlatformRegistry.GetLocalMachineRegistryKey(AuditingLocalMachineRegistryKey.Audit, RegistryKeyPermissionCheck.ReadSubTree);
                    if (auditKey != null)
                    {
                        popup.Version = (string)auditKey.GetValue(BuildVersionInRegistry);
                        popup.BuildData = (string)auditKey.GetValue(ReleaseDateInRegistry);
                        auditKey.Close();
                    }
                    popup.ShowDialog();
                }

            }
            base.WndProc(ref m);
 
        }

        /// <summary>
        /// The dataset dialog, when offered, runs before the list is filled; InitNistList also
        /// creates lib, which the later handlers use.
        /// </summary>
        private void LibraryManager_Shown(object sender, EventArgs e)
        {
            if (m_bCFR21_PART_11)
            {
                ShowDatasetDialog();
            }
            // Runs even when ShowDatasetDialog has just called Close.
            this.InitNistList();
        }

        /// <summary>
        /// Runs only when the auditing Files key can be opened for read and write. Closing the
        /// dataset dialog through its ExitClicked state also closes this form.
        /// </summary>
        void ShowDatasetDialog()
        {
            if (IsConfigured())
            {
                bool useWarnings = objAuthorization.UseSecurityWarnings(m_sApplicationName);
                // A failed dataset selection check returns without the dialog and leaves the
                // caption unchanged.
                if (!objAuthorization.IdCheckForUser(ID_DATASET_SELECTION, useWarnings, ref objSecurityCheck, "Authorize Add", string.Empty))
                {
                    return;
                }

                FormDataSetListDialog objDatasetListDialog = new FormDataSetListDialog();
                bool isForbidden = objAuthorization.IsTheControlForbidden(ID_DATASET_NEW, ref objSecurityCheck);
                // Hiding the New button follows the same forbidden-and-no-warnings rule as
                // HandleNistLibraryButtons.
                if (isForbidden && !useWarnings)
                {
                    objDatasetListDialog.HideNewButton = objAuthorization.IsTheControlHidden(ID_DATASET_NEW, ref objSecurityCheck);
                }

                objDatasetListDialog.ShowDialog();
               

                if (objDatasetListDialog.ExitClicked)
                {
                    Close();
                    return;
                }

                // Appends the chosen dataset to the caption; a dataset named Study1 adds " -
                // Study: Study1".
                SendDataToParent(Convert.ToString(" - Study: " + objDatasetListDialog.DataSetName,CultureInfo.CurrentCulture));

            }
        }

        /// <summary>
        /// Callable from any thread: off the UI thread it posts itself through BeginInvoke and
        /// returns at once, so the caption changes later on the UI thread.
        /// </summary>
        private void SendDataToParent(string formCaption)
        {
            if(this.InvokeRequired)
            {
                SendDataToParentDelegate sendDataToParent = new SendDataToParentDelegate(SendDataToParent);
                this.BeginInvoke(sendDataToParent, new object[] { formCaption });
                return;
            }
            this.Text += formCaption;
        }

        /// <summary>
        /// Tests only whether the auditing Files key opens with read-write rights; the key is
        /// closed right away and null means not configured.
        /// </summary>
        private static bool IsConfigured()
        {
            bool retVal = false;
            AuditingLocalMachineRegistryKey auditingKeyToOpen = AuditingLocalMachineRegistryKey.Files;
            RegistryKeyPermissionCheck permission = RegistryKeyPermissionCheck.ReadWriteSubTree;

            RegistryKey theKey = PlatformRegistry.GetLocalMachineRegistryKey(auditingKeyToOpen, 
                                                                    permission);
			if (theKey != null)
			{
				retVal = true;
				theKey.Close();
			}

            return retVal;
        }

        /// <summary>
        /// If SecurityCheck throws LibraryManagerException, the Environment values stay in place
        /// and the application name keeps its empty initial value.
        /// </summary>
        private void GetSessionInfo()
        {
            try
            {
                m_sLogonName = Environment.UserName;
                m_sWorkstationName = Environment.MachineName;

                // Overwrites the Environment user name taken just above.
                m_sLogonName = SecurityCheck.UserName();
                m_sFullName = SecurityCheck.FullName();

                m_sApplicationName = "Library Manager";
            }
            catch (LibraryManagerException excp)
            {
                LibraryManagerHelper.LogErrors("FormLibraryManager", "GetSessionInfo", excp.StackTrace);
            }
        }

        /// <summary>
        /// The permission check comes first; then impersonation is dropped, the dialog works on the
        /// shared lib, and the list is rebuilt whatever the dialog's result.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            bool useWarnings = objAuthorization.UseSecurityWarnings(m_sApplicationName);
            if (!objAuthorization.IdCheckForUser(IDC_ADD_BUTTON, useWarnings, ref objSecurityCheck, "Authorize Add", string.Empty))
            {
                return;
            }
            // Replaces ctx, so btnExit_Click undoes only this latest context.
            ctx = System.Security.Principal.WindowsIdentity.Impersonate(IntPtr.Zero);
            FormAddLibrary addLib = new FormAddLibrary();
            addLib.NistLib = this.lib;
            addLib.ShowDialog();
            this.InitNistList();
 
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            bool useWarnings = objAuthorization.UseSecurityWarnings(m_sApplicationName);
            if (!objAuthorization.IdCheckForUser(LibraryManagerHelper.DeleteButton, useWarnings, ref objSecurityCheck, "Authorize Delete", string.Empty))
            {
                return;
            }
            ctx = System.Security.Principal.WindowsIdentity.Impersonate(IntPtr.Zero);

            // SelectedIndex is -1 when nothing is selected; the message then ends the handler
            // before any dialog opens.
            int i = NistList.SelectedIndex;
            if (i == -1)
            {
                MessageBox.Show(LibraryManagerRespource.IDS_NO_SELECTION, 
                            Convert.ToString("LibraryManager",CultureInfo.CurrentCulture), 
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information,
                            MessageBoxDefaultButton.Button1, 
                            0);
                return;
            }
            // The list text doubles as the library folder passed to the delete dialog.
            string folder = NistList.SelectedItem.ToString();

            FormDeleteLibrary delLib = new FormDeleteLibrary();
            delLib.LibraryFolder = folder;
            delLib.ShowDialog();

            // The list is reloaded on both paths. A history entry is written only when the dialog
            // reports DeleteConfirmed and a deleted file name.
            if (delLib.DeleteConfirmed)
            {
                this.InitNistList();
                NistList.Refresh();
            
                if (!String.IsNullOrEmpty(delLib.FullFileName))
                {
                    LibraryManagerHelper.AddHistoryEntry(delLib.FullFileName, "NA", "NIST Library", "Deleted", true, 0, 0);
                }
            }
            else
                this.InitNistList();
        }

        /// <summary>
        /// Same check, impersonation and selection steps as btnDelete_Click, but the list is not
        /// rebuilt after the archive dialog closes.
        /// </summary>
        private void btnArchive_Click(object sender, EventArgs e)
        {
            bool useWarnings = objAuthorization.UseSecurityWarnings(m_sApplicationName);
            if (!objAuthorization.IdCheckForUser(LibraryManagerHelper.ArchiveButton, useWarnings, ref objSecurityCheck, "Authorize Add", string.Empty))
            {
                return;
            }
            ctx = System.Security.Principal.WindowsIdentity.Impersonate(IntPtr.Zero);

            int i = NistList.SelectedIndex;
            if (i == -1)
            {
                MessageBox.Show(LibraryManagerRespource.IDS_NO_SELECTION, 
                            Convert.ToString("LibraryManager",CultureInfo.CurrentCulture), 
                            MessageBoxButtons.OK, 
                            MessageBoxIcon.Information, 
                            MessageBoxDefaultButton.Button1, 
                            0);
                return;
            }
            string folder = NistList.SelectedItem.ToString();
        
            FormArchiveLibrary arcLib = new FormArchiveLibrary();
            arcLib.NistLib = lib;
            arcLib.LibraryFolder = folder;
            arcLib.ShowDialog();
        }

        /// <summary>
        /// Each switch to the conversion tab resets the source combo to its first item and the
        /// target combo to NIST_TYPE. When an index changes, the combo handlers run, updating
        /// m_SourceType, m_TargetType, the target path and the enabled states, so the disabling
        /// done just before may be reversed.
        /// </summary>
        private void tabCtrlManager_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (String.Compare(tabCtrlManager.SelectedTab.Name, "tabPageConvertLib", true, CultureInfo.CurrentCulture) == 0)
            {
                String nist_lib_path = lib.GetNistPath;
                // REPLIB is appended to the NIST path directly, with no separator added.
                txtReplicateLibrary.Text = nist_lib_path + "REPLIB";

                txtReplicateLibrary.Enabled = false;
                chkReplicate.Enabled = false;
                cmbSourceType.SelectedIndex = 0;
                cmbTargetType.SelectedIndex = (int)LibraryManagerHelper.TargetLibraryType.NIST_TYPE;

                toolTip1.SetToolTip(cmbSourceType, LibraryManagerRespource.IDS_TOOLTIP_SOURCE_TYPE);
                toolTip1.SetToolTip(txtSourceLib, LibraryManagerRespource.IDS_TOOLTIP_SOURCE_EDIT);
                toolTip1.SetToolTip(txtSourceProcessEntries, LibraryManagerRespource.IDS_TOOLTIP_RANGE_EDIT);
                toolTip1.SetToolTip(txtTargetLib, LibraryManagerRespource.IDS_TOOLTIP_TARGET_EDIT);
                toolTip1.SetToolTip(cmbTargetType, LibraryManagerRespource.IDS_TOOLTIP_TARGET_TYPE);
                toolTip1.SetToolTip(txtTargetTitile, LibraryManagerRespource.IDS_TOOLTIP_TITLE_EDIT);
                toolTip1.SetToolTip(chkReplicate, LibraryManagerRespource.IDS_TOOLTIP_REPLICATE);
                toolTip1.SetToolTip(txtReplicateLibrary, LibraryManagerRespource.IDS_TOOLTIP_REPLICATE);
                toolTip1.SetToolTip(rdButtonCreate, LibraryManagerRespource.IDS_TOOLTIP_CREATE_RADIO);
                toolTip1.SetToolTip(rdButtonAppend, LibraryManagerRespource.IDS_TOOLTIP_APPEND_RADIO);
                toolTip1.SetToolTip(btnBrowse, LibraryManagerRespource.IDS_TOOLTIP_BROWSE_BUTTON);
                toolTip1.SetToolTip(btnBrowseTargetLib, LibraryManagerRespource.IDS_TOOLTIP_BROWSE_BUTTON);
                toolTip1.SetToolTip(btnBrowseReplicateLib, LibraryManagerRespource.IDS_TOOLTIP_BROWSE_BUTTON);
                toolTip1.SetToolTip(btnConvert, LibraryManagerRespource.IDS_TOOLTIP_CONVERT_BUTTON);

                if (formLoad)
                {
                    // The snapshot is taken only on the first visit after load, after the combos
                    // above have been set.
                    SetArrWithCurrentValues(ref m_arrOldValueForCFR);
                    formLoad = false;
                }

            }
            else
            {
                // Switching back only repaints the list; it is not reloaded here.
                NistList.Refresh();
            }

        }

        /// <summary>
        /// A NIST_TYPE source makes the target combo and replicate check box usable, and the
        /// replicate path controls follow the check box. AUTOMASS_TYPE forces a NIST_TYPE target
        /// and locks the target combo. Every other source disables all replicate controls.
        /// </summary>
        private void cmbSourceType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            m_SourceType = cmbSourceType.SelectedIndex;
 
            if (m_SourceType == (int)LibraryManagerHelper.SourceLibraryType.NIST_TYPE)
            {
                cmbTargetType.Enabled = true;
                chkReplicate.Enabled = true;

                if (chkReplicate.Checked)
                {
                    txtReplicateLibrary.Enabled = true;
                    btnBrowseReplicateLib.Enabled = true;
                }
                else
                {
                    txtReplicateLibrary.Enabled = false;
                    btnBrowseReplicateLib.Enabled = false;

                }
            }
            else if (m_SourceType == (int)LibraryManagerHelper.SourceLibraryType.AUTOMASS_TYPE)
            {
                if (cmbTargetType.SelectedIndex != (int)LibraryManagerHelper.TargetLibraryType.NIST_TYPE)
                {
                    // Changing the index here runs cmbTargetType_SelectedIndexChanged, which
                    // refills the target path with the NIST path.
                    cmbTargetType.SelectedIndex = (int)LibraryManagerHelper.TargetLibraryType.NIST_TYPE;
                }

                cmbTargetType.Enabled = false;
            }
            else
            {
                cmbTargetType.Enabled = true;
                chkReplicate.Enabled = false;
                txtReplicateLibrary.Enabled = false;
                btnBrowseReplicateLib.Enabled = false;
            }
        }

        /// <summary>
        /// Every target change clears the target path; NIST_TYPE refills it from lib.GetNistPath
        /// and disables browsing. The title box is enabled only for ICIS_TYPE and MASSLAB_TYPE
        /// targets.
        /// </summary>
        private void cmbTargetType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            m_TargetType = cmbTargetType.SelectedIndex;

            txtTargetLib.Text = Convert.ToString("", CultureInfo.CurrentCulture);

            if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.NIST_TYPE)
            {
                // lib must already exist here; InitNistList creates it in LibraryManager_Shown.
                String nist_lib_path = lib.GetNistPath;

                chiInstallNist.Enabled = true;
                btnBrowseTargetLib.Enabled = false;
                txtTargetLib.Text = nist_lib_path;

            }
            else
            {
                chiInstallNist.Enabled = false;
                btnBrowseTargetLib.Enabled = true;
            }

            if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.ICIS_TYPE ||
                m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.MASSLAB_TYPE)
            {
                txtTargetTitile.Enabled = true;
            }
            else
            {
                txtTargetTitile.Enabled = false;
            }

        }

        /// <summary>
        /// Keeps the replicate path box and its browse button in step with the check box.
        /// </summary>
        private void chkReplicate_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkReplicate.Checked)
            {
                txtReplicateLibrary.Enabled = true;
                btnBrowseReplicateLib.Enabled = true;
            }
            else
            {
                txtReplicateLibrary.Enabled = false;
                btnBrowseReplicateLib.Enabled = false;
            }
        }

        /// <summary>
        /// Returns at once for a NIST_TYPE target, matching its disabled browse button. Other types
        /// use a save dialog so a file that does not yet exist can be named; MASSLAB_TYPE suggests
        /// user_lib.idb.
        /// </summary>
        private void btnBrowseTargetLib_Click(object sender, System.EventArgs e)
        {
            if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.NIST_TYPE)
                return;

            // A target type without a branch below keeps an empty filter and no default name.
            string strFilter = string.Empty;
            string strFilename = string.Empty;
            SaveFileDialog saveFileDlg = new SaveFileDialog();
            if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.ICIS_TYPE)
            {
                strFilter = "ICIS/GCQ/ITS40 (*lib;*.lbr)|*.lib;*.lbr";
                strFilename = string.Empty;
            }
            else if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.MASSLAB_TYPE)
            {
                strFilter = "MassLab (*.idb)|*.idb";
                strFilename = "user_lib.idb";
            }
            else if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.ANDI_TYPE)
            {
                strFilter = "ANDI-MS (*.cdf)|*.cdf";
                strFilename = string.Empty;
            }

            saveFileDlg.Filter = strFilter;
            if (!String.IsNullOrEmpty(strFilename))
            {
                saveFileDlg.FileName = strFilename;
            }

            if (saveFileDlg.ShowDialog() == DialogResult.OK)
            {
                txtTargetLib.Text = saveFileDlg.FileName;            
            }
            
        }

        private void btnBrowseReplicateLib_Click(object sender, System.EventArgs e)
        {
            FolderBrowserDialog folderDlg = new FolderBrowserDialog();
            folderDlg.ShowNewFolderButton = false;
            folderDlg.Description = Convert.ToString("Select Replicate Library",CultureInfo.CurrentCulture);
            // Starts the picker at the current replicate path, which the conversion tab sets to
            // the NIST path plus REPLIB.
            folderDlg.SelectedPath = txtReplicateLibrary.Text;

            if(folderDlg.ShowDialog() == DialogResult.OK)
            {
                txtReplicateLibrary.Text = folderDlg.SelectedPath;
            }
        }

        /// <summary>
        /// Order: permission check, impersonation drop, text fields, type checks, direction,
        /// install and action modes, entry range, target-path and replicate checks, the conversion
        /// dialog, then history, a log entry and a list reload. Each rejection shows a message and
        /// returns before any conversion.
        /// </summary>
        private void btnConvert_Click(object sender, System.EventArgs e)
        {
            try
            {
                bool useWarnings = objAuthorization.UseSecurityWarnings(m_sApplicationName);
                if (!objAuthorization.IdCheckForUser(IDC_CONVERT_BUTTON, useWarnings, ref objSecurityCheck, "Authorize Convert", string.Empty))
                {
                    return;
                }
                ctx = System.Security.Principal.WindowsIdentity.Impersonate(IntPtr.Zero);

                ConvertParameters cp = new ConvertParameters();

                cp.ReplicateFile = txtReplicateLibrary.Text;
                cp.SourceFile = txtSourceLib.Text;
                cp.TargetFile = txtTargetLib.Text;
                cp.Title = txtTargetTitile.Text;

                // Convert.ToInt16 of a bool gives 1 when checked and 0 otherwise; InstallAction
                // below uses the same mapping.
                cp.Replicates = Convert.ToInt16(chkReplicate.Checked);

                // m_SourceType is -1 only when the source combo has no selection.
                if (m_SourceType == -1)
                {
                    MessageBox.Show(LibraryManagerRespource.IDS_SOURCE_TYPE, 
                                Convert.ToString("Library Manager",CultureInfo.CurrentCulture), 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.Information, 
                                MessageBoxDefaultButton.Button1, 
                                0);
                    return;
                }

                if (m_TargetType == -1)
                {
                    MessageBox.Show(LibraryManagerRespource.IDS_TARGET_TYPE,
                                Convert.ToString("Library Manager",CultureInfo.CurrentCulture), 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.Information, 
                                MessageBoxDefaultButton.Button1, 
                                0);
                    return;
                }

                // Reset first so that a pair with no mapping, such as NIST_TYPE to NIST_TYPE,
                // leaves NoConversion for the check below.
                cp.Direction = ConvertMethods.Direction.NoConversion;
                cp = GetDirection(cp);

                if (cp.Direction == ConvertMethods.Direction.NoConversion)
                {
                    MessageBox.Show(LibraryManagerRespource.IDS_CONVERSION_TYPE, 
                                Convert.ToString("Library Manager",CultureInfo.CurrentCulture), 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.Information, 
                                MessageBoxDefaultButton.Button1, 
                                0);
                    return;
                }

                // InstallAction is 0 for every target except NIST_TYPE, where it follows the
                // install check box.
                cp.InstallAction = 0;
                if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.NIST_TYPE)
                    cp.InstallAction = Convert.ToInt16(chiInstallNist.Checked);

                // Runs before the length check, so that check sees the path returned by
                // CheckRemoteNISTLibrary.
                if (m_SourceType == (int)LibraryManagerHelper.SourceLibraryType.NIST_TYPE)
                    cp.SourceFile = NistLibrary.CheckRemoteNISTLibrary(cp.SourceFile);

                // The Create radio button selects ACTION_NEW; otherwise ACTION_APPEND is used.
                if (rdButtonCreate.Checked)
                    cp.ActionMode = (short)ConvertGlobals.ActionType.ACTION_NEW;
                else
                    cp.ActionMode = (short)ConvertGlobals.ActionType.ACTION_APPEND;

                // Fills FirstEntry and LastEntry from the process-entries text; see GetEntries.
                cp = GetEntries(cp);

                // Rejects empty and one-character paths: "" and "C" fail, "C:" passes.
                if (cp.SourceFile.Length <= 1)
                {
                    MessageBox.Show(LibraryManagerRespource.IDS_SOURCE_LIBRARY, 
                                Convert.ToString("Library Manager",CultureInfo.CurrentCulture), 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.Information,
                                MessageBoxDefaultButton.Button1, 
                                0);
                    return;
                }

                if (cp.TargetFile.Length <= 1)
                {
                    MessageBox.Show(LibraryManagerRespource.IDS_TARGET_LIBRARY, 
                                Convert.ToString("Library Manager",CultureInfo.CurrentCulture), 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.Information, 
                                MessageBoxDefaultButton.Button1, 
                                0);
                    return;
                }


                // Selecting a NIST_TYPE target fills the path with the NIST folder itself, so the
                // user must change it before converting or this check refuses.
                if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.NIST_TYPE)
                {
                    String nist_lib_path = lib.GetNistPath;
                    // Both sides are trimmed and compared case-sensitively.
                    if (cp.TargetFile.Trim() == nist_lib_path.Trim())
                    {
                        MessageBox.Show(LibraryManagerRespource.IDS_NIST_LIBRARY_NAME,
                                        Convert.ToString("Library Manager",CultureInfo.CurrentCulture), 
                                        MessageBoxButtons.OK, 
                                        MessageBoxIcon.Information, 
                                        MessageBoxDefaultButton.Button1, 
                                        0);
                        return;
                    }
                }

                // A replicate path is required only when replicates are requested for NistToIcis
                // or NistToMasslab; the target-library message is reused for it.
                if (cp.Direction == ConvertMethods.Direction.NistToIcis || cp.Direction == ConvertMethods.Direction.NistToMasslab)
                {
                    if (Convert.ToBoolean(cp.Replicates))
                    {
                        if (cp.ReplicateFile.Length <= 1)
                        {
                            MessageBox.Show(LibraryManagerRespource.IDS_TARGET_LIBRARY, 
                                Convert.ToString("Library Manager",CultureInfo.CurrentCulture), 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.Information, 
                                MessageBoxDefaultButton.Button1, 
                                0);
                            return;
                        }
                    }
                }

                // The dialog is modal, so history and logging below run only after it closes,
                // whatever its outcome.
                LibraryConversionStatus dlg = new LibraryConversionStatus();
                dlg.SetConvertParams = cp;
                dlg.ShowDialog();

                {
                    // Set true right before the test, so the diff is produced after every
                    // conversion.
                    IsCFR = true;
                    if (IsCFR)
                    {
                        ProduceHistoryDiffList();
                    }


                    // Example: target C:\out\a.lib with title Mine is logged as "C:\out\a.lib with
                    // title Mine"; without a title only the path is logged.
                    StringBuilder description = new StringBuilder();
                    description.Append(txtTargetLib.Text);
                    if (!String.IsNullOrEmpty(txtTargetTitile.Text))
                    {
                        description.Append(" with title ");
                        description.Append(txtTargetTitile.Text);
                    }
                    LibraryManagerHelper.DoLogEvent(m_sApplicationName, "Library Manager created library : ", 
                        "NA ", 
                        description.ToString());
                }

                // Rebuilds the list only for a NIST_TYPE target.
                ReloadNistList();
                

            }
            catch (LibraryManagerException excp)
            {
                // Only LibraryManagerException reaches this message; its text is shown as
                // information.
                MessageBox.Show(excp.Message, 
                                Convert.ToString("Library Manager",CultureInfo.CurrentCulture), 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.Information, 
                                MessageBoxDefaultButton.Button1, 
                                0);
            }
        }

        /// <summary>
        /// Parses the process-entries text as "first-last" by splitting on '-'. An empty piece
        /// marks the next number negative, and each piece keeps only its leading digits. Examples:
        /// "10-20" gives 10 and 20; "-5-10" splits to "", "5", "10" and gives -5 and 10; "" gives 0
        /// and 0; "7" gives 7 and 0.
        /// </summary>
        private ConvertParameters GetEntries(ConvertParameters cp)
        {
            string strPE = this.txtSourceProcessEntries.Text;
            string[] strs = strPE.Split(new char[] { '-' });
            int[] mark = { 0, 0 };
            bool negative = false;
            // Counts the numbers stored in mark; parsing stops once two are stored, so "1-2-3"
            // gives 1 and 2.
            int subStrIndex = 0;

            if (strs != null)
            {
                for (int pieceIndex = 0; pieceIndex < strs.Length; pieceIndex++)
                {
                    // A leading '-' or a "--" produces an empty piece. Example: "--5" splits to
                    // "", "", "5"; the second empty piece breaks out, leaving 0 and 0.
                    if (String.IsNullOrEmpty(strs[pieceIndex]))
                    {
                        if (negative)
                            break;

                        negative = true;
                    }
                    else
                    {
                        int entry = 0;
                        char[] pieceChars = strs[pieceIndex].ToCharArray();

                        if (pieceChars.Length > 0)
                        {
                            // GetEntry returns "" when the piece starts with a non-digit, and
                            // TryParse then fails. Example: "abc", or "99999999999" which
                            // overflows Int32, returns at once with FirstEntry 0 and LastEntry
                            // -10.
                            string strEnt = GetEntry(pieceChars);
                            if (!Int32.TryParse(strEnt, out entry))
                            {
                                cp.LastEntry = -10;
                                cp.FirstEntry = 0;

                                return cp;
                            }

                        }

                        // The pending minus applies only to the next number: "5--3" stores 5 and
                        // then -3.
                        if (negative)
                        {
                            entry *= -1;
                            negative = false;
                        }

                        // Example: "12ab-3" stores 12 and then 3, since trailing non-digits in a
                        // piece are dropped.
                        mark[subStrIndex] = entry;
                        subStrIndex++;

                        if (subStrIndex >= 2)
                            break;
           

                    }
                }
            }

            // Unfilled slots stay 0, so a single number leaves LastEntry at 0.
            cp.FirstEntry = mark[0];
            cp.LastEntry = mark[1];

            return cp;
        }

        private void ReloadNistList()
        {
            // Only a NIST_TYPE target reloads lib and the list after a conversion.
            if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.NIST_TYPE || 
                (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.NIST_TYPE
                 && chiInstallNist.Checked))
            {
                int count = 0;

                NistList.ResetText();
                lib = new NistLibrary();
                lib.GetLibraryCount(ref count);
                // Items are cleared only when the new count is positive, so a count of 0 leaves
                // the earlier names listed.
                if (count > 0)
                    NistList.Items.Clear();

                for (int i = 0; i < count; i++)
                {
                    string name = lib.GetLibraryName(i);
                    if (!String.IsNullOrEmpty(name))
                        NistList.Items.Add(name);
                }
                NistList.Refresh();
            }
        }

        /// <summary>
        /// Dispatches on the source type to a helper that maps the target type to a
        /// ConvertMethods.Direction; a source type with no branch leaves the direction as it came
        /// in.
        /// </summary>
        private ConvertParameters GetDirection(ConvertParameters cp)
        {
            if (m_SourceType == (int)LibraryManagerHelper.SourceLibraryType.ICIS_TYPE)        //Source = ICIS
            {
                cp = GetIcisTargetType(cp);
            }
            else if (m_SourceType == (int)LibraryManagerHelper.SourceLibraryType.MASSLAB_TYPE) //Source = Masslab
            {
                cp = GetMassLabTargetType(cp);
            }
            else if (m_SourceType == (int)LibraryManagerHelper.SourceLibraryType.ANDI_TYPE)    //Source = Andi
            {
                cp = GetAndiTargetType(cp);
            }
            else if (m_SourceType == (int)LibraryManagerHelper.SourceLibraryType.NIST_TYPE)    //Source = Nist
            {
                cp = GetNistTargetType(cp);
            }
            else if (m_SourceType == (int)LibraryManagerHelper.SourceLibraryType.AUTOMASS_TYPE)    //Source = AutoMass
            {
                cp = GetAutoMassTargetType(cp);
            }

            return cp;
        }

        /// <summary>
        /// Each of these helpers sets a direction only for target types that differ from the
        /// source; the same-type case has no branch, so it keeps NoConversion and btnConvert_Click
        /// reports it.
        /// </summary>
        private ConvertParameters GetAutoMassTargetType(ConvertParameters cp)
        {
            if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.ICIS_TYPE)
            {
                cp.Direction = ConvertMethods.Direction.AutoMassToIcis;

            }
            else if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.MASSLAB_TYPE)
            {
                cp.Direction = ConvertMethods.Direction.AutoMassToMasslab;
            }
            else if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.ANDI_TYPE)
            {
                cp.Direction = ConvertMethods.Direction.AutoMassToAndi;
            }
            else if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.NIST_TYPE)
            {
                cp.Direction = ConvertMethods.Direction.AutoMassToNist;
            }

            return cp;
        }
        /// <summary>
        /// NIST_TYPE sources; NistToIcis and NistToMasslab are the directions for which
        /// btnConvert_Click checks the replicate path.
        /// </summary>
        private ConvertParameters GetNistTargetType(ConvertParameters cp)
        {
            if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.ICIS_TYPE)
            {
                cp.Direction = ConvertMethods.Direction.NistToIcis;

            }
            else if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.MASSLAB_TYPE)
            {
                cp.Direction = ConvertMethods.Direction.NistToMasslab;
            }
            else if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.ANDI_TYPE)
            {
                cp.Direction = ConvertMethods.Direction.NistToAndi;
            }
            else if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.AUTOMASS_TYPE)
            {
                cp.Direction = ConvertMethods.Direction.NistToAutoMass;
            }


            return cp;
        }

        /// <summary>
        /// ANDI_TYPE sources; an ANDI_TYPE target is left unmatched.
        /// </summary>
        private ConvertParameters GetAndiTargetType(ConvertParameters cp)
        {
            if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.ICIS_TYPE)
            {
                cp.Direction = ConvertMethods.Direction.AndiToIcis;

            }
            else if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.MASSLAB_TYPE)
            {
                cp.Direction = ConvertMethods.Direction.AndiToMasslab;
            }
            else if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.NIST_TYPE)
            {
                cp.Direction = ConvertMethods.Direction.AndiToNist;
            }
            else if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.AUTOMASS_TYPE)
            {
                cp.Direction = ConvertMethods.Direction.AndiToAutoMass;
            }


            return cp;
        }

        /// <summary>
        /// MASSLAB_TYPE sources; a MASSLAB_TYPE target is left unmatched.
        /// </summary>
        private ConvertParameters GetMassLabTargetType(ConvertParameters cp)
        {
            if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.ICIS_TYPE)
            {
                cp.Direction = ConvertMethods.Direction.MasslabToIcis;

            }
            else if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.ANDI_TYPE)
            {
                cp.Direction = ConvertMethods.Direction.MasslabToAndi;
            }
            else if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.NIST_TYPE)
            {
                cp.Direction = ConvertMethods.Direction.MasslabToNist;
            }
            else if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.AUTOMASS_TYPE)
            {
                cp.Direction = ConvertMethods.Direction.MasslabToAutoMass;
            }

            return cp;
        }

        /// <summary>
        /// ICIS_TYPE sources; an ICIS_TYPE target is left unmatched.
        /// </summary>
        private ConvertParameters GetIcisTargetType(ConvertParameters cp)
        {
            if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.MASSLAB_TYPE)
            {
                cp.Direction = ConvertMethods.Direction.IcisToMasslab;

            }
            else if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.ANDI_TYPE)
            {
                cp.Direction = ConvertMethods.Direction.IcisToAndi;
            }
            else if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.NIST_TYPE)
            {
                cp.Direction = ConvertMethods.Direction.IcisToNist;
            }
            else if (m_TargetType == (int)LibraryManagerHelper.TargetLibraryType.AUTOMASS_TYPE)
            {
                cp.Direction = ConvertMethods.Direction.IcisToAutoMass;
            }

            return cp;
        }

        /// <summary>
        /// Returns the run of numeric characters at the start of chars, or "" when the first one is
        /// not numeric; chars[0] is read without a check, so callers pass only non-empty arrays, as
        /// GetEntries does. Example: "42x7" gives "42".
        /// </summary>
        private static string GetEntry(char[] chars)
        {
            StringBuilder digits = new StringBuilder();
            
            if (IsNumeric(chars[0]))
            {
                for (int i = 0; i < chars.Length; i++)
                {
                    if (!IsNumeric(chars[i])) break;

                    digits.Append(chars[i]);
                }

                return digits.ToString();
            }
            return "";
        }//..END GetEntry

        /// <summary>
        /// Tests one boxed character by parsing its string form as a double with NumberStyles.Any
        /// and the current culture; decimal digits pass.
        /// </summary>
        private static bool IsNumeric(object ValueToCheck)
        {
            double retNum;

            return (ValueToCheck != null) && Double.TryParse(ValueToCheck.ToString(), 
                                                NumberStyles.Any,
                                                null,
                                                out retNum);
        }

        private void NistList_MouseEnter(object sender, System.EventArgs e)
        {
            // Re-sets the list's tooltip each time the mouse enters, replacing the one applied
            // from resources in InitializeComponent.
            toolTip1.SetToolTip(NistList, Convert.ToString("The NIST libraries currently available for use with the NIST Browser software",CultureInfo.CurrentCulture));
        }

        /// <summary>
        /// Builds a fresh 11-entry array in a fixed order; ProduceHistoryDiffList pairs old and new
        /// entries by index, so adding, removing or reordering fields must keep both arrays
        /// aligned. STT_UI is a struct, so each assignment copies auditField and reusing it leaves
        /// earlier entries unchanged.
        /// </summary>
        private void SetArrWithCurrentValues(ref STT_UI[] arr)
        {
            try
            {
                arr = new STT_UI[11];


                System.Array.Clear(arr, 0, arr.Length);
                //combo 1 source
                STT_UI auditField;
                // The target type text and path are read before GetTargetComboValue runs, because
                // that call re-selects the combo's index and can run
                // cmbTargetType_SelectedIndexChanged, which clears or rewrites txtTargetLib.
                string targetType = cmbTargetType.Text;
                string targetLib = txtTargetLib.Text;
                string comboValue = GetSourceComboValue();
                auditField.sItemChanged = "Combo: Source library details / Type";
                auditField.sData = comboValue;
                auditField.sType = "Modify";
                arr[0] = auditField;

                //edit 1 source
                auditField.sItemChanged = "Edit: Source library details / Library";
                auditField.sData = txtSourceLib.Text;
                auditField.sType = "Edit";
                arr[1] = auditField;

                //edit 2 source
                auditField.sItemChanged = "Edit: Source library details / Process entries";
                auditField.sData = txtSourceProcessEntries.Text;
                auditField.sType = "Edit";
                arr[2] = auditField;

                //combo target
                comboValue = GetTargetComboValue(targetType);
                auditField.sItemChanged = "Combo: Target library details / Type";
                auditField.sData = comboValue;
                auditField.sType = "Modify";
                arr[3] = auditField;


                //edit 1 target
                txtTargetLib.Text = targetLib;
                // txtTargetLib was just restored from the value saved above, so the snapshot
                // records the path as it was before the combo was re-selected.
                auditField.sItemChanged = "Edit: Target library details / Library";
                auditField.sData = txtTargetLib.Text;
                auditField.sType = "Edit";
                arr[4] = auditField;

                //edit 2 target
                auditField.sItemChanged = "Edit: Target library details / Title";
                auditField.sData = txtTargetTitile.Text;
                auditField.sType = "Edit ";
                arr[5] = auditField;


                //CheckBox 1
                auditField.sItemChanged = "Check box: Add the library to the NIST software for use with Xcalibur";
                // Check boxes and radio buttons are stored as "Yes" or "NO"; the diff compares
                // without regard to case.
                if (!chiInstallNist.Checked)
                {
                    auditField.sData = "NO";
                }
                else
                {
                    auditField.sData = "Yes";
                }
                auditField.sType = "Modify";
                arr[6] = auditField;


                //radioButton 1
                auditField.sItemChanged = "Radio button: Options / Create/Replace";
                if (!rdButtonCreate.Checked)
                {
                    auditField.sData = "NO";
                }
                else
                {
                    auditField.sData = "Yes";
                }
                auditField.sType = "Modify";

                arr[7] = auditField;

                //radioButton 2
                auditField.sItemChanged = "Radio button: Options / Append";
                if (!rdButtonAppend.Checked)
                {
                    auditField.sData = "NO";
                }
                else
                {
                    auditField.sData = "Yes";
                }
                auditField.sType = "Modify ";

                arr[8] = auditField;

                //checkbox (replicate entries)
                auditField.sItemChanged = "Check box: Include replicate entries from the NIST library in the target library";
                if (!chkReplicate.Checked)
                {
                    auditField.sData = "NO";
                }
                else
                {
                    auditField.sData = "Yes";
                }
                auditField.sType = "Modify ";
                arr[9] = auditField;

                //edit replicate
                auditField.sItemChanged = "Edit: Replicate library";
                auditField.sData = txtReplicateLibrary.Text;
                auditField.sType = "Modify";
                arr[10] = auditField;
            }
            catch (LibraryManagerException excp)
            {
                // Only LibraryManagerException is caught; entries filled before it stay in arr.
                LibraryManagerHelper.LogErrors("FormLibraryManager.cs", "SetArrWithCurrentValues", excp.StackTrace);
            }
        }

        /// <summary>
        /// Re-selects the item at m_SourceType and returns the text read before that only when it
        /// equals the item now selected, otherwise "". SelectedItem is dereferenced, so
        /// m_SourceType must be a valid index.
        /// </summary>
        private string GetSourceComboValue()
        {
            string source = cmbSourceType.Text;
            cmbSourceType.SelectedIndex = m_SourceType;
            if (source != cmbSourceType.SelectedItem.ToString())
            {
                source = string.Empty;
            }
            return source;
        }

        /// <summary>
        /// Same rule for the target combo, using the text the caller captured before the index was
        /// re-selected.
        /// </summary>
        private string GetTargetComboValue(string target)
        {
            cmbTargetType.SelectedIndex = m_TargetType;
            string value;
            if (target != cmbTargetType.SelectedItem.ToString())
            {
                value = string.Empty;
            }
            else
            {
                value = cmbTargetType.SelectedItem.ToString();
            }
            return value;
        }

        /// <summary>
        /// Takes a new snapshot and writes one history record for each index whose data differs
        /// from the stored snapshot, then commits them with the target path split into file name
        /// and folder. The history is committed even when no field changed.
        /// </summary>
        private void ProduceHistoryDiffList()
        {
            STT_UI[] arrNewValue = null;

            DBHistoryCollection historyRecCollection = new DBHistoryCollection();

            this.SetArrWithCurrentValues(ref arrNewValue);

            for (int i = 0, len = arrNewValue.Length; i < len ; i++)
            {
                STT_UI uiOld = new STT_UI();
                uiOld.sData = "";
                
                if (this.m_arrOldValueForCFR != null)
                {
                    uiOld = m_arrOldValueForCFR[i];
                }

                STT_UI uiNew = arrNewValue[i];

                String oldValue = uiOld.sData;
                String newValue = uiNew.sData;

                // Compared without regard to case, so "Yes" against "YES" is no change. With no
                // snapshot the old value is "", so every non-empty field counts. Example: old
                // "NO", new "Yes" gives a record with OldValue NO and NewValue Yes.
                if (String.Compare(oldValue, newValue,true,CultureInfo.CurrentCulture) != 0)
                {
                    DBHistoryRecord histRec = new DBHistoryRecord();

                    // Fills the shared fields with session values and "NA"; the lines below then
                    // overwrite rows, values, item and change type.
                    this.GetAuditingCommonInfo(histRec);

                    histRec.OldRow = "NA";
                    histRec.NewRow = "NA";
                    histRec.OldValue = oldValue;
                    histRec.NewValue = newValue;
                    histRec.ItemChanged = uiNew.sItemChanged;
                    histRec.ChangeType = uiNew.sType;
                
                    historyRecCollection.Add(histRec);

                    // Advances the snapshot entry so the next conversion reports changes relative
                    // to this one.
                    if (this.m_arrOldValueForCFR != null)
                    {
                        m_arrOldValueForCFR[i] = uiNew;
                    }


                }
                

            }

            // All changed fields go in one call, with the collection's count passed alongside it.
            ObjCFRUtility.AddHistoryRecords(historyRecCollection, historyRecCollection.Count);
            string filename = string.Empty;
            string filepath = string.Empty;
            // Splits the target path at its last '\' or '/'. Example: C:\Libs\my.lib gives file
            // my.lib and folder C:\Libs; C:\Libs\ gives an empty file name; mylib gives file mylib
            // and an empty folder. A last segment with invalid file-name characters leaves the
            // file name empty.
            int lastIndex = txtTargetLib.Text.LastIndexOfAny(new char[] { '\\', '/' });
            if (lastIndex != -1)
            {
                if (txtTargetLib.Text.Substring(lastIndex + 1).IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) == -1)
                    filename = txtTargetLib.Text.Substring(lastIndex + 1);
                filepath = txtTargetLib.Text.Substring(0, lastIndex);
            }
            else
            {
                filename = txtTargetLib.Text;
            }
            ObjCFRUtility.CommitHistory(filename, filepath);
        }

        /// <summary>
        /// Sets the session identity and the current local time, and puts "NA" in every other text
        /// field as a default that callers overwrite where they have data; a null record is left
        /// alone.
        /// </summary>
        public void GetAuditingCommonInfo(DBHistoryRecord historyRecord)
        {
            if (historyRecord != null)
            {
                historyRecord.DateTime = DateTime.Now;
                historyRecord.ComputerName = m_sWorkstationName;
                historyRecord.UserName = m_sLogonName;
                historyRecord.UserFullName = m_sFullName;
                historyRecord.ApplicationName = m_sApplicationName;
                historyRecord.DataSetName = "NA";
                historyRecord.FileName = "NA";
                historyRecord.FilePath = "NA";

                historyRecord.InstanceName = "NA";

                historyRecord.OldRow = "NA";
                historyRecord.NewRow = "NA";
                historyRecord.ChangeType = "NA";
                historyRecord.ItemChanged = "NA";
                historyRecord.OldValue = "NA";
                historyRecord.NewValue = "NA";

                historyRecord.UserData1 = "NA";
                historyRecord.UserData2 = "NA";
                historyRecord.UserData3 = "NA";
                historyRecord.UserData4 = "NA";
                historyRecord.UserData5 = "NA";
                
            }
        }
	
    }
}
