/*
 * Runs MySQL queries and commands through one MySqlCommand and connection supplied by the caller,
 * with the SQL text taken from a MyTable object. Every read goes through SelectTable, which fills
 * a DataSet and returns its first table. The getters then read the first row and map a NULL value
 * to -1, 0 or an exception. CRUD picks an insert, delete or update statement by number, executes
 * it and logs the outcome. Each call overwrites the shared command's text, so calls must not
 * overlap.
 */
using System;
using System.Data;
using MySql.Data.MySqlClient;

/*
 *  This file is for connecting to MySQL database
 */
namespace ToolCsvToMySQL_Extra
{
    class LorroRia
    {
        private string connectionString;
        private MySqlConnection conn;
        private MySqlCommand command;
        public LorroRia(string connectionStr, MySqlCommand command, MySqlConnection conn)
        {
            connectionString = connectionStr;
            this.command = command;
            this.conn = conn;
        }
        /// <summary>
        /// If the path query returns no rows, Rows[0] throws; a NULL folder_id gives -1.
        /// </summary>
        public int GetFolderId(MyTable myTable, string path)
        {
            DataTable dataTable = this.SelectTable(myTable, myTable.SelectQuery(path));
            object r = dataTable.Rows[0]["folder_id"];
            if (r == DBNull.Value)
            {
                return -1;
            }
            return (int)r;
        }
        public DataTable GetCustomMetadata(MyTable myTable)
        {
            return this.SelectTable(myTable, myTable.GetSelectQuery);
        }
        /// <summary>
        /// When no row matches, a single space is returned rather than an empty string.
        /// </summary>
        public string GetImgCustomValue(MyTable myTable, int img_id, string custom_id)
        {
            DataTable dataTable = this.SelectTable(myTable, myTable.GetCustomDataValue(img_id, custom_id));
            if (dataTable.Rows.Count != 0)
            {
                return dataTable.Rows[0]["data_value"].ToString();
            }
            return " ";
        }
        public int GetImgId(MyTable myTable, string path)
        {
            DataTable dataTable = this.SelectTable(myTable, myTable.SelectQuery(path));
            object r = dataTable.Rows[0]["img_id"];
            if (r == DBNull.Value)
            {
                return -1;
            }
            return (int)r;
        }
        /// <summary>
        /// A NULL max_id, as an aggregate gives over zero rows, is reported as 0.
        /// </summary>
        public int MaxID(MyTable myTable)
        {
            DataTable dataTable = this.SelectTable(myTable, myTable.SelectMaxIdQuery);
            object r = dataTable.Rows[0]["max_id"];
            if (r == DBNull.Value)
            {
                return 0;
            }
            return (int)r;
        }
        /// <summary>
        /// img_id is appended as text directly after SelectIsFolder, so that query text must end
        /// where a number can follow.
        /// </summary>
        public string IsAFolder(MyTable myTable, int img_id)
        {
            DataTable dataTable = this.SelectTable(myTable, myTable.SelectIsFolder + img_id);
            object r = dataTable.Rows[0][0];
            if (r == DBNull.Value)
            {
                throw new Exception("is_a_folder field is incorrect in the db");
            }
            return r.ToString();
        }
        public string ImgLoc(MyTable myTable, int img_id)
        {
            DataTable dataTable = this.SelectTable(myTable, myTable.SelectImgLoc + img_id);
            object r = dataTable.Rows[0][0];
            if (r == DBNull.Value)
            {
                throw new Exception("img_loc field is incorrect in the db");
            }
            return r.ToString();
        }
        /// <summary>
        /// The nested loops return true at the first cell, so any row with at least one column
        /// counts as existing.
        /// </summary>
        public bool IsPathExists(MyTable myTable, string path)
        {
            DataTable dataTable = this.SelectTable(myTable, myTable.SelectQuery(path));
            foreach (DataRow dataRow in dataTable.Rows)
            {
                foreach (DataColumn dataColumn in dataTable.Columns)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// The query must return a first row with a column named c, for example a count aliased c;
        /// a value of 1 or more gives true.
        /// </summary>
        public bool IsRowExists(MyTable myTable, string query)
        {
            DataTable dataTable = this.SelectTable(myTable, query);
            if (Convert.ToInt32(dataTable.Rows[0]["c"]) > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The DataTable named after TableName is replaced by the first table Fill produces, and
        /// the catch rethrows unchanged. Fill opens and closes the connection itself if it is
        /// closed.
        /// </summary>
        public DataTable SelectTable(MyTable myTable, string commandText)
        {
            DataSet dataSet = new DataSet();
            MySqlDataAdapter dataAdapter = new MySqlDataAdapter();
            DataTable dataTable = new DataTable(myTable.TableName);
            try
            {
                this.command.CommandText = commandText;
                this.command.Connection = this.conn;
                dataAdapter.SelectCommand = this.command;
                dataAdapter.Fill(dataSet);
                dataTable = dataSet.Tables[0];
            }
            catch
            {
                throw;
            }
            return dataTable;
        }
        /// <summary>
        /// Number 0 runs InsertQuery, 1 DeleteQuery and 2 UpdateQuery. Any other number leaves the
        /// command's previous text in place and executes it again. On failure, the text and error
        /// are logged before the exception is rethrown.
        /// </summary>
        public void CRUD(MyTable myTable, int number, MyLogger myLogger)
        {
            try
            {
                if (number == 0)
                {
                    command.CommandText = myTable.InsertQuery;
                }
                else if (number == 1)
                {
                    command.CommandText = myTable.DeleteQuery;
                }
                else if (number == 2)
                {
                    command.CommandText = myTable.UpdateQuery;
                }
                command.Connection = conn;
                // Unlike Fill, ExecuteNonQuery needs the connection to be open already.
                command.ExecuteNonQuery();
                if (myLogger != null)
                    myLogger.Write("Successful execution of: " + command.CommandText);
            }
            catch (Exception e)
            {
                if (myLogger != null)
                    myLogger.Write("Exception: Failed execution of: " + command.CommandText + "[Error message: " + e.Message + "]");
                throw;
            }
        }
    }
}
