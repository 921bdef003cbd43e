/*
 * Checks the Soap helpers that cut prefix, header, body and envelope out of a message string, and
 * Smtp sending. Recipients and refusals go to netDumbster's in-process server, whose count of
 * received mails shows that every refused send delivered nothing. Attachments go to a loopback
 * sink written here, which answers SMTP just enough to keep the DATA of one session.
 */
using com.galnotia.sw.core.system.net;
using netDumbster.smtp;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace com.galnotia.sw.core.tests
{
    public class NetTests
    {
        private const string Message = "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Header><h:Token xmlns:h=\"urn:h\">t1</h:Token></soap:Header><soap:Body><m:Ping xmlns:m=\"urn:m\">1</m:Ping></soap:Body></soap:Envelope>";

        [Fact]
        public async Task SoapPartsOfAMessage()
        {
            Assert.Equal("soap", Soap.GetPrefix(Message));
            // The body comes back as the inner XML of Body, without the Body tags themselves.
            Assert.Equal("<m:Ping xmlns:m=\"urn:m\">1</m:Ping>", await Soap.GetBodyAsync(Message));
            Assert.Equal("<h:Token xmlns:h=\"urn:h\">t1</h:Token>", Soap.GetHeader(Message));
            // The envelope likewise comes back without its own Envelope tags.
            Assert.Equal("<soap:Header><h:Token xmlns:h=\"urn:h\">t1</h:Token></soap:Header><soap:Body><m:Ping xmlns:m=\"urn:m\">1</m:Ping></soap:Body>", await Soap.GetEnvelopeAsync(Message));
            Assert.Equal("", await Soap.GetPrefixAsync("<a><b/></a>"));
            // Text that is not XML gives an empty string, not an exception.
            Assert.Equal("", Soap.GetBody("no xml"));
            Assert.Equal("", await Soap.GetHeaderAsync("<a/>"));
        }

        [Fact]
        public async Task SmtpSendsToEveryRecipient()
        {
            // A random loopback port keeps parallel runs from clashing.
            using (SimpleSmtpServer Server = Configuration.Configure().WithAddress(IPAddress.Loopback).WithRandomPort().Build())
            {
                string Host = Server.Configuration.IPAddress.ToString();
                int Port = Server.Configuration.Port;

                Assert.True(Smtp.Send(new[] { "to@example.test" }, "First", "Body one", new[] { "cc@example.test" }, new[] { "bcc@example.test" }, "from@example.test", Host, Port));
                Assert.True(await Smtp.SendAsync(new[] { "to2@example.test" }, "Second", "Body two", null, null, "from@example.test", Host, Port));
                // No recipients, empty or null, means false and nothing sent.
                Assert.False(Smtp.Send(new string[0], "None", "x", null, null, "from@example.test", Host, Port));
                Assert.False(await Smtp.SendAsync(null, "None", "x", null, null, "from@example.test", Host, Port));
                // netDumbster offers no TLS: credentials, and the message with them, are not sent in clear
                Assert.False(Smtp.Send(new[] { "to@example.test" }, "Plain", "x", null, null, "from@example.test", Host, Port, null, "user", "secret"));
                Assert.False(await Smtp.SendAsync(new[] { "to@example.test" }, "Plain", "x", null, null, "from@example.test", Host, Port, null, "user", "secret"));

                // Only the first two sends may arrive.
                Assert.Equal(2, Server.ReceivedEmailCount);
                SmtpMessage First = Server.ReceivedEmail.Single(x => x.Subject == "First");
                Assert.Equal("to@example.test", First.ToAddresses.Single().Address);
                Assert.Equal("bcc@example.test", First.BccAddresses.Single().Address);
                Assert.Equal("cc@example.test", First.CcAddresses.Single().Address);
                Assert.Equal("from@example.test", First.FromAddress.Address);
                Assert.Contains("Body one", First.MessageParts[0].BodyData);
                Assert.Contains("Body two", Server.ReceivedEmail.Single(x => x.Subject == "Second").MessageParts[0].BodyData);
            }
        }

        [Fact]
        public async Task SmtpSendsAttachments()
        {
            // Port 0 lets the system pick a free port, read back from LocalEndpoint below.
            TcpListener Listener = new TcpListener(IPAddress.Loopback, 0);
            Listener.Start();
            try
            {
                // The sink must run while SendAsync waits, since the client waits for the 220
                // greeting before it sends anything.
                Task<string> Received = ReceiveOneAsync(Listener);
                var Attachments = new List<Smtp.SmtpAttachment>() { new Smtp.SmtpAttachment() { Name = "report", Extension = "txt", Data = new byte[] { 65, 66 } } };

                Assert.True(await Smtp.SendAsync(new[] { "to@example.test" }, "Report", "See attached", null, null, "from@example.test", IPAddress.Loopback.ToString(), ((IPEndPoint)Listener.LocalEndpoint).Port, Attachments));
                string Data = await Received;
                Assert.Contains("filename=report.txt", Data);
                // The two attachment bytes must appear in their Base64 form, "QUI=".
                Assert.Contains(System.Convert.ToBase64String(new byte[] { 65, 66 }), Data);
            }
            finally { Listener.Stop(); }
        }

        // netDumbster drops a message with an attachment under Mono (it calls ToString on AttachmentBase.ContentId, which Mono leaves null),
        // so attachments go to this loopback sink, which keeps the DATA of one session
        private static async Task<string> ReceiveOneAsync(TcpListener Listener)
        {
            using (TcpClient Client = await Listener.AcceptTcpClientAsync())
            using (StreamReader Reader = new StreamReader(Client.GetStream()))
            using (StreamWriter Writer = new StreamWriter(Client.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
            {
                StringBuilder Data = new StringBuilder();
                // SMTP opens with the server's greeting.
                Writer.WriteLine("220 sink");
                for (string Line = Reader.ReadLine(); Line != null && !Line.StartsWith("QUIT"); Line = Reader.ReadLine())
                {
                    // Every command but DATA, such as EHLO, MAIL and RCPT, is simply accepted.
                    if (Line != "DATA") { Writer.WriteLine("250 OK"); continue; }
                    Writer.WriteLine("354 Go ahead");
                    // Message lines are kept until the lone "." that ends DATA.
                    for (Line = Reader.ReadLine(); Line != null && Line != "."; Line = Reader.ReadLine()) Data.AppendLine(Line);
                    Writer.WriteLine("250 OK");
                }
                // Reached on QUIT or when the client closes the connection.
                Writer.WriteLine("221 Bye");
                return Data.ToString();
            }
        }
    }
}
