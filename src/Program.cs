/*
 * Entry point: enables visual styles on an STA thread and runs anasayfa as the main form, with
 * firma_id and personel_id read from App.config appSettings.
 */
using System;
using System.Configuration;
using System.Windows.Forms;

namespace WindowsFormsApplication2
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new anasayfa(ConfigurationManager.AppSettings["firma_id"], ConfigurationManager.AppSettings["personel_id"]));
        }
    }
}
