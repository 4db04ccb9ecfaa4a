using System;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;

namespace Wizard_Interface {
    static class Program {
        /// <summary>
        /// Launches the main form for the program
        /// </summary>
        [STAThread]
        static void Main(string[] mArgs) {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new WizardMain(mArgs));
        }
    }
}
