/*
 * Answers permission questions for operation and control ids by delegating to a SecurityCheck
 * passed in on each call, and reacts to denials with message boxes. OperationAllowed is the entry
 * point. For a known id it may first consult a registry flag through UseSecurityWarnings, then
 * asks IdCheckForUser, and a denied application run ends the process. Without a SecurityCheck, ids
 * are denied while controls are reported hidden and forbidden. Configured records whether the
 * registry step last completed.
 */
using ThermoFisher.Foundation.Auditing.FinSSClientLibrary;
using ThermoFisher.Foundation.Configuration;
using System;
using System.Threading;
using System.Windows.Forms;
using System.Security.Principal;
using LibraryManager.Resources;
using Microsoft.Win32;

namespace LibraryManager
{
    public class Authorization
    {
        /// <summary>
        /// Set true here and never changed within this class, so every check depends only on
        /// whether secCheck is null.
        /// </summary>
        private bool isInstanceMethod = true;       // default instance mode

        // security check constants are defined in the security dll
        const int ID_RUN_APP_ALLOWED = 8550;
        const int IDD_DATASETLISTDLG = 10973;
        const int IDC_CONVERT_BUTTON = 8524;

        /// <summary>
        /// Set by UseSecurityWarnings: true once the registry step completes, false when it throws
        /// a LibraryManagerException.
        /// </summary>
        bool config = false;

        #region Utilities

        public bool Configured
        {
            get
            {
                return config;
            }
            set
            {
                config = value;
            }
        }

        /// <summary>
        /// Check if user has access permission for sample manager application, we use the same operation
        /// here as with security check dlg. Many operations can be set by the system administrator
        /// but this operation is mandatory.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="showWarning"></param>
        /// <param name="baseKey"></param>
        /// <returns></returns>
        public bool OperationAllowed(int id, bool showWarning, ref string baseKey, SecurityCheck secCheck, string eventType, string comment)
        {
            bool allowed = true;

            try
            {
                // The registry step runs only when showWarning is set, because && skips
                // UseSecurityWarnings otherwise; the resulting flag is forwarded to the security
                // check.
                bool illegalAccessWarningFlag = showWarning && UseSecurityWarnings(baseKey);

                // Ids other than 0 and the three constants match no case, so allowed stays true
                // for them.
                switch (id)
                {
                    case 0:    // no such control id, ok to run
                        allowed = true;
                        break;
                    case ID_RUN_APP_ALLOWED:
                        allowed = IdCheckForUser(id, illegalAccessWarningFlag, ref secCheck, eventType, comment);

                        if (allowed == false)
                        {
                            // The dialog appears only when the caller asked for warnings and the
                            // flag forwarded to the check is false. A denied application run then
                            // ends the process.
                            if (showWarning && illegalAccessWarningFlag == false)
                            {
                                MessageBox.Show(Convert.ToString(LibraryManagerRespource.SecurityCheckFailure, Thread.CurrentThread.CurrentCulture),
                                 Convert.ToString(LibraryManagerRespource.Errorlabel, Thread.CurrentThread.CurrentCulture),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, 0);
                                System.Environment.Exit(0);
                            }
                        }
                        break;
                    case IDC_CONVERT_BUTTON:
                        allowed = IdCheckForUser(id, illegalAccessWarningFlag, ref secCheck, eventType, comment);

                        // A denied convert only warns; the process keeps running and false is
                        // returned.
                        if (allowed == false)
                        {
                            if (showWarning && illegalAccessWarningFlag == false)
                            {
                                MessageBox.Show(Convert.ToString("Operation: CONVERT\n\nYou are not configured to use this application.\n\nPlease see your system Administrator.", Thread.CurrentThread.CurrentCulture),
                                    Convert.ToString("Library Manager", Thread.CurrentThread.CurrentCulture),
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, 0);
                            }
                        }
                        break;
                    case IDD_DATASETLISTDLG:
                        allowed = IdCheckForUser(id, illegalAccessWarningFlag, ref secCheck, eventType, comment);

                        // A denied dataset list dialog likewise only warns and returns false.
                        if (allowed == false)
                        {
                            if (showWarning && illegalAccessWarningFlag == false)
                            {
                                MessageBox.Show(Convert.ToString("Operation: DataList Dialog\r\nYou are not configured to use this application.\r\nPlease see your system Administrator.", Thread.CurrentThread.CurrentCulture),
                                    Convert.ToString("Library Manager", Thread.CurrentThread.CurrentCulture),
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, 0);
                            }
                        }
                        break;
                }
            }
            catch (LibraryManagerException fe)
            {
                // Log Errors
                LibraryManagerHelper.LogErrors("Authorization.cs", "OperationAllowed", fe.StackTrace);
             
                // Fall back
                System.Environment.Exit(0);
            }

            // Only LibraryManagerException is caught, and it ends the process after logging; any
            // other exception reaches the caller.
            return allowed;
        }

        /// <summary>
        /// This functions queries security DLL to return the allowed status about a 
        /// control identified by it's ID and register an error. Process exits
        /// if the user is denied access
        /// </summary>
        /// <param name="id">Control ID</param>
        /// <param name="showWarning">True if the app needs to do its own warnings</param>
        /// <returns>False if an error occurred else True</returns>
        public bool IdCheckForUser(int id, bool showWarning, ref SecurityCheck secCheck, string eventType, string comment)
        {
            // Returns false without a SecurityCheck, so OperationAllowed denies a checked id when
            // none is supplied. The id is passed as an unsigned value.
            if (isInstanceMethod && secCheck != null)     // security check available
                return (secCheck.IsAllowed((uint)id, 0, eventType, comment, showWarning));

            return false;
        }

        // "Use Security Warnings" is not provided by the security DLL and we will handle
        // it outselves. We will host it in a registry key
        public bool UseSecurityWarnings(string baseKey)
        {
            int value = 0x00;   // don't show warnings by default, later we want to display 
            //  a message to invalid users, right now it's just buggish.

            // make sure it is running in security process
            WindowsImpersonationContext impersonationContext = WindowsIdentity.Impersonate(IntPtr.Zero);

            // Impersonating a zero token reverts to the process identity for the registry access.
            // Undo is called on both the success path and the LibraryManagerException path.
            try
            {
                RegistryKey baseRegKey;

                baseKey = "Library Manager";
                baseRegKey = PlatformRegistry.GetCurrentUserRegistryKey(AuditingCurrentUserRegistryKey.AUDITING_CURRENT_USER_APPLICATION_ROOT, RegistryKeyPermissionCheck.ReadWriteSubTree);
                
                if( baseRegKey != null )
                {
                    // A missing value is created with the default of 0.
                    if (baseRegKey.GetValue("Use Security Warnings") == null)
                        baseRegKey.SetValue("Use Security Warnings", value);
                    else
                        baseRegKey.GetValue("Use Security Warnings", value);
                }

                // Reached whenever the lookup did not throw, even if no registry key was returned.
                Configured = true;
  
                impersonationContext.Undo();  // escape back out of impersonation
            }
            catch(LibraryManagerException fe)
            {
                Configured = false;
                impersonationContext.Undo();  // escape back out of impersonation

                // Log LibraryManager Errors
                LibraryManagerHelper.LogErrors("Authorization.cs", "UseSecurityWarnings", fe.StackTrace);
            }

            return Convert.ToBoolean(value);
        }

        /// <summary>
        /// Check if a control should be hidden from the user.
        /// This function returns true by default for instance method
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool IsTheControlHidden(int id, ref SecurityCheck secCheck)
        {
            // Without a SecurityCheck, the control is treated as hidden.
            if (isInstanceMethod && secCheck != null)    // security check is availble
                return (secCheck.IsControlHidden((uint)id, 0));

            return true;
        }

        /// <summary>
        /// Check if a control should be disabled (forbidden) from the user.
        /// This function returns true by default for instance method
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool IsTheControlForbidden(int id, ref SecurityCheck secCheck)
        {
            // Without a SecurityCheck, the control is treated as forbidden.
            if (isInstanceMethod && secCheck != null)     // security check is available
                return (secCheck.IsForbidden((uint)id, 0));
            
            return true;
        }
        #endregion
    }
}
