using System;
using System.Windows.Forms;

namespace LibraryManager
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application. It runs single-threaded apartment, because
        /// the conversion dialog hosts the AutoMass control and the folder dialogs need STA.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormLibraryManager());
        }
    }
}
