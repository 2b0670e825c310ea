// Stand-in for the auditing client libraries (CFR utility, audit database resources, common
// utilities, security client and the security service's remote interface). It acts as a
// configured audit database and security service on this machine: every operation is allowed,
// and study names, history records and system events are kept as text files (studies.txt,
// history.txt, events.txt) in the audit folder: $AUDIT_FOLDER when set, otherwise "Auditing" in
// the user's local application data folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Channels;
using ThermoFisher.Foundation.Auditing.CFRDBResources;

namespace ThermoFisher.Foundation.Auditing
{
    /// <summary>
    /// The folder and text files that stand in for the audit database.
    /// </summary>
    internal static class AuditStore
    {
        private static readonly object fileLock = new object();

        public static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("AUDIT_FOLDER");
                if (String.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Auditing");
                }
                return folder;
            }
        }

        public static string[] ReadLines(string fileName)
        {
            string file = Path.Combine(Folder, fileName);
            return File.Exists(file) ? File.ReadAllLines(file) : new string[0];
        }

        /// <summary>
        /// Appends one line of tab-separated fields, with tabs and line breaks in the fields
        /// replaced by spaces.
        /// </summary>
        public static void Append(string fileName, params string[] fields)
        {
            string line = String.Join("\t", fields.Select(f => (f ?? String.Empty).Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ')).ToArray());
            lock (fileLock)
            {
                Directory.CreateDirectory(Folder);
                File.AppendAllText(Path.Combine(Folder, fileName), line + Environment.NewLine);
            }
        }

        public static string Now
        {
            get { return DateTime.Now.ToString("s", CultureInfo.InvariantCulture); }
        }
    }
}

namespace ThermoFisher.Foundation.Auditing.CFRUtil
{
    using ThermoFisher.Foundation.Auditing;

    public class CFRUtility
    {
        private readonly List<DBHistoryRecord> pendingRecords = new List<DBHistoryRecord>();

        /// <summary>
        /// The audit database service always runs on this machine.
        /// </summary>
        public static bool IsServiceRunning(string serviceName, bool flag)
        {
            return true;
        }

        /// <summary>
        /// Records the session in the event file and returns 0 (registered).
        /// </summary>
        public object RegisterAppSession(string workstation, string logonName, string fullName, string appName)
        {
            AuditStore.Append("events.txt", AuditStore.Now, appName, "Session registered", workstation, logonName + " (" + fullName + ")");
            return 0;
        }

        public void AddDataSetName(string name)
        {
            if (!AuditStore.ReadLines("studies.txt").Contains(name))
            {
                AuditStore.Append("studies.txt", name);
            }
        }

        /// <summary>
        /// Puts the stored study names, as an object array, into list[0].
        /// </summary>
        public void GetDBDataSetNames(ref long count, ref ThermoXcaliburList list)
        {
            object[] names = AuditStore.ReadLines("studies.txt").Cast<object>().ToArray();
            count = names.Length;
            list[0] = names;
        }

        /// <summary>
        /// Keeps the records until CommitHistory writes them.
        /// </summary>
        public void AddHistoryRecords(DBHistoryCollection records, int count)
        {
            pendingRecords.AddRange(records.Take(count));
        }

        /// <summary>
        /// Writes the kept records to the history file under the given file name and path.
        /// </summary>
        public void CommitHistory(string fileName, string filePath)
        {
            foreach (DBHistoryRecord record in pendingRecords)
            {
                AuditStore.Append("history.txt", record.DateTime.ToString("s", CultureInfo.InvariantCulture), record.ComputerName,
                    record.UserName, record.ApplicationName, record.DataSetName, fileName, filePath, record.ItemChanged,
                    record.ChangeType, record.OldValue, record.NewValue);
            }
            pendingRecords.Clear();
        }
    }
}

namespace ThermoFisher.Foundation.Auditing.CFRDBResources
{
    /// <summary>
    /// Status codes of RegisterAppSession other than 0.
    /// </summary>
    public static class CFRDBDeclarations
    {
        public const int DatabaseServiceNoConfiguration = 1;
        public const int DatabaseServiceConfigOrConnectionError = 2;
        public const int DatabaseServiceGeneralError = 3;
    }

    public class ThermoXcaliburList : ArrayList
    {
    }

    public class DBHistoryRecord
    {
        public DateTime DateTime { get; set; }
        public string ComputerName { get; set; }
        public string UserName { get; set; }
        public string UserFullName { get; set; }
        public string ApplicationName { get; set; }
        public string DataSetName { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string InstanceName { get; set; }
        public string OldRow { get; set; }
        public string NewRow { get; set; }
        public string ChangeType { get; set; }
        public string ItemChanged { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
        public string UserData1 { get; set; }
        public string UserData2 { get; set; }
        public string UserData3 { get; set; }
        public string UserData4 { get; set; }
        public string UserData5 { get; set; }
    }

    public class DBHistoryCollection : Collection<DBHistoryRecord>
    {
    }
}

namespace ThermoFisher.Foundation.Auditing.CommonUtil
{
    public static class CommonUtils
    {
        /// <summary>
        /// The help file beside the program.
        /// </summary>
        public static string GetPlatformHelpFilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LibraryManager.chm"); }
        }

        /// <summary>
        /// Unregisters every registered remoting channel, including one named channelName, so
        /// that the caller can register its channel again.
        /// </summary>
        public static void CleanUpChannels(string channelName)
        {
            foreach (IChannel channel in ChannelServices.RegisteredChannels)
            {
                ChannelServices.UnregisterChannel(channel);
            }
        }
    }
}

namespace ThermoFisher.Foundation.Auditing.FinSSClientLibrary
{
    using ThermoFisher.Foundation.Auditing;

    /// <summary>
    /// Allows every operation and hides or forbids no control.
    /// </summary>
    public class SecurityCheck
    {
        public static string UserName()
        {
            return Environment.UserName;
        }

        public static string FullName()
        {
            return Environment.UserName;
        }

        public void LogSystemEvent(string appName, string eventText, string detail1, string detail2)
        {
            AuditStore.Append("events.txt", AuditStore.Now, appName, eventText, detail1, detail2);
        }

        public bool IsAllowed(uint id, int reserved, string eventType, string comment, bool showWarning)
        {
            return true;
        }

        public bool IsControlHidden(uint id, int reserved)
        {
            return false;
        }

        public bool IsForbidden(uint id, int reserved)
        {
            return false;
        }
    }
}

namespace ThermoFisher.Foundation.Auditing.FinSSRemotableObject
{
    /// <summary>
    /// The security service's remote object, published at ipc://Daltelix/SecurityService.rem.
    /// </summary>
    public interface IFinssRemotableObject
    {
        void FinSSDeleteFile(string path);
    }
}
