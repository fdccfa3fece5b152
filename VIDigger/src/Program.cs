using System;
using System.Windows.Forms;

namespace VIDigger
{
    static class Program
    {
        /// <summary>
        /// VIDigger.exe HOST USER PASSWORD [CHECKNAME ...] opens the Debug form for that host. The
        /// checks named run; with none named, all of them do.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length < 3)
            {
                MessageBox.Show("Usage: VIDigger.exe HOST USER PASSWORD [CHECKNAME ...]", "VIDigger");
                return;
            }
            string[] checkNames = new string[args.Length - 3];
            Array.Copy(args, 3, checkNames, 0, checkNames.Length);

            Application.EnableVisualStyles();
            Application.Run(new Debug(args[0], args[1], args[2], new CheckConfig(checkNames)));
        }
    }
}
