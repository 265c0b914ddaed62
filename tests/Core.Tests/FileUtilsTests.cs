/*
 * Tests the platform file helpers: cached download names and resized previews, temp folder
 * cleanup, byte-array writes, and password encoding and generation. Each test works in its own
 * fresh temp directory from NewDir. GetDownloadFileName is called several times in a row against
 * one cache folder. Those calls depend on the order: the first copy must happen before the source
 * is deleted. Password generation runs through Run in a separate AppDomain, and the test reads the
 * results back with GetData.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using com.rendaria.lorroria.security;
using com.rendaria.lorroria.util;
using Xunit;

public class FileUtilsTests
{
    /// <summary>
    /// Makes a new directory under the system temp path for each call; the "N" GUID format gives 32
    /// hex digits with no dashes, so names never collide and the tests never share files.
    /// </summary>
    internal static string NewDir()
    {
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "coretests" + Guid.NewGuid().ToString("N"))).FullName;
    }

    /// <summary>
    /// Encodes a blank bitmap of the given size as JPEG bytes, so a test can write a real image
    /// that the resizing code can open.
    /// </summary>
    internal static byte[] Jpeg(int width, int height)
    {
        using (var bmp = new Bitmap(width, height))
        using (var ms = new MemoryStream())
        {
            bmp.Save(ms, ImageFormat.Jpeg);
            return ms.ToArray();
        }
    }

    [Fact]
    public void DownloadFileNameCopiesOnceAndResizesPreview()
    {
        string dir = NewDir(), cache = Path.Combine(dir, "cache"), src = Path.Combine(dir, "pic.jpg");
        File.WriteAllBytes(src, Jpeg(40, 30));
        var utils = FileUtils.GetPlatformFileUtils();
        var stamp = new DateTime(2024, 5, 6, 7, 8, 9);
        // Turns the path into backslash form, the form the download helper is given as its stored
        // location.
        string dbPath = src.Replace('/', '\\');

        // The expected name is the original file name, an underscore, the stamp as fourteen digits
        // (year, month, day, hour, minute, second), then the extension.
        string local = utils.GetDownloadFileName(dbPath, stamp, "pic.jpg", cache);
        Assert.Equal(Path.Combine(cache, "pic.jpg_20240506070809.jpg"), local);
        // The source is deleted before the second call, so an equal result proves the cached copy
        // is reused and not copied again.
        File.Delete(src);
        Assert.Equal(local, utils.GetDownloadFileName(dbPath, stamp, "pic.jpg", cache));

        // Asking for width 20 and height 0 keeps the aspect ratio: a 40x30 source gives 20 by
        // 30*20/40 = 15, and the size is added to the name as "_20x0".
        string preview = utils.GetDownloadFileName(dbPath, stamp, "pic.jpg", cache, 20, 0, false);
        Assert.Equal(Path.Combine(cache, "pic.jpg_20240506070809_20x0.jpg"), preview);
        using (var img = Image.FromFile(preview))
            Assert.Equal(new Size(20, 15), img.Size);

        // A different stamp would need a new copy, and the source is gone by now, so the result is
        // null; a null stamp also gives null.
        Assert.Null(utils.GetDownloadFileName(dbPath, stamp.AddDays(1), "pic.jpg", cache));
        Assert.Null(utils.GetDownloadFileName(dbPath, null, "pic.jpg", cache));

        using (var bmp = new Bitmap(40, 30))
            bmp.Save(Path.Combine(dir, "pic.png"), ImageFormat.Png);
        // With the last argument true, a PNG source comes out as a file whose raw format is JPEG.
        string converted = utils.GetDownloadFileName(Path.Combine(dir, "pic.png").Replace('/', '\\'), stamp, "pic.png", cache, 0, 0, true);
        using (var img = Image.FromFile(converted))
            Assert.Equal(ImageFormat.Jpeg.Guid, img.RawFormat.Guid);
    }

    [Fact]
    public void CleanTempFolderKeepsConfiguredCounts()
    {
        // Three subfolders each get one file, "scans" gets three files, and one file sits at the
        // top level.
        string dir = NewDir(), scans = Directory.CreateDirectory(Path.Combine(dir, "scans")).FullName;
        foreach (var name in new[] { "a", "b", "c" })
        {
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(dir, name)).FullName, "x.jpg"), name);
            File.WriteAllText(Path.Combine(scans, name + ".jpg"), name);
        }
        File.WriteAllText(Path.Combine(dir, "top.txt"), "top");

        FileUtils.CleanTempFolder(dir);

        // Of the four subfolders, two are left, "scans" keeps one file, and the top-level file is
        // untouched; a folder that does not exist must not throw.
        Assert.Single(Directory.GetFiles(scans));
        Assert.Equal(2, Directory.GetDirectories(dir).Length);
        Assert.True(File.Exists(Path.Combine(dir, "top.txt")));
        FileUtils.CleanTempFolder(Path.Combine(dir, "missing"));
    }

    [Fact]
    public void ByteArrayToFileOverwritesOnlyWhenAsked()
    {
        string file = Path.Combine(NewDir(), "thumb.jpg");
        // The two-argument call creates the file, a later call with false leaves it as it is, and
        // only true replaces the contents.
        FileUtils.ByteArrayToFile(file, new byte[] { 1, 2, 3 });
        FileUtils.ByteArrayToFile(file, new byte[] { 4 }, false);
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(file));
        FileUtils.ByteArrayToFile(file, new byte[] { 4 }, true);
        Assert.Equal(new byte[] { 4 }, File.ReadAllBytes(file));
    }

    // Under the test host, System.Web (Membership) turns Mono's ConfigurationManager to an empty web
    // configuration for the whole AppDomain, so these calls run in an AppDomain of their own.
    internal static AppDomain Run(CrossAppDomainDelegate action)
    {
        // The new domain copies the current domain's setup, so it loads the same assemblies; the
        // domain is returned so the caller can read what the callback stored in it.
        var domain = AppDomain.CreateDomain("web", null, AppDomain.CurrentDomain.SetupInformation);
        domain.DoCallBack(action);
        return domain;
    }

    /// <summary>
    /// Stores a value in the domain the code is running in; inside a Run callback, that is the
    /// separate domain.
    /// </summary>
    static void Set(string name, object value) { AppDomain.CurrentDomain.SetData(name, value); }

    [Fact]
    public void PasswordsAreEncodedAndGenerated()
    {
        // The schema's admin row holds the encoding of "admin".
        Assert.Equal("21-23-2F-29-7A-57-A5-A7-43-89-4A-0E-4A-80-1F-C3", Util.EncodePasswordMD5("admin"));
        // Both passwords are made in the separate domain and read back with GetData; the test
        // expects 8 characters and two different values.
        var domain = Run(() => { Set("a", Util.GetStrongPassword()); Set("b", Util.GetStrongPassword()); });
        Assert.Equal(8, ((string)domain.GetData("a")).Length);
        Assert.NotEqual(domain.GetData("a"), domain.GetData("b"));
    }
}
