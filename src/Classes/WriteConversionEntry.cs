using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Text;
using ThermoFisher.Foundation.Mlap;
using ThermoFisher.Foundation.Lap;
using LibraryManager;

namespace LibraryManager.Classes
{
    public class WriteConversionEntry
    {
        #region member variables
        /// <summary>
        /// This caps the peak arrays for ICIS-to-CDF conversion. The Masslab-to-NIST path also uses
        /// it as the divisor when it rescales intensities to 999.
        /// </summary>
        const int MAXPEAKS = 255;
        const int MAX_MASSLAB_PEAKS = 50;            
        const int MAX_NUM_REPLICATES = 10;
        /// <summary>
        /// The full-scale intensity written for ICIS and CDF entries, which is the largest value a
        /// signed 16-bit field can hold.
        /// </summary>
        const int LONGNORMALIZE = 32767;            
        /// <summary>
        /// The number of index masses in an ICIS index record. All of them are cleared before a new
        /// index is built.
        /// </summary>
        const int INDEXMASSES = 8;
        const int NISTMSMAXPEAKS = 800;

        const int TRUE = 1;
        const int FALSE = 0;

        #endregion member variables


        /// <summary>
        /// Comparer function:  sorts the MI (mass/Intensity) list by mass
        /// </summary>        
        public static int SortByMasses(
            Object list1,
            Object list2)
        {
            MIList lp1 = (MIList)list1;
            MIList lp2 = (MIList)list2;
            if (lp1.Mass > lp2.Mass) return 1;
            if (lp1.Mass < lp2.Mass) return -1;
            return 0;
        }
        /// <summary>
        /// Comparer function:  sorts by mass only, as it has to be passed 
        /// into a nistms dll for searching later
        /// </summary>        
        public static int SortByMasses(MIList list1, MIList list2)
        {          
            if (list1.Mass > list2.Mass) return 1;
            if (list1.Mass < list2.Mass) return -1;
            return 0;
        }

        /// <summary>
        /// Converter from the ICIS (FT) Library structure to the CDF Library structure
        /// </summary>
        /// <param name="cdffile"></param>
        /// <param name="index"></param>
        /// <param name="entry"></param>
        /// <param name="entryNumber"></param>
        /// <returns></returns>
        public static int WriteAndiEntryFromIcis(
            ANDIFile cdffile,
            LAPIndexStruct index,
            LAPEntryStruct entry,
            int entryNumber)
        {
            ANDILibEntry libentry = new ANDILibEntry();
            float maxpeak = 0;
            // The arrays hold MAXPEAKS (255) slots, and peaks are copied by index without a bound
            // check, so an entry with more than 255 peaks overruns them.
            libentry.mass = new int[MAXPEAKS];
            libentry.intensity = new int[MAXPEAKS];

            // we write the library entry first time through
            if (entry != null)
            {
                float sqabund;
                short abund,mass;
                int peakindex, totalpeaks, bestindex;
                if (entry.Peaks > 0)
                {
                    totalpeaks = entry.Peaks;
                    for (peakindex = 0; peakindex < totalpeaks; peakindex++)
                    {
                        abund = entry.GetIntensities(peakindex);
                        mass = entry.GetMasses(peakindex);
                        // Peaks are weighted by intensity squared over mass, so a peak of 100 at
                        // mass 50 scores 200 and a peak of 100 at mass 200 scores 50. This first
                        // pass only finds the largest weighted value so the second pass can scale
                        // against it.
                        sqabund = (float)abund *
                                  (float)abund /
                                  (float)mass;
                        maxpeak = Math.Max(sqabund,maxpeak);
                    }
                    for (bestindex = 0; bestindex < totalpeaks; bestindex++)
                    {
                        abund = entry.GetIntensities(bestindex);
                        mass = entry.GetMasses(bestindex);
                        sqabund = (float)abund *
                                  (float)abund /
                                  (float)mass;
                        libentry.mass[bestindex] = mass;
                        // Each weighted value is scaled so the largest becomes LONGNORMALIZE
                        // (32767). For example, weights of 200 and 50 give 32767 and 8191. If
                        // every intensity is zero, maxpeak stays 0 and the division is by zero.
                        libentry.intensity[bestindex] = (short)(LONGNORMALIZE * (double)sqabund/maxpeak);
                    }
                }
                string formula = entry.Formula;
                if (!String.IsNullOrEmpty(formula))
                {
                    // strip the formula of all '.' characters
                    libentry.Formula = "";
                    StringBuilder bldr = new StringBuilder();
                    for (int i = 0; i < formula.Length; i++)
                    {
                        if (formula[i] != '.')
                        {
                            bldr.Append(formula[i]);
                        }
                    }
                    libentry.Formula = bldr.ToString();
                }
                // the rest is easy                
                libentry.CasNumber = entry.CasNumber;
                libentry.EntryNumber = entryNumber;
                libentry.Peaks = entry.Peaks;
                if (index != null)
                {
                    libentry.Weight = index.MolWeight;
                }
                libentry.Name = entry.Name;
            }
            if (cdffile != null)
            {
                // On success the return value is whatever the CDF writer returns from
                // WriteLibraryEntry, not the entryNumber passed in. It is 0 when there is no file.
                entryNumber = cdffile.WriteLibraryEntry(libentry);
            }
            else
            {
                entryNumber = 0;
            }
            return entryNumber;
        }

        /// <summary>
        /// Converter from the Masslab library structure to the CDF Library structure
        /// </summary>
        /// <param name="entry"></param>
        /// <param name="cdffile"></param>
        /// <param name="entryNumber"></param>
        /// <returns></returns>        

        public static bool WriteAndiEntryFromMasslab(
            ANDIFile cdffile,
            LibEntryStruct entry,
            int entryNumber)
        {            
            // NOTE:  Masslab options do not account for replicates.
            ANDILibEntry libentry = new ANDILibEntry();
            int peaks = 0;
            libentry.mass = new int [MAX_MASSLAB_PEAKS];
            libentry.intensity = new int[MAX_MASSLAB_PEAKS];
            // we write the library entry first time through
            if (entry != null)
            {
                if (entry.NumberPeaks > 0)
                 {
                    peaks = 0;
                    for (int i = 0; i < entry.NumberPeaks; i++)
                    {
                        // Peaks with zero mass or zero intensity are dropped, so the written peak
                        // count can be smaller than NumberPeaks. At most MAX_MASSLAB_PEAKS (50)
                        // peaks fit.
                        if (entry.Mass[i] > 0 &&
                            entry.Intensity[i] > 0)
                        {
                            libentry.mass[peaks] = entry.Mass[i];
                            libentry.intensity[peaks] = entry.Intensity[i];
                            peaks++;
                        }
                    }
                }                
                libentry.CasNumber = entry.CasNumber;
                libentry.EntryNumber = entryNumber;
                libentry.Peaks = peaks;
                libentry.Weight = entry.Weight;  
                libentry.Name = entry.Name.ToString();
                libentry.Formula = entry.Formula;
 
 
                // The method returns true whether or not a file was given, and also when the entry
                // is null.
                if (cdffile != null)
                {
                    cdffile.WriteLibraryEntry(libentry);
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Converter from the NIST library structure to the CDF Library structure
        /// </summary>
        /// <param name="cdffile"></param>
        /// <param name="pio"></param>
        /// <param name="entryNumber"></param>     
        /// <param name="replicates"></param>
        /// <returns></returns>

        public static bool WriteAndiEntryFromNist(
            ANDIFile cdffile,
            ref NISTMSCL2.SEARCH_IO pio, 
            ref int entryNumber,
            int replicates)
        {
             NISTMSCL2.AUX_DATA aux;
            NISTMSCL2.MASS_SPECTRUM ms;
            ANDILibEntry libentry = new ANDILibEntry();
            int index;
            int peaks=0;
            aux    = pio.aux_data;
            ms     = pio.libms;
            
       

            // Only the case where both are null is rejected. If ms alone is null, the ms.num_peaks
            // read below dereferences it.
            if ((aux==null) && (ms==null))
            {
                return false;
            }
  
            // fill in the spectra & other info
            
            libentry.mass = new int[NISTMSMAXPEAKS];
            libentry.intensity = new int[NISTMSMAXPEAKS];

            if (ms.num_peaks > 0)
             {
                peaks = 0;
                for (index = 0; index < (int)ms.num_peaks; index++)
                {
                    // Zero peaks are skipped so that only real mass and intensity pairs reach the
                    // CDF entry.
                    if (ms.mass[index] > 0 && 
                        ms.abund[index] > 0)
                    {
                        libentry.mass[peaks] = (int)ms.mass[index];
                        libentry.intensity[peaks] = (int)ms.abund[index];
                        peaks++;
                    }
                }
            }                
            if (aux != null)
            {
                libentry.CasNumber = aux.casno;
                libentry.Weight = aux.mw;  
                libentry.Name = aux.name;
                libentry.Formula = aux.formula;
             }
            libentry.EntryNumber = entryNumber;
            libentry.Peaks = peaks;
            if (cdffile != null)
            {
                cdffile.WriteLibraryEntry(libentry);
            }


            // now check for replicates

            if (replicates > 0)
            {
                // Each nonzero replicate location is read back into the same pio and written by a
                // recursive call with replicates set to 0. Passing 0 keeps replicates of
                // replicates from being followed. Reading overwrites pio, so the primary entry's
                // data is gone after this loop.
                for (index = 0; index < MAX_NUM_REPLICATES; index++)
                {
                    if (pio.aux_data.rep_locs[index].loc != 0)
                    {
                        NISTMSCL2.RECLOC readloc = pio.aux_data.rep_locs[index];
                        Utilities.ReadNISTEntry(ref pio, readloc);
                        // The caller's entryNumber advances once for each replicate before it is
                        // written, so each replicate follows its primary entry and the next
                        // primary entry gets a number after all of its replicates.
                        entryNumber = entryNumber + 1;
                        WriteAndiEntryFromNist(cdffile, ref pio, ref entryNumber, 0);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Converter from the CDF Library structure to the ICIS (FT) LIBRARY structure
        /// </summary>
        /// <param name="entry"></param>
        /// <param name="lap"></param>
        /// <param name="lheader"></param>
        /// <returns></returns>
        public static bool WriteIcisEntryFromAndi(
            ANDILibEntry entry,
            LAPFileStruct lap,
            LAPHeaderStruct lheader)
        {                        
            LAPEntryStruct lapEntry = new LAPEntryStruct();
            LAPIndexStruct lapIndex = new LAPIndexStruct();
            
            // Fill in the standard items in the index & LapEntry

            if (!String.IsNullOrEmpty(entry.Name) && 
                !String.IsNullOrEmpty(entry.CasName) &&
                ((entry.Name.Length + entry.CasName.Length) < 251) ) { 
                lapEntry.Name = entry.Name + " | " + entry.CasName;
            }
            else if (!String.IsNullOrEmpty(entry.Name)) { 
                    lapEntry.Name = entry.Name;
            }
            else if (!String.IsNullOrEmpty(entry.CasName)) {
                lapEntry.Name = entry.CasName;
            }
            // This throws if neither Name nor CasName is set, because lapEntry.Name is never
            // assigned then.
            lapEntry.NameLength = (short)lapEntry.Name.Length;
            if (!String.IsNullOrEmpty(entry.OtherName1) && 
                ((lapEntry.NameLength + entry.OtherName1.Length) < 251)) { 
                // Appended to the running name, so the CAS name stays.
                lapEntry.Name = lapEntry.Name + " | " + entry.OtherName1;
                // The +1 counts the terminating null.
                lapEntry.NameLength = (short)(lapEntry.Name.Length + 1);  // for null terminatingt he string
               }
            if (!String.IsNullOrEmpty(entry.OtherName2) && 
                ((lapEntry.NameLength + entry.OtherName2.Length) < 251)) { 
                // Like the line above, OtherName2 is appended to the names before it.
                lapEntry.Name = lapEntry.Name + " | " + entry.OtherName2;
                lapEntry.NameLength = (short)(lapEntry.Name.Length + 1);
            }
            lapEntry.Formula = entry.Formula;
            int totpeaks = entry.Peaks;
            lapEntry.Peaks = (short)totpeaks;
            // Convert.ToInt32 throws on a CAS value that is not numeric.
            lapEntry.CasNumber = Convert.ToInt32(entry.CasNumber);
            lapEntry.NormInts  = (short)LONGNORMALIZE;
            lapEntry.CountedStrings = 2;
            lapEntry.UserPtr = 0;
            // This throws when Formula is null, or when its length plus the terminator is over
            // 127.
            lapEntry.FormulaLength = (short)Convert.ToSByte(lapEntry.Formula.Length + 1);

            // Since the entry has new information, the index compound name
            // is a consdolidation of the information on the library entry

            lapIndex.MolWeight = (Int32)entry.Weight;
            // The four index flags are always written as the character '0'.
            lapIndex.Flags[0] = '0';
            lapIndex.Flags[1] = '0';
            lapIndex.Flags[2] = '0';
            lapIndex.Flags[3] = '0';

            // reorganize the peaks
            if (lheader != null)
                lheader.Entries = entry.EntryNumber;
            
            float[] masses = new float[totpeaks];
            int[] intensities = new int[totpeaks];
            for(int i = 0;i < totpeaks; i++)
            {
                masses[i] = entry.mass[i];
                intensities[i] = entry.intensity[i];
            }

            // The three Lap steps must run in this order. CreateMwi fills the entry's mass and
            // intensity data, CreatePresearch builds the index from that entry, and LibAppend
            // writes both. Any step that fails stops the chain.
            if(!Convert.ToBoolean(Lap.CreateMwi(ref lapEntry, totpeaks, masses, intensities))) {
                // Every path disposes the entry and index built here. lap is the caller's open
                // library, which the caller keeps using for the next entry and closes itself.
                lapEntry.Dispose();
                lapIndex.Dispose();
                return false;
            }
            if(!Convert.ToBoolean(Lap.CreatePresearch(ref lapIndex, ref lapEntry))) {
                lapEntry.Dispose();
                lapIndex.Dispose();
                return false;
            }
            if(!Convert.ToBoolean(Lap.LibAppend(ref lap, ref lheader, ref lapEntry, ref lapIndex))) {
                lapEntry.Dispose();
                lapIndex.Dispose();
                return false;
            }
            lapEntry.Dispose();
            lapIndex.Dispose();
            return true;
        }

        /// <summary>
        /// Converter from the Masslab library structure to the ICIS (FT) LIBRARY structure
        /// </summary>
        /// <param name="entry"></param>
        /// <param name="lap"></param>
        /// <param name="lheader"></param>
        /// <returns></returns>
        public static bool WriteIcisEntryFromMasslab(
            LibEntryStruct entry,
            LAPFileStruct lap,
            ref LAPHeaderStruct lheader)
        {
            LAPEntryStruct lapEntry = new LAPEntryStruct();
            LAPIndexStruct lapIndex = new LAPIndexStruct();
            int peakindex, totpeaks;
            // we write the library entry first time through
            if (entry != null)
            {                
                totpeaks = entry.NumberPeaks;                
                lapEntry.Name = entry.Name;
                lapEntry.Formula = entry.Formula;
                lapEntry.Peaks = (short)totpeaks;
                lapEntry.CasNumber = entry.CasNumber;
                lapEntry.NormInts = (short)LONGNORMALIZE;
                lapEntry.CountedStrings = 2;
                lapEntry.UserPtr = 0;
                // The formula length goes through Convert.ToSByte, so a formula longer than 126
                // characters throws.
                lapEntry.FormulaLength = (short)Convert.ToSByte(lapEntry.Formula.Length + 1);
                lapEntry.NameLength = (short)(lapEntry.Name.Length + 1);

                // Since the entry has new information, the index compound name
                // is a consdolidation of the information on the library entry
                lapIndex.MolWeight = entry.Weight;
                lapIndex.Flags[0] = '0';
                lapIndex.Flags[1] = '0';
                lapIndex.Flags[2] = '0';
                lapIndex.Flags[3] = '0';
                // reorganize the peaks
                if (lheader != null)
                    lheader.Entries = entry.EntryNumber;
                
                float[] masses = new float[totpeaks];
                int[] intensities = new int[totpeaks];
                for (peakindex = 0; peakindex < totpeaks; peakindex++)
                {
                    masses[peakindex] = entry.Mass[peakindex];
                    intensities[peakindex] = entry.Intensity[peakindex];
                }
                // The peak count comes from lapEntry.Peaks, which was cast to short from
                // NumberPeaks.
                if(!Convert.ToBoolean(Lap.CreateMwi(ref lapEntry, lapEntry.Peaks,masses, intensities))) {
                    lapEntry.Dispose();
                    lapIndex.Dispose();
                    return false;
                }
                if(!Convert.ToBoolean(Lap.CreatePresearch(ref lapIndex, ref lapEntry))) {
                    lapEntry.Dispose();
                    lapIndex.Dispose();
                    return false;
                }              
                if(!Convert.ToBoolean(Lap.LibAppend(ref lap, ref lheader, ref lapEntry, ref lapIndex))) {
                    lapEntry.Dispose();
                    lapIndex.Dispose();
                    return false;
                }
                lapEntry.Dispose();
                lapIndex.Dispose();
                
            }            
            return true;
        }

        /// <summary>
        /// Converter from the NIST library structure to the ICIS (FT) LIBRARY structure
        /// </summary>
        /// <param name="searchIO"></param>
        /// <param name="lap"></param>
        /// <param name="lheader"></param>
        /// <param name="entryNumber"></param>
        /// <param name="replicates"></param>
        /// <returns></returns>
        public static bool WriteIcisEntryFromNist(ref NISTMSCL2.SEARCH_IO searchIO,
                                                  LAPFileStruct lap,
                                                  ref LAPHeaderStruct lheader,
                                                  ref  int entryNumber,
                                                  int replicates)
        {
            LAPIndexStruct lapIndex = new LAPIndexStruct();
            LAPEntryStruct lapEntry = new LAPEntryStruct();
            NISTMSCL2.AUX_DATA aux;
            NISTMSCL2.MASS_SPECTRUM ms;
            float[] masses = new float[NISTMSMAXPEAKS];
            int[] intensities = new int[NISTMSMAXPEAKS];
            int writepeaks = 0;
            int maxintensity = 0;
            aux = searchIO.aux_data;
            ms = searchIO.libms;

            if ((aux == null) && (ms == null))
            {
                return false;
            }
            int peakindex;
            // Every mass and intensity slot, up to MAXPEAKS, is cleared first so that slots beyond
            // the written peaks hold 0.
            for (peakindex = 0; peakindex < MAXPEAKS; peakindex++)
            {
                lapEntry.SetMasses(0, peakindex);
                lapEntry.SetIntensities(0, peakindex);
            }
            for (peakindex = 0; peakindex < INDEXMASSES; peakindex++)
                lapIndex.MassList[peakindex] = 0;
            if (aux != null)
             {
                if(!string.IsNullOrEmpty(aux.name)) 
                {
                    // NameLength here excludes the terminator, unlike the Masslab path, which adds
                    // 1.
                    lapEntry.NameLength = (short)aux.name.Length;
                    lapEntry.Name = aux.name;                    
                }
                if (!string.IsNullOrEmpty(aux.formula))
                {
                    lapEntry.FormulaLength=(short)aux.formula.Length;
                    lapEntry.Formula = aux.formula;
                }
                lapEntry.CasNumber = aux.casno;
                lapIndex.MolWeight = (int)aux.mw;
            }
           
            // add the synonyms
            if (searchIO.aux_data.num_synonyms > 0)
            {
                peakindex = 0;
                // The synonyms come one after another, each ended by a null character.
                string[] synonyms = searchIO.aux_data.synonyms.Split('\0');
                // Each counted synonym is appended in turn until the next one would bring the
                // name to 251 characters. For example, a 10-character name plus two 100-character
                // synonyms is 113 after one append and 216 after two.
                while (lapEntry.Name.Length < 251)
                {
                    if (lapEntry.Name.Length + synonyms[peakindex].Length >= 251)
                        break;
                    lapEntry.Name += " | " + synonyms[peakindex];
                    lapEntry.NameLength = (short)lapEntry.Name.Length;
                    peakindex++;
                    if (peakindex >= searchIO.aux_data.num_synonyms)
                        break;
                }
            }

            lapEntry.CountedStrings = 1;
            lapEntry.UserPtr = 0;
            // NormInts is reset here and set to the largest raw abundance before CreateMwi, then
            // raised to LONGNORMALIZE afterwards. CreateMwi therefore sees the source scale.
            lapEntry.NormInts = 0;
            lapIndex.Flags[0] = '0';
            lapIndex.Flags[1] = '0';
            lapIndex.Flags[2] = '0';
            lapIndex.Flags[3] = '0';

            if (ms.num_peaks > 0)
            {
                peakindex = 0;
                int totalpeaks = (int)ms.num_peaks;
                writepeaks = 0;
                maxintensity = 0;
                for (peakindex = 0; peakindex < totalpeaks; peakindex++)
                {
                    // Zero peaks are skipped, so writepeaks counts only the peaks actually copied.
                    // At most NISTMSMAXPEAKS (800) fit.
                    if (ms.mass[peakindex] > 0 &&
                        ms.abund[peakindex] > 0)
                    {
                        masses[writepeaks] = ms.mass[peakindex];
                        intensities[writepeaks] = (int)ms.abund[peakindex];
                        if ((int)ms.abund[peakindex] > maxintensity)
                            maxintensity = (int)ms.abund[peakindex];
                        writepeaks++;
                    }
                }
            }

            lapEntry.NormInts  = (short)maxintensity;
            // reorganize the peaks
            
            if (lheader!=null)
                lheader.Entries = entryNumber;
            if (!Convert.ToBoolean(Lap.CreateMwi(ref lapEntry, writepeaks, masses, intensities)))
            {
                lapEntry.Dispose();
                lapIndex.Dispose();
                return false;
            }
            lapEntry.NormInts = (short)LONGNORMALIZE;

            if (!Convert.ToBoolean(Lap.CreatePresearch(ref lapIndex, ref lapEntry)))
            {
                lapEntry.Dispose();
                lapIndex.Dispose();
                return false;
            }
            // With no header the entry is built but not appended, yet the method still returns
            // true.
            if (lheader != null)
            { 
                if (!Convert.ToBoolean(Lap.LibAppend(ref lap, ref lheader, ref lapEntry, ref lapIndex)))
                {
                    lapEntry.Dispose();
                    lapIndex.Dispose();
                    return false;
                }
            }
            if(replicates == 0)
            {
                lapEntry.Dispose();
                lapIndex.Dispose();
                return true;
            }
            // Each replicate is read into searchIO and then appended through a recursive call with
            // replicates set to 0, which stops deeper recursion. The shared entry counter advances
            // once per replicate.
            for (peakindex = 0; peakindex < MAX_NUM_REPLICATES; peakindex++)
            {
                if (searchIO.aux_data.rep_locs[peakindex].loc != 0)
                {
                    NISTMSCL2.RECLOC readloc = searchIO.aux_data.rep_locs[peakindex];
                    Utilities.ReadNISTEntry(ref searchIO, readloc);
                    WriteIcisEntryFromNist(ref searchIO, lap, ref lheader, ref entryNumber, 0);
                    entryNumber++;
                }
            }
            lapEntry.Dispose();
            lapIndex.Dispose();
            return true;
        }

        /// <summary>
        /// Converter from the CDF Library structure to the Masslab library structure
        /// </summary>
        /// <param name="id"></param>
        /// <param name="entryNumber"></param>
        /// <param name="entry"></param>
        /// <returns></returns>        

        public static bool WriteMasslabEntryFromAndi(
            ref LibIDStruct id,
            int entryNumber,
            ANDILibEntry entry)
        {
            bool success = false;
            // write the entry first.  This next section creates the Master entry in memory 
            // as we don't know if it will be the best
            if (entry != null)
            {
                LibEntryStruct lent = new LibEntryStruct();
                int i;
                int totalpeaks = entry.Peaks;
                MassListStruct[] lpmasses = new MassListStruct[totalpeaks];
                lent.Name = entry.Name;
                lent.Formula = entry.Formula;
                lent.Weight = (int)entry.Weight;
                lent.CasNumber = (int)entry.CasNumber;
                for (i = 0; i < totalpeaks; i++)
                {
                    lpmasses[i] = new MassListStruct();
                    lpmasses[i].Mass = entry.mass[i];
                    lpmasses[i].Intensity = entry.intensity[i];
                }
                try
                {
                    // ProcessMiPairs must return TRUE (1). Any other result reaches the check
                    // below, which disposes lent and throws.
                    if (MLap.ProcessMiPairs(ref lpmasses, totalpeaks, entryNumber, ref lent) == TRUE) 
                    {
                        success = true;
                    }
                }
                catch (Exception e)
                {
                    lent.Dispose();
                    // Only the inner stack trace survives as the message; the original exception
                    // type is lost.
                    throw new Exception(e.StackTrace);                    
                }
                // This runs only when ProcessMiPairs returned, so lent is disposed once and the
                // exception thrown in catch is the one that reaches the caller.
                if (!success)
                {
                    lent.Dispose();
                    throw new Exception("Memory Allocation Error");
                }                    
               
                // The entry counts as written only when the put succeeds.
                success = (MLap.PutMasslabEntry(ref id, lent, 0) == TRUE);
                lent.Dispose();
            }
            return success;
        }

        /// <summary>
        /// Converter from the ICIS (FT) Library structure to the Masslab library structure
        /// </summary>
        /// <param name="id"></param>
        /// <param name="entryNumber"></param>
        /// <param name="index"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        public static int WriteMasslabEntryFromIcis(
            LibIDStruct id,
            int entryNumber,
            LAPIndexStruct index,
            LAPEntryStruct entry)
        {
            // write the entry first.  This next section creates the Master entry in memory 
            // as we don't know if it will be the best
            int succ = 0;

            if (entry!=null)
            {
                LibEntryStruct lent = new LibEntryStruct();
                int totalpeaks = entry.Peaks;
                MassListStruct[] lpmasses = new MassListStruct[totalpeaks];
                float sqabund;
                float maxpeak = 0;
                short abund,mass;
                lent.Weight = 0;
                lent.CasNumber = 0;
                string formula = entry.Formula;
                if (!String.IsNullOrEmpty(formula))
                {
                    // strip the formula of all '.' characters
                    StringBuilder bldr;
                    lent.Formula = "";
                    bldr =new StringBuilder();
                    for (int i = 0; i < formula.Length; i++)
                    {
                        if (formula[i] != '.')
                        {
                            bldr.Append(formula[i]);
                        }
                    }
                    lent.Formula = bldr.ToString();
                }


                lent.Name = entry.Name;
                if (index != null)
                {
                    lent.Weight = index.MolWeight;
                }
                lent.CasNumber = entry.CasNumber;
                for (int i = 0; i < totalpeaks; i++)
                {
                    abund = entry.GetIntensities(i);
                    mass = entry.GetMasses(i);
                    // This uses the same squared-over-mass weighting as the CDF path, but scales
                    // the largest peak to 100. For example, weights of 200 and 50 become 100 and
                    // 25.
                    sqabund = (float)abund * (float)abund/(float)mass;
                    maxpeak = Math.Max(sqabund,maxpeak);
                }
                for (int i = 0; i < totalpeaks; i++)
                {
                    abund = entry.GetIntensities(i);
                    mass = entry.GetMasses(i);
                    sqabund = (float)abund * (float)abund / (float)mass;
                    lpmasses[i] = new MassListStruct();
                    lpmasses[i].Mass = mass;
                    lpmasses[i].Intensity = (int)(100d * sqabund/maxpeak);
                }
                try
                {
                    // ProcessMiPairs returning 0 is treated as an allocation failure after the
                    // catch block.
                    succ=MLap.ProcessMiPairs(ref lpmasses, totalpeaks, entryNumber, ref lent);
                    for (int i = 0; i < totalpeaks; i++)
                    {
                        lpmasses[i].Dispose();
                    }
                }
                catch (Exception e)
                {
                    lent.Dispose();
                    throw new Exception(e.StackTrace);
                }
                if (succ == 0)
                {
                    lent.Dispose();
                    throw new Exception("Memory Allocation Error");
                }
                // A failed PutMasslabEntry resets succ, so the entry is not counted as written.
                succ = (MLap.PutMasslabEntry(ref id, lent, 0) == TRUE) ? 1 : 0;
                lent.Dispose();
            }
            return succ;
        }

        /// <summary>
        /// Converter from the NIST Library structure to the Masslab library structure
        /// </summary>
        /// <param name="id"></param>
        /// <param name="pio"></param>
        /// <param name="entryNumber"></param>
        /// <returns></returns>
        public static int WriteMasslabEntryFromNist(
            LibIDStruct id,
            NISTMSCL2.SEARCH_IO pio,
            int entryNumber)
        {
            // write the entry first.  This next section creates the Master entry in memory 
            // as we don't know if it will be the best
            int succ = 0;
            // All three objects are required. Otherwise nothing is written and 0 is returned.
            if (pio != null && pio.aux_data!=null && pio.libms!=null)
            { 
                LibEntryStruct lent = new LibEntryStruct();
                NISTMSCL2.AUX_DATA aux = pio.aux_data;
                NISTMSCL2.MASS_SPECTRUM ms = pio.libms;
                MassListStruct[] lpmasses = new MassListStruct[ms.num_peaks];
                lent.Name = aux.name;
                lent.Formula = aux.formula;
                lent.Weight = (int)aux.mw;
                lent.CasNumber = aux.casno;
                int totalpeaks = (int)ms.num_peaks;
                for (int i = 0; i < totalpeaks; i++)
                {
                    lpmasses[i] = new MassListStruct();
                    lpmasses[i].Mass = ms.mass[i];
                    lpmasses[i].Intensity = (int)ms.abund[i];
                }
                try
                {
                    succ = MLap.ProcessMiPairs(ref lpmasses, totalpeaks, entryNumber, ref lent);
                    for (int i = 0; i < totalpeaks; i++)
                    {
                        lpmasses[i].Dispose();
                    }
                }
                catch (Exception e)
                {
                    lent.Dispose();
                    throw new Exception(e.StackTrace);
                }
                if (succ == 0)
                {
                    lent.Dispose();
                    throw new Exception("Memory Allocation Error");
                }

                // As in WriteMasslabEntryFromIcis, a failed put returns 0.
                succ = (MLap.PutMasslabEntry(ref id, lent, 0) == TRUE) ? 1 : 0;
                lent.Dispose();
            }
            return succ;           
        }
        #region Converting to the NIST spectrometer        

        /// <summary>
        /// Converter from the CDF Library structure to the NIST (FT) LIBRARY structure
        /// </summary>
        /// <param name="entry"></param>
        /// <param name="pio"></param>
        /// <returns></returns>
        public static int WriteNistEntryFromAndi(
            ANDILibEntry entry,
            NISTMSCL2.SEARCH_IO pio)            
        {
            int succ = 0; 

            // Fill in the standard items in the NIST search object
            if (entry != null &&
                pio!=null)
            {
                int peakindex;
                pio.error_code = succ;
                int totalpeaks = entry.Peaks;
                // Intensities are scaled so the entry's MaxIntensity becomes 999, using integer
                // division, which truncates. If MaxIntensity is not positive, no peaks are copied
                // but num_peaks is still set, so stale values are sent.
                if (entry.MaxIntensity > 0)
                {
                    for (peakindex = 0; peakindex < totalpeaks; peakindex++)
                    {
                        pio.userms.mass[peakindex] = (uint)entry.mass[peakindex];
                        pio.userms.abund[peakindex] = (uint)(999 * entry.intensity[peakindex] / entry.MaxIntensity);
                    }
                }
                pio.aux_data.formula = entry.Formula;
                pio.aux_data.name = entry.Name;
                pio.userms.num_peaks = (uint)totalpeaks;
                pio.aux_data.mw = (uint)entry.Weight;
                pio.aux_data.casno = (int)entry.CasNumber;
                
                // do the search

                pio.nistms_search(NISTMSCL2.MSSEARCH_TYPE.NISTMS_SEARCH_LIB);
                succ = pio.error_code;
            }

            // Any non-negative error code counts as success. If either argument is null, succ
            // stays 0 and the method returns 1.
            if (succ >= 0)
                return 1;
            else return 0;
        } 

        /// <summary>
        /// Converter from the ICIS (FT) Library structure to the NIST (FT) library structure
        /// </summary>
        /// <param name="pio"></param>
        /// <param name="index"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        public static bool WriteNistEntryFromIcis(
            NISTMSCL2.SEARCH_IO pio,
            LAPIndexStruct index,
            LAPEntryStruct entry)
        {
            // Fill in the standard items in the NIST search object
            List<MIList> mylist = new List<MIList>();
            float maxpeak = 0;
            if (pio!=null && entry!=null)
            {
                if (pio.userms == null)
                    pio.userms = new NISTMSCL2.MASS_SPECTRUM(10000, 140000);
                if (pio.aux_data == null)
                    pio.aux_data = new NISTMSCL2.AUX_DATA();
                // The contributor is cleared so that a value left over from an earlier entry is
                // not written into this one.
                pio.aux_data.contributor = null;
                pio.aux_data.contributor_len = 0;
                float sqabund;

                int x, totalpeaks = entry.Peaks;
                short abund,mass;
                for (x = 0; x < totalpeaks; x++)
                {
                    abund = entry.GetIntensities(x);
                    mass = entry.GetMasses(x);
                    sqabund = (float)abund *
                              (float)abund /
                              (float)mass;
                    maxpeak = Math.Max(sqabund,maxpeak);
                    MIList mi = new MIList();
                    mi.Mass = mass;
                    mi.Intens = abund;
                    mylist.Add(mi);
                }

               // Need to sort the Masses
               // Sorts the the peaks before calling nist;
                mylist.Sort(SortByMasses);

                int peakindex;
                for (peakindex=0;peakindex<totalpeaks;peakindex++)
                {
                    // The weight is recomputed from the sorted list, so each abundance still
                    // belongs to its own mass. The largest weight maps to 999; for example, 200
                    // and 50 become 999 and 249.
                    sqabund = (float)mylist[peakindex].Intens *
                            (float)mylist[peakindex].Intens /
                            (float)mylist[peakindex].Mass;
                    pio.userms.mass[peakindex] = (uint)mylist[peakindex].Mass;
                    pio.userms.abund[peakindex] = (uint)(999d * sqabund/maxpeak);
                }
                string formula = entry.Formula;
                if (!String.IsNullOrEmpty(formula))
                {
                    // strip the formula of all '.' characters
                    StringBuilder bldr;
                    pio.aux_data.formula = "";
                    bldr = new StringBuilder();
                    for (x = 0; x < formula.Length; x++)
                    {
                        if (formula[x] != '.')
                        {
                            bldr.Append(formula[x]);
                        }
                    }
                    pio.aux_data.formula = bldr.ToString();
                }
                pio.aux_data.name = entry.Name;
                pio.userms.num_peaks = (uint)totalpeaks;
                if (index != null)
                {
                    pio.aux_data.mw = (uint)index.MolWeight;
                }
                pio.aux_data.casno = entry.CasNumber;
                pio.aux_data.specno = 0;
                // do the search

                pio.nistms_search(NISTMSCL2.MSSEARCH_TYPE.NISTMS_SEARCH_LIB);

                if (pio.error_code >= 0)
                    return true;
                else return false;
            
            }
            return false;
        }

        /// <summary>
        /// Converter from the ICIS (FT) Library structure to the NIST (FT) library structure,
        /// scaling the intensities by the entry's normalization value
        /// </summary>
        /// <param name="objectSearchIO"></param>
        /// <param name="lapIndex"></param>
        /// <param name="lapEntry"></param>
        /// <returns></returns>
        public static bool WriteNistEntryFromAutoMass(ref NISTMSCL2.SEARCH_IO objectSearchIO, ref LAPIndexStruct lapIndex, ref LAPEntryStruct lapEntry)
        {
            List<MIList> listObject = new List<MIList>();

            if (objectSearchIO != null)
            {
                objectSearchIO.aux_data.contributor = null;
                objectSearchIO.aux_data.contributor_len = 0;

                if (lapEntry != null)
                {
                    short numberPeaks = lapEntry.Peaks;
                    MIList peak;

                    // Write the Database Peaks to the listObject.
                    for (int a = 0; a < numberPeaks; a++)
                    {
                        peak = new MIList();
                        peak.Mass = lapEntry.GetMasses(a);
                        peak.Intens = lapEntry.GetIntensities(a);                        
                        listObject.Add(peak);
                    }

                    // Sorts the the peaks before calling NIST;
                    listObject.Sort(SortByMasses);

                    // Populate the Search Object Peaks
                    for (int i = 0; i < numberPeaks; i++)
                    {
                        objectSearchIO.userms.mass[i] = (uint)listObject[i].Mass;
                        // Intensities are scaled against the entry's own NormInts and rounded by
                        // adding 0.5. For example, 16384 against 32767 gives 500. A NormInts of 0
                        // divides by zero, and a null aux_data throws on the contributor reset
                        // above.
                        objectSearchIO.userms.abund[i] = (uint)(999.0 * listObject[i].Intens / lapEntry.NormInts + 0.5);
                    }

                    // Get all the Database Formula Characters for the Search Object.
                    string formula = lapEntry.Formula;
                    if (!String.IsNullOrEmpty(formula))
                    {
                        // Strip the Formula of all '.' characters
                        StringBuilder theBuilder;
                        objectSearchIO.aux_data.formula = "";
                        theBuilder = new StringBuilder();
                        for (int a = 0; a < formula.Length; a++)
                        {
                            if (formula[a] != '.')
                            {
                                theBuilder.Append(formula[a]);
                            }
                        }
                        // Save them off to the Search Object.
                        objectSearchIO.aux_data.formula = theBuilder.ToString();
                    }
                    objectSearchIO.aux_data.name = lapEntry.Name;
                    objectSearchIO.userms.num_peaks = (uint)numberPeaks;
                    if (lapIndex != null)
                    {
                        objectSearchIO.aux_data.mw = (uint)lapIndex.MolWeight;
                    }
                    objectSearchIO.aux_data.casno = lapEntry.CasNumber;
                    objectSearchIO.aux_data.specno = 0;
                }

                // Perform the Search.
                objectSearchIO.nistms_search(NISTMSCL2.MSSEARCH_TYPE.NISTMS_SEARCH_LIB);

                if (objectSearchIO.error_code >= 0)
                    return true;
                else return false;
            }
            return false;
        }

        /// <summary>
        /// Converter from the MasslabLibStructure to the NIST (FT) library structure
        /// </summary>
        /// <param name="pio"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        public static bool WriteNistEntryFromMasslab(
            ref NISTMSCL2.SEARCH_IO pio,
            ref LibEntryStruct entry)
        {
            // Fill in the standard items in the NIST search object
            if (pio!=null)
                pio.error_code = 0;
            if (entry != null)
            {
                int totalpeaks = entry.NumberPeaks;
                for (int x = 0; x < totalpeaks; x++)
                {
                    if (pio!=null)
                        pio.userms.mass[x] = (uint)entry.Mass[x];
                    if (pio!=null)
                       pio.userms.abund[x] = (uint)(999 * entry.Intensity[x] / MAXPEAKS);
                }
                if (pio!=null)
                    pio.aux_data.formula = entry.Formula.ToString();
                if (pio!=null)
                    pio.aux_data.name = entry.Name.ToString();
                if (pio!=null)
                    pio.userms.num_peaks = (uint)totalpeaks;
                if (pio!=null)
                    pio.aux_data.mw = (uint)entry.Weight;
                if (pio!=null)
                    pio.aux_data.casno = entry.CasNumber;
                if (pio!=null)
                   pio.nistms_search(NISTMSCL2.MSSEARCH_TYPE.NISTMS_SEARCH_LIB);

            }
            if (pio!=null)
            {
                if (pio.error_code >= 0)
                    return true;
                else return false;            
            }
            return false;
        }
        
        #endregion Converting to the NIST spectrometer
    }
}
