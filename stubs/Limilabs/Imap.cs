// Stand-in for the Limilabs IMAP client: connects, searches and fetches through MailKit.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Search;
using MailKit.Security;

namespace Limilabs.Client
{
    public class ServerCertificateValidateEventArgs : System.EventArgs
    {
        public X509Certificate Certificate { get; set; }
        public SslPolicyErrors SslPolicyErrors { get; set; }
        public bool IsValid { get; set; }
    }

    public delegate void ServerCertificateValidateEventHandler(object sender, ServerCertificateValidateEventArgs e);
}

namespace Limilabs.Client.IMAP
{
    public enum Flag { Unseen }

    public class Imap
    {
        private readonly ImapClient client = new ImapClient();

        public event ServerCertificateValidateEventHandler ServerCertificateValidate;

        public Imap()
        {
            client.ServerCertificateValidationCallback = (sender, certificate, chain, errors) =>
            {
                var e = new ServerCertificateValidateEventArgs { Certificate = certificate, SslPolicyErrors = errors, IsValid = errors == SslPolicyErrors.None };
                ServerCertificateValidate?.Invoke(this, e);
                return e.IsValid;
            };
        }

        // Implicit TLS on the IMAPS port.
        public void ConnectSSL(string host)
        {
            client.Connect(host, 993, SecureSocketOptions.SslOnConnect);
        }

        public void Login(string user, string password)
        {
            client.Authenticate(user, password);
        }

        public void SelectInbox()
        {
            client.Inbox.Open(FolderAccess.ReadWrite);
        }

        /// <summary>
        /// The flag argument is ignored and unseen messages are always searched, whereas Limilabs's
        /// Search(Flag) searches for whichever flag it is given.
        /// </summary>
        public List<long> Search(Flag flag)
        {
            return client.Inbox.Search(SearchQuery.NotSeen).Select(uid => (long)uid.Id).ToList();
        }

        // Like an IMAP FETCH of BODY[], fetching marks the message \Seen.
        public byte[] GetMessageByUID(long uid)
        {
            var id = new UniqueId((uint)uid);
            var stream = new MemoryStream();
            client.Inbox.GetMessage(id).WriteTo(stream);
            client.Inbox.AddFlags(id, MessageFlags.Seen, true);
            return stream.ToArray();
        }

        public void Close()
        {
            client.Disconnect(true);
        }
    }
}
