/*
 * Starts the Windows Forms app and quits early if another copy runs; otherwise it sets text
 * rendering, waits ten seconds and then shows Form1.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;

namespace LordeVel
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // The count includes this process, so more than one means another copy already runs.
            if (Process.GetProcessesByName("LordeVel").Length > 1)
            {
                Application.Exit();
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Thread.Sleep(10000);
            Application.Run(new Form1());
        }
    }
}
