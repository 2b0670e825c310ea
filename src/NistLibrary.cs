/*
 * Manages the library folders under a root working folder and the startup.ini file that lists
 * them. The constructor resolves the root, reads LibsCount from startup.ini and fills
 * m_LibraryList with the subfolders CheckIsNISTLibrary accepts, resolving each through the
 * alias.msd file that LinkLibrary writes. LinkLibrary, RemoveLibrary and, for an existing folder,
 * CopyLibrary change folders and then call UpdateStartUpFile. That method reads the file with
 * ModifyValues, has the old file deleted through a security-service proxy built by CreateProxy,
 * and writes the new lines with WriteValues. Outcomes come back mostly as resource status strings
 * rather than exceptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Globalization;
using System.Net.NetworkInformation;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels;
using ThermoFisher.Foundation.Auditing.FinSSRemotableObject;  // For generating audit trails
using ThermoFisher.Foundation.Auditing.CommonUtil;
using LibraryManager.Resources;

namespace LibraryManager
{
    public class NistLibrary
    {
        const string m_startupFileName = "startup.ini";
        /// <summary>
        /// Buffer capacity for the root path; it is also passed to GetLibraryType as the path size.
        /// </summary>
        private uint Max_Path = 260;
        private const string m_Add = "Add";
        private const string m_Remove = "Remove";
        private string m_NistPath = string.Empty;
        /// <summary>
        /// LibsCount from startup.ini plus one, read once in the constructor; only
        /// GetNumberOfLibraries reports it, and nothing updates it afterwards.
        /// </summary>
        private Int32 m_LibraryCount;
        /// <summary>
        /// Folder names accepted by CheckIsNISTLibrary, rebuilt only by InitializeList;
        /// UpdateStartUpFile reads its Count but never adds or removes names.
        /// </summary>
        private ArrayList m_LibraryList = new ArrayList();
        private string m_sFullFileName = string.Empty;
        private CultureInfo cultureInfo;
        private NumberFormatInfo numberFormatInfo;
        /// <summary>
        /// Set by CreateProxy on each UpdateStartUpFile call; Delete does nothing while it is null.
        /// </summary>
        private IFinssRemotableObject remoteObject;

        #region Constructor
        //Constructor
        public NistLibrary()
        {
            StringBuilder temp = new StringBuilder((int)Max_Path);
            // Fills temp with the WorkDir32 value, passing C:\NISTMS as the default and Max_Path
            // as the buffer size.
            SafeNativeMethods.GetProfileStringMethod("NISTMS", "WorkDir32", "C:\\NISTMS", temp, Max_Path);
            m_NistPath = temp.ToString();

            // The file name is appended with no separator; UpdateStartUpFile, ModifyValues and
            // WriteValues build the name the same way, so they all address this file.
            string startupFile = m_NistPath + m_startupFileName;
            //Need to get this from startup.ini (startup.ini file)
            StringBuilder buffer = new StringBuilder(32);

            cultureInfo = CultureInfo.CurrentCulture;
            numberFormatInfo = cultureInfo.NumberFormat;
            // Reads LibsCount into a 32-character buffer, with "0" as the default.
            uint ncharacters = SafeNativeMethods.GetPrivateProfileStringMethod("Libraries", "LibsCount", "0", buffer, 32, startupFile);
            // Parsed with the current culture: a LibsCount of 3 yields 4, and a missing key yields
            // 0 + 1 = 1. A non-numeric value makes Convert.ToInt32 throw, failing the constructor.
            m_LibraryCount = Convert.ToInt32(buffer.ToString(), numberFormatInfo) + 1;
            
            // Runs last because it depends on m_NistPath set above.
            InitializeList();
        }
        #endregion

        #region Public Members
        /// <summary>
        /// Rebuilds m_LibraryList from the current subfolders of the root; with an empty root path
        /// it returns without clearing the old list.
        /// </summary>
        public void InitializeList()
        {
            //Clear the current List and construct again.       
            if (String.IsNullOrEmpty(m_NistPath))
            {
                return ;
            }
            m_LibraryList.Clear();
            if (Directory.Exists(m_NistPath))
            {
                // Get the directories currently on the NIST MS root directory.
                string[] directories = Directory.GetDirectories(m_NistPath, "*.*");

                // Each subfolder is checked by its bare name; CheckIsNISTLibrary adds the root
                // back.
                foreach (string dir in directories)
                {
                    string foldername =Path.GetFileName(dir.ToString());
                    if (CheckIsNISTLibrary(foldername,true))
                    {
                        m_LibraryList.Add(foldername);                            
                    }
                }
            }               
        }
        //Method to detect if a directory is a NIST library
        public bool CheckIsNISTLibrary(string folderName, bool prependPath)
        {      
            // With prependPath the name is joined to the root, adding a backslash only when the
            // root lacks one; otherwise folderName must already be a full path.
            bool isLibrary = false;
            try
            {
                string filename;
                if (!prependPath)
                {
                    filename = folderName;
                }
                else
                {
                    if (m_NistPath.EndsWith("\\", StringComparison.CurrentCulture))
                    {
                        filename = m_NistPath + folderName;
                    }
                    else
                    {
                        filename = m_NistPath + "\\" + folderName;
                    }
                }
                //Check to see if the Masslit_extended path is a UNC
                filename = CheckRemoteNISTLibrary(filename);

                // By now filename holds the first line of alias.msd, the original path when there
                // is no alias.msd, or an empty string when reading or pinging failed. It is passed
                // by reference with Max_Path as its size.
                int nType = NISTMSCL2.SEARCH_IO.GetLibraryType(ref filename, (int)Max_Path);
                // Type codes 1, 2 and 4 are accepted; any other code leaves isLibrary false.
                if (nType == 1)
                {
                    isLibrary = true;
                }
                else if (nType == 2)
                {
                    isLibrary = true;
                }
                else if (nType == 4)
                {
                    isLibrary = true;
                }
            }
            catch (LibraryManagerException ex)
            {
                // Only LibraryManagerException is caught here; others, such as Directory.GetFiles
                // on a missing folder, propagate to the caller.
                LibraryManagerHelper.DoLogEvent("Library Manager", "NistLibrary.cs", "CheckIsNISTLibrary", ex.StackTrace);
            }
            return isLibrary;
        }

        /// <summary>
        /// Returns the first line of alias.msd in path, path itself when no alias.msd exists, or an
        /// empty string when path is null or empty, the alias host times out, or reading fails.
        /// </summary>
        public static string CheckRemoteNISTLibrary(string path)
        {
            string libFolderName=string.Empty;
            
            if (!(String.IsNullOrEmpty(path)))
            {
                // We know that we have a folder containing massLit.msl, so we need to check the alias.msd
                // to get the path to the actual NIST database
                libFolderName = path;

                // Only the top folder is searched, and this call sits outside the try below, so a
                // missing folder throws to the caller.
                string[] aliasFile = Directory.GetFiles(libFolderName, "alias.msd", SearchOption.TopDirectoryOnly);
                
                if (aliasFile != null && aliasFile.Length > 0)
                {
                    StreamReader sr = new StreamReader(aliasFile[0]);
                    
                    if(sr != null)
                    {
                        // Only the first line is used; an empty file gives null, whose StartsWith
                        // throws inside the try and yields an empty result.
                        string line = sr.ReadLine();
                        try
                        {
                            // Now check to see if the actual folder database path is remote
                            // The intention here is to remove the possiblity of the library manager
                            // from hanging while running.
                            string hostComputerName = line.StartsWith(@"\\", StringComparison.Ordinal) ? line.Substring(2, line.IndexOf(@"\", 2) - 2) : string.Empty;

                            // The host is the text between the leading \\ and the next backslash,
                            // so \\host1\libs\main yields host1. A UNC line with no second
                            // backslash makes Substring throw, which the catch turns into an empty
                            // result. A local path gives an empty host and skips the ping.
                            if (!string.IsNullOrEmpty(hostComputerName))
                            {
                                Ping pinger = new Ping();
                            
                                // Waits at most 120 milliseconds; only a TimedOut status clears
                                // the result, so other failure statuses still return the line,
                                // while a ping exception such as an unknown host lands in the
                                // catch.
                                PingReply reply = pinger.Send(hostComputerName, 120);        
                                if (reply.Status == IPStatus.TimedOut)
                                {
                                    libFolderName = "";
                                }
                                else
                                {
                                    //We are fine
                                    libFolderName = line;
                                }
                            }
                            else
                            {
                                libFolderName = line;
                            }
                        }
                        catch(Exception ex)
                        {
                            // Any failure while reading or pinging discards the path, so
                            // CheckIsNISTLibrary then tests an empty string.
                            libFolderName = "";
                            LibraryManagerHelper.LogErrors("ConvertMethods", "CheckIsNISTLibrary", ex.Message);
                        }
                        finally
                        {
                            //Close the reader
                            sr.Close();
                        }
                    }
                }
            }
                        
            return libFolderName;
        }
        public string GetLibraryName(Int32 index)
        {
            String libraryName = string.Empty;
            // An index at or beyond the list count gives an empty string; a negative index makes
            // the ArrayList indexer throw.
            if (index < m_LibraryList.Count)
            {
                libraryName = m_LibraryList[index].ToString();
                return libraryName;
            }
            return libraryName;
        }

        /// <summary>
        /// The full path of the folder that RemoveLibrary was last asked to remove.
        /// </summary>
        public string FullFileName
        {
            get { return m_sFullFileName; }
        }

        //This property returns the default Nist path
        public string NISTPATH
        {
          // NISTPATH and GetNistPath both expose the same root path.
          get { return m_NistPath; }
        }

        public string GetNistPath
        {
            get
            {
                return m_NistPath;
            }
        }

        public void GetNumberOfLibraries(ref Int32 libcount)
        {
            // Reports the constructor's LibsCount + 1, not the current list size.
            libcount = m_LibraryCount;
        }

        /// <summary>
        /// Reports the folders found by the last InitializeList, which may differ from LibsCount in
        /// startup.ini.
        /// </summary>
        public void GetLibraryCount(ref Int32 size)
        {
            //We should be OK even if there are no libraries
            size = m_LibraryList.Count;
        }
        #endregion
        
        #region static
        /// <summary>
        /// Joins target and source with one backslash, so ("lib", "D:\arch") gives D:\arch\lib; a
        /// null or empty target falls back to C:\lib.
        /// </summary>
        public static string GetArchiveFileName(string sourceFolder, string targetFolder )
        {
            String archiveFileName;
            if (!String.IsNullOrEmpty(targetFolder))
            {
                if (targetFolder.EndsWith("\\", StringComparison.CurrentCulture))
                {
                    archiveFileName = targetFolder + sourceFolder;
                }
                else
                {
                    archiveFileName = targetFolder + "\\" + sourceFolder;
                }
            }
            else
            {
                archiveFileName = "C:\\" + sourceFolder;
            }
            return archiveFileName;
        }

        #endregion

        //Method to add a library
        public String LinkLibrary(String folder)
        { 
            // Only the last path segment becomes the library name; a folder path ending in a
            // backslash gives an empty name, so the target is the root itself.
            string folderName = Path.GetFileName(folder);
            //From WorkDir32, if not then C:\\NISTMS

            string targetFolderName;
            if (m_NistPath.EndsWith("\\", StringComparison.CurrentCulture))
            {
                targetFolderName = m_NistPath + folderName;
            }
            else
            {
                targetFolderName = m_NistPath + "\\" + folderName;
            }
            // An existing folder is only registered in startup.ini; no alias.msd is written for
            // it.
            if(Directory.Exists(targetFolderName))
            { 
                //Update Startup.ini
                if (!UpdateStartUpFile(folderName,m_Add))
                {
                    return LibraryManagerRespource.IDS_STARTUP_INI;
                }
                return LibraryManagerRespource.IDS_ADD_OK;
            }
            //Need to Create a folder with the same name
            try
            {
                // Reached only for a new folder, since the existing case returned above.
                Directory.CreateDirectory(targetFolderName);
            }
            catch(Exception ex)
            {
                LibraryManagerHelper.LogErrors("NistLibrary","LinkLibrary",ex.StackTrace);
                return LibraryManagerRespource.IDS_FOLDER_CREATE;
            }

            //Create an alias.msd file in the above directory
            targetFolderName += "\\alias.msd";

            try
            {
                // alias.msd stores the full source folder path as its first line, which
                // CheckRemoteNISTLibrary later reads back; in the new folder OpenOrCreate creates
                // the file.
                FileStream fs = new FileStream(targetFolderName, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                StreamWriter sw = new StreamWriter(fs);
                sw.WriteLine(folder);
                sw.Close();
                fs.Close();
            }
            catch(Exception ex)
            {
                LibraryManagerHelper.LogErrors("NistLibrary", "LinkLibrary", ex.StackTrace);
                return LibraryManagerRespource.IDS_ALIAS_MSD;
            }

            // If registration fails, the new folder and alias.msd stay on disk and the error
            // string is returned.
            if (!UpdateStartUpFile(folderName,m_Add))
            {
                return LibraryManagerRespource.IDS_STARTUP_INI;
            }
            return LibraryManagerRespource.IDS_ADD_OK;
        }

        //Method to copy a library
        public String CopyLibrary(String folder)
        {
            // Builds the same target path as LinkLibrary.
            string folderName = Path.GetFileName(folder);
            string targetFolderName;
            if(m_NistPath.EndsWith("\\", StringComparison.CurrentCulture))
            {
                targetFolderName = m_NistPath + folderName;
            }
            else
            {
                targetFolderName = m_NistPath + "\\" + folderName;
            }

            // An existing folder is registered in startup.ini through CheckForStartupValue.
            if(Directory.Exists(targetFolderName))
            {
                //Update Startup.ini
                return CheckForStartupValue(folderName);
            }
            else
            {
                //Need to Create a folder with the same name
                try
                {
                    Directory.CreateDirectory(targetFolderName);
                }
                catch(Exception ex)
                {
                    LibraryManagerHelper.LogErrors("NistLibrary","CopyLibrary",ex.StackTrace);
                    return LibraryManagerRespource.IDS_FOLDER_CREATE;
                }
                // A new folder is only created: nothing is copied into it and startup.ini gets no
                // entry on this path.
                return LibraryManagerRespource.IDS_ARCHIVE_OK;
            }
        }

        public string CheckForStartupValue(string libraryName)
        {
            try
            {
                // UpdateStartUpFile catches its own failures inside its try, so this catch can
                // only see an exception from CreateProxy; after logging it the method still
                // returns IDS_ADD_OK.
                if (!UpdateStartUpFile(libraryName, m_Add))
                {
                    return LibraryManagerRespource.IDS_STARTUP_INI;
                }
            }
            catch (LibraryManagerException ex)
            {
                LibraryManagerHelper.LogErrors("NistLibrary", "CheckForStartupIni", ex.Message);
            }
            return LibraryManagerRespource.IDS_ADD_OK;
        }

        // Method to remove a library
        public String RemoveLibrary(String folder)
        {
            string path;
            string deletePath;
            bool hasSubfolders = false;
            // Joins root and folder name with one backslash, as elsewhere in this class.
            if(m_NistPath.EndsWith("\\", StringComparison.CurrentCulture))
            {
                path = m_NistPath + folder;
            }
            else
            {
                path = m_NistPath + "\\" + folder;
            }
            if (Directory.Exists(path))
            {
                // m_sFullFileName changes only when the folder exists, so after a miss it keeps
                // the previous path.
                m_sFullFileName = path;
            }
            else
            {
                if (String.IsNullOrEmpty(m_sFullFileName))
                {
                    m_sFullFileName = string.Empty;
                }
                return LibraryManagerRespource.IDS_FOLDER_DOESNOT_EXIST;
            }

            deletePath = path;
            DirectoryInfo dirInfo = new DirectoryInfo(deletePath);
            FileInfo[] fi = dirInfo.GetFiles();
            // A folder with no files directly inside is refused before anything is deleted.
            if (fi.Length == 0)
            {
                return LibraryManagerRespource.IDS_NO_FILES;
            }
            
            //Check if it has a subfolder
            string[] dirArray = Directory.GetDirectories(deletePath);
            // Any subfolder also blocks deletion, so the recursive delete below meets only
            // top-level files.
            if (dirArray.Length > 0)
            {
                //We are not allowed to delete subfolders
                hasSubfolders = true;
            }

            if (hasSubfolders)
            {
                return LibraryManagerRespource.IDS_SUBFOLDER_EXISTS;
            }

            //Delete the folder
            try
            {
                // The catch clauses go from most specific to least; the Exception clause must stay
                // last.
                Directory.Delete(deletePath, true);
            }
            catch (LibraryManagerException ex)
            {
                LibraryManagerHelper.LogErrors("NistLibrary", "RemoveLibrary", ex.StackTrace);
                // A LibraryManagerException returns its own message rather than a resource string.
                return ex.Message;
            }
            catch (UnauthorizedAccessException ex)
            {
                LibraryManagerHelper.LogErrors("NistLibrary", "RemoveLibrary", ex.StackTrace);
                return LibraryManagerRespource.ErrorLibraryDeletionAccessDenied;
            }
            catch (Exception ex)
            {
                LibraryManagerHelper.LogErrors("NistLibrary", "RemoveLibrary", ex.StackTrace);
                return LibraryManagerRespource.ErrorUnKnownException;
            }
            //Update Startup.ini
            if (!UpdateStartUpFile(folder, m_Remove))
            {
                // startup.ini is updated only after the folder is gone; if this fails, the folder
                // is deleted but its line stays in the file.
                return LibraryManagerRespource.IDS_STARTUP_INI;
            }
            return LibraryManagerRespource.IDS_DELETE_OK;
        }
        
        public bool UpdateStartUpFile(string libraryName,string action)
        {
            // Returns true once the new lines are written, and false when ModifyValues fails or
            // any step inside the try throws. CreateProxy runs before the try, so its exceptions
            // reach the caller.
            bool success = false;
            // Create the proxy to Daltelix System Security Service for Auditing.
            CreateProxy();
            string startupFile = m_NistPath + m_startupFileName;
            FileStream fs = null;
            try
            {                
                // Matching is case-insensitive, and any action other than Add is handled as a
                // removal.
                if (String.Equals(action, m_Add, StringComparison.OrdinalIgnoreCase))
                {
                    if (File.Exists(startupFile))
                    {
                        // ModifyValues returns the file's lines with LibsCount already raised by
                        // one.
                        List<string> lines = ModifyValues(action, libraryName);
                        if (lines == null)
                        {
                            return false;
                        }
                        // The old file is removed through the remote proxy rather than
                        // File.Delete.
                        Delete(startupFile);
                        // The library name is appended as the last line.
                        WriteValues(lines, libraryName);
                    }
                    else
                    {
                        // With no file, the count comes from the folders found by InitializeList:
                        // 3 found gives LibsCount =4.
                        string NoOfLibs = System.Convert.ToString(m_LibraryList.Count + 1);
                        List<string> lines = new List<string>();
                        lines.Add("[Libraries]");
                        lines.Add("LibsCount =" + NoOfLibs);
                        WriteValues(lines, libraryName);
                    }
                    success = true;
                }
                else
                {
                    if (File.Exists(startupFile))
                    {
                        List<string> lines = ModifyValues(action, libraryName);
                        if (lines == null)
                        {
                            return false;
                        }
                        Delete(startupFile);
                        // An empty name is passed, so WriteValues ends the file with a blank line.
                        WriteValues(lines, String.Empty);
                    }
                    else
                    {
                        // With no file to edit, a removal writes the list count minus one, so 3
                        // folders give LibsCount =2.
                        string NoOfLibs = System.Convert.ToString(m_LibraryList.Count - 1);
                        List<string> lines = new List<string>();
                        lines.Add("[Libraries]");
                        lines.Add("LibsCount =" + NoOfLibs);
                        WriteValues(lines, String.Empty);
                    }
                    success = true;
                }

            }
            catch (Exception)
            {
                // Failures, including the rethrow from WriteValues, become a false result.
                success = false;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
            return success;
        }   

        #region Private Members

        /// <summary>
        /// Registers an IPC client channel named LibManager and obtains a proxy to the security
        /// service; it runs on every UpdateStartUpFile call.
        /// </summary>
        private void CreateProxy()
        {
            string ChannelName = "LibManager";
            // Clean up channels before registering ours.
            if (ChannelServices.RegisteredChannels.Length > 0)
            {
                // Unregister all registered channel other than the given name
                CommonUtils.CleanUpChannels(ChannelName);
            }

            // Mono needs an explicit sink provider and refuses a secured IPC channel.
            IpcClientChannel ipcChannel = new IpcClientChannel(ChannelName, new BinaryClientFormatterSinkProvider());
            // The false argument registers the channel without requiring security.
            ChannelServices.RegisterChannel(ipcChannel, false);

            // GetObject only builds a local proxy for the ipc URL; the service is first contacted
            // when Delete calls FinSSDeleteFile.
            remoteObject = (IFinssRemotableObject)System.Activator.GetObject(
                 typeof(IFinssRemotableObject), @"ipc://Daltelix/SecurityService.rem");
        }

        //Method to read the startup file and update its values based on options
        private List<string> ModifyValues(string action,string libName)
        {
            // Returns all lines of startup.ini with the first LibsCount line adjusted, or null on
            // any read or parse failure.
            FileStream fs = null;
            List<string> values = new List<string>();
            string startupFile = m_NistPath + m_startupFileName;
            try
            {
                fs = new FileStream(startupFile, FileMode.Open, FileAccess.Read);                
               
                StreamReader streamReader = new StreamReader(fs);
                // Peek returns -1 at end of file, which ends the loop.
                while (streamReader.Peek() > 0)
                {
                    values.Add(streamReader.ReadLine());
                }
                streamReader.Close();

                foreach (string value in values)
                {
                    // Case-insensitive prefix match; because of the breaks below only the first
                    // such line changes, and with none the lines come back unchanged.
                    if (value.StartsWith("Libscount", StringComparison.OrdinalIgnoreCase))
                    {
                        // Convert.ToInt32 accepts surrounding spaces, so "LibsCount = 3" splits
                        // into "LibsCount " and " 3" and becomes "LibsCount =4". A line without
                        // '=' or with a non-number throws, and the method returns null.
                        string[] parts = value.Split('=');
                        if (String.Equals(action, m_Add, StringComparison.OrdinalIgnoreCase))
                        {
                            //Add
                            parts[1] = Convert.ToString(Convert.ToInt32(parts[1]) + 1);
                            string newValue = parts[0] + "=" + parts[1];

                            // Replaces the line in place at the same index.
                            int index = values.IndexOf(value);
                            values.RemoveAt(index);                           
                            values.Insert(index, newValue);
                            // The break is required: the list was just modified, so continuing the
                            // foreach would throw InvalidOperationException.
                            break;
                        }
                        else
                        {
                            //Remove
                            parts[1] = Convert.ToString(Convert.ToInt32(parts[1]) - 1);
                            string newValue = parts[0] + "=" + parts[1];

                            int index = values.IndexOf(value);
                            values.RemoveAt(index);
                            values.Insert(index, newValue);

                            // Removes the first line exactly equal to libName, case and spacing
                            // included; if none matches, only the count changes.
                            index = values.IndexOf(libName);
                            if (index > -1)
                            {
                                values.RemoveAt(index);
                            }
                            break;
                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                LibraryManagerHelper.LogErrors("NistLibrary.cs", "ModifyValues", ex.Message + Environment.NewLine + ex.StackTrace);
                return null;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
            return values; 
        }

        /// <summary>
        /// Writes each non-empty line, dropping blank and null ones, then always writes libraryName
        /// as a final line, even when it is empty.
        /// </summary>
        private void WriteValues(List<string> values,string libraryName)
        {
            string startupFile = m_NistPath + m_startupFileName;

            FileStream fs = null;
            StreamWriter sw = null;
            try
            {
                // OpenOrCreate does not truncate, so a clean result depends on Delete having
                // removed the old file first.
                fs = new FileStream(startupFile, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                sw = new StreamWriter(fs);
                foreach (string value in values)
                {
                    if (!String.IsNullOrEmpty(value))
                    {
                        sw.WriteLine(value);
                    }
                }
                sw.WriteLine(libraryName);
            }
            catch (Exception ex)
            {
                LibraryManagerHelper.LogErrors("NistLibrary.cs", "WriteValues", ex.Message + Environment.NewLine + ex.StackTrace);
                // UpdateStartUpFile then reports the failure, as the old file may already be gone.
                throw;
            }
            finally
            {
                // Closing the writer first flushes its buffered lines into the stream before the
                // stream closes.
                if (sw != null)
                {
                    sw.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
            }       
        }

        private void Delete(String fileName)
        {
            // With no proxy the file is left in place and no error is raised.
            if (remoteObject != null)
            {               
                remoteObject.FinSSDeleteFile(fileName);
            }
        }
        #endregion
       
    }
}
