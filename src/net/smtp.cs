/*
 * Builds and sends one mail message over SMTP, in an awaitable form and a blocking form that share
 * the same steps. Each form checks its inputs, opens an SmtpClient on the given host and port,
 * turns each address string into a MailAddress and copies attachment bytes into memory streams. It
 * then sends and disposes the client, message and streams. Neither form lets an exception out: any
 * failure, from bad input to a refused connection, comes back as false, and success comes back as
 * true.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.IO;
using System.Threading.Tasks;
using System.Collections.Generic;
using com.galnotia.sw.core.system.linq.expressions.expression;

namespace com.galnotia.sw.core.system.net
{
    public static class Smtp
    {
        #region Data Structures

        /// <summary>
        /// One file to attach: the raw bytes plus the two parts of the file name that the send
        /// methods join as Name + "." + Extension.
        /// </summary>
        public class SmtpAttachment
        {
            public byte[] Data { get; set; }

            public string Extension { get; set; }

            public string Name { get; set; }
        }

        #endregion

        #region Public Methods & Operatores

        /// <summary>
        /// Returns true once the message is handed to the server and false on any exception, so a
        /// caller cannot tell a validation failure from a network one. Only Tos and Subject are
        /// required; every other argument has a default.
        /// </summary>
        public static async Task<bool> SendAsync(
            string[] Tos, string Subject,
            string Message = null, string[] Ccs = null,
            string[] Bccs = null, string From = "root@localhost",
            string Host = "localhost", int Port = 25,
            List<Smtp.SmtpAttachment> SmtpAttachments = null,
            string Username = null, string Password = null
        )
        {
            // Every attachment stream is kept here so the finally block can dispose it whether
            // sending worked or threw.
            List<MemoryStream> streams = null;
            MemoryStream stream = null;
            SmtpClient client = default(SmtpClient);

            try
            {
                #region Validations

                // An empty recipient array or a blank subject throws straight into the catch
                // below, so this case also yields false.
                if ((Tos == null || Tos.Length < 1) || string.IsNullOrWhiteSpace(Subject))
                    throw new Exception("No input parameter(s) received");

                #endregion

                using (client = new SmtpClient(Host, Port))
                {
                    // Credentials and SSL are set only when both username and password are
                    // non-blank; otherwise the client connects with no credentials and no SSL.
                    if (!string.IsNullOrWhiteSpace(Username) && !string.IsNullOrWhiteSpace(Password))
                    {
                        client.Credentials = new NetworkCredential(Username, Password);
                        client.EnableSsl = true; //Credentials and message only over TLS (STARTTLS)
                    }

                    // Each address doubles as its own display name. The Select calls are lazy, so
                    // a malformed To, Cc or Bcc address only throws when the loops below enumerate
                    // it, which still ends in false.
                    MailAddress MAFrom = new MailAddress(From, From);
                    IEnumerable<MailAddress> MATos = Tos.Select(x => new MailAddress(x, x));
                    IEnumerable<MailAddress> MACcs = Ccs != null ? Ccs.Select(x => new MailAddress(x, x)) : null;
                    IEnumerable<MailAddress> MABccs = Bccs != null ? Bccs.Select(x => new MailAddress(x, x)) : null;

                    using (MailMessage oMailMessage = new MailMessage())
                    {
                        oMailMessage.From = MAFrom;
                        oMailMessage.Subject = Subject;
                        // A blank or null message becomes an empty body rather than null.
                        oMailMessage.Body = string.IsNullOrWhiteSpace(Message) ? "" : Message;

                        foreach (MailAddress MATo in MATos)
                            oMailMessage.To.Add(MATo);

                        if (MACcs != null)
                            foreach (MailAddress MACc in MACcs)
                                oMailMessage.CC.Add(MACc);

                        if (MABccs != null)
                            foreach (MailAddress MABcc in MABccs)
                                oMailMessage.Bcc.Add(MABcc);

                        // Count >= 0 holds for any list, so a non-null empty list still enters and
                        // just leaves streams empty.
                        if (SmtpAttachments != null && SmtpAttachments?.Count >= 0)
                        {
                            streams = new List<MemoryStream>();
                            foreach (Smtp.SmtpAttachment SmtpAttachment in SmtpAttachments)
                            {
                                // A null Data makes the MemoryStream constructor throw, which
                                // fails the whole send. The attachment name is joined from its
                                // parts, e.g. Name "report" and Extension "pdf" give "report.pdf".
                                stream = new MemoryStream(SmtpAttachment.Data);
                                oMailMessage.Attachments.Add(new Attachment(stream, SmtpAttachment.Name + "." + SmtpAttachment.Extension));
                                streams.Add(stream);
                            }
                        }

                        await client.SendMailAsync(oMailMessage);
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // The last stream is both in the list and held in stream, so it receives Dispose
                // twice; MemoryStream accepts repeated Dispose calls.
                if (streams != null)
                    foreach (MemoryStream disposableStream in streams)
                        if (disposableStream != null)
                            disposableStream.Dispose();

                streams = null;

                if (stream != null)
                    stream.Dispose();

                stream = null;
            }
        }

        /// <summary>
        /// Blocking twin of SendAsync with the same inputs, checks and true/false result. It sends
        /// with client.Send, and its finally block disposes only the listed streams.
        /// </summary>
        public static bool Send(
            string[] Tos, string Subject,
            string Message = null, string[] Ccs = null,
            string[] Bccs = null, string From = "root@localhost",
            string Host = "localhost", int Port = 25,
            List<Smtp.SmtpAttachment> SmtpAttachments = null,
            string Username = null, string Password = null
        )
        {
            List<MemoryStream> streams = null;
            MemoryStream stream = null;
            SmtpClient client = default(SmtpClient);

            try
            {
                #region Validations

                if ((Tos == null || Tos.Length < 1) || string.IsNullOrWhiteSpace(Subject))
                    throw new Exception("No input parameter(s) received");

                #endregion

                using (client = new SmtpClient(Host, Port))
                {
                    if (!string.IsNullOrWhiteSpace(Username) && !string.IsNullOrWhiteSpace(Password))
                    {
                        client.Credentials = new NetworkCredential(Username, Password);
                        client.EnableSsl = true; //Credentials and message only over TLS (STARTTLS)
                    }

                    MailAddress MAFrom = new MailAddress(From, From);
                    IEnumerable<MailAddress> MATos = Tos.Select(x => new MailAddress(x, x));
                    IEnumerable<MailAddress> MACcs = Ccs != null ? Ccs.Select(x => new MailAddress(x, x)) : null;
                    IEnumerable<MailAddress> MABccs = Bccs != null ? Bccs.Select(x => new MailAddress(x, x)) : null;

                    using (MailMessage oMailMessage = new MailMessage())
                    {
                        oMailMessage.From = MAFrom;
                        oMailMessage.Subject = Subject;
                        oMailMessage.Body = string.IsNullOrWhiteSpace(Message) ? "" : Message;

                        foreach (MailAddress MATo in MATos)
                            oMailMessage.To.Add(MATo);

                        if (MACcs != null)
                            foreach (MailAddress MACc in MACcs)
                                oMailMessage.CC.Add(MACc);

                        if (MABccs != null)
                            foreach (MailAddress MABcc in MABccs)
                                oMailMessage.Bcc.Add(MABcc);

                        if (SmtpAttachments != null && SmtpAttachments?.Count >= 0)
                        {
                            streams = new List<MemoryStream>();
                            foreach (Smtp.SmtpAttachment SmtpAttachment in SmtpAttachments)
                            {
                                stream = new MemoryStream(SmtpAttachment.Data);
                                oMailMessage.Attachments.Add(new Attachment(stream, SmtpAttachment.Name + "." + SmtpAttachment.Extension));
                                streams.Add(stream);
                            }
                        }

                        // Blocks the calling thread until the send completes or throws; the using
                        // blocks then dispose the message and client before returning.
                        client.Send(oMailMessage);
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (streams != null)
                    foreach (MemoryStream disposableStream in streams)
                        if (disposableStream != null)
                            disposableStream.Dispose();

                streams = null;
            }
        }

        #endregion
    }
}
