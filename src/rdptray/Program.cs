/*
 * Entry point that either handles a command-line switch or runs the tray application. "/?" runs
 * the About form as the only window and exits when it closes. "/H" opens help.html from the
 * program folder and then ends without starting the tray. Any other argument does nothing. With no
 * arguments, a TrayIcon is started, a message loop without a main form runs until
 * Application.Exit, and the icon is then removed.
 */
using System;
using System.Windows.Forms;

namespace rdptray
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            if (args.Length > 0)
            {
                if (args[0].ToUpper() == "/?")
                {
                    //show about window
                    Application.Run(new Common.Forms.About(System.Windows.Forms.FormStartPosition.CenterScreen));
                    return;
                }
                // Upper-casing makes "/h" match too; it has no effect on "/?", which has no
                // letters.
                if (args[0].ToUpper() == "/H")
                {
                    //show help window
                    try
                    {
                        System.Diagnostics.Process.Start(System.Windows.Forms.Application.StartupPath + "\\help.html");
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Cannot open help file, " + ex.Message, "Help File Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            else
            {
                TrayIcon ti = new TrayIcon();
                ti.Start();
                Application.Run();
                // Reached only after the message loop ends, normally through the tray menu's Exit
                // item, so the icon does not linger in the notification area.
                ti.End();
            }
        }
    }
}
