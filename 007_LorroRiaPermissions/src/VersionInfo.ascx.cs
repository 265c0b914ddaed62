/*
 * User control that shows the program version and the database schema version, both read from the
 * AppInfo record with the highest ProgrammVersion.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Linq;

using com.rendaria.lorroria.dao;

namespace LorroRiaPermissions
{
	public class VersionInfo : System.Web.UI.UserControl
	{
	    protected Label lbVersion;
	    protected Label lbDbVersion;

	    private AppInfo CurrentVersion { get; set; }

	    protected void Page_Load(object sender, EventArgs e)
	        {
	            try
	            {
                    // Loads every AppInfo row and sorts them in memory. If the table is empty,
                    // First throws, the empty catch swallows it, and both labels keep their markup
                    // text.
                    CurrentVersion = CurrentVersion ?? NHibernateManager.FluentSession.CreateCriteria<AppInfo>().List<AppInfo>().OrderByDescending(v => v.ProgrammVersion).First();
	                lbVersion.Text = String.Format("LorroRia ver.: {0}", CurrentVersion.ProgrammVersion.ToString());
	                // The en-US culture keeps a dot separator, so 2.456 shows as "2.46".
	                lbDbVersion.Text = String.Format("Database schema ver.: {0}", CurrentVersion.DbVersion.ToString("#.##", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")));
	            }
	            catch { }
	        }
	}
}
