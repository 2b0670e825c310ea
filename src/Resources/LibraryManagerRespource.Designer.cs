namespace LibraryManager.Resources
{
    /// <summary>
    /// Strongly typed access to the strings in LibraryManagerRespource.resx.
    /// </summary>
    internal static class LibraryManagerRespource
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("LibraryManager.Resources.LibraryManagerRespource", typeof(LibraryManagerRespource).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string Errorlabel
        {
            get { return ResourceManager.GetString("Errorlabel"); }
        }

        internal static string HelpFileError
        {
            get { return ResourceManager.GetString("HelpFileError"); }
        }

        internal static string SecurityCheckFailure
        {
            get { return ResourceManager.GetString("SecurityCheckFailure"); }
        }

        internal static string ErrorNameExists
        {
            get { return ResourceManager.GetString("ErrorNameExists"); }
        }

        internal static string ErrorNoStudyList
        {
            get { return ResourceManager.GetString("ErrorNoStudyList"); }
        }

        internal static string ErrorNoName
        {
            get { return ResourceManager.GetString("ErrorNoName"); }
        }

        internal static string ErrorLibraryDeletionAccessDenied
        {
            get { return ResourceManager.GetString("ErrorLibraryDeletionAccessDenied"); }
        }

        internal static string ErrorUnKnownException
        {
            get { return ResourceManager.GetString("ErrorUnKnownException"); }
        }

        internal static string IDC_FILE_STATIC
        {
            get { return ResourceManager.GetString("IDC_FILE_STATIC"); }
        }

        internal static string IDS_ADD_OK
        {
            get { return ResourceManager.GetString("IDS_ADD_OK"); }
        }

        internal static string IDS_ARCHIVE_OK
        {
            get { return ResourceManager.GetString("IDS_ARCHIVE_OK"); }
        }

        internal static string IDS_DELETE_OK
        {
            get { return ResourceManager.GetString("IDS_DELETE_OK"); }
        }

        internal static string IDS_STARTUP_INI
        {
            get { return ResourceManager.GetString("IDS_STARTUP_INI"); }
        }

        internal static string IDS_ALIAS_MSD
        {
            get { return ResourceManager.GetString("IDS_ALIAS_MSD"); }
        }

        internal static string IDS_FOLDER_CREATE
        {
            get { return ResourceManager.GetString("IDS_FOLDER_CREATE"); }
        }

        internal static string IDS_FOLDER_EXISTS
        {
            get { return ResourceManager.GetString("IDS_FOLDER_EXISTS"); }
        }

        internal static string IDS_FOLDER_DOESNOT_EXIST
        {
            get { return ResourceManager.GetString("IDS_FOLDER_DOESNOT_EXIST"); }
        }

        internal static string IDS_NOT_A_NIST_LIBRARY
        {
            get { return ResourceManager.GetString("IDS_NOT_A_NIST_LIBRARY"); }
        }

        internal static string IDS_NO_FILES
        {
            get { return ResourceManager.GetString("IDS_NO_FILES"); }
        }

        internal static string IDS_SUBFOLDER_EXISTS
        {
            get { return ResourceManager.GetString("IDS_SUBFOLDER_EXISTS"); }
        }

        internal static string IDS_OPERATION_CANCELED
        {
            get { return ResourceManager.GetString("IDS_OPERATION_CANCELED"); }
        }

        internal static string IDS_NO_SELECTION
        {
            get { return ResourceManager.GetString("IDS_NO_SELECTION"); }
        }

        internal static string IDS_SOURCE_TYPE
        {
            get { return ResourceManager.GetString("IDS_SOURCE_TYPE"); }
        }

        internal static string IDS_TARGET_TYPE
        {
            get { return ResourceManager.GetString("IDS_TARGET_TYPE"); }
        }

        internal static string IDS_CONVERSION_TYPE
        {
            get { return ResourceManager.GetString("IDS_CONVERSION_TYPE"); }
        }

        internal static string IDS_SOURCE_LIBRARY
        {
            get { return ResourceManager.GetString("IDS_SOURCE_LIBRARY"); }
        }

        internal static string IDS_TARGET_LIBRARY
        {
            get { return ResourceManager.GetString("IDS_TARGET_LIBRARY"); }
        }

        internal static string IDS_NIST_LIBRARY_NAME
        {
            get { return ResourceManager.GetString("IDS_NIST_LIBRARY_NAME"); }
        }

        internal static string IDS_TOOLTIP_SOURCE_TYPE
        {
            get { return ResourceManager.GetString("IDS_TOOLTIP_SOURCE_TYPE"); }
        }

        internal static string IDS_TOOLTIP_SOURCE_EDIT
        {
            get { return ResourceManager.GetString("IDS_TOOLTIP_SOURCE_EDIT"); }
        }

        internal static string IDS_TOOLTIP_RANGE_EDIT
        {
            get { return ResourceManager.GetString("IDS_TOOLTIP_RANGE_EDIT"); }
        }

        internal static string IDS_TOOLTIP_TARGET_EDIT
        {
            get { return ResourceManager.GetString("IDS_TOOLTIP_TARGET_EDIT"); }
        }

        internal static string IDS_TOOLTIP_TARGET_TYPE
        {
            get { return ResourceManager.GetString("IDS_TOOLTIP_TARGET_TYPE"); }
        }

        internal static string IDS_TOOLTIP_TITLE_EDIT
        {
            get { return ResourceManager.GetString("IDS_TOOLTIP_TITLE_EDIT"); }
        }

        internal static string IDS_TOOLTIP_REPLICATE
        {
            get { return ResourceManager.GetString("IDS_TOOLTIP_REPLICATE"); }
        }

        internal static string IDS_TOOLTIP_CREATE_RADIO
        {
            get { return ResourceManager.GetString("IDS_TOOLTIP_CREATE_RADIO"); }
        }

        internal static string IDS_TOOLTIP_APPEND_RADIO
        {
            get { return ResourceManager.GetString("IDS_TOOLTIP_APPEND_RADIO"); }
        }

        internal static string IDS_TOOLTIP_BROWSE_BUTTON
        {
            get { return ResourceManager.GetString("IDS_TOOLTIP_BROWSE_BUTTON"); }
        }

        internal static string IDS_TOOLTIP_CONVERT_BUTTON
        {
            get { return ResourceManager.GetString("IDS_TOOLTIP_CONVERT_BUTTON"); }
        }
    }
}
