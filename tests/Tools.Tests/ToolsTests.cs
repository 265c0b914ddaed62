/*
 * Drives the CSV-to-MySQL import tool and the MySQL uninstaller through their WinForms forms,
 * without showing the import form. Reflection fills private text boxes, calls private click
 * handlers with a null sender, and reads labels back. The SQL helper then checks the folders,
 * images, attributes, custom metadata and log rows that the import wrote.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using Xunit;

public class ToolsTests
{
    /// <summary>
    /// Lets the reflection helpers reach both public and non-public instance members, since the
    /// form controls and handlers are private fields and methods.
    /// </summary>
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    /// <summary>
    /// Reads a named field of the form as the given control type; a wrong name fails with a null
    /// reference and not a clear message.
    /// </summary>
    static T Field<T>(object form, string name) { return (T)form.GetType().GetField(name, Any).GetValue(form); }

    /// <summary>
    /// Calls an event handler directly with a null sender and empty EventArgs, the way a button
    /// click would.
    /// </summary>
    static void Click(object form, string handler) { form.GetType().GetMethod(handler, Any).Invoke(form, new object[] { null, EventArgs.Empty }); }

    static string Query(string sql, params object[] args)
    {
        using (var con = new MySqlConnection("SERVER=127.0.0.1;DATABASE=lorroria_tools;UID=lorroria;PASSWORD=lorroria;"))
        {
            con.Open();
            var cmd = new MySqlCommand(sql, con);
            for (int i = 0; i < args.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, args[i]);
            return Convert.ToString(cmd.ExecuteScalar());
        }
    }

    // Imports the CSV file (a Windows-style path, as the tool takes it) and returns the images count label.
    static string Import(string csv)
    {
        // A new form per import, so no state from an earlier import carries over; it is disposed
        // after the label has been read.
        using (var form = new ToolCsvToMySQL_Extra.Form1())
        {
            Field<TextBox>(form, "textFileName").Text = csv;
            Field<TextBox>(form, "textHostName").Text = "127.0.0.1";
            Field<TextBox>(form, "textDatabaseName").Text = "lorroria_tools";
            Field<TextBox>(form, "textUserId").Text = "lorroria";
            Field<TextBox>(form, "textPassword").Text = "lorroria";
            Click(form, "btnImport2_Click");
            return Field<Label>(form, "lblImages2").Text;
        }
    }

    static string FolderOf(string img) { return Query("SELECT folder_id FROM images WHERE img_loc = @p0", img); }

    static string FolderId(string path) { return Query("SELECT folder_id FROM folders WHERE folder_fullpath = @p0", path); }

    [Fact]
    public void CsvImportFillsFoldersImagesAndMetadata()
    {
        // Metadata definition 7 is given the label that matches the fourth CSV column, so that
        // column is stored as custom metadata.
        Query("DELETE FROM custom_metadata_definition; INSERT INTO custom_metadata_definition (id, label) VALUES (7, 'Photographer')");
        string dir = Path.Combine(Path.GetTempPath(), "csvimport" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "x.jpg"), "x"); // not an ItemID list: images beside it are left alone
        string csv = Path.Combine(dir, "import.csv");
        // Rows ending in a backslash are folder rows, and the image rows below them fall inside
        // those folders. The title, keywords and custom columns go to separate tables.
        File.WriteAllText(csv, "img_loc,title,keywords,Photographer\n"
            + @"C:\pics\trip\,,," + "\n"
            + @"C:\pics\city\,,," + "\n"
            + @"C:\pics\trip\a.jpg,Sunset,beach,Alice" + "\n"
            + @"C:\pics\city\b.jpg,Harbour,boats,Bob" + "\n");

        // The label counts only the two image rows, not the two folder rows.
        Assert.Equal("Inserted Images count: 2  rows", Import(csv.Replace('/', '\\')));
        Assert.Equal(FolderId(@"C:\pics\trip"), FolderOf(@"C:\pics\trip\a.jpg"));
        Assert.Equal(FolderId(@"C:\pics\city"), FolderOf(@"C:\pics\city\b.jpg"));
        string img = Query("SELECT img_id FROM images WHERE img_loc = @p0", @"C:\pics\trip\a.jpg");
        Assert.Equal("Sunset", Query("SELECT title FROM stdattrs WHERE img_id = @p0", img));
        Assert.Equal("beach", Query("SELECT keywords FROM textattrs WHERE img_id = @p0", img));
        Assert.Equal("Alice", Query("SELECT data_value FROM imagescustommetadata WHERE custom_metadata_definition_id = 7 AND img_id = @p0", img));
        // The import also writes a log row with a non-empty added time for each image.
        Assert.NotEqual("", Query("SELECT added_to_dbg FROM imagelog WHERE img_id = @p0", img));

        // A hot folder: the CSV lists items A1 (on disk) and B2 (missing); C3 is on disk but not listed.
        string hot = Directory.CreateDirectory(Path.Combine(dir, "hot")).FullName, win = hot.Replace('/', '\\');
        // The CSV's first column is ItemID, not img_loc, so each item is matched to "<ItemID>.jpg"
        // in the CSV's own folder.
        File.WriteAllText(Path.Combine(hot, "list.csv"), "ItemID,title\nA1,Pier\nB2,Bridge\n");
        File.WriteAllText(Path.Combine(hot, "A1.jpg"), "A1");
        File.WriteAllText(Path.Combine(hot, "C3.jpg"), "C3");

        // The label reports three rows here: the listed item on disk, the listed item with no
        // file, and the file that is not listed.
        Assert.Equal("Inserted Images count: 3  rows", Import(win + @"\list.csv"));
        // A listed item with no file is written to one report file, and a file with no listed item
        // to the other; both use the Windows-style path.
        Assert.Equal(new[] { win + @"\B2.jpg" }, File.ReadAllLines(Path.Combine(hot, "Data with missing images.txt")));
        Assert.Equal(new[] { win + @"\C3.jpg" }, File.ReadAllLines(Path.Combine(hot, "Images with missing data.txt")));
        Assert.Equal("1", Query("SELECT COUNT(*) FROM images WHERE img_loc LIKE '%A1.jpg'"));
        Assert.Equal(FolderId(win), FolderOf(win + @"\A1.jpg"));

        // Imported again after a newer folder came in, an unlisted image still gets the hot folder's id.
        Query("INSERT INTO folders (folder_fullpath) VALUES (@p0)", @"C:\pics\zoo");
        File.WriteAllText(Path.Combine(hot, "D4.jpg"), "D4");
        Import(win + @"\list.csv");
        Assert.Equal(FolderId(win), FolderOf(win + @"\D4.jpg"));
    }

    [Fact]
    public void CsvImportTakesTypedNameOfLongFile()
    {
        string csv = Path.Combine(Path.GetTempPath(), "csvlong" + Guid.NewGuid().ToString("N") + ".csv");
        // A header and 120 rows that all point at one file that does not exist; none of them get
        // inserted.
        File.WriteAllLines(csv, new[] { "img_loc" }.Concat(Enumerable.Repeat(@"C:\none\n.jpg", 120)));
        Assert.Equal("Inserted Images count: 0  rows", Import(csv.Replace('/', '\\')));
    }

    [Fact]
    public void BrowseWithLoggingOnCountsUnreadableFile()
    {
        using (var form = new ToolCsvToMySQL_Extra.Form1())
        {
            // With logging switched on, resetting for a file that cannot be read leaves the
            // progress bar maximum at 0.
            Field<RadioButton>(form, "radioYes").Checked = true;
            Field<TextBox>(form, "textFileName").Text = @"\nowhere\list.csv";
            form.GetType().GetMethod("Reset2", Any).Invoke(form, null);
            Assert.Equal(0, Field<ProgressBar>(form, "progressBar2").Maximum);
        }
    }

    [Fact]
    public void UninstallerReportsMissingService()
    {
        using (var form = new MySqlInstaller.frmMain())
        {
            // The form is shown before the Activated handler runs. On a machine without the MySQL
            // service, the label reports the failure and the cancel button turns into Close.
            form.Show();
            Click(form, "frmMain_Activated");
            Assert.Equal("Un-installed failed: MySQL service not found.", Field<Label>(form, "lbl3").Text);
            Assert.Equal("Close", Field<Button>(form, "butCancel").Text);
        }
    }
}
