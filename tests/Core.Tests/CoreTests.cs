/*
 * Integration tests for the core library against the MySQL database named in Db: they drive the
 * services through NHibernate sessions and check the results with raw SQL through Sql. Static
 * initializers run in textual order, so Root and SmtpPort are set before Build writes them into
 * the default user's configsettings row and builds the one session factory that every test shares.
 * Helpers build a little-endian EXIF block by hand, place it inside a JPEG, and write upload
 * files. The mail test runs SmtpSink on the stored port, and password recovery runs in a separate
 * AppDomain through OwnDomain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Text;
using com.rendaria.lorroria;
using com.rendaria.lorroria.dao;
using com.rendaria.lorroria.security;
using com.rendaria.lorroria.service;
using com.rendaria.lorroria.util;
using FluentNHibernate.Cfg;
using MySql.Data.MySqlClient;
using NHibernate;
using Xunit;

// Runs against database lorroria_core (db-setup.sh lorroria_core), as the web application (007) calls these classes.
public class CoreTests
{
    /// <summary>
    /// Both NHibernate (through OwnDomain.Connect) and the Sql helper connect with this string, so
    /// the assertions read the same database that the services write.
    /// </summary>
    const string Db = "SERVER=127.0.0.1;DATABASE=lorroria_core;UID=lorroria;PASSWORD=lorroria;";
    static readonly string Root = FileUtilsTests.NewDir();
    static readonly int SmtpPort = FreePort();
    /// <summary>
    /// Must stay below Root and SmtpPort, because textual order sets those first; placed above
    /// them, Build would write NULL and "0" into configsettings.
    /// </summary>
    static readonly ISessionFactory Factory = Build();

    /// <summary>
    /// Binding port 0 lets the system pick a free loopback port. The listener is stopped at once so
    /// SmtpSink can bind the same port later.
    /// </summary>
    static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// Changes only the 'DBG_Default_UI_User' configsettings row, and runs once per AppDomain
    /// during CoreTests' static initialization.
    /// </summary>
    static ISessionFactory Build()
    {
        Sql("UPDATE configsettings SET root_directory = @p0, smtp_port = @p1 WHERE users_id = 'DBG_Default_UI_User'", Root, SmtpPort.ToString());
        return OwnDomain.Connect();
    }

    // Touches no static field of CoreTests, so it runs in another AppDomain without repeating Build there.
    static class OwnDomain
    {
        internal static ISessionFactory Connect()
        {
            var cfg = new NHibernate.Cfg.Configuration();
            cfg.SetProperty("dialect", "NHibernate.Dialect.MySQL5Dialect");
            cfg.SetProperty("connection.driver_class", "NHibernate.Driver.MySqlDataDriver");
            cfg.SetProperty("connection.connection_string", Db);
            // Adds every fluent mapping in the assembly that holds User, so the factory covers the
            // entities the services load.
            return Fluently.Configure(cfg).Mappings(m => m.FluentMappings.AddFromAssemblyOf<User>()).BuildSessionFactory();
        }

        /// <summary>
        /// Sets the factory again because static fields set in the test domain are not shared with
        /// this AppDomain. SingleOrDefault gives null when no 'carol' row exists, which is why the
        /// test inserts one first.
        /// </summary>
        internal static void RecoverCarol()
        {
            NHibernateContext.FluentFactory = Connect();
            using (var session = NHibernateContext.FluentFactory.OpenSession())
                UserContext.PasswordRecoverySetTemporaryPassword(session.QueryOver<User>().Where(u => u.LogicalId == "carol").SingleOrDefault().Id, false);
        }
    }

    static string Sql(string sql, params object[] args)
    {
        using (var con = new MySqlConnection(Db))
        {
            con.Open();
            var cmd = new MySqlCommand(sql, con);
            for (int i = 0; i < args.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, args[i]);
            // Returns the first column of the first row as text: "" for no row or NULL,
            // "True"/"False" for a value the driver reads as bool, and "1"/"0" for SQL
            // comparisons.
            return Convert.ToString(cmd.ExecuteScalar());
        }
    }

    // A little-endian TIFF IFD at offset start: strings as ASCII, doubles as rationals, ints as LONG.
    static byte[] Ifd(int start, params object[] tagValues)
    {
        var head = new MemoryStream();
        var data = new MemoryStream();
        var h = new BinaryWriter(head);
        var d = new BinaryWriter(data);
        // Offset of the first byte after the entries, where out-of-line values go: 2 bytes for the
        // entry count, 12 per entry and 4 for the next-IFD link. For three tags at start 8 this is
        // 8+2+36+4 = 50.
        int at = start + 2 + tagValues.Length / 2 * 12 + 4;
        h.Write((short)(tagValues.Length / 2));
        // tagValues alternates tag number and value. Each entry holds tag, type, count and a
        // 4-byte value or offset, all little-endian as BinaryWriter writes them, which matches the
        // "II" header.
        for (int i = 0; i < tagValues.Length; i += 2)
        {
            h.Write((short)(int)tagValues[i]);
            object v = tagValues[i + 1];
            // A string becomes ASCII with a trailing NUL (count = length + 1). A double becomes
            // one RATIONAL of value*10 over 10, so 2.8 gives 28/10. Both go into data at an offset
            // counted from the TIFF header. Any other value is stored as a LONG inside the entry
            // itself.
            if (v is string) { h.Write((short)2); h.Write(((string)v).Length + 1); h.Write(at + (int)data.Length); d.Write(Encoding.ASCII.GetBytes(v + "\0")); }
            else if (v is double) { h.Write((short)5); h.Write(1); h.Write(at + (int)data.Length); d.Write((int)((double)v * 10)); d.Write(10); }
            else { h.Write((short)4); h.Write(1); h.Write((int)v); }
        }
        // A zero next-IFD offset ends the chain. The data block follows the entries directly,
        // which matches the offsets computed from at.
        h.Write(0);
        return head.ToArray().Concat(data.ToArray()).ToArray();
    }

    static byte[] JpegWithExif()
    {
        // The sub-IFD sits right after the 8-byte TIFF header. Its 2+36+4 entry bytes plus the
        // 8-byte rational make it 50 bytes, so IFD0 starts at 58.
        byte[] exifIfd = Ifd(8, 0x829D, 2.8, 0x8827, 200, 0x9209, 0);
        var app1 = new MemoryStream();
        var w = new BinaryWriter(app1);
        w.Write(Encoding.ASCII.GetBytes("Exif\0\0II"));
        w.Write((short)42);
        // This first-IFD offset points past the sub-IFD to IFD0, whose last entry holds 8 and so
        // leads back to the sub-IFD.
        w.Write(8 + exifIfd.Length);
        w.Write(exifIfd);
        // These values return in the first test's assertions as model, make, date taken and
        // author; the sub-IFD supplies f-number, ISO and flash.
        w.Write(Ifd(8 + exifIfd.Length, 0x10F, "Acme", 0x110, "Acme Cam 3000", 0x132, "2024:05:06 07:08:09", 0x13B, "Jane Roe", 0x8769, 8));
        byte[] jpeg = FileUtilsTests.Jpeg(40, 30);
        // The APP1 length counts its own two bytes but not the FF E1 marker. Here app1 is
        // 8+2+4+50+114 = 178 bytes, so len is 180, written high byte first.
        int len = (int)app1.Length + 2;
        // The segment goes right after the first two bytes of the image, the JPEG start-of-image
        // marker, so it comes before every other segment.
        return jpeg.Take(2).Concat(new byte[] { 0xFF, 0xE1, (byte)(len >> 8), (byte)len }).Concat(app1.ToArray()).Concat(jpeg.Skip(2)).ToArray();
    }

    /// <summary>
    /// Writes text only, so binary uploads are created empty and then overwritten. The stored name
    /// never comes from this temp file; it comes from the name passed to SaveNewImageToDbg.
    /// </summary>
    static string Upload(string content)
    {
        string file = Path.Combine(FileUtilsTests.NewDir(), "upload.tmp");
        File.WriteAllText(file, content);
        return file;
    }

    [Fact]
    public void SaveNewImageToDbgStoresJpegAndEps()
    {
        using (var session = Factory.OpenSession())
        {
            var folder = new FolderService(session, FileUtils.GetPlatformFileUtils()).GetOrCreateFolder("uploads");
            var service = new ImageService(session, FileUtils.GetPlatformFileUtils());
            var admin = session.Get<User>(1);
            string jpeg = Upload("");
            File.WriteAllBytes(jpeg, JpegWithExif());

            string id = service.SaveNewImageToDbg(jpeg, "photo.jpg", folder, admin).Id.ToString();
            Assert.True(File.Exists(Path.Combine(Root, "uploads", "photo.jpg")));
            // img_loc is expected with backslashes even when Root uses slashes, so Root is
            // converted the same way before comparing.
            Assert.Equal(Root.Replace('/', '\\') + "\\uploads\\photo.jpg", Sql("SELECT img_loc FROM images WHERE img_id = @p0", id));
            // added_to_dbg must fall between two minutes before and one minute after local now.
            Assert.InRange(DateTime.Parse(Sql("SELECT added_to_dbg FROM imagelog WHERE img_id = @p0", id)), DateTime.Now.AddMinutes(-2), DateTime.Now.AddMinutes(1));
            // CONCAT_WS skips NULLs, so a missing column would shift the later values instead of
            // leaving an empty field. 40 is the width given to FileUtilsTests.Jpeg, and 2.80 comes
            // from the 28/10 rational.
            Assert.Equal("Acme Cam 3000|Acme|2.80|200|40|0|2024-05-06 07:08:09", Sql("SELECT CONCAT_WS('|', camera_model, equip_make, f_number, iso, width, flash_fired, date_taken) FROM imagestdmetadata WHERE img_id = @p0", id));
            Assert.Equal("Jane Roe", Sql("SELECT author FROM stdattrs WHERE img_id = @p0", id));
            Assert.Equal("1", Sql("SELECT small_thumb_size > 0 AND large_thumb_size > 0 FROM imagethumbs WHERE img_id = @p0", id));
            Assert.Contains("uploads photo.jpg Jane Roe Acme Cam 3000", Sql("SELECT text FROM fulltextsearch WHERE img_id = @p0", id));

            string eps = Upload("%!PS-Adobe-3.0 EPSF-3.0\n%%BoundingBox: 0 0 40 30\n1 0 0 setrgbcolor 0 0 40 30 rectfill\nshowpage\n%%EOF\n");
            // Counting the files in files/tempDownload before and after the EPS upload checks that
            // the conversion leaves no temporary file behind.
            string temp = Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "files/tempDownload")).FullName;
            int tempFiles = Directory.GetFiles(temp).Length;
            var vector = service.SaveNewImageToDbg(eps, "drawing.eps", folder, admin);
            // The 40 by 30 EPS must yield a 95 by 71 small thumbnail, read back from the
            // ImageThumb row.
            using (var thumb = System.Drawing.Image.FromStream(new MemoryStream(session.Get<ImageThumb>(vector.Id).SmallThumb)))
                Assert.Equal(new System.Drawing.Size(95, 71), thumb.Size);
            Assert.Equal(tempFiles, Directory.GetFiles(temp).Length);
        }
    }

    [Fact]
    public void SaveNewImageToDbgRejectsUnreadableAndMissingFiles()
    {
        using (var session = Factory.OpenSession())
        {
            var folder = new FolderService(session, FileUtils.GetPlatformFileUtils()).GetOrCreateFolder("rejects");
            var service = new ImageService(session, FileUtils.GetPlatformFileUtils());
            // Any exception type is accepted for the text file, but no images row may remain for
            // it.
            Assert.ThrowsAny<Exception>(() => service.SaveNewImageToDbg(Upload("just text"), "notes.txt", folder, null));
            Assert.Equal("0", Sql("SELECT COUNT(*) FROM images WHERE img_loc LIKE '%notes.txt'"));
            // The message names the display name, not the temp path of the missing file.
            Assert.Equal("Can't add file missing.jpg to this folder.",
                Assert.Throws<ImageException>(() => service.SaveNewImageToDbg(Path.Combine(Root, "missing.tmp"), "missing.jpg", folder, null)).Message);
        }
    }

    [Fact]
    public void FullTextIndexBatchGoesOnPastAMissingImage()
    {
        // UpdateFullTextIndexForImage takes no session, so the static factory must be set before
        // calling it.
        NHibernateContext.FluentFactory = Factory;
        using (var session = Factory.OpenSession())
        {
            var folder = new FolderService(session, FileUtils.GetPlatformFileUtils()).GetOrCreateFolder("batch");
            string jpeg = Upload("");
            File.WriteAllBytes(jpeg, JpegWithExif());
            int id = new ImageService(session, FileUtils.GetPlatformFileUtils()).SaveNewImageToDbg(jpeg, "batch.jpg", folder, null).Id;
            // Removing the index row leaves the batch to recreate it.
            Sql("DELETE FROM fulltextsearch WHERE img_id = @p0", id);
            // -1 is not an image id. The batch reports false overall yet still indexes the id
            // after it, as the next assertion checks.
            Assert.False(ImgService.UpdateFullTextIndexForImage(new List<int> { -1, id }));
            Assert.Contains("batch.jpg", Sql("SELECT text FROM fulltextsearch WHERE img_id = @p0", id));
        }
    }

    [Fact]
    public void FullTextCriterionSortsByRelevanceWithAndWithoutBooleanMode()
    {
        // Only that the query runs and matches nothing is checked, once with booleanMode on and
        // once off.
        using (var session = Factory.OpenSession())
            foreach (bool booleanMode in new[] { true, false })
                Assert.Empty(session.CreateCriteria<FullTextSearch>().Add(new FullTextSearchCriterion("Text", "nosuchword", booleanMode, true)).List());
    }

    [Fact]
    public void DeletingASetOrAnImageKeepsWhatOthersShare()
    {
        string img = Sql("INSERT INTO images (img_loc) VALUES ('shared.jpg'); SELECT LAST_INSERT_ID()");
        string a = Sql("INSERT INTO buckets (name) VALUES ('a'); SELECT LAST_INSERT_ID()");
        string b = Sql("INSERT INTO buckets (name) VALUES ('b'); SELECT LAST_INSERT_ID()");
        // Links both buckets to the one image, so each delete below has something shared to keep.
        Sql("INSERT INTO bucketimages VALUES (@p0, @p2), (@p1, @p2)", a, b, img);
        using (var session = Factory.OpenSession())
        {
            // Deleting set a must leave the image and its link to set b, so exactly one joined row
            // remains.
            session.Delete(session.Get<VirtualSet>(int.Parse(a)));
            session.Flush();
            Assert.Equal("1", Sql("SELECT COUNT(*) FROM images i JOIN bucketimages s ON s.img_id = i.img_id WHERE i.img_id = @p0", img));
            // Deleting the image afterwards must still keep bucket b itself.
            session.Delete(session.Get<ImageDBG>(int.Parse(img)));
            session.Flush();
            Assert.Equal("1", Sql("SELECT COUNT(*) FROM buckets WHERE bucket_id = @p0", b));
        }
    }

    [Fact]
    public void AppInfoEqualityIsSymmetricAndTakesNullVersions()
    {
        AppInfo plain = new AppInfo { ProgrammVersion = "1.0" }, padded = new AppInfo { ProgrammVersion = " 1.0 " }, none = new AppInfo();
        // Only symmetry is asserted here, not whether a padded version equals a plain one.
        Assert.Equal(plain.Equals(padded), padded.Equals(plain));
        // A null version is unequal to a set one, but two null versions are equal.
        Assert.False(none.Equals(plain));
        Assert.True(none.Equals(new AppInfo()));
    }

    [Fact]
    public void AddFolderCreatesDirectoryRowsAndRootPermissions()
    {
        using (var session = Factory.OpenSession())
        {
            var service = new FolderService(session, FileUtils.GetPlatformFileUtils());
            var folder = service.AddFolder("root", "Home_admin", session.Get<User>(1));
            string id = folder.Id.ToString();

            Assert.True(Directory.Exists(Path.Combine(Root, "Home_admin")));
            // A folder made under root is expected to be its own permissions parent, with a full
            // path that uses backslashes.
            Assert.Equal((Root + "\\Home_admin").Replace("/", "\\") + "|" + id, Sql("SELECT CONCAT_WS('|', folder_fullpath, permissions_parent_id) FROM folders WHERE folder_id = @p0", id));
            Assert.Equal("True", Sql("SELECT is_a_folder FROM images WHERE folder_id = @p0", id));
            // Six permissions of the new folder must be granted to role 1, and exactly one
            // permission row carries folder.view.<id>.
            Assert.Equal("6", Sql("SELECT COUNT(*) FROM permissions p JOIN role_permissions r ON r.permission_id = p.id WHERE p.folder_id = @p0 AND r.role_id = 1", id));
            Assert.Equal("1", Sql("SELECT COUNT(*) FROM permissions WHERE permission_code = @p0", "folder.view." + id));

            // GetOrCreateFolder finds the existing folder by name instead of adding another, and
            // AddFolder refuses the same name again.
            Assert.Equal(folder.Id, service.GetOrCreateFolder("Home_admin").Id);
            Assert.Equal("Folder already exists", Assert.Throws<FolderException>(() => service.AddFolder("root", "Home_admin")).Message);
            Assert.Equal("Invalid parent folder id", Assert.Throws<FolderException>(() => service.AddFolder("top", "x")).Message);
        }
    }

    [Fact]
    public void EmailNotifierSendsEveryMailThroughConfiguredSmtp()
    {
        string mailDir = Path.Combine(FileUtilsTests.NewDir(), "mail");
        using (var session = Factory.OpenSession())
        {
            var notifier = UserContext.GetEmailNotifier(session);
            // Creating the notifier must not install a process-wide certificate callback.
            Assert.Null(ServicePointManager.ServerCertificateValidationCallback);
            var admin = session.Get<User>(1);
            // SmtpPort is the port Build stored in configsettings, so the notifier reaches this
            // sink. Disposing the sink stops its listener before the next send.
            using (SmtpSink.Server.Start(SmtpPort, mailDir))
            {
                notifier.SendNewUserEmail(admin, "pw-new");
                notifier.SendEditUserPasswordEmail(admin, "pw-edit");
                notifier.SendPasswordResetEmail(admin, "pw-reset");
                notifier.SendRegistrationActivationEmail(admin, "http://127.0.0.1/activate");
                notifier.SendTestEmail(admin);
            }
            // With nothing listening on the port any more, sending fails with SmtpException.
            Assert.Throws<SmtpException>(() => notifier.SendPasswordResetEmail(admin, "pw"));
            session.Close();
            // A closed session gives an ApplicationException instead of a notifier.
            Assert.Throws<ApplicationException>(() => UserContext.GetEmailNotifier(session));
        }
        using (var session = Factory.OpenSession())
        {
            // The transaction is never committed, so the deleted configsettings rows are not kept.
            // The notifier must still be created without them.
            session.BeginTransaction();
            session.CreateSQLQuery("DELETE FROM configsettings").ExecuteUpdate();
            Assert.NotNull(UserContext.GetEmailNotifier(session));
        }

        // Sink file names start with the time to the second and a rising counter, so sorting by
        // name gives the send order.
        var mails = Directory.GetFiles(mailDir).OrderBy(f => f).Select(File.ReadAllText).ToList();
        Assert.Equal(5, mails.Count);
        Assert.All(mails, m => Assert.Contains("From: lorroria@localhost\r\nTo: admin@localhost", m));
        // Each entry is "subject|body text", in the order of the five sends above.
        var expected = new[] { "Your new LorroRia Account|Temporary Password: pw-new", "Your LorroRia Account was updated|Temporary Password: pw-edit",
            "New LorroRia Password|Password: pw-reset", "Account Activation for LorroRia|http://127.0.0.1/activate", "LorroRia Test Email|Hello, Administrator" };
        for (int i = 0; i < expected.Length; i++)
        {
            Assert.Contains("Subject: " + expected[i].Split('|')[0], mails[i]);
            Assert.Contains(expected[i].Split('|')[1], mails[i]);
        }
    }

    [Fact]
    public void LoginAsAnotherUserOrWithAWrongPasswordKeepsNoEarlierRights()
    {
        NHibernateContext.FluentFactory = Factory;
        // The DELETE lets the test run again. The password is stored exactly as
        // Util.EncodePasswordMD5 returns it.
        Sql("DELETE FROM users WHERE users_id = 'bob'; INSERT INTO users (users_id, users_pw, users_active) VALUES ('bob', @p0, 1)", Util.EncodePasswordMD5("bob-pw"));
        UserContext.Login("admin", "admin");
        // Admin must hold the super-admin role, so an empty role list for bob afterwards shows
        // that the earlier rights were dropped.
        Assert.Contains(UserContext.UserRoles, r => r.Id == UserContext.ROLE_SUPERADMIN_ID);
        UserContext.Logout();
        UserContext.Login("bob", "bob-pw");
        Assert.Empty(UserContext.UserRoles);
        // A failed login after bob's successful one leaves no one authenticated.
        UserContext.Login("bob", "wrong");
        Assert.False(UserContext.IsAuthenticated);
    }

    [Fact]
    public void PasswordRecoveryStoresTheNewTemporaryPassword()
    {
        Sql("DELETE FROM users WHERE users_id = 'carol'; INSERT INTO users (users_id, users_pw, users_active) VALUES ('carol', 'old', 1)");
        // Util.GetStrongPassword loads System.Web's Membership, so recovery runs in an AppDomain of its own.
        FileUtilsTests.Run(OwnDomain.RecoverCarol);
        // Gives 1 only when the password changed from 'old' and the temporary-password flag is
        // set.
        Assert.Equal("1", Sql("SELECT users_pw <> 'old' AND users_temp_password FROM users WHERE users_id = 'carol'"));
    }
}
