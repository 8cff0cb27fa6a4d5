/*
 * Starts the Windows Forms application with visual styles and runs iPark2Form until it closes.
 */
using System;
using System.Windows.Forms;

namespace com.bratanix
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new iPark2Form());
        }
    }
}
