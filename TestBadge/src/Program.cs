/*
 * Entry point: enables visual styles and runs FormTestBadge on an STA thread until it closes.
 */
using System;
using System.Windows.Forms;

namespace TestBadge
{
    static class Program
    {
        /// <summary>
        /// Point d'entrée principal de l'application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Must run before any window is created.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormTestBadge());
        }
    }
}
