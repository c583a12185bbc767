/*
 * Starts a local SMTP server on a free loopback port and sends one message through
 * SMTP.SMTPSendEmail. The message has two recipients in one padded list, a copy address, and an
 * attachment list that holds a blank entry. The test then reads the single stored message to check
 * its headers, body and attachment name. The server and the temporary folder are removed even when
 * an assertion fails.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Threading;
using Common;
using Xunit;

namespace rdptray.Tests
{
    /// <summary>
    /// SMTP.SMTPSendEmail against a real SMTP server: Debian's python3-aiosmtpd, which keeps each
    /// message it gets in a maildir.
    /// </summary>
    public class SMTPTests
    {
        [Fact]
        public void Full_form_delivers_recipients_cc_and_attachment()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string attachment = Path.Combine(folder, "report.txt");
            File.WriteAllText(attachment, "report");
            // Binding to port 0 lets the system pick a free port; the listener is stopped at once
            // so the server can take that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Process server = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:" + port + " -c aiosmtpd.handlers.Mailbox " + Path.Combine(folder, "mail")) { UseShellExecute = false });
            try
            {
                // The server starts in the background, so this waits up to about ten seconds for
                // it to accept a connection before sending.
                for (int i = 0; i < 100; i++)
                {
                    try { new TcpClient("127.0.0.1", port).Close(); break; }
                    catch (SocketException) { Thread.Sleep(100); }
                }
                SMTP.SMTPSendEmail("sender@example.test", " one@example.test, two@example.test; ", "Saved computers", "Hello from rdptray", "127.0.0.1",
                    "copy@example.test", "", new[] { attachment, " " }, MailPriority.High, false, port, @"DOMAIN\user", "secret");

                // Single throws if the server stored no message or more than one.
                string message = File.ReadAllText(Directory.GetFiles(Path.Combine(folder, "mail", "new")).Single());
                Assert.Contains("From: sender@example.test", message);
                Assert.Contains("To: one@example.test, two@example.test", message);
                Assert.Contains("Cc: copy@example.test", message);
                Assert.Contains("Subject: Saved computers", message);
                Assert.Contains("Hello from rdptray", message);
                Assert.Contains("name=report.txt", message);
            }
            finally
            {
                server.Kill();
                Directory.Delete(folder, true);
            }
        }
    }
}
