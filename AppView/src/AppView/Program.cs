/*
 * Starts the Windows Forms application, choosing between the configuration tool and the main form
 * from the first command-line argument and from whether a saved configuration exists.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;

using AppViewCommon;

namespace AppView
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Invariant culture keeps number and date formatting independent of the machine's
            // locale, while the UI culture still follows the installed language.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InstalledUICulture;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Form formToRun = null;
            // Only the first argument is read; -configure always opens the configuration tool and
            // returns once it closes, so the -startup check never runs.
            if (args.Length != 0 && args[0] == "-configure")
            {
                formToRun = ConfigureTool.getConfigureTool();
                Application.Run(formToRun);
                return;
            }
            if (!AppViewConfig.configExists())
            {
                formToRun = ConfigureTool.getConfigureTool();
            }
            else
            {
                formToRun = mainForm.getMainForm();
            }
            // -startup minimizes whichever form was chosen, including the configuration tool when
            // no configuration exists.
            if (args.Length != 0 && args[0] == "-startup")
            {
                formToRun.WindowState = FormWindowState.Minimized;
            }
            Application.Run(formToRun);
        }
    }
}
