/*
 * Imports a delimited text file into a MySQL image catalogue from a single Windows Forms page. The
 * user picks a file, delimiter, connection details and logging choice; btnImport2_Click saves them
 * to application settings, opens a MySqlConnection, wraps it in a LorroRia helper and runs
 * FillDB1. FillDB1 treats the first line as the header and splits every later line. It adds
 * derived columns (is_a_folder, folder_fullpath, added_to_dbg), loads the row into ten MyTable
 * objects and writes them through LorroRia.CRUD in list order: folders, images, log and metadata
 * tables, then custom values. The counters RecordSeq, InsertedCount, UpdatedCount and ImagesCount
 * are shared between the import loop and UpdateStatistics2, which shows them in the Statistics
 * box. For files keyed by ItemID, missingData then compares the listed names with the pictures in
 * the file's folder and writes two text reports beside it.
 */
namespace ToolCsvToMySQL_Extra {
    using MySql.Data.MySqlClient;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    public class Form1 : Form {
        /// <summary>
        /// Created afresh by each import in btnImport2_Click around the open connection; FillDB1
        /// and missingData both use it and assume it exists.
        /// </summary>
        private LorroRia lorroRia;
        /// <summary>
        /// FillDB1 and missingData address tables by position, so the order set in CreateTables is
        /// part of the contract: 0 folders, 1 images, 2 to 7 the log and metadata tables, 8 custom
        /// values, 9 custom definitions.
        /// </summary>
        private List<MyTable> myTables;
        /// <summary>
        /// Only created when logging is chosen, so each use is guarded either by a null check or by
        /// radioYes.Checked.
        /// </summary>
        private MyLogger myLogger;
        /// <summary>
        /// Number of data lines in the file, which is the total line count minus the header line,
        /// as computed by CsvLineCount2.
        /// </summary>
        private int RecordCount;
        /// <summary>
        /// Zero-based index of the data row being processed. It also indexes the NameRepetition
        /// array, so it must advance once per data row in the same order that getCSVPhotos read
        /// them.
        /// </summary>
        private int RecordSeq;
        /// <summary>
        /// These counters are not cleared by an import itself, so they keep adding up across
        /// imports until Reset2 or the Reset button zeroes them.
        /// </summary>
        private int InsertedCount;
        private int ImagesCount;
        private int UpdatedCount;

        private IContainer components;
        private OpenFileDialog openFileDialog1;
        private FolderBrowserDialog folderBrowserDialog1;
        private TabControl tabControl1;
        private TabPage tabPage2;
        private Label label1;
        private ProgressBar progressBar2;
        private TextBox textDelimiter2;
        private Button btnImport2;
        private TextBox textLogFilePath;
        private Label label2;
        private Label label9;
        private Label label3;
        private Label label8;
        private Label label4;
        private Button btnLogFile2;
        private Label label5;
        private RadioButton radioNo2;
        private Label label6;
        private Label label7;
        private TextBox textFileName;
        private RadioButton radioYes;
        private TextBox textHostName;
        private GroupBox groupBox1;
        private Label lblImages2;
        private Label lblCompleted2;
        private Label lblUpdated2;
        private Label lblInserted2;
        private TextBox textDatabaseName;
        private Button btnBrowse2;
        private TextBox textUserId;
        private TextBox textPassword;
        private Panel panel1;
        private RadioButton radioTab2;
        private RadioButton radioComma2;
        private RadioButton radioOther2;
        private Panel panel3;
        private Button btnReset2;
        private Button btnOpenLogFile;


        public Form1() {
            InitializeComponent();
            myTables = new List<MyTable>();
            // Comma is the starting delimiter; the three delimiter radio buttons sit directly on
            // tabPage2, so checking one clears the others.
            radioComma2.Checked = true;
        }

        private void Mockup() {
        }

        /// <summary>
        /// Builds the ten table descriptors, each with a table name and the column names that table
        /// receives from a parsed row.
        /// </summary>
        private void CreateTables() {
            string[] columnsFolders = {
                "folder_id", "folder_fullpath", "parent_folder_id",
                "folder_state", "root_folder_id", "permissions_parent_id"
            };

            string[] columnsImages = {
                "folder_id", "img_id", "img_loc",
                "is_a_folder", "img_state", "is_a_duplicate", "duplicate_ok"
            };

            string[] columnsImageLog = {
                "img_id", "added_to_dbg", "view_cnt",
                "last_viewed", "last_data_update", "file_last_modified"
            };

            string[] columnsImagesGPSMetaData = {
                "img_id", "Latitude", "Longitude",
                "Altitude", "AltitudeRef", "Direction",
                "DirectionRef", "Track", "ZoomLevel",
                "MapType"
            };

            string[] columnsImagesIPTCMetaData = {
                "img_id", "Headline", "IPTCSubjectCode",
                "DescriptionWriter", "DateCreated", "IPTCScene",
                "ImgLocation", "ImgCity", "ImgStateProvince",
                "ImgCountry", "ImgISOCountryCode", "CreatorsJobTitle",
                "CreatorsAddress", "CreatorsCity", "CreatorsStateProvince",
                "CreatorsPostalCode", "CreatorsCountry", "CreatorsPhones",
                "CreatorsEmails", "CreatorsWebsites", "JobIdentifier",
                "Instructions", "Provider", "Source",
                "CopyrightNotice", "RightsUsageTerms", "Urgency",
                "Category", "CategoriesSupp"
            };

            string[] columnsImagesSTDMetaData = {
                "img_id", "width", "height",
                "equip_make", "camera_model", "focal_length",
                "f_number", "iso", "light_source",
                "exif_version", "description", "date_taken",
                "flash_fired", "dexposure", "strexposure",
                "daperture", "straperture"
            };

            string[] columnsStdAttrs = {
                "img_id", "title", "description",
                "author", "subject"
            };

            string[] columnsTextattrs = {
                "img_id", "keywords", "notes"
            };

            string[] columnsImagesCustomMetaData = {
                "img_id", "custom_metadata_definition_id", "data_value"
            };

            string[] columnsCustomMetadataDefinition = {
                "id", "label"
            };

            // Adding order fixes the index of each table, and FillDB1's branches on i == 0, i ==
            // 1, 2..7, 8 and 9 depend on it.
            myTables.Add(new MyTable("folders", columnsFolders));
            myTables.Add(new MyTable("images", columnsImages));
            myTables.Add(new MyTable("imagelog", columnsImageLog));
            myTables.Add(new MyTable("imagesgpsmetadata", columnsImagesGPSMetaData));
            myTables.Add(new MyTable("imagesiptcmetadata", columnsImagesIPTCMetaData));
            myTables.Add(new MyTable("imagestdmetadata", columnsImagesSTDMetaData));
            myTables.Add(new MyTable("stdattrs", columnsStdAttrs));
            myTables.Add(new MyTable("textattrs", columnsTextattrs));
            myTables.Add(new MyTable("imagescustommetadata", columnsImagesCustomMetaData));
            myTables.Add(new MyTable("custom_metadata_definition", columnsCustomMetadataDefinition));
        }

        /// <summary>
        /// Passes the same full header and row to every table's SetValues, whatever columns that
        /// table owns. It has to run again whenever header or row change, as FillDB1 does after the
        /// hotfolder substitution.
        /// </summary>
        private void InitMyTables(string[] header, string[] row) {
            for (int i = 0; i < myTables.Count; i++) {
                myTables[i].SetValues(header, row);
            }
        }

        private void Reset2() {
            textDelimiter2.Text = "";
            radioComma2.Checked = true;
            // RecordCount comes from the file currently in the text box. For a header plus four
            // data lines it is 4, and the bar maximum becomes 5 because FillDB1 advances the bar
            // once per line, header included.
            RecordCount = CsvLineCount2(textFileName.Text);
            progressBar2.Value = 0;
            progressBar2.Maximum = RecordCount + 1;
            RecordSeq = 0;
            InsertedCount = 0;
            UpdatedCount = 0;
            ImagesCount = 0;
        }

        /// <summary>
        /// Counts every line with ReadLine and removes one for the header. If the file cannot be
        /// opened, the count stays 0 and the method returns -1.
        /// </summary>
        private int CsvLineCount2(string filePath) {
            int lineCount = 0;
            try {
                using (StreamReader r = new StreamReader(filePath)) {
                    while (r.ReadLine() != null) lineCount++;
                }
            } catch (Exception x) {
                // The error is written only when logging is chosen and a logger has been created
                // by an earlier import.
                if (radioYes.Checked && myLogger != null)
                    myLogger.Write(x.Message);
            }
            return lineCount - 1;
        }

        private void UpdateStatistics2() {
            lblCompleted2.Text = "Completed " + RecordSeq + " of " + RecordCount + " records";
            lblUpdated2.Text = "Updated count: " + UpdatedCount + "  rows";
            lblInserted2.Text = "Inserted count: " + InsertedCount + "  rows";
            lblImages2.Text = "Inserted Images count: " + ImagesCount + "  rows";
            // The completion box appears only when every data row finished. An import that stopped
            // at row 3 of 10 leaves RecordSeq at 3 and shows nothing, and after a reset both
            // values are 0, which is excluded.
            if (RecordSeq == RecordCount && RecordCount != 0)
                MessageBox.Show("Completed.\r\n\r\nLorroRia clients require a restart before this data is fully available.");
        }

        /// <summary>
        /// Returns true when a required field is missing, showing a message for the first missing
        /// one only; the password box is not checked.
        /// </summary>
        private bool IsEmptyField2() {
            bool empty = true;
            if (String.IsNullOrEmpty(textFileName.Text)) {
                MessageBox.Show("Please choose the csv file");
            } else if (!radioComma2.Checked && !radioTab2.Checked && radioOther2.Checked && String.IsNullOrEmpty(textDelimiter2.Text)) {
                MessageBox.Show("Please please provide the Field Delimiter");
            } else if (String.IsNullOrEmpty(textHostName.Text)) {
                MessageBox.Show("Please please provide the Host Name");
            } else if (String.IsNullOrEmpty(textDatabaseName.Text)) {
                MessageBox.Show("Please please provide the Database Name");
            } else if (String.IsNullOrEmpty(textUserId.Text)) {
                MessageBox.Show("Please please provide the User Id");
            } else {
                empty = false;
            }
            return empty;
        }

        /// <summary>
        /// Runs the whole import on the UI thread using the connection held by lorroRia. Any
        /// exception inside a line stops the import at that line, so later lines and the
        /// missing-image report are skipped.
        /// </summary>
        private void FillDB1() {
            using (StreamReader r = new StreamReader(textFileName.Text)) {
                string[] header = null;
                bool firstLine = true;
                bool isHotfolder = false;
                string row;
                string[] rows;
                string rgx = ",";
                // Both running IDs start at the current maximum in the database, and every new row
                // takes the next value by pre-increment. For example, a maximum of 40 gives 41 to
                // the first inserted folder.
                int folder_id = lorroRia.MaxID(myTables[0]);
                int img_id = lorroRia.MaxID(myTables[1]);
                // Computed from the whole file before the loop, giving one repetition number per
                // data row. Without an ItemID column, the lookup in getCSVPhotos fails on the
                // first data line and the array is empty, but it is only read in the ItemID
                // branch.
                int[] NameRepetition = duplicateItems(getCSVPhotos(textFileName.Text));
                List<string> list_missingData = new List<string>();
                while ((row = r.ReadLine()) != null) {
                    // The bar advances for the header line too, which is why its maximum is the
                    // data line count plus one.
                    progressBar2.Value += 1;
                    Application.DoEvents(); // To enable refresh
                    
                    if (myLogger != null) {
                        myLogger.Write("---");
                        myLogger.Write("Processing line: " + row);
                        myLogger.Write("");
                    }
                    // The delimiter is read from the radio buttons again on each line, so it
                    // matches what getCSVPhotos used as long as the controls are not changed
                    // mid-import.
                    if (radioComma2.Checked) {
                        rgx = ",";
                    } else if (radioTab2.Checked) {
                        rgx = "\t";
                    } else if (radioOther2.Checked) {
                        rgx = textDelimiter2.Text;
                    }
                    try {
                        if (!firstLine) {
                            // Split treats every character of the delimiter string as a separator,
                            // so "; " splits on both ';' and space. Quotes are not interpreted, so
                            // a field containing the delimiter becomes two fields.
                            rows = row.Split(rgx.ToCharArray()).Select(csv => csv.Trim()).ToArray();
                            string is_a_folder = "";
                            string img_loc = null;
                            string folder_fullpath = null;

                            // The key column decides how the row is read, checked in this order:
                            // img_loc, then img_id, then ItemID. A header with several of them
                            // uses the first one found.
                            if (Array.IndexOf(header, "img_loc") != -1) { // If image comes with this header, we'll assume there is a full image_path
                                img_loc = rows[Array.IndexOf(header, "img_loc")];
                                int index = img_loc.LastIndexOf(@"\");
                                // A trailing backslash marks a folder. For "C:\Pics\Trip\" (length
                                // 13), LastIndexOf gives 12, which is length minus one, so it
                                // becomes the folder "C:\Pics\Trip"; "C:\Pics\a.jpg" is treated as
                                // an image.
                                if (index == img_loc.Length - 1) { // Folder
                                    is_a_folder = "1";
                                    // Erases last character of string (folder name) in img_loc
                                    img_loc = img_loc.Substring(0, img_loc.Length - 1);
                                    folder_fullpath = img_loc;
                                    // img_loc with not '\' character at the end (format to be inserted in db)
                                    rows[Array.IndexOf(header, "img_loc")] = img_loc;
                                } else { // Image
                                    is_a_folder = "0";
                                }
                            } else if (Array.IndexOf(header, "img_id") != -1) { // If image comes with this header, we'll assume there is already an existing image
                                // The running img_id counter is overwritten with the row's own id
                                // here. It is restored from MaxID at the end of the row, before
                                // the next row uses it.
                                img_id = Convert.ToInt32(rows[Array.IndexOf(header, "img_id")]);
                                if (lorroRia.IsRowExists(myTables[1], myTables[1].SelectCount + img_id)) {
                                    // Folder flag and location are taken from the stored row, so
                                    // the later steps work on the path already in the database
                                    // rather than on CSV data.
                                    is_a_folder = lorroRia.IsAFolder(myTables[1], img_id);
                                    img_loc = lorroRia.ImgLoc(myTables[1], img_id);
                                } else {
                                    throw new Exception("Missing 'img_loc' column in the csv file");
                                }
                            } else if (Array.IndexOf(header, "ItemID") != -1) { // If image comes with this header, we'll assume the csv file lists item images
                                // Builds the picture path from the CSV's folder and ItemID. For
                                // "D:\Shop\items.csv" with ItemID "A17": a repetition number of 0
                                // gives "D:\Shop\A17.jpg", and the second occurrence (number 2)
                                // gives "D:\Shop\A17_2.jpg".
                                isHotfolder = true;
                                if (NameRepetition[RecordSeq] > 0)
                                {
                                    img_loc = "_" + NameRepetition[RecordSeq];
                                }
                                // When no suffix was set, img_loc is still null here and string
                                // concatenation treats it as empty.
                                img_loc = textFileName.Text.Substring(0, textFileName.Text.LastIndexOf(@"\") + 1) + rows[Array.IndexOf(header, "ItemID")] + img_loc + ".jpg";
                                is_a_folder = "0";
                                folder_fullpath = textFileName.Text.Substring(0, textFileName.Text.LastIndexOf(@"\"));
                                // Numbers 0 (unique) and 1 (first of a repeated item) add the base
                                // name once per item, so the report list holds no duplicates from
                                // repeats.
                                if (NameRepetition[RecordSeq] < 2) {
                                    list_missingData.Add(textFileName.Text.Substring(0, textFileName.Text.LastIndexOf(@"\") + 1) + rows[Array.IndexOf(header, "ItemID")] + ".jpg");
                                }
                            } else {
                                throw new Exception("There are missing \"img_loc\", \"img_id\" and \"item\" columns from the CSV file.  At least one of these is required.");
                            }

                            // Three cases for is_a_folder: if the header lacks it, the column and
                            // value are appended; if the header has it but the row is one field
                            // short, the value is appended at the end; otherwise the field is
                            // overwritten with the derived flag.
                            List<string> _header = new List<string>(header);
                            List<string> _rows = new List<string>(rows);
                            if (Array.IndexOf(header, "is_a_folder") == -1) { // Add the is_a_folder column when missing
                                _header.Add("is_a_folder");
                                _rows.Add(is_a_folder);
                                header = _header.ToArray();
                                rows = _rows.ToArray();
                            } else if (header.Length != rows.Length) { // One column can't have any value
                                _rows.Add(is_a_folder);
                                rows = _rows.ToArray();
                            } else { // Column has some value
                                rows[Array.IndexOf(header, "is_a_folder")] = is_a_folder;
                            }

                            // Same three cases for folder_fullpath. Only the absent-column case
                            // stores the derived folder path; the other two store img_loc.
                            _header = new List<string>(header);
                            _rows = new List<string>(rows);
                            if (Array.IndexOf(header, "folder_fullpath") == -1) {
                                _header.Add("folder_fullpath");
                                _rows.Add(folder_fullpath);
                                header = _header.ToArray();
                                rows = _rows.ToArray();
                            } else if (header.Length != rows.Length) {
                                _rows.Add(img_loc);
                                rows = _rows.ToArray();
                            } else {
                                rows[Array.IndexOf(header, "folder_fullpath")] = img_loc;
                            }

                            // The format matches MySQL's DATETIME literal form. A CSV that already
                            // supplies a filled added_to_dbg keeps its own value.
                            if (Array.IndexOf(header, "added_to_dbg") == -1) {
                                _header.Add("added_to_dbg");
                                _rows.Add(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                                header = _header.ToArray();
                                rows = _rows.ToArray();
                            } else if (header.Length != rows.Length) {
                                _rows.Add(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                                rows = _rows.ToArray();
                            }

                            // For ItemID files, an img_loc column temporarily holds the folder
                            // path so that the folder and its images row can be written first
                            // through the same MyTable values.
                            if (isHotfolder)
                            {
                                _header.Add("img_loc");
                                _rows.Add(folder_fullpath);
                                header = _header.ToArray();
                                rows = _rows.ToArray();
                            }

                            InitMyTables(header, rows);
                            if (isHotfolder) {
                                // The folder of the CSV file is inserted only once; folder_id
                                // advances only on an actual insert.
                                if (!lorroRia.IsPathExists(myTables[0], folder_fullpath)) {
                                    folder_id++;
                                    myTables[0].SetPrmKey(folder_id);
                                    lorroRia.CRUD(myTables[0], 0, myLogger);
                                    InsertedCount++;
                                }
                                // The folder path also gets its own images row, linked by foreign
                                // key to the folder just handled.
                                if (!lorroRia.IsPathExists(myTables[1], folder_fullpath)) {
                                    img_id++;
                                    myTables[1].SetPrmKey(img_id);
                                    myTables[1].SetFrnKey(folder_id);
                                    lorroRia.CRUD(myTables[1], 0, myLogger);
                                    InsertedCount++;
                                }
                                // Puts the real picture path into the temporary img_loc column and
                                // reloads every table. The header then drops its last entry, so
                                // later header lookups no longer see that added column while the
                                // row keeps its extra field.
                                rows[Array.IndexOf(header, "img_loc")] = img_loc;
                                InitMyTables(header, rows);
                                header = header.Take(header.Count() - 1).ToArray();
                                isHotfolder = false;
                            }

                            // Tables are visited in list order, so the images row for a path
                            // exists before the log, metadata and custom tables look it up.
                            for (int i = 0; i < myTables.Count; i++) {

                                try {
                                    // A folder row writes only to tables 0 and 1, the same path
                                    // going to both folders and images. The later tables are left
                                    // alone for folders.
                                    if (is_a_folder.Equals("1")) {
                                        if (i == 0) {
                                            // Check whether "folders" table has already inserted the record
                                            if (!lorroRia.IsPathExists(myTables[i], img_loc)) {
                                                folder_id++;
                                                myTables[i].SetPrmKey(folder_id);
                                                lorroRia.CRUD(myTables[i], 0, myLogger);
                                                InsertedCount++;
                                            }
                                        } else if (i == 1) {
                                            // Check whether "images" table has already inserted the record
                                            if (!lorroRia.IsPathExists(myTables[i], img_loc)) {
                                                img_id++;
                                                myTables[i].SetPrmKey(img_id);
                                                myTables[i].SetFrnKey(folder_id);
                                                lorroRia.CRUD(myTables[i], 0, myLogger);
                                                InsertedCount++;
                                            }
                                        }
                                    } else {
                                        // An image is inserted only when its path is new and its
                                        // parent path exists in the images table. For
                                        // "D:\Shop\A17.jpg", the parent is "D:\Shop", and the
                                        // folder id for the foreign key is looked up by that path.
                                        if (i == 1) { // Because we insert "folders" result in the table "images", we start i = 1
                                            string substr = img_loc.Substring(0, img_loc.LastIndexOf(@"\"));
                                            if (!lorroRia.IsPathExists(myTables[1], img_loc) && lorroRia.IsPathExists(myTables[1], substr)) {
                                                img_id++;
                                                myTables[i].SetPrmKey(img_id);
                                                myTables[i].SetFrnKey(lorroRia.GetFolderId(myTables[0], substr));
                                                lorroRia.CRUD(myTables[i], 0, myLogger);
                                                ImagesCount++;
                                                InsertedCount++;
                                            }
                                        } else if (i > 1 && i < 8) { // imagelog & Metadats
                                            string substr = img_loc.Substring(0, img_loc.LastIndexOf(@"\"));
                                            if (lorroRia.IsPathExists(myTables[1], substr)) {
                                                int imgId = lorroRia.GetImgId(myTables[1], img_loc);
                                                if (imgId != -1) {
                                                    myTables[i].SetPrmKey(imgId);
                                                } else {
                                                    myTables[i].SetPrmKey(img_id);
                                                }
                                                lorroRia.CRUD(myTables[i], 0, myLogger);
                                                InsertedCount++;
                                            }
                                        } else if (i == 8) {
                                            string sustr = img_loc.Substring(0, img_loc.LastIndexOf(@"\"));
                                            if (lorroRia.IsPathExists(myTables[1], sustr)) {
                                                int imgId = lorroRia.GetImgId(myTables[1], img_loc);
                                                // Despite its name, this array holds the three
                                                // values, in the order of _headerCustom.
                                                string[] _mysqlHeaders = new string[3];
                                                if (imgId != -1) {
                                                    myTables[i].SetPrmKey(imgId);
                                                    _mysqlHeaders[0] = imgId.ToString();
                                                } else {
                                                    myTables[i].SetPrmKey(img_id);
                                                    _mysqlHeaders[0] = img_id.ToString();
                                                }

                                                string[] _headerCustom = { "img_id", "custom_metadata_definition_id", "data_value" };
                                                System.Data.DataTable _metadataDefinition = lorroRia.GetCustomMetadata(myTables[9]);
                                                foreach (DataRow column in _metadataDefinition.Rows) {
                                                    _mysqlHeaders[1] = column["id"].ToString();
                                                    int improw = imgId != -1 ? imgId : img_id;
                                                    _mysqlHeaders[2] =  lorroRia.GetImgCustomValue(myTables[i], improw, _mysqlHeaders[1]);
                                                    if (Array.IndexOf(header, column["label"].ToString()) != -1) {
                                                        _mysqlHeaders[2] = rows[Array.IndexOf(header, column["label"].ToString())];
                                                    }
                                                    myTables[i].SetValues(_headerCustom, _mysqlHeaders);
                                                    // An existing row for that image and definition is
                                                    // updated with mode 2, counted as an update;
                                                    // otherwise a new one is inserted.
                                                    if (lorroRia.IsRowExists(myTables[i], myTables[i].SelectCount)) {
                                                        lorroRia.CRUD(myTables[i], 2, myLogger);
                                                        UpdatedCount++;
                                                    } else {
                                                        lorroRia.CRUD(myTables[i], 0, myLogger);
                                                        InsertedCount++;
                                                    }
                                                }

                                            }
                                        }
                                    }
                                } catch (MySqlException mEx) {
                                    if (mEx.Number == 1062) { // Duplicate entry: update the existing row instead
                                        lorroRia.CRUD(myTables[i], 2, myLogger);
                                        UpdatedCount++;
                                    } else {
                                        // Any other MySQL error reaches the per-line catch below,
                                        // which ends the whole import.
                                        throw;
                                    }
                                }
                            }

                            // Reloading both maxima after each row makes the next row continue
                            // after whatever was just inserted, and undoes the overwrite done by
                            // the img_id branch.
                            folder_id = lorroRia.MaxID(myTables[0]);
                            img_id = lorroRia.MaxID(myTables[1]);
                            // Counts only data rows that finished every table without an
                            // exception.
                            RecordSeq++;
                        } else {
                            // The header is split and trimmed the same way as data rows, so column
                            // names match exactly when looked up with Array.IndexOf.
                            header = row.Split(rgx.ToCharArray()).Select(csv => csv.Trim()).ToArray();
                            firstLine = false;
                        }
                    } catch (Exception x) {
                        // One warning is shown, and the method returns at once. Rows already
                        // written stay in the database, because each CRUD call is made separately.
                        MessageBox.Show("Something went wrong. See the log file please.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        if (radioYes.Checked)
                            myLogger.Write("Error row number is - " + RecordSeq + ". " + x.ToString());
                        return;
                    }
                }
                // Only ItemID files fill this list, so the folder comparison and its reports run
                // only for them and only after every line succeeded.
                if (list_missingData.Count > 0)
                    missingData(list_missingData);
            }
        }

        private void btnBrowse2_Click(object sender, EventArgs e) {
            // The dialog opens in the folder stored in application settings.
            openFileDialog1.InitialDirectory = Properties.Settings.Default.LastFileOpenedPath;
            openFileDialog1.Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*";
            openFileDialog1.FileName = null;
            DialogResult result = openFileDialog1.ShowDialog();
            if (result == DialogResult.OK) {
                // Later path handling splits on the last backslash, so forward slashes are turned
                // into backslashes first.
                string fileName = openFileDialog1.FileName.Replace('/', '\\');
                textFileName.Text = openFileDialog1.InitialDirectory + fileName;
                // Reset2 counts the lines of the newly chosen file, so the statistics show "0 of
                // N" before any import.
                Reset2();
                UpdateStatistics2();

                //delete data with missing images file
                ClearDirectory(fileName);

                // Focusing the box and placing the caret at the end scrolls a long path so its
                // file name is visible, then focus returns to the button.
                textFileName.Focus();
                textFileName.SelectionStart = textFileName.Text.Length;
                btnBrowse2.Focus();
            }
        }

        /// <summary>
        /// Removes both report files from the CSV's folder so that missingData, which only appends,
        /// starts from empty files. File.Delete does nothing when a file is absent.
        /// </summary>
        private void ClearDirectory(string p)
        {
            string folder = p.Substring(0, p.LastIndexOf(@"\") + 1);
            string[] fileLocations = { folder + "Data with missing images.txt", folder + "Images with missing data.txt" };
            foreach(string loc in fileLocations)
            {
                System.IO.File.Delete(loc);
            }
        }

        private void btnLogFile2_Click(object sender, EventArgs e) {
            DialogResult result = folderBrowserDialog1.ShowDialog();

            if (result == DialogResult.OK) {
                // Choosing a log folder turns logging on, and the log is always named log.txt
                // inside that folder.
                radioYes.Checked = true;
                textLogFilePath.Text = folderBrowserDialog1.SelectedPath + "\\log.txt";
                textLogFilePath.Focus();
                textLogFilePath.SelectionStart = textLogFilePath.Text.Length;
                btnLogFile2.Focus();
            }
        }

        private void btnImport2_Click(object sender, EventArgs e) {
            // The connection string is built directly from the four text boxes with no escaping,
            // so a value containing ';' changes its meaning.
            string sConnection = "SERVER=" + textHostName.Text + ";"
                + "DATABASE=" + textDatabaseName.Text + ";"
                + "UID=" + textUserId.Text + ";"
                + "PASSWORD=" + textPassword.Text + ";";

            Cursor.Current = Cursors.WaitCursor;

            // The logger is created before validation, so even an attempt rejected by
            // IsEmptyField2 writes the "Beginning Import" header.
            if (radioYes.Checked) {
                myLogger = new MyLogger(textLogFilePath.Text);
            }

            if (radioYes.Checked) {
                myLogger.Write("\r\n---\r\nBeginning Import\r\n---");
                // The logged connection details leave out the password.
                myLogger.Write("SERVER=" + textHostName.Text + ";"
                    + "DATABASE=" + textDatabaseName.Text + ";"
                    + "UID=" + textUserId.Text + ";");
            }

            if (!IsEmptyField2()) {
                // Saving happens only after validation, so LoadSettings on the next launch
                // restores the last accepted values.
                SaveSettings();

                progressBar2.Value = 0;
                // The bar maximum is recomputed from the file, but the insert, update and image
                // counters are left as they were.
                progressBar2.Maximum = CsvLineCount2(textFileName.Text) + 1;
                RecordSeq = 0;

                // Rebuilding the table descriptors makes sure no values loaded during a previous
                // import carry over.
                myTables.Clear();
                CreateTables();

                using (MySqlConnection con = new MySqlConnection(sConnection)) {
                    using (MySqlCommand cmd = new MySqlCommand()) {
                        // LorroRia gets the command and the connection before the connection is
                        // opened. Both using blocks dispose them even if something outside
                        // FillDB1's own catch throws, such as the MaxID calls before its loop.
                        lorroRia = new LorroRia(sConnection, cmd, con);
                        con.Open();
                        FillDB1();
                        con.Close();
                    }
                }
            }

            // Statistics are refreshed even when validation failed; the completion box then stays
            // hidden unless the counters happen to match.
            UpdateStatistics2();
        }

        /// <summary>
        /// Clears the file and counters only; delimiter, connection and logging fields stay as they
        /// are.
        /// </summary>
        private void btnReset2_Click(object sender, EventArgs e) {
            textFileName.Text = "";
            RecordCount = 0;
            progressBar2.Value = 0;
            RecordSeq = 0;
            InsertedCount = 0;
            UpdatedCount = 0;
            ImagesCount = 0;
            UpdateStatistics2();
        }

        private void Form1_Load(object sender, EventArgs e) {
            LoadSettings();
        }

        private void LoadSettings() {
            textHostName.Text = Properties.Settings.Default.HostName;
            textDatabaseName.Text = Properties.Settings.Default.DatabaseName;
            textUserId.Text = Properties.Settings.Default.UserId;
            textPassword.Text = Properties.Settings.Default.Password;
            // Only radioYes is set from the stored flag, so with logging off, neither logging
            // radio button is checked.
            radioYes.Checked = Properties.Settings.Default.LoggingOn;
            textLogFilePath.Text = Properties.Settings.Default.LogFilePath;
        }

        private void SaveSettings() {
            Properties.Settings.Default.HostName = textHostName.Text;
            Properties.Settings.Default.DatabaseName = textDatabaseName.Text;
            Properties.Settings.Default.UserId = textUserId.Text;
            Properties.Settings.Default.Password = textPassword.Text;
            Properties.Settings.Default.LoggingOn = radioYes.Checked;
            Properties.Settings.Default.LogFilePath = textLogFilePath.Text;
            Properties.Settings.Default.Save();
        }

        private void btnOpenLogFile_Click(object sender, EventArgs e) {
            if (File.Exists(textLogFilePath.Text)) {
                // Starting a file path opens it with the program associated with its extension.
                System.Diagnostics.Process.Start(textLogFilePath.Text);
            } else {
                MessageBox.Show("File " + textLogFilePath.Text + " doesn't exist.");
            }
        }

        //Returns names of the photos which are listed on csv file
        private List<string> getCSVPhotos(string path)
        {
            //List for names of photos
            List<string> list = new List<string>();
            //get the path of photos 
            try
            {
                //Open file
                using (StreamReader r = new StreamReader(path))
                {
                    string row;
                    bool firstLine = true;
                    string[] rows;
                    string[] header = null;
                    //Get csv delimiter
                    string del = ",";
                    if (radioComma2.Checked) { del = ","; }
                    else if (radioTab2.Checked) { del = "\t"; }
                    else if (radioOther2.Checked) { del = textDelimiter2.Text; }
                    // The delimiter is picked the same way as in FillDB1, so both methods split
                    // each line identically.
                    while ((row = r.ReadLine()) != null)
                    {
                        if (!firstLine)
                        {
                            // Rows are trimmed and counted exactly as in FillDB1, so list index n
                            // matches RecordSeq n. The prefix length comes from textFileName.Text,
                            // which is the path passed in by its only caller; "D:\Shop\items.csv"
                            // with ItemID "A17" gives "D:\Shop\A17.jpg".
                            rows = row.Split(del.ToCharArray()).Select(csv => csv.Trim()).ToArray();
                            //save full path of one photo and add it to the list
                            string temp = path.Substring(0, textFileName.Text.LastIndexOf(@"\") + 1) + rows[Array.IndexOf(header, "ItemID")] + ".jpg";
                            list.Add(temp);
                        }
                        else
                        {
                            header = row.Split(del.ToCharArray()).Select(csv => csv.Trim()).ToArray();
                            firstLine = false;
                        }
                    }
                }
            }
            //log the error if the file cannot be read
            catch (Exception x)
            {
                // A read error returns the names collected so far, which is an empty list when the
                // ItemID column is absent.
                if (radioYes.Checked)
                    myLogger.Write(x.Message);
            }
            return list;
        }

        //If photos were listed repeatedly return number of the repetition, otherwise zero
        private int[] duplicateItems(List<string> list)
        {
            // Gives 0 to names listed once and numbers repeats 1, 2, 3 in order of appearance. For
            // [A, B, A, C, A] the result is [1, 0, 2, 0, 3]. An empty list gives an empty array,
            // and a single name gives [0].
            int[] result = new int[list.Count];
            int count = 1; 
            // The loop stops before the last entry, because that entry is either already numbered
            // as a repeat or unique and left at its default 0.
            for (int i = 0; i < list.Count-1; i++)
            {
                // Entries already numbered as repeats of an earlier name are skipped, so each
                // name's group is counted only once.
                if (result[i] == 0)
                {
                    result[i] = count;
                    for (int j = i+1; j < list.Count; j++)
                    {
                        if (list[i] == list[j])
                        { 
                            result[j] = ++count; 
                        }
                    }
                    // A count still at 1 means no later match was found, so the provisional 1 goes
                    // back to 0.
                    if (count == 1)
                    {
                        //if there is no repetition
                        result[i] = 0; 
                    }
                    else
                    {
                        count = 1; 
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Compares the expected picture paths with png, jpg, bmp and jpeg files in the top level
        /// of the CSV's folder. Listed pictures not on disk go to "Data with missing images.txt".
        /// Pictures on disk but not listed go to "Images with missing data.txt" and are also added
        /// to the images and image log tables.
        /// </summary>
        private void missingData(List<string> photosCSV)
        {
            string missingImagePathStr = textFileName.Text.Substring(0, textFileName.Text.LastIndexOf(@"\") + 1) + "Data with missing images.txt";
            string missingDataPathStr = textFileName.Text.Substring(0, textFileName.Text.LastIndexOf(@"\") + 1) + "Images with missing data.txt"; 
            string extentions_txt = "*.png|*.jpg|*.bmp|*.jpeg";
            string[] formats = extentions_txt.Split('|');

            List<string> photosDirectory = new List<string>();
            string result;
            string[] header, rows;
            // New images continue after the current maximum id and are linked to the folder whose
            // path is the CSV's folder.
            int img_id = lorroRia.MaxID(myTables[1]);
            int folder_id = lorroRia.GetFolderId(myTables[0], textFileName.Text.Substring(0, textFileName.Text.LastIndexOf(@"\")));

            foreach (string format in formats)
                photosDirectory.AddRange(Directory.GetFiles(textFileName.Text.Substring(0, textFileName.Text.LastIndexOf(@"\")), format, SearchOption.TopDirectoryOnly).Select(f => f.Replace('/', '\\')));

            foreach (string photoCSV in photosCSV)
            {
                // string.Equals compares ordinally and case-sensitively, so "D:\Shop\a17.JPG" on
                // disk does not match "D:\Shop\A17.jpg". Because every expected name ends in
                // ".jpg", png, bmp and jpeg files are reported as unlisted.
                result=photosDirectory.Find(p=> p.Equals(photoCSV));
                if (string.IsNullOrEmpty(result))
                {
                    // Each line reopens the file in append mode; ClearDirectory removes earlier
                    // reports when a file is browsed.
                    using (StreamWriter _clear = new StreamWriter(missingImagePathStr, true))
                    {
                        _clear.WriteLine(photoCSV);
                    }
                }
            }


            foreach (string photoDirectory in photosDirectory)
            {
                result = photosCSV.Find(p => p.Equals(photoDirectory));
                if (string.IsNullOrEmpty(result))
                {
                    using (StreamWriter _clear = new StreamWriter(missingDataPathStr, true))
                    {
                        _clear.WriteLine(photoDirectory);
                    }
                    
                    //call db
                    header = new string[] { "img_loc" ,"added_to_dbg" };
                    // Only img_loc and added_to_dbg are supplied, so every other column comes from
                    // whatever SetValues does with absent names.
                    rows = new string[] { photoDirectory, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") };
                    InitMyTables(header, rows);

                    // Pass 1 writes the images row and pass 2 the image log row. Exceptions are
                    // swallowed per pass, so a failure on one picture does not stop the others.
                    for (int i = 1; i <= 2; i++)
                    {
                        try
                        {
                            if (i == 1)
                            {
                                // Check whether "images" table has already inserted the record
                                if (!lorroRia.IsPathExists(myTables[i], photoDirectory))
                                {
                                    // The id advances only when the picture's path is new to the
                                    // images table.
                                    img_id++;
                                    myTables[i].SetPrmKey(img_id);
                                    // New images attach to the CSV's folder, where they lie.
                                    myTables[i].SetFrnKey(folder_id);
                                    lorroRia.CRUD(myTables[i], 0, myLogger);
                                    ImagesCount++;
                                    InsertedCount++;
                                }

                            }
                            else
                            {
                                    // The log row is written only when the picture's folder is in
                                    // the images table, keyed by the picture's stored id or, when
                                    // the lookup gives -1, by the running id.
                                    string substr = photoDirectory.Substring(0, photoDirectory.LastIndexOf(@"\"));
                                    if (lorroRia.IsPathExists(myTables[1], substr))
                                    {
                                        int imgId = lorroRia.GetImgId(myTables[i - 1], photoDirectory);
                                        if (imgId != -1)
                                        {
                                            myTables[i].SetPrmKey(imgId);
                                        }
                                        else
                                        {
                                            myTables[i].SetPrmKey(img_id);
                                        }

                                        lorroRia.CRUD(myTables[i], 0, myLogger);
                                        InsertedCount++;
                                    }
                               
                            }
                        }
                        catch (Exception) { }
                    }
                }
            }
        }

        /// <summary>
        /// Disposes the designer's component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. It wires the Browse, Import, Reset, log Browse and Open Log clicks and
        /// the Load event. The Yes and No logging buttons sit in panel3, so they form a radio group
        /// separate from the delimiter buttons on tabPage2.
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form1));
            openFileDialog1 = new OpenFileDialog();
            folderBrowserDialog1 = new FolderBrowserDialog();
            tabControl1 = new TabControl();
            tabPage2 = new TabPage();
            btnReset2 = new Button();
            panel3 = new Panel();
            radioYes = new RadioButton();
            radioNo2 = new RadioButton();
            radioOther2 = new RadioButton();
            radioTab2 = new RadioButton();
            radioComma2 = new RadioButton();
            label1 = new Label();
            progressBar2 = new ProgressBar();
            textDelimiter2 = new TextBox();
            btnImport2 = new Button();
            textLogFilePath = new TextBox();
            label2 = new Label();
            label9 = new Label();
            label3 = new Label();
            label8 = new Label();
            label4 = new Label();
            btnOpenLogFile = new Button();
            btnLogFile2 = new Button();
            label5 = new Label();
            label6 = new Label();
            label7 = new Label();
            textFileName = new TextBox();
            textHostName = new TextBox();
            groupBox1 = new GroupBox();
            lblImages2 = new Label();
            lblCompleted2 = new Label();
            lblUpdated2 = new Label();
            lblInserted2 = new Label();
            textDatabaseName = new TextBox();
            btnBrowse2 = new Button();
            textUserId = new TextBox();
            textPassword = new TextBox();
            panel1 = new Panel();
            tabControl1.SuspendLayout();
            tabPage2.SuspendLayout();
            panel3.SuspendLayout();
            groupBox1.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // openFileDialog1
            // 
            openFileDialog1.FileName = "openFileDialog1";
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(tabPage2);
            tabControl1.Location = new Point(3, 3);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new Size(622, 491);
            tabControl1.TabIndex = 0;
            // 
            // tabPage2
            // 
            tabPage2.BackColor = Color.Silver;
            tabPage2.BorderStyle = BorderStyle.Fixed3D;
            tabPage2.Controls.Add(btnReset2);
            tabPage2.Controls.Add(panel3);
            tabPage2.Controls.Add(radioOther2);
            tabPage2.Controls.Add(radioTab2);
            tabPage2.Controls.Add(radioComma2);
            tabPage2.Controls.Add(label1);
            tabPage2.Controls.Add(progressBar2);
            tabPage2.Controls.Add(textDelimiter2);
            tabPage2.Controls.Add(btnImport2);
            tabPage2.Controls.Add(textLogFilePath);
            tabPage2.Controls.Add(label2);
            tabPage2.Controls.Add(label9);
            tabPage2.Controls.Add(label3);
            tabPage2.Controls.Add(label8);
            tabPage2.Controls.Add(label4);
            tabPage2.Controls.Add(btnOpenLogFile);
            tabPage2.Controls.Add(btnLogFile2);
            tabPage2.Controls.Add(label5);
            tabPage2.Controls.Add(label6);
            tabPage2.Controls.Add(label7);
            tabPage2.Controls.Add(textFileName);
            tabPage2.Controls.Add(textHostName);
            tabPage2.Controls.Add(groupBox1);
            tabPage2.Controls.Add(textDatabaseName);
            tabPage2.Controls.Add(btnBrowse2);
            tabPage2.Controls.Add(textUserId);
            tabPage2.Controls.Add(textPassword);
            tabPage2.Location = new Point(4, 24);
            tabPage2.Name = "tabPage2";
            tabPage2.Padding = new Padding(3);
            tabPage2.Size = new Size(614, 463);
            tabPage2.TabIndex = 1;
            tabPage2.Text = "Import CSV File to Database";
            // 
            // btnReset2
            // 
            btnReset2.Font = new Font("Microsoft Sans Serif", 8.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            btnReset2.Location = new Point(355, 302);
            btnReset2.Name = "btnReset2";
            btnReset2.Size = new Size(156, 30);
            btnReset2.TabIndex = 57;
            btnReset2.Text = "Reset";
            btnReset2.UseVisualStyleBackColor = true;
            btnReset2.Click += new EventHandler(btnReset2_Click);
            // 
            // panel3
            // 
            panel3.Controls.Add(radioYes);
            panel3.Controls.Add(radioNo2);
            panel3.Location = new Point(161, 202);
            panel3.Name = "panel3";
            panel3.Size = new Size(200, 29);
            panel3.TabIndex = 56;
            // 
            // radioYes
            // 
            radioYes.AutoSize = true;
            radioYes.Location = new Point(4, 5);
            radioYes.Name = "radioYes";
            radioYes.Size = new Size(45, 19);
            radioYes.TabIndex = 7;
            radioYes.TabStop = true;
            radioYes.Text = "Yes";
            radioYes.UseVisualStyleBackColor = true;
            // 
            // radioNo2
            // 
            radioNo2.AutoSize = true;
            radioNo2.Location = new Point(55, 5);
            radioNo2.Name = "radioNo2";
            radioNo2.Size = new Size(41, 19);
            radioNo2.TabIndex = 8;
            radioNo2.TabStop = true;
            radioNo2.Text = "No";
            radioNo2.UseVisualStyleBackColor = true;
            // 
            // radioOther2
            // 
            radioOther2.AutoSize = true;
            radioOther2.Location = new Point(279, 45);
            radioOther2.Name = "radioOther2";
            radioOther2.Size = new Size(53, 19);
            radioOther2.TabIndex = 55;
            radioOther2.TabStop = true;
            radioOther2.Text = "other";
            radioOther2.UseVisualStyleBackColor = true;
            // 
            // radioTab2
            // 
            radioTab2.AutoSize = true;
            radioTab2.Location = new Point(231, 45);
            radioTab2.Name = "radioTab2";
            radioTab2.Size = new Size(42, 19);
            radioTab2.TabIndex = 54;
            radioTab2.TabStop = true;
            radioTab2.Text = "tab";
            radioTab2.UseVisualStyleBackColor = true;
            // 
            // radioComma2
            // 
            radioComma2.AutoSize = true;
            radioComma2.Location = new Point(161, 45);
            radioComma2.Name = "radioComma2";
            radioComma2.Size = new Size(67, 19);
            radioComma2.TabIndex = 53;
            radioComma2.TabStop = true;
            radioComma2.Text = "comma";
            radioComma2.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Verdana", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            label1.Location = new Point(26, 16);
            label1.Name = "label1";
            label1.Size = new Size(129, 14);
            label1.TabIndex = 31;
            label1.Text = "Filename to import:";
            // 
            // progressBar2
            // 
            progressBar2.Location = new Point(8, 429);
            progressBar2.Name = "progressBar2";
            progressBar2.Size = new Size(596, 27);
            progressBar2.TabIndex = 48;
            // 
            // textDelimiter2
            // 
            textDelimiter2.AutoCompleteCustomSource.AddRange(new string[] { "localhost" });
            textDelimiter2.Font = new Font("Microsoft Sans Serif", 8.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            textDelimiter2.Location = new Point(336, 44);
            textDelimiter2.Name = "textDelimiter2";
            textDelimiter2.Size = new Size(35, 21);
            textDelimiter2.TabIndex = 0;
            // 
            // btnImport2
            // 
            btnImport2.BackColor = Color.YellowGreen;
            btnImport2.Font = new Font("Verdana", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            btnImport2.Location = new Point(355, 338);
            btnImport2.Name = "btnImport2";
            btnImport2.Size = new Size(156, 67);
            btnImport2.TabIndex = 11;
            btnImport2.Text = "Import";
            btnImport2.UseVisualStyleBackColor = false;
            btnImport2.Click += new EventHandler(btnImport2_Click);
            // 
            // textLogFilePath
            // 
            textLogFilePath.Location = new Point(161, 237);
            textLogFilePath.Name = "textLogFilePath";
            textLogFilePath.Size = new Size(350, 21);
            textLogFilePath.TabIndex = 9;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Verdana", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            label2.Location = new Point(55, 48);
            label2.Name = "label2";
            label2.Size = new Size(100, 14);
            label2.TabIndex = 34;
            label2.Text = "Field Delimiter:";
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Font = new Font("Verdana", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            label9.Location = new Point(65, 240);
            label9.Name = "label9";
            label9.Size = new Size(90, 14);
            label9.TabIndex = 52;
            label9.Text = "Log file path:";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new Font("Verdana", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            label3.Location = new Point(79, 80);
            label3.Name = "label3";
            label3.Size = new Size(76, 14);
            label3.TabIndex = 36;
            label3.Text = "Hostname:";
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new Point(169, 240);
            label8.Name = "label8";
            label8.Size = new Size(0, 15);
            label8.TabIndex = 51;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Font = new Font("Verdana", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            label4.Location = new Point(43, 112);
            label4.Name = "label4";
            label4.Size = new Size(112, 14);
            label4.TabIndex = 38;
            label4.Text = "Database name:";
            // 
            // btnOpenLogFile
            // 
            btnOpenLogFile.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            btnOpenLogFile.Location = new Point(517, 265);
            btnOpenLogFile.Name = "btnOpenLogFile";
            btnOpenLogFile.Size = new Size(87, 20);
            btnOpenLogFile.TabIndex = 10;
            btnOpenLogFile.Text = "Open Log";
            btnOpenLogFile.UseVisualStyleBackColor = true;
            btnOpenLogFile.Click += new EventHandler(btnOpenLogFile_Click);
            // 
            // btnLogFile2
            // 
            btnLogFile2.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            btnLogFile2.Location = new Point(517, 240);
            btnLogFile2.Name = "btnLogFile2";
            btnLogFile2.Size = new Size(87, 20);
            btnLogFile2.TabIndex = 10;
            btnLogFile2.Text = "Browse";
            btnLogFile2.UseVisualStyleBackColor = true;
            btnLogFile2.Click += new EventHandler(btnLogFile2_Click);
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new Font("Verdana", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            label5.Location = new Point(97, 144);
            label5.Name = "label5";
            label5.Size = new Size(58, 14);
            label5.TabIndex = 40;
            label5.Text = "User Id:";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Font = new Font("Verdana", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            label6.Location = new Point(81, 176);
            label6.Name = "label6";
            label6.Size = new Size(74, 14);
            label6.TabIndex = 41;
            label6.Text = "Password:";
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Font = new Font("Verdana", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            label7.Location = new Point(93, 208);
            label7.Name = "label7";
            label7.Size = new Size(62, 14);
            label7.TabIndex = 50;
            label7.Text = "Logging:";
            // 
            // textFileName
            // 
            textFileName.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            textFileName.Location = new Point(161, 14);
            textFileName.Name = "textFileName";
            textFileName.Size = new Size(350, 20);
            textFileName.TabIndex = 1;
            // 
            // textHostName
            // 
            textHostName.AutoCompleteCustomSource.AddRange(new string[] { "localhost" });
            textHostName.Location = new Point(161, 76);
            textHostName.Name = "textHostName";
            textHostName.Size = new Size(350, 21);
            textHostName.TabIndex = 3;
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(lblImages2);
            groupBox1.Controls.Add(lblCompleted2);
            groupBox1.Controls.Add(lblUpdated2);
            groupBox1.Controls.Add(lblInserted2);
            groupBox1.Font = new Font("Verdana", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            groupBox1.Location = new Point(8, 293);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(324, 112);
            groupBox1.TabIndex = 49;
            groupBox1.TabStop = false;
            groupBox1.Text = "Statistics";
            // 
            // lblImages2
            // 
            lblImages2.AutoSize = true;
            lblImages2.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            lblImages2.Location = new Point(17, 46);
            lblImages2.Name = "lblImages2";
            lblImages2.Size = new Size(188, 13);
            lblImages2.TabIndex = 19;
            lblImages2.Text = "Inserted Images count: 0  rows";
            // 
            // lblCompleted2
            // 
            lblCompleted2.AutoSize = true;
            lblCompleted2.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            lblCompleted2.Location = new Point(17, 28);
            lblCompleted2.Name = "lblCompleted2";
            lblCompleted2.Size = new Size(161, 13);
            lblCompleted2.TabIndex = 13;
            lblCompleted2.Text = "Completed 0 of 0 records. ";
            // 
            // lblUpdated2
            // 
            lblUpdated2.AutoSize = true;
            lblUpdated2.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            lblUpdated2.Location = new Point(17, 65);
            lblUpdated2.Name = "lblUpdated2";
            lblUpdated2.Size = new Size(140, 13);
            lblUpdated2.TabIndex = 16;
            lblUpdated2.Text = "Updated count: 0  rows";
            // 
            // lblInserted2
            // 
            lblInserted2.AutoSize = true;
            lblInserted2.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            lblInserted2.Location = new Point(17, 82);
            lblInserted2.Name = "lblInserted2";
            lblInserted2.Size = new Size(141, 13);
            lblInserted2.TabIndex = 17;
            lblInserted2.Text = "Inserted count: 0  rows";
            // 
            // textDatabaseName
            // 
            textDatabaseName.Location = new Point(161, 108);
            textDatabaseName.Name = "textDatabaseName";
            textDatabaseName.Size = new Size(350, 21);
            textDatabaseName.TabIndex = 4;
            // 
            // btnBrowse2
            // 
            btnBrowse2.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            btnBrowse2.Location = new Point(517, 14);
            btnBrowse2.Name = "btnBrowse2";
            btnBrowse2.Size = new Size(87, 20);
            btnBrowse2.TabIndex = 2;
            btnBrowse2.Text = "Browse";
            btnBrowse2.UseVisualStyleBackColor = true;
            btnBrowse2.Click += new EventHandler(btnBrowse2_Click);
            // 
            // textUserId
            // 
            textUserId.Location = new Point(161, 140);
            textUserId.Name = "textUserId";
            textUserId.Size = new Size(350, 21);
            textUserId.TabIndex = 5;
            // 
            // textPassword
            // 
            textPassword.Location = new Point(161, 172);
            textPassword.Name = "textPassword";
            textPassword.Size = new Size(350, 21);
            textPassword.TabIndex = 6;
            textPassword.UseSystemPasswordChar = true;
            // 
            // panel1
            // 
            panel1.Controls.Add(tabControl1);
            panel1.Location = new Point(-2, 0);
            panel1.Name = "panel1";
            panel1.Size = new Size(625, 497);
            panel1.TabIndex = 31;
            // 
            // Form1
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(623, 496);
            Controls.Add(panel1);
            Font = new Font("Microsoft Sans Serif", 8.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Icon = ((Icon)(resources.GetObject("$this.Icon")));
            Name = "Form1";
            Text = "DBG: Import Tool";
            Load += new EventHandler(Form1_Load);
            tabControl1.ResumeLayout(false);
            tabPage2.ResumeLayout(false);
            tabPage2.PerformLayout();
            panel3.ResumeLayout(false);
            panel3.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
