/*
 * Runs the program's entry point in a separate application domain on its own thread, and reaches
 * into that domain from the test thread through cross-domain callbacks and domain data.
 * StartProgram and NewDomain are also used by the tray tests. The about test polls the domain
 * until a form is open, records its caption and control texts, clicks OK and then expects Main to
 * return.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace rdptray.Tests
{
    /// <summary>
    /// rdptray.exe started with an argument, in a domain of its own, so that its entry assembly is
    /// the program's as when a user starts it.
    /// </summary>
    public class ProgramTests
    {
        /// <summary>
        /// The new domain's base folder is set to this folder, and the help page is looked for
        /// here.
        /// </summary>
        private static readonly string Folder = Path.GetDirectoryName(typeof(TrayIcon).Assembly.Location);

        /// <summary>
        /// Runs Program.Main with the argument in the domain, then the callback on that thread.
        /// </summary>
        internal static Thread StartProgram(AppDomain domain, string argument, CrossAppDomainDelegate then)
        {
            Thread program = new Thread(() =>
            {
                // ExecuteAssembly blocks until Main returns, so the callback runs only after the
                // program has ended.
                domain.ExecuteAssembly(typeof(TrayIcon).Assembly.Location, new[] { argument });
                if (then != null)
                    domain.DoCallBack(then);
            });
            program.Start();
            return program;
        }

        internal static AppDomain NewDomain()
        {
            return AppDomain.CreateDomain("rdptray", null, new AppDomainSetup { ApplicationBase = Folder });
        }

        [Fact]
        public void About_shows_the_product_name_and_version_and_OK_ends_the_program()
        {
            AppDomain domain = NewDomain();
            Thread program = StartProgram(domain, "/?", null);
            string shown = null;
            // Polls up to 100 times at 100 ms each, about ten seconds, until the about window has
            // been read.
            for (int i = 0; i < 100 && shown == null; i++)
            {
                Thread.Sleep(100);
                domain.DoCallBack(ReadAboutAndClickOK);
                shown = (string)domain.GetData("shown");
            }
            Assert.True(program.Join(10000));
            AppDomain.Unload(domain);
            // Only the first three parts are compared: the caption, the product label and the
            // version label; the description and the button's text follow them.
            Assert.Equal("About rdptray|rdptray|Version 1.0.0", string.Join("|", shown.Split('|'), 0, 3));
        }

        private static void ReadAboutAndClickOK()
        {
            if (Application.OpenForms.Count > 0)
            {
                Form about = Application.OpenForms[0];
                string shown = about.Text;
                foreach (Control c in about.Controls)
                    shown += "|" + c.Text;
                AppDomain.CurrentDomain.SetData("shown", shown);
                // Invoke marshals the click onto the form's own thread, because this callback runs
                // on the test thread.
                about.Invoke(new MethodInvoker(((Button)about.AcceptButton).PerformClick));
            }
        }

        [Fact]
        public void Help_page_stands_beside_the_program()
        {
            Assert.True(File.Exists(Path.Combine(Folder, "help.html")));
        }
    }
}
