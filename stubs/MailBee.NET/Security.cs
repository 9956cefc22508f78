// Stand-in for MailBee.NET's MailBee.Security namespace (Wizard.FillTree.cs imports it and uses no type from it):
// here it holds how every Imap session reaches its server, on MailKit: the MAIL_SERVER host override,
// SSL chosen by port, and acceptance of the local server's self-signed certificate.
using System;
using MailKit.Net.Imap;
using MailKit.Security;

namespace MailBee.Security
{
    internal static class Transport
    {
        // MAIL_SERVER, when set, replaces the host the code gives.
        internal static string Host(string host)
        {
            string server = Environment.GetEnvironmentVariable("MAIL_SERVER");
            return string.IsNullOrEmpty(server) ? host : server;
        }

        // Auto: implicit TLS on 993, STARTTLS when the server offers it on other ports.
        internal static void Connect(ImapClient client, string host, int port)
        {
            client.ServerCertificateValidationCallback = (s, c, h, e) => true;
            client.CheckCertificateRevocation = false;
            client.Connect(Host(host), port, SecureSocketOptions.Auto);
        }
    }
}
