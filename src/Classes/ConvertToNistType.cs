/*
 * Converts a chosen range of entries from one of four source spectral library formats into a NIST
 * library: an ANDI NetCDF file, a library read through Lap, a Masslab library read through MLap,
 * or an AutoMass library reached through the AxAmPrivateLibrary control. Each public static method
 * follows the same sequence. It opens the source, clamps the requested first and last entries
 * against the source size, and creates a fresh target when ActionMode is REPLACE_LIBRARY. It then
 * opens the target into a SEARCH_IO and reads and writes entries one at a time, reporting progress
 * through ConvertMethods.utilities and polling for a user abort. Afterwards the source is closed,
 * sio.nistms_search is called with NO_MISTRES_HITS, and the library is installed only when the run
 * completed and InstallAction asks for it.
 */
using System;
using System.Globalization;
using System.Security;
using AxAMPRIVATELIBRARYLib;
using NISTMSCL2;
using ThermoFisher.Foundation.Configuration;
using ThermoFisher.Foundation.Lap;
using ThermoFisher.Foundation.Mlap;
using ThermoFisher.Foundation.NetCDF;

namespace LibraryManager.Classes
{
	// ReSharper disable once InconsistentNaming
	public class ConvertToNistType
	{
		/// <summary>
		/// Besides being return code 1, the same value is the first argument of AddListString for
		/// every error line and for the start-up message.
		/// </summary>
		private const int CONVERT_ERROR = 1;
		/// <summary>
		/// ActionMode value that makes each method call CreateNISTLibrary before opening the
		/// target; any other value writes into the existing target file.
		/// </summary>
		private const int REPLACE_LIBRARY = 0;
		/// <summary>
		/// Assigned to sio.string_in before each conversion loop starts.
		/// </summary>
		private const string string_in = "";
		/// <summary>
		/// Length of the mass and intensity arrays allocated once for the ANDI entry buffer.
		/// </summary>
		private const Int32 NISTMSMAXPEAKS = 800;

		/// <summary>
		/// Return codes: 0 completed, 1 (CONVERT_ERROR) failed, 2 the user aborted.
		/// </summary>
		private const Int32 CONVERT_COMPLETED = 0;
		/// <summary>
		/// Set only when CheckForAbortOperation reports an abort; the method then returns right
		/// after closing the source, skipping the final progress update, the status display and the
		/// install step.
		/// </summary>
		private const Int32 CONVERT_ABORTED = 2;

		/// <summary>
		/// Mode argument passed to both InitializeANDI and OpenMasslabLibrary.
		/// </summary>
		private const Int32 READLIBRARY = 0;

		/// <summary>
		/// Used by the AutoMass path both as the number of MassList slots filled with 100 and as a
		/// factor in the Vfa increment.
		/// </summary>
		private const Int32 INDEXMASSES = 8;

		/// <summary>
		/// Selector passed to AddListString for the status text; after most failures it is given an
		/// empty string.
		/// </summary>
		private const int STATUSTEXT = 4;

		/// <summary>
		/// Holds one mass/intensity pair split from the flat array AutoMass returns; the long
		/// values are cast to short when copied into the LAP entry record.
		/// </summary>
		private struct MIPairs
		{
			public long lMass;
			public long lIntensity;
		}

		/// <summary>
		/// Converts ANDI entries first..last, where a first of 0 means entry 1 and a last of 0
		/// means the count InitializeANDI reports. Writes the resolved last entry back into
		/// cp.LastEntry. Returns CONVERT_COMPLETED, CONVERT_ERROR or CONVERT_ABORTED.
		/// </summary>
		public static int ConvertFromAndiToNist(ConvertParameters cp)
		{
			ANDIFile sourceFile;

			ANDILibEntry sourceFileEntry = new ANDILibEntry();
			SEARCH_IO sio = new SEARCH_IO();
			MASS_SPECTRUM userMs = new MASS_SPECTRUM(10000, 140000);
			AUX_DATA aux_data = new AUX_DATA();

			int totalActiveEntries;
			string opStatus;
			int operationStatus;


			// The local last keeps the caller's value; the stop test at the end of each pass uses
			// it, while the range check uses cp.LastEntry.
			int first = cp.FirstEntry;
			int last =  cp.LastEntry;

			// InitializeANDI takes this by ref and replaces a last entry of 0 with the file's own
			// count; any other is kept as the last entry to read.
			totalActiveEntries = last;

			//Open the ANDI library
			sourceFile = Utilities.InitializeANDI(cp.SourceFile, ref totalActiveEntries, READLIBRARY);
			// A null result means the file was not opened, so nothing needs closing before
			// returning.
			if (sourceFile == null)
			{
				ConvertMethods.utilities.AddListString(CONVERT_ERROR, Convert.ToString("ERROR - Unable to open the ANDI file!", CultureInfo.CurrentCulture), 0);
				ConvertMethods.utilities.AddListString(STATUSTEXT, Convert.ToString("", CultureInfo.CurrentCulture), 0);
				return CONVERT_ERROR;
			}

			// LastEntry becomes that count or last entry, though the loop still ends at the local
			// last. totalActiveEntries then counts the range's entries.
			cp.LastEntry = totalActiveEntries;
			// Example: first 0, last 0 and a file reporting 50 entries gives iLibEntry 1,
			// cp.LastEntry 50 and 50 active entries; first 10, last 20 gives 20 - 10 + 1 = 11.
			int iLibEntry = first == 0 ? 1 : first;
			totalActiveEntries = cp.LastEntry - iLibEntry + 1;

			//Add the source to the target library if selected
			if (cp.ActionMode == REPLACE_LIBRARY)
			{				
				// Result handling: -2 returns without an error line, any other negative reports
				// that creation failed, and a positive result continues; the ANDI source is closed
				// on each failing path.
				operationStatus = Utilities.CreateNISTLibrary(cp.TargetFile, cp.Direction);
				if (operationStatus == -2)
				{
					ConvertMethods.utilities.AddListString(STATUSTEXT, Convert.ToString("", CultureInfo.CurrentCulture), 0);
					sourceFile.CloseNetCDFFile();
					return CONVERT_ERROR;
				}
				if (operationStatus < 0)
				{
					ConvertMethods.utilities.AddListString(CONVERT_ERROR, Convert.ToString("ERROR - Unable to create the NIST library!", CultureInfo.CurrentCulture), 0);
					ConvertMethods.utilities.AddListString(STATUSTEXT, Convert.ToString("", CultureInfo.CurrentCulture), 0);
					sourceFile.CloseNetCDFFile();
					return CONVERT_ERROR;
				}
				// Unlike the other three methods, here a zero result from CreateNISTLibrary also
				// ends the conversion with CONVERT_ERROR.
				if (operationStatus == 0)
				{
					ConvertMethods.utilities.AddListString(STATUSTEXT, Convert.ToString("", CultureInfo.CurrentCulture), 0);
					sourceFile.CloseNetCDFFile();
					return CONVERT_ERROR;
				}
			}

			//Open the target library
			if (Utilities.InitializeNIST(cp.TargetFile, null, ref sio) < 0)
			{
				// InitializeNIST fills sio by ref; a negative result means the target could not be
				// opened, so the source is closed and the run fails.
				ConvertMethods.utilities.AddListString(CONVERT_ERROR, Convert.ToString("ERROR - Unable to open the NIST library!", CultureInfo.CurrentCulture), 0);
				ConvertMethods.utilities.AddListString(STATUSTEXT, Convert.ToString("", CultureInfo.CurrentCulture), 0);
				sourceFile.CloseNetCDFFile();
				return CONVERT_ERROR;
			}

			// Set after InitializeNIST, which takes sio by ref, so these assignments land on the
			// structure it leaves behind; every entry write then reuses the same spectrum and
			// auxiliary buffers.
			sio.string_in = string_in;
			sio.userms = userMs;
			sio.aux_data = aux_data;

			// The buffers are allocated once with NISTMSMAXPEAKS (800) slots and reused by
			// ReadLibraryEntry for every entry.
			sourceFileEntry.mass = new int[NISTMSMAXPEAKS];
			if (sourceFileEntry.mass == null)
			{
				ConvertMethods.utilities.AddListString(CONVERT_ERROR, Convert.ToString("ERROR - Unable to access the memory needed!", CultureInfo.CurrentCulture), 0);
				ConvertMethods.utilities.AddListString(STATUSTEXT, Convert.ToString("", CultureInfo.CurrentCulture), 0);
				return CONVERT_ERROR;
			}
			sourceFileEntry.intensity = new int[NISTMSMAXPEAKS];
			if (sourceFileEntry.intensity == null)
			{
				ConvertMethods.utilities.AddListString(CONVERT_ERROR, Convert.ToString("ERROR - Unable to access the memory needed!", CultureInfo.CurrentCulture), 0);
				ConvertMethods.utilities.AddListString(STATUSTEXT, "", 0);
				return CONVERT_ERROR;
			}

			// The start message goes through the error list, and progress is reset to 0% before
			// the first entry.
			opStatus = Convert.ToString("Started the conversion on " + Utilities.ConvertTime() + ", please wait ...", CultureInfo.CurrentCulture);
			ConvertMethods.utilities.AddListString(CONVERT_ERROR, opStatus, 0);
			ConvertMethods.utilities.UpdateConvertStatus(0.0f, totalActiveEntries);
			
			//Go through the number of compounds saving each one in turn
			bool opAborted = false;
			int nSuccess = 0;
			// Progress is refreshed only when the processed count is a multiple of statusDiv, so
			// the loop depends on this value being nonzero; a zero divisor would throw inside the
			// try and end the run through the catch.
			int statusDiv = ConvertMethods.GetStatusDivision(totalActiveEntries);
			int nFailed = 0;
			bool convert = true;
			operationStatus = 0;
		    try
		    {
                
			do
			{
				// An out-of-range index or a failed read ends the loop without counting the entry,
				// while a failed write is counted in nFailed, reported, and the loop moves on.
				if (iLibEntry < 0 || iLibEntry > cp.LastEntry)
				{
					convert = false;
				}
				else if (!Convert.ToBoolean(sourceFile.ReadLibraryEntry(iLibEntry, ref sourceFileEntry)))
				{
					convert = false;
				}
				else if (WriteConversionEntry.WriteNistEntryFromAndi(sourceFileEntry, sio) > 0)
				{
					nSuccess++;
				}
				else
				{
					opStatus = Convert.ToString("ERROR - Unable to write entry", CultureInfo.CurrentCulture) + iLibEntry + Convert.ToString("!", CultureInfo.CurrentCulture);
					nFailed++;
					ConvertMethods.utilities.AddListString(CONVERT_ERROR, opStatus, 0);
				}
				
				//Update the status display with the correct percentage
				if (!Convert.ToBoolean((nSuccess + nFailed) % statusDiv))
				{
					// Example: with 50 active entries, statusDiv 10, and 20 entries processed,
					// this shows 100 × 20 / 50 = 40%.
					float convertPercentage = (float)(100.0 * ((float)(nSuccess + nFailed) / (float)totalActiveEntries));
					ConvertMethods.utilities.UpdateConvertStatus(convertPercentage, totalActiveEntries);
				}
				
				//Continue until all entries are stored or last entry reached
				if ((last != 0) && (iLibEntry == last))
				{
					// When last is 0, this test never fires, and the loop ends instead when
					// iLibEntry passes cp.LastEntry in the range check at the top.
					convert = false;
				}
				
				//Stop converting if the user presses the STOP key
				if (Convert.ToBoolean(Utilities.CheckForAbortOperation()))
				{
					opAborted = true;
					convert = false;
					operationStatus = CONVERT_ABORTED;
				}

				// The index still advances after an abort or stop, but the loop condition is
				// already false, so the new value is never used.
				iLibEntry++;
			} while (convert);
            }
		    catch (System.Exception ex)
		    {
		        // An exception ends the loop and fails the conversion; entries already written stay,
		        // closing and reporting still happen, but the library is not installed.
		        LibraryManagerHelper.LogErrors("ConvertToNistType.cs", "ConvertFromAndiToNist", ex.Message + Environment.NewLine + ex.StackTrace);
		        ConvertMethods.utilities.AddListString(CONVERT_ERROR, Convert.ToString("ERROR: Conversion Incomplete.", CultureInfo.CurrentCulture), 0);
		        operationStatus = CONVERT_ERROR;
            }
			// This runs after the try/catch, so the NIST side gets the same final call whether the
			// loop finished, aborted or threw.
			sio.nistms_search(MSSEARCH_TYPE.NO_MISTRES_HITS);
			sourceFile.CloseNetCDFFile();

			//We have been informed to abort this operation leave now
			if (opAborted)
			{
				// On abort, entries already written stay in the target, but no completion status
				// is shown and no install happens.
				return operationStatus;
			}

			if (nSuccess > 0)
			{
				// The bar is forced to 100% only if at least one entry was written; otherwise it
				// stays at the last periodic value.
				ConvertMethods.utilities.UpdateConvertStatus(100.0f, totalActiveEntries);
			}

			ConvertMethods.DisplayConversionStatus(nSuccess);

			// Installing needs a positive InstallAction and a status still at CONVERT_COMPLETED;
			// an exception in the loop sets CONVERT_ERROR and so skips it.
			if (cp.InstallAction > 0 && operationStatus == CONVERT_COMPLETED)
			{
				Utilities.InstallNISTLibrary(cp.TargetFile);
			}
			return operationStatus;
		}

		/// <summary>
		/// Converts entries from a library opened with Lap.LibOpenRead. A first and last of 0 mean
		/// the whole library, and an out-of-range or zero last is clamped to the header's entry
		/// count; both are written back into cp. The four LAP structures are disposed on every
		/// return path once opening has been attempted.
		/// </summary>
		public static int ConvertFromIcisToNist(ConvertParameters cp)
		{
			SEARCH_IO sio = new SEARCH_IO();
			MASS_SPECTRUM userMs = new MASS_SPECTRUM(10000, 140000);
			AUX_DATA aux_data = new AUX_DATA();

			//Open the Finnigan library with the link to lap.dll
			LAPFileStruct sourceFile = new LAPFileStruct();
			LAPHeaderStruct libRecord = new LAPHeaderStruct();
			LAPIndexStruct sourceFileIndex = new LAPIndexStruct();
			LAPEntryStruct sourceFileEntryRecord = new LAPEntryStruct();

			// A negative result means the library was not opened, so the structures are disposed
			// without calling LibClose.
			if (Lap.LibOpenRead(ref sourceFile,cp.SourceFile, ref libRecord) < 0)
			{
				ConvertMethods.utilities.AddListString(CONVERT_ERROR, Convert.ToString("ERROR - Unable to open the Finnigan library!", CultureInfo.CurrentCulture), 0);
				ConvertMethods.utilities.AddListString(STATUSTEXT, Convert.ToString("", CultureInfo.CurrentCulture), 0);
				sourceFile.Dispose();
				libRecord.Dispose();
				sourceFileIndex.Dispose();
				sourceFileEntryRecord.Dispose();
				return CONVERT_ERROR;
			}

			int operationStatus;

			// Entry count taken from the header filled by LibOpenRead; it bounds both the range
			// clamping and the loop.
			int iFinLibSize = libRecord.Entries;

			//Check for the convert all flag.  If so reset the number of entries to convert
			if ((cp.FirstEntry == 0) && (cp.LastEntry == 0))
			{
				// Example: with 120 entries, first 0 and last 0 become 1..120, so
				// totalActiveEntries is 120.
				cp.FirstEntry = 1;
				cp.LastEntry  = iFinLibSize;
			}
			//Check and reset last entry if greater than the number of valid entries in the source file
			if ((cp.LastEntry > iFinLibSize) || (cp.LastEntry == 0))
			{
				// Example: first 5 and last 500 against 120 entries clamp last to 120, giving 120
				// - 5 + 1 = 116 active entries.
				cp.LastEntry = iFinLibSize;
			}

			int totalActiveEntries = cp.LastEntry - cp.FirstEntry + 1;

			//Add the source to the target library if selected
			if (cp.ActionMode == REPLACE_LIBRARY)
			{				
				// Only -2 and other negative results stop the run here; zero or positive
				// continues. The -2 path writes "ERROR" to the status text rather than adding an
				// error line.
				operationStatus = Utilities.CreateNISTLibrary(cp.TargetFile, cp.Direction);
				if (operationStatus == -2)
				{
					ConvertMethods.utilities.AddListString(STATUSTEXT, Convert.ToString("ERROR", CultureInfo.CurrentCulture), 0);
					Lap.LibClose(ref sourceFile);
					sourceFile.Dispose();
					libRecord.Dispose();
					sourceFileIndex.Dispose();
					sourceFileEntryRecord.Dispose();
					return CONVERT_ERROR;
				}
				if (operationStatus < 0)
				{
					ConvertMethods.utilities.AddListString(CONVERT_ERROR, Convert.ToString("ERROR - Unable to create the NIST library!", CultureInfo.CurrentCulture), 0);
					ConvertMethods.utilities.AddListString(STATUSTEXT, Convert.ToString("", CultureInfo.CurrentCulture), 0);
					Lap.LibClose(ref sourceFile);
					sourceFile.Dispose();
					libRecord.Dispose();
					sourceFileIndex.Dispose();
					sourceFileEntryRecord.Dispose();
					return CONVERT_ERROR;
				}
			}

			//Open the target library
			if (Utilities.InitializeNIST(cp.TargetFile, null, ref sio) < 0)
			{
				ConvertMethods.utilities.AddListString(CONVERT_ERROR, Convert.ToString("ERROR - Unable to open the NIST library!", CultureInfo.CurrentCulture), 0);
				ConvertMethods.utilities.AddListString(STATUSTEXT, Convert.ToString("", CultureInfo.CurrentCulture), 0);
				Lap.LibClose(ref sourceFile);
				sourceFile.Dispose();
				libRecord.Dispose();
				sourceFileIndex.Dispose();
				sourceFileEntryRecord.Dispose();
				return CONVERT_ERROR;
			}

			sio.string_in = string_in;
			sio.userms = userMs;
			sio.aux_data = aux_data;

			string opStatus = Convert.ToString("Started the conversion on ", CultureInfo.CurrentCulture) + Utilities.ConvertTime() + Convert.ToString(", please wait ...", CultureInfo.CurrentCulture);
			ConvertMethods.utilities.AddListString(CONVERT_ERROR, opStatus, 0);
			ConvertMethods.utilities.UpdateConvertStatus(0.0f, totalActiveEntries);

			//Go through the number of compounds saving each one in turn
			bool opAborted = false;
			int nSuccess = 0;
			int statusDiv = ConvertMethods.GetStatusDivision(totalActiveEntries);
			// A first of 0 can only remain if LastEntry was nonzero; the loop still starts at
			// entry 1 in that case.
			int iLibEntry = cp.FirstEntry == 0 ? 1 : cp.FirstEntry;
			int nFailed = 0;

			bool convert = true;
			operationStatus = 0;

		    try
		    {
                
			do
			{
				// The upper bound here is the library size, not cp.LastEntry. ReadDaltelixEntry
				// takes iLibEntry by ref, so the stop test and the increment below use whatever
				// index it leaves.
				if (iLibEntry < 0 || iLibEntry > iFinLibSize)
				{
					convert = false;
				}
				else if (!Convert.ToBoolean(Utilities.ReadDaltelixEntry(sourceFile, ref sourceFileIndex, ref sourceFileEntryRecord, ref iLibEntry)))
				{
					convert = false;
				}
				else if (WriteConversionEntry.WriteNistEntryFromIcis(sio, sourceFileIndex, sourceFileEntryRecord))
				{
					nSuccess++;
				}
				else
				{
					opStatus = Convert.ToString("ERROR - Unable to write entry ", CultureInfo.CurrentCulture) + iLibEntry + Convert.ToString("!", CultureInfo.CurrentCulture);
					nFailed++;
					ConvertMethods.utilities.AddListString(CONVERT_ERROR, opStatus, 0);
				}

				//Update the status display with the correct percentage
				if (!Convert.ToBoolean((nSuccess + nFailed) % statusDiv))
				{
					float convertPercentage = (float)(100.0 * ((float)(nSuccess + nFailed) / (float)totalActiveEntries));
					ConvertMethods.utilities.UpdateConvertStatus(convertPercentage, totalActiveEntries);
				}
				
				//Continue until all entries are stored or last entry reached
				if ((cp.LastEntry != 0) && (iLibEntry == cp.LastEntry))
				{
					// Stops after the entry equal to cp.LastEntry has been handled, which after
					// the clamping above is always within the library.
					convert = false;
				}

				//Stop converting if the user presses the STOP key
				if (Utilities.CheckForAbortOperation() == 1)
				{
					opAborted = true;
					convert = false;
					operationStatus = CONVERT_ABORTED;
				}

				iLibEntry++;
			} while (convert);
            }
		    catch (System.Exception ex)
		    {
		        LibraryManagerHelper.LogErrors("ConvertToNistType.cs", "ConvertFromIcisToNist", ex.Message + Environment.NewLine + ex.StackTrace);
		        ConvertMethods.utilities.AddListString(CONVERT_ERROR, Convert.ToString("ERROR: Conversion Incomplete.", CultureInfo.CurrentCulture), 0);
		        operationStatus = CONVERT_ERROR;
            }


			// The source is closed before the NIST call here, the reverse of the ANDI order.
			Lap.LibClose(ref sourceFile);

			sio.nistms_search(MSSEARCH_TYPE.NO_MISTRES_HITS);

			//We have been informed to abort this operation leave now
			if (opAborted)
			{
				// The abort path has to dispose the structures itself because it returns before
				// the disposal at the end.
				sourceFile.Dispose();
				libRecord.Dispose();
				sourceFileIndex.Dispose();
				sourceFileEntryRecord.Dispose();
				return operationStatus;
			}

			if (nSuccess > 0)
			{
				ConvertMethods.utilities.UpdateConvertStatus(100.0f, totalActiveEntries);
			}

			ConvertMethods.DisplayConversionStatus(nSuccess);

			// Install requires InstallAction to equal exactly 1 in this method.
			if (cp.InstallAction == 1 && operationStatus == CONVERT_COMPLETED)
			{
				Utilities.InstallNISTLibrary(cp.TargetFile);
			}

			sourceFile.Dispose();
			libRecord.Dispose();
			sourceFileIndex.Dispose();
			sourceFileEntryRecord.Dispose();
			return operationStatus;
		}

		/// <summary>
		/// Converts entries from a Masslab library opened through MLap. Range handling matches the
		/// Lap path, but only local copies of first and last are clamped, so cp is left unchanged.
		/// sourceFile and the entry record are disposed on every return after a successful open.
		/// </summary>
		public static int ConvertFromMasslabToNist(ConvertParameters cp)
		{
			SEARCH_IO sio = new SEARCH_IO();
			MASS_SPECTRUM userMs = new MASS_SPECTRUM(10000, 140000);
			AUX_DATA aux_data = new AUX_DATA();

			//Open the Masslab library with the link to the masslab.dll
			LibIDStruct sourceFile;
			LibEntryStruct masslabEntryRecord = new LibEntryStruct();

			string opStatus = string.Empty;

			int totalActiveEntries;

			// On a failed open sourceFile is null, so only the entry record is disposed.
			if ((sourceFile = MLap.OpenMasslabLibrary(cp.SourceFile, READLIBRARY)) == null)
			{
				ConvertMethods.utilities.AddListString(CONVERT_ERROR, Convert.ToString("ERROR - Unable to open the MasLab file!", CultureInfo.CurrentCulture), 0);
				ConvertMethods.utilities.AddListString(STATUSTEXT, opStatus, 0);
				masslabEntryRecord.Dispose();
				return CONVERT_ERROR;
			}

			int operationStatus;

			int first = cp.FirstEntry;
			int last = cp.LastEntry;

			int iMASSLABLibSize = sourceFile.TotalEntries;

			// Example: with 75 entries, first 0 and last 0 become 1..75; first 3 and last 0 become
			// 3..75, so 73 entries are active.
			if (first == 0 && last == 0)
			{
				first = 1;
				last  = iMASSLABLibSize;
			}

			if ((last > iMASSLABLibSize) || (last == 0))
			{
				last = iMASSLABLibSize;
			}

			totalActiveEntries = last - first + 1;
			
			//Add the source to the target library if selected
			if (cp.ActionMode == REPLACE_LIBRARY)
			{				
				// As in the Lap path, only -2 and other negative results stop the run.
				operationStatus = Utilities.CreateNISTLibrary(cp.TargetFile, cp.Direction);
				if (operationStatus == -2)
				{
					// opStatus is still empty at this point, so the status text is cleared.
					ConvertMethods.utilities.AddListString(STATUSTEXT, opStatus, 0);
					MLap.CloseMasslabLibrary(ref sourceFile);
					sourceFile.Dispose();
					masslabEntryRecord.Dispose();
					return CONVERT_ERROR;
				}
				if (operationStatus < 0)
				{
					ConvertMethods.utilities.AddListString(CONVERT_ERROR, Convert.ToString("ERROR - Unable to create the NIST library!", CultureInfo.CurrentCulture), 0);
					ConvertMethods.utilities.AddListString(STATUSTEXT, opStatus, 0);
					MLap.CloseMasslabLibrary(ref sourceFile);
					sourceFile.Dispose();
					masslabEntryRecord.Dispose();
					return CONVERT_ERROR;
				}
			}

			//Open the target library
			if (Utilities.InitializeNIST(cp.TargetFile, null, ref sio) < 0)
			{
				ConvertMethods.utilities.AddListString(CONVERT_ERROR, Convert.ToString("ERROR - Unable to open the NIST library!", CultureInfo.CurrentCulture), 0);
				ConvertMethods.utilities.AddListString(STATUSTEXT, opStatus, 0);
				MLap.CloseMasslabLibrary(ref sourceFile);
				sourceFile.Dispose();
				masslabEntryRecord.Dispose();
				return CONVERT_ERROR;
			}

			sio.string_in = string_in;
			sio.userms = userMs;
			sio.aux_data = aux_data;

			opStatus = Convert.ToString("Started the conversion on ", CultureInfo.CurrentCulture) + Utilities.ConvertTime() + Convert.ToString(", please wait ...", CultureInfo.CurrentCulture);
			ConvertMethods.utilities.AddListString(CONVERT_ERROR, opStatus, 0);
			ConvertMethods.utilities.UpdateConvertStatus(0.0f, totalActiveEntries);

			//Go through the number of compounds saving each one in turn
			bool opAborted = false;
			int nSuccess = 0;
			int statusDiv = ConvertMethods.GetStatusDivision(totalActiveEntries);
			int iLibEntry = first == 0 ? 1 : first;
			int nFailed = 0;

			bool convert = true;
			operationStatus = 0;
            try {
		    
			do
			{
				// Bounded by the library size; the requested last entry is enforced by the stop
				// test below.
				if (iLibEntry < 0 || iLibEntry > iMASSLABLibSize)
				{
					convert = false;
				}
				else if (!Convert.ToBoolean(MLap.GetMasslabEntry(ref sourceFile, ref masslabEntryRecord, iLibEntry)))
				{
					convert = false;
				}
				else if (WriteConversionEntry.WriteNistEntryFromMasslab(ref sio, ref masslabEntryRecord))
				{
					// A nonzero result from GetMasslabEntry counts as a successful read; a write
					// that returns true counts as a success.
					nSuccess++;
				}
				else
				{
					opStatus = Convert.ToString("ERROR - Unable to write entry ", CultureInfo.CurrentCulture) + iLibEntry + Convert.ToString("!", CultureInfo.CurrentCulture);
					nFailed++;
					ConvertMethods.utilities.AddListString(CONVERT_ERROR, opStatus, 0);
				}

		
				//Update the status display with the correct percentage
				if (!Convert.ToBoolean((nSuccess + nFailed) % statusDiv))
				{
					float convertPercentage = (float)(100.0 * ((float)(nSuccess + nFailed) / (float)totalActiveEntries));
					ConvertMethods.utilities.UpdateConvertStatus(convertPercentage, totalActiveEntries);
				}
				
				//Continue until all entries are stored or last entry reached
				if ((last != 0) && (iLibEntry == last))
				{
					// Stops once the clamped last entry has been processed; after clamping last is
					// nonzero unless the library reports 0 entries.
					convert = false;
				}

				//Stop converting if the user presses the STOP key
				if (Utilities.CheckForAbortOperation() == 1)
				{
					opAborted = true;
					convert = false;
					operationStatus = CONVERT_ABORTED;
				}

				iLibEntry++;
			} while (convert);
            }
            catch (System.Exception ex)
            {
                LibraryManagerHelper.LogErrors("ConvertToNistType.cs", "ConvertFromMasslabToNist", ex.Message + Environment.NewLine + ex.StackTrace);
                ConvertMethods.utilities.AddListString(CONVERT_ERROR, Convert.ToString("ERROR: Conversion Incomplete.", CultureInfo.CurrentCulture), 0);
                operationStatus = CONVERT_ERROR;
            }
		
			// Closed before the NIST call and before disposal, so the close sees a live sourceFile
			// on every path.
			MLap.CloseMasslabLibrary(ref sourceFile);

			sio.nistms_search(MSSEARCH_TYPE.NO_MISTRES_HITS);

			//We have been informed to abort this operation leave now
			if (opAborted)
			{
				// The abort path disposes both objects here because it returns before the shared
				// disposal at the end.
				sourceFile.Dispose();
				masslabEntryRecord.Dispose();
				return operationStatus;
			}

			if (nSuccess > 0)
			{
				ConvertMethods.utilities.UpdateConvertStatus(100.0f, totalActiveEntries);
			}

			ConvertMethods.DisplayConversionStatus(nSuccess);

			// Any nonzero InstallAction triggers the install once the run has completed.
			if (cp.InstallAction != 0 && operationStatus == CONVERT_COMPLETED)
			{
				Utilities.InstallNISTLibrary(cp.TargetFile);
			}

			sourceFile.Dispose();
			masslabEntryRecord.Dispose();
			return operationStatus;
		}

		/// <summary>
		/// Converts entries from an AutoMass library through privateLibrary. Each entry's name,
		/// formula, CAS number, molecular weight and mass list are copied into LAP structures
		/// before being written. Returns CONVERT_ERROR without any message when privateLibrary is
		/// null. The loop starts at first as given, or 0 when converting all, rather than at 1.
		/// </summary>
		[CLSCompliant(false)]
		public static int ConvertFromAutoMassToNist(ConvertParameters cp, AxAmPrivateLibrary privateLibrary)
		{
			//Open the AutoMass library with the link to the AMPRIVATELIBRARY.OCX
			int operationStatus = CONVERT_ERROR;

			if (privateLibrary != null)
			{
				SEARCH_IO sio = new SEARCH_IO();
				MASS_SPECTRUM userMs = new MASS_SPECTRUM(10000, 140000);
				AUX_DATA aux_data = new AUX_DATA();

				LAPHeaderStruct sourceFileHeader = new LAPHeaderStruct();
				LAPIndexStruct sourceFileIndex = new LAPIndexStruct();
				LAPEntryStruct sourceFileEntryRecord = new LAPEntryStruct();

				string opStatus;

				int sourcePathLength = cp.SourceFile.Length;
				// Example: a 10-character path is passed as its first 6 characters; a path of 4 or
				// fewer characters is passed unchanged. Open takes the string by ref.
				string sourceFile = sourcePathLength > 4 ? cp.SourceFile.Substring(0, sourcePathLength - 4) : cp.SourceFile;

				int sourceFileEntries = 0;

				//Open the AutoMass library
				
				if (!privateLibrary.Open(ref sourceFile))
				{
					// A failed open adds no error line; it only clears the status text.
					ConvertMethods.utilities.AddListString(STATUSTEXT, Convert.ToString("", CultureInfo.CurrentCulture), 0);
					sourceFileHeader.Dispose();
					sourceFileIndex.Dispose();
					sourceFileEntryRecord.Dispose();
					return CONVERT_ERROR;
				}

				privateLibrary.GetEntriesNumber(ref sourceFileEntries);
				// The count from the control is stored in the header and serves as the loop's
				// upper bound.
				sourceFileHeader.Entries = sourceFileEntries;

				int totalActiveEntries;
				var first = cp.FirstEntry;
				var last = cp.LastEntry;

				//Check for the convert all flag.  If so reset the number of entries to convert
				if (first == 0 && last == 0)
				{
					// Unlike the other paths, first stays 0 when converting everything.
					first = 0;
					last  = sourceFileEntries;
				}
				//Check and reset last entry if greater than the number of valid entries in the source file
				if ((last > sourceFileEntries) || (last == 0))
				{
					last = sourceFileEntries;
				}

				// There is no +1 here: first 0 and last 40 give 40 active entries, which feeds
				// statusDiv and the percentage.
				totalActiveEntries = last - first;

				//Add the source to the target library if selected
				if (cp.ActionMode == REPLACE_LIBRARY)
				{				
					// As in the Lap path, only -2 and other negative results stop the run.
					operationStatus = Utilities.CreateNISTLibrary(cp.TargetFile, cp.Direction);
					if (operationStatus == -2)
					{
						ConvertMethods.utilities.AddListString(STATUSTEXT, Convert.ToString("", CultureInfo.CurrentCulture), 0);
						privateLibrary.Close();
						sourceFileHeader.Dispose();
						sourceFileIndex.Dispose();
						sourceFileEntryRecord.Dispose();
						return CONVERT_ERROR;
					}
					if (operationStatus < 0)
					{
						ConvertMethods.utilities.AddListString(CONVERT_ERROR, Convert.ToString("ERROR - Unable to create the NIST library!", CultureInfo.CurrentCulture), 0);
						ConvertMethods.utilities.AddListString(STATUSTEXT, Convert.ToString("", CultureInfo.CurrentCulture), 0);
						privateLibrary.Close();
						sourceFileHeader.Dispose();
						sourceFileIndex.Dispose();
						sourceFileEntryRecord.Dispose();
						return CONVERT_ERROR;
					}
				}

				//Open the target library
				if (Convert.ToBoolean(Utilities.InitializeNIST(cp.TargetFile, null, ref sio)))
				{
					// Here any nonzero InitializeNIST result is treated as failure, while the
					// other methods fail only on negative values.
					ConvertMethods.utilities.AddListString(CONVERT_ERROR, Convert.ToString("ERROR - Unable to open the NIST library!", CultureInfo.CurrentCulture), 0);
					ConvertMethods.utilities.AddListString(STATUSTEXT, Convert.ToString("", CultureInfo.CurrentCulture), 0);
					privateLibrary.Close();
					sourceFileHeader.Dispose();
					sourceFileIndex.Dispose();
					sourceFileEntryRecord.Dispose();
					return CONVERT_ERROR;
				}

				sio.string_in = string_in;
				sio.userms = userMs;
				sio.aux_data = aux_data;

				opStatus = Convert.ToString("Started the conversion on ", CultureInfo.CurrentCulture) + Utilities.ConvertTime() + Convert.ToString(", please wait ...", CultureInfo.CurrentCulture);
				ConvertMethods.utilities.AddListString(CONVERT_ERROR, opStatus, 0);

				//Go through the number of compounds saving each one in turn
				bool opAborted = false;
				int nSuccess = 0;
				int statusDiv = ConvertMethods.GetStatusDivision(totalActiveEntries);
				int nFailed = 0;
				bool convert = true;

				// Starts as completed; only an abort or an exception changes it.
				operationStatus = CONVERT_COMPLETED;
				
				// A negative first is raised to 0.
				int iLibEntry = first < 0 ? 0 : first;

				// These values are reused across entries and overwritten by each successful Get
				// call.
				int casNumber = 0;
				int molecularWeight = 0;
				// Vfa starts at 0 and accumulates across every entry in the run. The Flags
				// characters and MassList values are set once here and shared by all entries
				// written.
				sourceFileIndex.Vfa = 0;

				sourceFileIndex.Flags[0] = '0'; 
				sourceFileIndex.Flags[1] = '0';
				sourceFileIndex.Flags[2] = '0';
				sourceFileIndex.Flags[3] = '0';

				for (int i = 0; i < INDEXMASSES; i++)
				{
					sourceFileIndex.MassList[i] = 100;
				}

				try
				{
					do
					{
						
						string compoundName = string.Empty;
						string formula = string.Empty;

						// With last equal to Entries, this bound lets indices 0 through Entries be
						// attempted.
						if (iLibEntry < 0 || iLibEntry > sourceFileHeader.Entries)
						{
							convert = false;
						}
						else
						{
							// In a do-while, continue jumps straight to the loop condition;
							// convert is already false, so one failed field ends the whole run
							// without counting, progress or the increment.
							if (!privateLibrary.GetName(iLibEntry, ref compoundName))
							{
								convert = false;
								continue;
							}
							else
							{
								sourceFileEntryRecord.Name = compoundName;
								// Length fields come from the .NET string length, cast to short.
								sourceFileEntryRecord.NameLength = (short)sourceFileEntryRecord.Name.Length;
							}
							if (!privateLibrary.GetFormula(iLibEntry, ref formula))
							{
								convert = false;
								continue;
							}
							else
							{
								sourceFileEntryRecord.Formula = formula;
								sourceFileEntryRecord.FormulaLength = (short)sourceFileEntryRecord.Formula.Length;
							}
							if (!privateLibrary.GetCASNumber(iLibEntry, ref casNumber))
							{
								convert = false;
								continue;
							}
							else
							{
								sourceFileEntryRecord.CasNumber = casNumber;
							}
							if (!privateLibrary.GetMolecularWeight(iLibEntry, ref molecularWeight))
							{
								convert = false;
								continue;
							}
							else
							{
								sourceFileIndex.MolWeight = molecularWeight;
							}
							// intensityMax is reset for each entry and becomes its NormInts.
							int intensityMax = 0;
							object massList = null;
							if (privateLibrary.GetMassList(iLibEntry, ref massList))
							{
								// The mass list is a flat int array alternating mass and
								// intensity. For example, {50, 999, 51, 120} gives two pairs, (50,
								// 999) and (51, 120).
								int[] massListArray = (int[])massList;
								long nPeaks = massListArray.Length/2;
								MIPairs[] masses = new MIPairs[nPeaks];

								for(int i = 0; i < massListArray.Length; i+=2)
								{
									masses[i/2].lMass = massListArray[i];
									masses[i/2].lIntensity = massListArray[i + 1];
								}

								if (nPeaks > 255)
								{
									// Only the first 255 pairs, in the order returned, are copied
									// into the record.
									nPeaks = 255;
								}

								// Peaks is reset because the same record is reused for every
								// entry; it ends equal to the number of pairs copied.
								sourceFileEntryRecord.Peaks = 0;
								
								for (int i = 0; i < nPeaks; i++)
								{
									// Casting to short wraps any value outside -32768..32767,
									// since the cast is unchecked.
									sourceFileEntryRecord.SetMasses((short)masses[i].lMass, i);
									sourceFileEntryRecord.SetIntensities((short)masses[i].lIntensity, i);

									// The maximum is taken over the stored short intensities. In
									// the example above, 999 becomes NormInts.
									if (sourceFileEntryRecord.Intensities[i] > intensityMax)
									{
										intensityMax = sourceFileEntryRecord.Intensities[i];
									}

									sourceFileEntryRecord.Peaks += 1;
								}
							}
							else
							{
								convert = false;
								continue;
							}

							// Example: an entry with 10 peaks adds 10 × 4 × 8 = 320 to Vfa, on top
							// of the total from earlier entries.
							sourceFileIndex.Vfa += sourceFileEntryRecord.Peaks * 4 * INDEXMASSES;
							sourceFileEntryRecord.NormInts = (short)intensityMax;
							// CountedStrings and UserPtr are given the same fixed values for every
							// entry.
							sourceFileEntryRecord.CountedStrings = 2;
							sourceFileEntryRecord.UserPtr = 0;
							// A write failure is counted and reported, and the loop continues with
							// the next entry.
							if (WriteConversionEntry.WriteNistEntryFromAutoMass(ref sio, ref sourceFileIndex, ref sourceFileEntryRecord))
							{
								nSuccess++;
							}
							else
							{
								nFailed++;

								ConvertMethods.utilities.AddListString(CONVERT_ERROR, Convert.ToString("ERROR - Unable to write entry", CultureInfo.CurrentCulture) + iLibEntry, 0);
							}
						}

						//Update the status display with the correct percentage
						if (!Convert.ToBoolean((nSuccess + nFailed) % statusDiv))
						{
							float convertPercentage = (float)(100.0 * ((float)(nSuccess + nFailed) / (float)totalActiveEntries));
							ConvertMethods.utilities.UpdateConvertStatus(convertPercentage, totalActiveEntries);
						}
				
						//Continue until all entries are stored or last entry reached
						if ((last != 0) && (iLibEntry == last))
						{
							// Stops after index last has been handled; if the range check above
							// has already ended the run, this changes nothing.
							convert = false;
						}

						//Stop converting if the user presses the STOP key
						if (Convert.ToBoolean(Utilities.CheckForAbortOperation()))
						{
							opAborted = true;
							convert = false;
							operationStatus = CONVERT_ABORTED;
						}

						iLibEntry++;
					} while (convert);
				}
				catch (System.Exception ex)
				{
					LibraryManagerHelper.LogErrors("ConvertToNistType.cs", "ConvertFromAutoMassToNist", ex.Message + Environment.NewLine + ex.StackTrace);
					ConvertMethods.utilities.AddListString(CONVERT_ERROR, Convert.ToString("ERROR: Conversion Incomplete.", CultureInfo.CurrentCulture), 0);
					operationStatus = CONVERT_ERROR;
				}

				// Called after the try/catch, so the control is closed on completion, abort and
				// exception alike.
				privateLibrary.Close();
			
				// As in the other paths, the NIST call runs after the source is closed.
				sio.nistms_search(MSSEARCH_TYPE.NO_MISTRES_HITS);

				//We have been informed to abort this operation leave now
				if (opAborted)
				{
					// The abort path disposes the three structures here because it returns before
					// the shared disposal below.
					sourceFileHeader.Dispose();
					sourceFileIndex.Dispose();
					sourceFileEntryRecord.Dispose();
					return operationStatus;
				}
				
				if (nSuccess > 0)
				{
					ConvertMethods.utilities.UpdateConvertStatus(100.0f, totalActiveEntries);
				}

				ConvertMethods.DisplayConversionStatus(nSuccess);

				// Any nonzero InstallAction triggers the install once the run has completed.
				if (cp.InstallAction != 0 && operationStatus == CONVERT_COMPLETED)
				{
					Utilities.InstallNISTLibrary(cp.TargetFile);
				}

				sourceFileHeader.Dispose();
				sourceFileIndex.Dispose();
				sourceFileEntryRecord.Dispose();
				return operationStatus;
			}
			// Reached only when privateLibrary is null, returning the initial CONVERT_ERROR.
			return operationStatus;
		}
	}
}
