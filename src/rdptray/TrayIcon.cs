/*
 * Puts an icon in the notification area. Its context menu lists the computers returned by
 * rdpCommon.rdpComputers, followed by fixed commands. Clicking a computer passes the item's text
 * to rdpCommon.rdpSessionStart. Open and a double-click on the icon call rdpSessionNew. Start must
 * be called before the message loop runs and End after it returns. Refresh rebuilds the menu so
 * the list is read again.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Reflection;
using System.IO;

namespace rdptray
{
    public class TrayIcon
    {
        private NotifyIcon appIcon = new NotifyIcon();
        private ContextMenu sysTrayMenu = new ContextMenu();

        public void Start()
        {
            foreach (string resourceName in Assembly.GetExecutingAssembly().GetManifestResourceNames())
            {
                // Takes the first embedded resource whose name starts with the entry assembly's
                // name plus a dot and ends in ".ico" in any case, for example "rdptray.app.ico".
                // If none matches, no icon image is set.
                if (resourceName.StartsWith(Assembly.GetEntryAssembly().GetName().Name + ".") && resourceName.ToUpper().EndsWith(".ICO"))
                {
                    appIcon.Icon = new System.Drawing.Icon(GetType().Assembly.GetManifestResourceStream(resourceName));
                    break;
                }
            }

            // The product name becomes the tooltip shown when hovering over the icon.
            appIcon.Text = Application.ProductName;
            BuildMenuItems();
            appIcon.ContextMenu = sysTrayMenu;
            appIcon.DoubleClick += new EventHandler(appIcon_DoubleClick);
            appIcon.Visible = true;
        }

        public void End()
        {
            appIcon.Visible = false;
            appIcon.Dispose();
        }

        private void appIcon_DoubleClick(object sender, EventArgs e)
        {
            // A double-click reuses the Open handler so both paths start a new session the same
            // way.
            mnuOpen_Click(this, new EventArgs());
        }

        /// <summary>
        /// Build the menu items
        /// </summary>
        private void BuildMenuItems()
        {
            // Clearing first keeps Refresh from appending a second copy of every item.
            sysTrayMenu.MenuItems.Clear();

            foreach (string computer in rdpCommon.rdpComputers())
            {
                sysTrayMenu.MenuItems.Add(new MenuItem(computer, new EventHandler(mnuComputer_Click)));
            }
            // A menu item whose text is "-" is drawn by WinForms as a separator line.
            sysTrayMenu.MenuItems.Add("-");
            sysTrayMenu.MenuItems.Add(new MenuItem("Open...", new EventHandler(mnuOpen_Click)));
            sysTrayMenu.MenuItems.Add(new MenuItem("Refresh", new EventHandler(mnuRefresh_Click)));
            sysTrayMenu.MenuItems.Add(new MenuItem("Help...", new EventHandler(mnuHelp_Click)));
            sysTrayMenu.MenuItems.Add(new MenuItem("About...", new EventHandler(mnuAbout_Click)));
            sysTrayMenu.MenuItems.Add("-");
            sysTrayMenu.MenuItems.Add(new MenuItem("Exit", new EventHandler(mnuExit_Click)));
        }

        private void mnuOpen_Click(object sender, EventArgs e)
        {
            rdpCommon.rdpSessionNew();
        }

        private void mnuRefresh_Click(object sender, EventArgs e)
        {
            //force the menu rebuild
            BuildMenuItems();
        }
        
        private void mnuHelp_Click(object sender, EventArgs e)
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
        
        private void mnuAbout_Click(object sender, EventArgs e)
        {
            //show about window
            Common.Forms.About frm = new Common.Forms.About(System.Windows.Forms.FormStartPosition.CenterScreen);
            // Shown modally, so the handler returns only after the About form is closed.
            frm.ShowDialog();
        }

        private void mnuExit_Click(object sender, EventArgs e)
        {
            // Ends the message loop started in Main, which then calls End to remove the icon.
            Application.Exit();
        }

        /// <summary>
        /// Start session for the selected computer
        /// </summary>
        private void mnuComputer_Click(object sender, EventArgs e)
        {
            // The sender is the MenuItem built for that computer, so its text is the exact string
            // that rdpComputers returned.
            rdpCommon.rdpSessionStart(((MenuItem)sender).Text);
        }

    }
}
