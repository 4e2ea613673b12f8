using System;
using System.Windows.Forms;
using DalroFen.Forms;

namespace DalroFen
{
    static class Program
    {
        /// <summary>
        /// Reads the settings and runs the main window.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Settings.GetInstance();
            Application.Run(new MainForm());
        }
    }
}
