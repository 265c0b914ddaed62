using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using Xunit;

public class ToolsTests
{
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    static T Field<T>(object form, string name) { return (T)form.GetType().GetField(name, Any).GetValue(form); }

    static void Click(object form, string handler) { form.GetType().GetMethod(handler, Any).Invoke(form, new object[] { null, EventArgs.Empty }); }

    static string Query(string sql)
    {
        using (var con = new MySqlConnection("SERVER=127.0.0.1;DATABASE=lorroria_tools;UID=lorroria;PASSWORD=lorroria;"))
        {
            con.Open();
            return Convert.ToString(new MySqlCommand(sql, con).ExecuteScalar());
        }
    }

    [Fact]
    public void CsvImportFillsFoldersImagesAndMetadata()
    {
        Query("DELETE FROM custom_metadata_definition; INSERT INTO custom_metadata_definition (id, label) VALUES (7, 'Photographer')");
        string dir = Path.Combine(Path.GetTempPath(), "csvimport" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        string csv = Path.Combine(dir, "import.csv");
        File.WriteAllText(csv, "img_loc,title,keywords,Photographer\n"
            + @"C:\pics\trip\,,," + "\n"
            + @"C:\pics\trip\a.jpg,Sunset,beach,Alice" + "\n"
            + @"C:\pics\trip\b.jpg,Harbour,boats,Bob" + "\n");

        using (var form = new ToolCsvToMySQL_Extra.Form1())
        {
            Field<TextBox>(form, "textFileName").Text = csv.Replace('/', '\\');
            Field<TextBox>(form, "textHostName").Text = "127.0.0.1";
            Field<TextBox>(form, "textDatabaseName").Text = "lorroria_tools";
            Field<TextBox>(form, "textUserId").Text = "lorroria";
            Field<TextBox>(form, "textPassword").Text = "lorroria";
            Click(form, "btnImport2_Click");
            Assert.Equal("Inserted Images count: 2  rows", Field<Label>(form, "lblImages2").Text);
        }

        string folder = Query(@"SELECT folder_id FROM folders WHERE folder_fullpath = 'C:\\pics\\trip'");
        Assert.Equal(folder, Query(@"SELECT folder_id FROM images WHERE img_loc = 'C:\\pics\\trip\\b.jpg'"));
        string img = Query(@"SELECT img_id FROM images WHERE img_loc = 'C:\\pics\\trip\\a.jpg'");
        Assert.Equal("Sunset", Query("SELECT title FROM stdattrs WHERE img_id = " + img));
        Assert.Equal("beach", Query("SELECT keywords FROM textattrs WHERE img_id = " + img));
        Assert.Equal("Alice", Query("SELECT data_value FROM imagescustommetadata WHERE custom_metadata_definition_id = 7 AND img_id = " + img));
        Assert.NotEqual("", Query("SELECT added_to_dbg FROM imagelog WHERE img_id = " + img));
    }

    [Fact]
    public void UninstallerReportsMissingService()
    {
        using (var form = new MySqlInstaller.frmMain())
        {
            form.Show();
            Click(form, "frmMain_Activated");
            Assert.Equal("Un-installed failed: MySQL service not found.", Field<Label>(form, "lbl3").Text);
            Assert.Equal("Close", Field<Button>(form, "butCancel").Text);
        }
    }
}
