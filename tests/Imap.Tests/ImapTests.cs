/*
 * Integration tests for importing images from mail. Each test writes database settings through
 * direct SQL and fills the IMAP mailbox by APPEND. It then runs EmailUploadService.ProcessMailbox
 * with an NHibernate session and checks both the files on disk and the database rows. The session
 * factory is built once, lazily, and shared by every test; each service gets its own session.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using com.rendaria.lorroria.dao;
using com.rendaria.lorroria.service;
using com.rendaria.lorroria.util;
using FluentNHibernate.Cfg;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;
using MimeKit;
using MySql.Data.MySqlClient;
using NHibernate;
using Xunit;

// Needs `bash imap-setup.sh` (dovecot on 127.0.0.1:993) and `bash db-setup.sh lorroria_imap`.
public class ImapTests
{
    /// <summary>
    /// Connection string used by both the NHibernate configuration and the raw SQL helper, so both
    /// see the same database.
    /// </summary>
    const string Db = "SERVER=127.0.0.1;DATABASE=lorroria_imap;UID=lorroria;PASSWORD=lorroria;";
    const string Box = "lorroria-inbox@localhost", BoxPassword = "lorroria";

    // The session factory as Global.Application_Start builds it, with the connection set in code.
    static readonly Lazy<ISessionFactory> Factory = new Lazy<ISessionFactory>(() =>
    {
        // MySQL dialect and driver are set in code along with the connection string; the mappings
        // are taken from the assembly that holds User.
        var cfg = new NHibernate.Cfg.Configuration();
        cfg.SetProperty(NHibernate.Cfg.Environment.Dialect, "NHibernate.Dialect.MySQL5Dialect");
        cfg.SetProperty(NHibernate.Cfg.Environment.ConnectionDriver, "NHibernate.Driver.MySqlDataDriver");
        cfg.SetProperty(NHibernate.Cfg.Environment.ConnectionString, Db);
        return Fluently.Configure(cfg).Mappings(m => m.FluentMappings.AddFromAssemblyOf<User>()).BuildSessionFactory();
    });

    /// <summary>
    /// Opens a new session for each service and leaves it open.
    /// </summary>
    static EmailUploadService Service() { return new EmailUploadService(Factory.Value.OpenSession(), FileUtils.GetPlatformFileUtils()); }

    static string Query(string sql, params object[] args)
    {
        using (var con = new MySqlConnection(Db))
        {
            con.Open();
            var cmd = new MySqlCommand(sql, con);
            for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i]);
            return Convert.ToString(cmd.ExecuteScalar());
        }
    }

    /// <summary>
    /// Builds a multipart/mixed mail with a plain text part followed by the given attachments,
    /// addressed to the test mailbox.
    /// </summary>
    static MimeMessage Mail(string from, params MimePart[] attachments)
    {
        var body = new Multipart("mixed") { new TextPart("plain") { Text = "Pictures from the field." } };
        foreach (var a in attachments) body.Add(a);
        var m = new MimeMessage { Subject = "Upload", Body = body };
        m.From.Add(MailboxAddress.Parse(from));
        m.To.Add(MailboxAddress.Parse(Box));
        return m;
    }

    /// <summary>
    /// The attachment disposition and Base64 transfer encoding make the part look like a real file
    /// attachment with the given name.
    /// </summary>
    static MimePart Attachment(string name, string type, byte[] data)
    {
        return new MimePart(type) { FileName = name, Content = new MimeContent(new MemoryStream(data)),
            ContentDisposition = new ContentDisposition(ContentDisposition.Attachment), ContentTransferEncoding = ContentEncoding.Base64 };
    }

    /// <summary>
    /// Fills a 32x24 bitmap with one color, so each attachment is a valid JPEG with different
    /// content.
    /// </summary>
    static byte[] Jpeg(Color color)
    {
        using (var bmp = new Bitmap(32, 24))
        using (var ms = new MemoryStream())
        {
            using (var g = Graphics.FromImage(bmp)) g.Clear(color);
            bmp.Save(ms, ImageFormat.Jpeg);
            return ms.ToArray();
        }
    }

    // Empties the test mailbox and puts the given mails in it, unread, by IMAP APPEND.
    static void Deliver(params MimeMessage[] mails)
    {
        using (var client = new ImapClient())
        {
            client.ServerCertificateValidationCallback = (s, c, ch, e) => true;
            client.Connect("127.0.0.1", 993, SecureSocketOptions.SslOnConnect);
            client.Authenticate(Box, BoxPassword);
            client.Inbox.Open(FolderAccess.ReadWrite);
            // Every message index is flagged Deleted and then expunged. The check skips an empty
            // range when the inbox is already empty.
            if (client.Inbox.Count > 0)
            {
                client.Inbox.AddFlags(Enumerable.Range(0, client.Inbox.Count).ToList(), MessageFlags.Deleted, true);
                client.Inbox.Expunge();
            }
            foreach (var m in mails) client.Inbox.Append(m);
            client.Disconnect(true);
        }
    }

    [Fact]
    public void ProcessMailboxImportsImagesOfKnownSendersOnly()
    {
        string root = Path.Combine(Path.GetTempPath(), "imapimport" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(root);
        // Clears images, folders and the test user, then adds one active user whose address is the
        // sender of the first and third mails.
        Query("DELETE FROM images; DELETE FROM folders; DELETE FROM users WHERE users_id = 'alice'");
        Query("INSERT INTO users (users_id, users_name, users_email, users_active) VALUES ('alice', 'Alice', 'alice@example.org', 1)");
        // Points the default configuration at the test mailbox and temp root. Unknown senders are
        // turned away, each user gets a separate upload folder, and no fixed upload folder is set.
        Query("UPDATE configsettings SET imap_host = @p0, imap_port = '993', imap_user = @p1, imap_password = @p2, root_directory = @p3,"
            + " accept_unknown_sources = 0, folder_per_user = 1, upload_folder_id = NULL WHERE users_id = 'DBG_Default_UI_User'",
            "127.0.0.1", Box, BoxPassword, root);
        // Three mails: two JPEGs from the known user, one JPEG from an unknown sender, and a
        // non-image file from the known user. Only the first mail's two images should be imported.
        Deliver(
            Mail("alice@example.org", Attachment("red.jpg", "image/jpeg", Jpeg(Color.Red)), Attachment("blue.JPG", "image/jpeg", Jpeg(Color.Blue))),
            Mail("stranger@example.org", Attachment("green.jpg", "image/jpeg", Jpeg(Color.Green))),
            Mail("alice@example.org", Attachment("notes.exe", "application/octet-stream", new byte[] { 1, 2, 3 })));

        // As Global.ProcessEmailOnTimer does.
        var session = Factory.Value.OpenSession();
        new EmailUploadService(session, FileUtils.GetPlatformFileUtils()).ProcessMailbox();
        // The session is flushed before it is closed, so the imported rows are in the database
        // before the SQL checks read them.
        session.Flush();
        session.Close();

        // With a separate folder per user, files go into "Inbox_" followed by the user id under
        // the root, and the file names keep their original case.
        string inbox = Path.Combine(root, "Inbox_alice");
        Assert.Equal(new[] { "blue.JPG", "red.jpg" }, Directory.GetFiles(inbox).Select(Path.GetFileName).OrderBy(n => n).ToArray());
        Assert.Equal("2", Query("SELECT COUNT(*) FROM images WHERE is_a_folder = 0"));
        // Stored paths use backslashes, so the Unix temp root is converted before it is compared.
        // The image row must point at the folder row for that inbox.
        Assert.Equal(Query("SELECT folder_id FROM folders WHERE folder_fullpath = @p0", (root + "\\Inbox_alice").Replace('/', '\\')),
            Query("SELECT folder_id FROM images WHERE img_loc = @p0", (root + "\\Inbox_alice\\red.jpg").Replace('/', '\\')));
        // Every mail was read, so a second run finds nothing new.
        Assert.Equal(0, Service().TestIMAPConnection("127.0.0.1", Box, BoxPassword, "993"));
    }

    [Fact]
    public void TestIMAPConnectionFailsOnWrongPassword()
    {
        // A failed login makes the connection test return -1.
        Assert.Equal(-1, Service().TestIMAPConnection("127.0.0.1", Box, "wrong", "993"));
    }
}
