using System;
using System.Globalization;
using System.IO;
using Microsoft.Win32;
using ThermoFisher.Foundation.Auditing.CFRDBResources;
using ThermoFisher.Foundation.Auditing.FinSSClientLibrary;
using ThermoFisher.Foundation.Configuration;

namespace LibraryManager
{
    /// <summary>
    /// Logging, audit and study-name helpers shared by the forms and the library classes.
    /// </summary>
    public static class LibraryManagerHelper
    {
        /// <summary>
        /// Control IDs of the Delete and Archive buttons; they equal the IDs the main form uses
        /// for the same buttons.
        /// </summary>
        public const int DeleteButton = 8507;
        public const int ArchiveButton = 8508;

        private const string ApplicationName = "Library Manager";
        private const string DataSetNameValue = "Study Name";
        private static readonly object errorLogLock = new object();

        /// <summary>
        /// The order of the items in the source type combo box.
        /// </summary>
        public enum SourceLibraryType
        {
            ICIS_TYPE = 0,
            MASSLAB_TYPE = 1,
            ANDI_TYPE = 2,
            NIST_TYPE = 3,
            AUTOMASS_TYPE = 4
        }

        /// <summary>
        /// The order of the items in the target type combo box.
        /// </summary>
        public enum TargetLibraryType
        {
            ICIS_TYPE = 0,
            MASSLAB_TYPE = 1,
            ANDI_TYPE = 2,
            NIST_TYPE = 3,
            AUTOMASS_TYPE = 4
        }

        /// <summary>
        /// The error log: LibraryManager/error.log in the user's local application data folder.
        /// </summary>
        private static string ErrorLogFile
        {
            get
            {
                return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LibraryManager"), "error.log");
            }
        }

        /// <summary>
        /// Appends one line to the error log. It is called from catch blocks and worker threads,
        /// so it never throws.
        /// </summary>
        public static void LogErrors(string source, string method, string details)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(ErrorLogFile));
                string line = String.Join("\t", new string[] { DateTime.Now.ToString("s", CultureInfo.InvariantCulture), source, method,
                    (details ?? String.Empty).Replace(Environment.NewLine, " | ") });
                lock (errorLogLock)
                {
                    File.AppendAllText(ErrorLogFile, line + Environment.NewLine);
                }
            }
            catch (Exception)
            {
                // Nothing is left to report the failure to.
            }
        }

        /// <summary>
        /// Logs a system event through the security service, as the main form does.
        /// </summary>
        public static void DoLogEvent(string applicationName, string eventText, string detail1, string detail2)
        {
            new SecurityCheck().LogSystemEvent(applicationName, eventText, detail1, detail2);
        }

        /// <summary>
        /// Writes one history record for fileName and, when commit is set, commits it under the
        /// file's name and folder.
        /// </summary>
        public static void AddHistoryEntry(string fileName, string value, string itemChanged, string changeType, bool commit, int oldRow, int newRow)
        {
            int lastIndex = fileName.LastIndexOfAny(new char[] { '\\', '/' });
            string name = fileName.Substring(lastIndex + 1);
            string path = lastIndex == -1 ? String.Empty : fileName.Substring(0, lastIndex);

            DBHistoryRecord record = new DBHistoryRecord();
            record.DateTime = DateTime.Now;
            record.ComputerName = Environment.MachineName;
            record.UserName = SecurityCheck.UserName();
            record.UserFullName = SecurityCheck.FullName();
            record.ApplicationName = ApplicationName;
            record.DataSetName = GetNewDataSetName;
            record.FileName = name;
            record.FilePath = path;
            record.InstanceName = "NA";
            record.OldRow = oldRow.ToString(CultureInfo.InvariantCulture);
            record.NewRow = newRow.ToString(CultureInfo.InvariantCulture);
            record.ChangeType = changeType;
            record.ItemChanged = itemChanged;
            record.OldValue = "NA";
            record.NewValue = value;
            record.UserData1 = "NA";
            record.UserData2 = "NA";
            record.UserData3 = "NA";
            record.UserData4 = "NA";
            record.UserData5 = "NA";

            DBHistoryCollection records = new DBHistoryCollection();
            records.Add(record);
            FormLibraryManager.ObjCFRUtility.AddHistoryRecords(records, records.Count);
            if (commit)
            {
                FormLibraryManager.ObjCFRUtility.CommitHistory(name, path);
            }
        }

        /// <summary>
        /// The study name stored for the current user, or an empty string when none is stored.
        /// </summary>
        public static string GetNewDataSetName
        {
            get
            {
                using (RegistryKey key = PlatformRegistry.GetCurrentUserRegistryKey(AuditingCurrentUserRegistryKey.AUDITING_CURRENT_USER_APPLICATION_ROOT, RegistryKeyPermissionCheck.ReadSubTree))
                {
                    return key == null ? String.Empty : Convert.ToString(key.GetValue(DataSetNameValue, String.Empty), CultureInfo.CurrentCulture);
                }
            }
        }

        /// <summary>
        /// Stores the chosen study name for the current user.
        /// </summary>
        public static void WriteDataSetName(string name)
        {
            using (RegistryKey key = PlatformRegistry.GetCurrentUserRegistryKey(AuditingCurrentUserRegistryKey.AUDITING_CURRENT_USER_APPLICATION_ROOT, RegistryKeyPermissionCheck.ReadWriteSubTree))
            {
                key.SetValue(DataSetNameValue, name);
            }
        }
    }
}
