using System;
using System.Windows.Forms;
using System.Collections;
using Microsoft.Win32;

namespace rdptray
{
    /// <summary>
    /// Reads the saved computers of Remote Desktop Connection and starts its sessions.
    /// </summary>
    public static class rdpCommon
    {
        /// <summary>
        /// The saved computers: the values MRU0 to MRU9 of Remote Desktop Connection's list of
        /// recent computers, in that order
        /// </summary>
        public static ArrayList rdpComputers()
        {
            ArrayList computers = new ArrayList();
            RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Terminal Server Client\Default");
            if (key != null)
            {
                for (int i = 0; i < 10; i++)
                {
                    string computer = key.GetValue("MRU" + i) as string;
                    if (computer != null && computer.Trim() != "")
                    {
                        computers.Add(computer);
                    }
                }
                key.Close();
            }
            return computers;
        }

        /// <summary>
        /// Start a session for the computer
        /// </summary>
        public static void rdpSessionStart(string computer)
        {
            try
            {
                System.Diagnostics.Process.Start("mstsc.exe", "/v:" + computer);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Cannot start Remote Desktop Connection, " + ex.Message, "Remote Desktop Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Start Remote Desktop Connection with its own connection dialog
        /// </summary>
        public static void rdpSessionNew()
        {
            try
            {
                System.Diagnostics.Process.Start("mstsc.exe");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Cannot start Remote Desktop Connection, " + ex.Message, "Remote Desktop Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
