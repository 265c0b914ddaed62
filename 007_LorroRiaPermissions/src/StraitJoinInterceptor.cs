using System;
using System.Linq;
using System.Web;

using NHibernate;
using NHibernate.SqlCommand;
using NHibernate.SqlTypes;

namespace LorroRiaPermissions
{
	/// <summary>
	/// Adds a straight_join hint to queries that match certain table names, fixing the join order.
	/// </summary>
	public class StraitJoinInterceptor : EmptyInterceptor
	{
		private HttpApplicationState Application;

		public StraitJoinInterceptor(HttpApplicationState aApplication) {
			Application = aApplication;
		}

		public override NHibernate.SqlCommand.SqlString OnPrepareStatement(NHibernate.SqlCommand.SqlString sqlObject)
		{
			var sqlString = sqlObject.ToString();
			
			// Index 0 is excluded, so only text after the first character counts.
			if(sqlString.IndexOf("sorttable") > 0) {
				// find FROM keyword, the select part before it gets straight_join
				int indexOfFrom = sqlString.IndexOf("FROM");

				string result = "";
				// Everything from FROM onward is removed, leaving only the select list.
				string strSelectPart =
					sqlString.Replace(sqlString.Substring(indexOfFrom + 4), "");
				
				// this if breaks a query if fts search is userd
				if(!sqlString.Contains("MATCH") || !sqlString.Contains("AGAINST") || !sqlString.Contains("IN BOOLEAN MODE")) {
					// The hint is skipped only when MATCH, AGAINST and IN BOOLEAN MODE all appear.
					strSelectPart = strSelectPart.Replace("SELECT", "SELECT straight_join");
				}
				result += strSelectPart;

				// remove everything that goes BEFORE stable and sortTable join and save the rest for
				// later use (first part)
				sqlString = sqlString.Substring(indexOfFrom + 4);

				// starting index of "join sorttable ..."
				int indexOfSortableTable =
					sqlString.IndexOf("sorttable");

				// finding index of inner join, that goes right BEFORE stable/sortable
				int indexOfLastInnerJoin = sqlString
					.Replace(sqlString.Substring(indexOfSortableTable), "")
					.LastIndexOf("inner join");

				// index of "ON" in "... join sorttable ON ..."
				// used for checking what in sortable join use for link with table on the left
				int indexOfOnKeyword =
					sqlString.Substring(indexOfSortableTable)
					.IndexOf("on") + indexOfSortableTable;

				// add sortTable join without left table join,
				// which is located right before join on sorttable. Means:
				// excluding that table
				// second part
				result += sqlString
					.Replace(sqlString.Substring(indexOfOnKeyword), "")
					.Substring(indexOfLastInnerJoin + 10);

				// adding preceding inner join to a string and an open bracket
				result += "inner join (";
				// third part
				result += sqlString
					.Replace(" " + sqlString.Substring(indexOfLastInnerJoin), "")
					.Substring(1);
				// an ON clause, that goes after last inner join, that was
				// excluded from whole query. Renewing it here
				result += ") " + sqlString.Substring(indexOfOnKeyword);
				// The rebuilt query joins sorttable first, then the earlier joins in brackets,
				// then the removed ON clause.
				return new SqlString(result);
			}

			// Fires only when all seven table names appear after the first character.
			if(sqlString.IndexOf("imagelog") > 0 &&
			   sqlString.IndexOf("images") > 0 &&
			   sqlString.IndexOf("imagesgpsmetadata") > 0 &&
			   sqlString.IndexOf("imagesiptcmetadata") > 0 &&
			   sqlString.IndexOf("stdattrs") > 0 &&
			   sqlString.IndexOf("textattrs") > 0 &&
			   sqlString.IndexOf("fulltextsearch") > 0) {
				if(!sqlString.Contains("MATCH") || !sqlString.Contains("AGAINST") || !sqlString.Contains("IN BOOLEAN MODE")) {
					sqlString = sqlString.Replace("SELECT","SELECT straight_join");

					return new SqlString(sqlString);
				}
			}
			
			// Other statements pass through unchanged.
			return sqlObject;
		}

		protected void throwError(string message)
		{
			throw new Exception(message);
		}
	}
}
