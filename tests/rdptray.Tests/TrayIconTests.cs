/*
 * Tests the tray menu against fake saved computers written to the current user's registry and a
 * stub mstsc put first on the PATH. The tests read each started command line back from the file
 * named by MSTSC_LOG. xUnit makes a new instance for each test, so every test gets two saved
 * computers and a started tray, and Dispose ends the tray and clears the saved values. Private
 * fields of TrayIcon are read by reflection. The exit test runs the tray in a domain started
 * through Program.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace rdptray.Tests
{
    /// <summary>
    /// The tray as Program joins it; one class, as the tests share the saved computers.
    /// </summary>
    public class TrayIconTests : IDisposable
    {
        private const string Key = @"Software\Microsoft\Terminal Server Client\Default";
        private readonly string log = Path.GetTempFileName();
        private readonly TrayIcon tray = new TrayIcon();

        public TrayIconTests()
        {
            // The stubs folder is five levels above the test assembly's folder.
            string stubs = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(TrayIconTests).Assembly.Location), "../../../../../stubs"));
            Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("MSTSC_LOG", log);
            SaveComputers("alpha.example.test", "beta:3390");
            tray.Start();
        }

        public void Dispose()
        {
            tray.End();
            SaveComputers();
            File.Delete(log);
        }

        private static void SaveComputers(params string[] computers)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Key))
            {
                for (int i = 0; i < 10; i++)
                {
                    if (i < computers.Length)
                        key.SetValue("MRU" + i, computers[i]);
                    else
                        key.DeleteValue("MRU" + i, false);
                }
            }
        }

        private static MenuItem[] Menu(TrayIcon tray)
        {
            ContextMenu menu = (ContextMenu)typeof(TrayIcon).GetField("sysTrayMenu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tray);
            return menu.MenuItems.Cast<MenuItem>().ToArray();
        }

        private string[] MstscLines(int count)
        {
            // Waits up to about ten seconds for the stub to write count lines, because the process
            // runs in the background; the lines are returned even if fewer arrived.
            for (int i = 0; i < 100 && File.ReadAllLines(log).Length < count; i++)
                Thread.Sleep(100);
            return File.ReadAllLines(log);
        }

        [Fact]
        public void Menu_lists_the_saved_computers_then_the_commands()
        {
            Assert.Equal(new[] { "alpha.example.test", "beta:3390", "-", "Open...", "Refresh", "Help...", "About...", "-", "Exit" }, Menu(tray).Select(m => m.Text));
        }

        [Fact]
        public void A_computer_starts_a_session_and_Open_starts_the_connection_dialog()
        {
            // Index 1 is the second saved computer, beta:3390.
            Menu(tray)[1].PerformClick();
            Assert.Equal(new[] { "mstsc /v:beta:3390" }, MstscLines(1));
            Menu(tray).First(m => m.Text == "Open...").PerformClick();
            Assert.Equal(new[] { "mstsc /v:beta:3390", "mstsc" }, MstscLines(2));
        }

        [Fact]
        public void Refresh_lists_the_computers_as_they_are_now()
        {
            SaveComputers("gamma", "", "delta");
            Menu(tray).First(m => m.Text == "Refresh").PerformClick();
            // The empty MRU1 is skipped, so delta follows gamma directly.
            Assert.Equal(new[] { "gamma", "delta", "-", "Open..." }, Menu(tray).Take(4).Select(m => m.Text));
        }

        [Fact]
        public void Exit_ends_the_message_loop_and_the_tooltip_is_the_product_name()
        {
            // Program ignores "/x"; the tray then runs in that domain, on that thread, as
            // Program.Main runs it.
            AppDomain domain = ProgramTests.NewDomain();
            Thread program = ProgramTests.StartProgram(domain, "/x", RunUntilExit);
            Assert.True(program.Join(10000));
            Assert.Equal("rdptray", domain.GetData("tooltip"));
            AppDomain.Unload(domain);
        }

        private static void RunUntilExit()
        {
            TrayIcon ti = new TrayIcon();
            ti.Start();
            AppDomain.CurrentDomain.SetData("tooltip", ((NotifyIcon)typeof(TrayIcon).GetField("appIcon", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ti)).Text);
            // Once the loop is idle, the last item, Exit, is clicked; the test expects this to end
            // Application.Run so that the thread can finish.
            Application.Idle += (s, e) => Menu(ti).Last().PerformClick();
            Application.Run();
            ti.End();
        }
    }
}
