// Stand-in for the AutoMass private library ActiveX control. An AutoMass library is read from one
// text file of this stand-in's own design, the library's base name plus ".SPR": one line per
// entry, "name<TAB>formula<TAB>CAS number<TAB>molecular weight<TAB>mass intensity mass intensity ...".
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace AxAMPRIVATELIBRARYLib
{
    public class AxAmPrivateLibrary : Control, ISupportInitialize
    {
        private List<string[]> entries = new List<string[]>();

        /// <summary>
        /// The persisted state of the control; this stand-in keeps none.
        /// </summary>
        public AxHost.State OcxState { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>
        /// Opens the library whose files start with path; false when it cannot be read.
        /// </summary>
        public bool Open(ref string path)
        {
            try
            {
                entries = File.ReadAllLines(path + ".SPR").Where(line => line.Length > 0).Select(line => line.Split('\t')).ToList();
                return entries.All(fields => fields.Length == 5);
            }
            catch (Exception)
            {
                entries = new List<string[]>();
                return false;
            }
        }

        public void GetEntriesNumber(ref int count)
        {
            count = entries.Count;
        }

        public bool GetName(int index, ref string name)
        {
            return Field(index, 0, ref name);
        }

        public bool GetFormula(int index, ref string formula)
        {
            return Field(index, 1, ref formula);
        }

        public bool GetCASNumber(int index, ref int cas)
        {
            string text = null;
            return Field(index, 2, ref text) && Int32.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out cas);
        }

        public bool GetMolecularWeight(int index, ref int mw)
        {
            string text = null;
            return Field(index, 3, ref text) && Int32.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out mw);
        }

        /// <summary>
        /// Gives the entry's peaks as an int[] of alternating mass and intensity.
        /// </summary>
        public bool GetMassList(int index, ref object massList)
        {
            string text = null;
            if (!Field(index, 4, ref text))
            {
                return false;
            }
            massList = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(value => Int32.Parse(value, CultureInfo.InvariantCulture)).ToArray();
            return true;
        }

        public void Close()
        {
            entries = new List<string[]>();
        }

        private bool Field(int index, int field, ref string value)
        {
            if (index < 0 || index >= entries.Count)
            {
                return false;
            }
            value = entries[index][field];
            return true;
        }
    }
}
