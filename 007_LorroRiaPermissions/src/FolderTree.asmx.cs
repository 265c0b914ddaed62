/*
 * Lets browser script browse and create folders. GetSubfolders returns the "online" folders the
 * current user may see, one level below a given folder. AddFolder hands creation to FolderService
 * and reports "ok" or the folder error text.
 */
using System.Web;
using System.Web.Services;
using com.rendaria.lorroria.dao;
using com.rendaria.lorroria.service;
using System.Web.UI.WebControls;
using log4net;
using System.Reflection;
using NHibernate.Linq;
using System.Linq;
using com.rendaria.lorroria.util;
using System.Reflection.Emit;

namespace LorroRiaPermissions
{
[WebService( Namespace = "http://rendaria.com/" )]
[WebServiceBinding( ConformsTo = WsiProfiles.BasicProfile1_1 )]
[System.Web.Script.Services.ScriptService]
public class FolderTree : System.Web.Services.WebService
{
	private static readonly ILog log = LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );

	[WebMethod]
	[System.Web.Script.Services.ScriptMethod]
	public Folder[] GetSubfolders( string root )
	{
		// Both "source" and "root" mean the top level, so only parentless folders are listed. Any
		// other value must parse as an integer folder id, or int.Parse throws.
		if ( root == "source" || root == "root" )
			return WebUserContext.GetUserFolders( null, "online" ).ToArray();
		else
			return WebUserContext.GetUserFolders(
				NHibernateManager.FluentSession.Get<Folder>( int.Parse( root ) ), "online" ).ToArray();
	}
	[System.Web.Script.Services.ScriptMethod]
	[WebMethod]
	public string AddFolder( string parent, string name )
	{
		try
		{
			var _fService = new FolderService( NHibernateManager.FluentSession, FileUtils.GetPlatformFileUtils() );
			_fService.AddFolder( parent, name );
			return "ok";
		}
		catch ( FolderException fe )
		{
			// Only FolderException is turned into a returned message; any other exception
			// propagates to the caller.
			return fe.Message;
		}
	}
}
}
