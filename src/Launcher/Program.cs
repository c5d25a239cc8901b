/*
 * Entry point that turns on visual styles, sets the default text rendering, and runs MainForm
 * until it closes.
 */
using PlayNow;
using System;
using System.Windows.Forms;

namespace Launcher
{
    static class Startup
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
