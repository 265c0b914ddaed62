/*
 * Builds SQL statement text for one table from a column list and a parallel array of values;
 * nothing here runs a statement. A caller creates it with a table name and column names, fills
 * values from a CSV header and row through SetValues and the key setters, then reads the insert,
 * update, delete or select builders. Branches on the table names "folders", "images",
 * "imagescustommetadata" and "custom_metadata_definition" pick key columns and value slots. Values
 * placed inside quotes are escaped; table and column names go in unchanged.
 */
using MySql.Data.MySqlClient;
using System.Windows.Forms;
using System;

namespace ToolCsvToMySQL_Extra
{
    class MyTable
    {
        /// <summary>
        /// Holds the most recently built statement; InsertQuery, UpdateQuery, SelectMaxIdQuery and
        /// SelectQuery overwrite it.
        /// </summary>
        string query;
        string[] attrList;
        /// <summary>
        /// Parallel to attrList: slot i holds the value for column attrList[i], and stays null
        /// until something sets it.
        /// </summary>
        string[] valueList;
        string tableName;

        public string TableName
        {
            get
            {
                return tableName;
            }

            private set
            {
                tableName = value;
            }
        }

        /// <summary>
        /// Backslashes are doubled first, then single quotes, so O'Brien\x becomes O''Brien\\x and
        /// still reads as one quoted literal.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        public MyTable(string tableName, string[] attrList)
        {
            TableName = tableName;
            this.attrList = attrList;
            // The value array is sized from the column list, so every slot index valid in attrList
            // is valid here.
            valueList = new string[attrList.Length];
        }

        public void SetPrmKey(int id)
        {
            if (TableName.Equals("folders"))
                valueList[0] = id.ToString();
            else
                valueList[Array.IndexOf(attrList, "img_id")] = id.ToString();
        }

        public void SetFrnKey(int id)
        {
            // Only the images table takes a foreign key; for every other table the call does
            // nothing.
            if (TableName.Equals("images"))
                valueList[Array.IndexOf(attrList, "folder_id")] = id.ToString();
        }

        /// <summary>
        /// Columns are matched by exact name. A column missing from the header keeps its earlier
        /// value, so values can carry over between rows. Example: columns {img_id, title}, header
        /// {title, size}, row {"Cat","12"} sets slot 1 to "Cat" and leaves slot 0 alone.
        /// </summary>
        public void SetValues(string[] header, string[] row)
        {
            for (int i = 0; i < attrList.Length; i++)
            {
                int index = Array.IndexOf(header, attrList[i]);
                if (index >= 0)
                {
                    valueList[i] = row[index];
                }
            }
        }

        public string InsertQuery
        {
            get
            {
                string attrs = "";
                string vals = "";
                // Stays true until the first value is written, so commas appear only between
                // items.
                bool empty_string = true;

                for (int i = 0; i < attrList.Length; i++)
                {
                    // Null or empty values are skipped together with their column. Example:
                    // columns {a,b,c}, values {"1",null,"x'y"} gives INSERT INTO t (a,c) VALUES
                    // ('1','x''y'). With no values at all the lists are empty: "() VALUES ()".
                    if (!string.IsNullOrEmpty(valueList[i]))
                    {
                        if (empty_string)
                        {
                            attrs += attrList[i];
                            vals += "'" + EscapeLiteral(valueList[i]) + "'";
                        }
                        else
                        {
                            attrs = attrs + ',' + attrList[i];
                            vals = vals + ",'" + EscapeLiteral(valueList[i]) + "'";
                        }
                        empty_string = false;
                    }
                }

                query = "INSERT INTO " + TableName + " (" + attrs + ") VALUES (" + vals + ")";

                return query;
            }
        }

        public string UpdateQuery
        {
            get
            {
                query = "UPDATE " + TableName + " SET ";

                bool empty_string = true;

                for (int i = 0; i < attrList.Length; i++)
                {
                    //if the value is not null then
                    if (!string.IsNullOrEmpty(valueList[i]))
                    {
                        if (empty_string)
                        {
                            //only for the first iteration
                            query = query + attrList[i] + "='" + EscapeLiteral(valueList[i]) + "'";
                        }
                        else
                        {
                            query = query + ',' + attrList[i] + "='" + EscapeLiteral(valueList[i]) + "'";
                        }
                        empty_string = false;
                    }
                }

                // The key slots are fixed by position, not looked up by name: slots 0 and 1 for
                // imagescustommetadata, slot 1 for images, slot 0 otherwise. Convert.ToInt32 turns
                // a null slot into 0 and throws FormatException on non-numeric text. The result
                // goes in unquoted.
                if (TableName.Equals("imagescustommetadata"))
                {
                    query = query + " WHERE img_id = " + Convert.ToInt32(valueList[0]) + " and custom_metadata_definition_id = " + Convert.ToInt32(valueList[1]);
                }
                else if (TableName.Equals("images"))
                {
                    query = query + " WHERE img_id = " + Convert.ToInt32(valueList[1]);
                }
                else if (TableName.Equals("folders"))
                {
                    query = query + " WHERE folder_id = " + Convert.ToInt32(valueList[0]);
                }
                else
                {
                    query = query + " WHERE img_id = " + Convert.ToInt32(valueList[0]);
                }

                return query;
            }
        }

        public string SelectMaxIdQuery
        {
            get
            {
                // Returns the highest key of the folders or images table under the alias max_id.
                if (TableName.Equals("folders"))
                {
                    query = "SELECT MAX(folder_id) max_id FROM " + TableName;
                }
                else if (TableName.Equals("images"))
                {
                    query = query = "SELECT MAX(img_id) max_id FROM " + TableName;
                }

                return query;
            }
        }

        public string SelectQuery(string path)
        {
            string safePath = EscapeLiteral(path ?? "");
            // A null path is treated as an empty string before escaping.
            if (TableName.Equals("folders"))
            {
                query = "SELECT folder_fullpath,folder_id FROM " + TableName + " WHERE folder_fullpath = '" + safePath + "'";
            }
            else if (TableName.Equals("images"))
            {
                query = "SELECT img_loc,img_id FROM " + TableName + " WHERE img_loc= '" + safePath + "'";
            }

            return query;
        }

        public string GetSelectQuery
        {
            get
            {
                // Both branches read every row of the table with no WHERE clause.
                if (TableName.Equals("custom_metadata_definition"))
                    return "SELECT id, label FROM " + TableName;
                else
                    return "select img_id, custom_metadata_definition_id, data_value FROM " + TableName;               
            }
        }

        public string GetCustomDataValue(int img_id, string customId)
        {
            // img_id is an int and is placed unquoted; customId is compared as a quoted, escaped
            // string literal.
            String query = "SELECT img_id, custom_metadata_definition_id, data_value FROM " + TableName
                                + " WHERE img_id = " + img_id+ " AND custom_metadata_definition_id = '" + EscapeLiteral(customId ?? "") + "'";
            return query;
        }

        public string SelectCount
        {
            get
            {
                // For imagescustommetadata the key comes from value slots 0 and 1. For any other
                // table the text ends at "img_id = ", and the id has to be appended to it.
                if (TableName.Equals("imagescustommetadata"))
                {
                    return "SELECT count(*) as c FROM " + TableName + " WHERE img_id = " 
                                + Convert.ToInt32(valueList[0]) + " and custom_metadata_definition_id = " + Convert.ToInt32(valueList[1]);
                }
                else
                    return "SELECT count(*) as c FROM " + TableName + " WHERE img_id = ";
            }
        }
        
        public string SelectIsFolder
        {
            get
            {
                // Ends at "WHERE img_id = " for images; any other table gets an empty string.
                if (TableName.Equals("images"))
                    return "SELECT is_a_folder FROM " + TableName + " WHERE img_id = ";
                else
                    return "";
            }
        }

        public string SelectImgLoc
        {
            get
            {
                if (TableName.Equals("images"))
                    return "SELECT img_loc FROM " + TableName + " WHERE img_id = ";
                else
                    return "";
            }
        }

        public string DeleteQuery
        {
            get
            {
                // The img_id value is compared as a quoted string literal. A null value becomes an
                // empty literal, and a missing img_id column throws as in SetPrmKey.
                return "DELETE FROM " + TableName + " WHERE img_id = '" + EscapeLiteral(valueList[Array.IndexOf(attrList, "img_id")]) + "'";
            }
        }
    }
}
