/*
 * Builds and sends one email over SMTP with the System.Net.Mail classes. The short overload fills
 * in defaults and forwards to the full one. The full overload trims and strips a trailing
 * semicolon from each recipient list, then builds the message and adds any attachments. It then
 * configures the client's host, port and optional credentials, sends, and disposes everything
 * whether or not sending throws. The LogTypes, LogCategories and ErrTypes enums give fixed integer
 * codes.
 */
using System;

namespace Common
{
    class SMTP
    {
        #region SMTP email
        /// <summary>
        /// Send an email using the SMTP protocol - shortcut, minimal arguments
        /// </summary>
        internal static void SMTPSendEmail(string From, string Recipient, string Subject, string Body, string MailServer)
        {
            // Defaults: no CC, BCC or attachments, normal priority, plain-text body, port 25 and
            // no credentials, so the client connects without authentication.
            SMTPSendEmail(From, Recipient, Subject, Body, MailServer, null, null, null, System.Net.Mail.MailPriority.Normal, false, 25, null, null);
        }


        /// <summary>
        /// Send an email using the SMTP protocol - with optional parameters
        /// </summary>
        internal static void SMTPSendEmail(string From, string Recipient, string Subject, string Body, string MailServer, string RecipientCC, string RecipientBCC, string[] Attachments, System.Net.Mail.MailPriority Priority, bool BodyIsHtml, int PortNum, string UserName, string Password)
        {
            System.Net.Mail.MailMessage MailMsg = new System.Net.Mail.MailMessage();

            //clean up recipient list

            if ((Recipient != null))
            {
                Recipient = Recipient.Trim();
                if (Recipient.EndsWith(";"))
                {
                    Recipient = Recipient.Substring(0, Recipient.Length - 1);
                }
            }
            //clean up cc list
            if ((RecipientCC != null))
            {
                RecipientCC = RecipientCC.Trim();
                if (RecipientCC.EndsWith(";"))
                {
                    RecipientCC = RecipientCC.Substring(0, RecipientCC.Length - 1);
                }
            }
            //clean up bcc list
            if ((RecipientBCC != null))
            {
                RecipientBCC = RecipientBCC.Trim();
                if (RecipientBCC.EndsWith(";"))
                {
                    RecipientBCC = RecipientBCC.Substring(0, RecipientBCC.Length - 1);
                }
            }

            //set email addresses
            MailMsg.From = new System.Net.Mail.MailAddress(From);
            MailMsg.To.Add(Recipient);

            // A list that was just ";" is empty after cleanup and is skipped here instead of being
            // added as an empty address list.
            if ((RecipientCC != null) && (RecipientCC != ""))
            {
                MailMsg.CC.Add(RecipientCC);
            }
            if ((RecipientBCC != null) && (RecipientBCC != ""))
            {
                MailMsg.Bcc.Add(RecipientBCC);
            }
            //build email
            MailMsg.Subject = Subject;
            MailMsg.Body = Body;
            MailMsg.Priority = Priority;
            MailMsg.IsBodyHtml = BodyIsHtml;

            //add attachments
            if ((Attachments != null))
            {
                foreach (string MyFile in Attachments)
                {
                    // Blank or whitespace-only entries are skipped, so a padded array such as {
                    // "report.pdf", "" } attaches one file.
                    if (MyFile.Trim() != "")
                    {
                        MailMsg.Attachments.Add(new System.Net.Mail.Attachment(MyFile));
                    }
                }
            }

            // Either a null or an empty server name makes the client connect to the local machine.
            if ((MailServer == null | MailServer == ""))
            {
                MailServer = "localhost";
            }

            //send the email
            System.Net.Mail.SmtpClient SMTPServer = new System.Net.Mail.SmtpClient(MailServer);
            SMTPServer.Port = PortNum;

            //set network credentials to those of the person sending the email(you)                   
            if ((UserName != null))
            {
                string Domain;
                string myUserName;
                Domain = null;
                myUserName = UserName;
                if (UserName.Contains(@"\"))
                {
                    string[] DomainUser = UserName.Split(@"\".ToCharArray());
                    Domain = DomainUser[0];
                    myUserName = DomainUser[1];
                }
                SMTPServer.Credentials = new System.Net.NetworkCredential(myUserName, Password, Domain);
            }

            // Send errors are not caught here and reach the caller, but the finally block still
            // runs first.
            try
            {
                SMTPServer.Send(MailMsg);
            }
            finally
            {
                // The attachments are disposed too, as Mono's MailMessage.Dispose leaves their
                // files open.
                MailMsg.Attachments.Dispose();
                MailMsg.Dispose();
                SMTPServer.Dispose();
            }
        }
        #endregion
    }

    /// <summary>
    /// Each member has an explicit value, so the integer for a member stays fixed if members are
    /// reordered or added.
    /// </summary>
    internal enum LogTypes
    {
        Information = 0,
        Warning = 1,
        Error = 2
    }
    internal enum LogCategories
    {
        Application = 0,
        Security = 1,
        System = 2,
        Database = 3
    }
    internal enum ErrTypes
    {
        Generic = 0,
        Security = 1,
        System = 2,
        Back = 3
    }
}
