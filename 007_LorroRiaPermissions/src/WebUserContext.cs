/*
 * Answers per-request authorization questions for the signed-in user. The user and two
 * folder-permission records are each cached in HttpContext.Items, so they load at most once per
 * request. GetUserFolders lists the folders a set of roles may see. Role id 1 sees everything
 * through a criteria query, while other roles go through raw SQL that checks folder.view grants.
 * The IsAllowed methods first check for superadmin, then map folder or set permission codes to
 * role permission codes. All of them need a current HttpContext.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Linq;
using com.rendaria.lorroria.dao;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;
using com.rendaria.lorroria.util;

namespace LorroRiaPermissions
{
public class WebUserContext
{
    public const string WEB_ROLE_SUPERADMIN = "SuperAdmin";
    public const string WEB_ROLE_ADMIN = "Administrator";

	public static FolderPermission ViewFolderPermission
	{
		get{
			var context = HttpContext.Current;
			// The cache is keyed per request. A null lookup result is not cached, so it would be
			// queried again. UniqueResult throws if more than one row matches.
			if ( context.Items["viewFolderPermission"] == null )
				context.Items["viewFolderPermission"] = NHibernateManager.FluentSession.CreateCriteria<FolderPermission>()
					.Add( Restrictions.Eq( "FolderPermissionCode", "folder.view" ) ).UniqueResult<FolderPermission>();
			return context.Items["viewFolderPermission"] as FolderPermission;
		}
	}
	
	public static FolderPermission ViewSetPermission
	{
		get{
			var context = HttpContext.Current;
			if ( context.Items["viewSetPermission"] == null )
				context.Items["viewSetPermission"] = NHibernateManager.FluentSession.CreateCriteria<FolderPermission>()
					.Add( Restrictions.Eq( "FolderPermissionCode", "set.view" ) ).UniqueResult<FolderPermission>();
			return context.Items["viewSetPermission"] as FolderPermission;
		}
	}
	
    /// <summary>
    /// Throws UnauthorizedAccessException when the request is unauthenticated. When exactly one
    /// User matches the identity name by LogicalId, it is cached. Otherwise the user is logged out
    /// and null is returned.
    /// </summary>
    public static User CurrentUser
    {
        get
        {
            var context = HttpContext.Current;
            if (!context.Request.IsAuthenticated)
                throw new UnauthorizedAccessException("User not signed in!");
            if ( context.Items["currentuser"] != null) return context.Items["currentuser"] as User;
            var currUser = NHibernateManager.FluentSession.CreateCriteria<User>().Add( Restrictions.Eq("LogicalId", context.User.Identity.Name ) ).List<User>();
            if ( currUser.Count == 1 )
            {
                context.Items.Add("currentuser", currUser[0]);
                return currUser[ 0 ];
            }
            else
            {
                UserUtility.LogOut( HttpContext.Current.Response );//We do have the name, but the user was not found, meaning his "session" has expired or something went wrong
                return null;
            }
        }
    }

    /// <summary>
    /// Obtain a list of the authorized folders in current context (for current user). Using a provided folder (as head folder0)
    /// </summary>
    /// <param name="parentFolder">The target parent folder (passing null will resolve in a list of head folders)</param>
    /// <param name="state">State of the images within the folders (passing null or empty will mean "any")</param>
    /// <param name="entireTree">true to include all the tree in the results, false to include only one level</param>
    public static List<Folder> GetUserFolders( Folder parentFolder, string state, bool entireTree ) { return GetUserFolders( parentFolder, state, entireTree, (User) null ); }

    /// <summary>
    /// Obtain a list of the authorized folders in current context (for current user). Using a provided folder (as head folder0)
    /// </summary>
    /// <param name="parentFolder">The target parent folder (passing null will resolve in a list of head folders)</param>
    /// <param name="state">State of the images within the folders (passing null or empty will mean "any")</param>
    public static List<Folder> GetUserFolders( Folder parentFolder, string state ) { return GetUserFolders( parentFolder, state, false, (User) null ); }
    /// <summary>
    /// A role with Id 1 bypasses all permission filtering and gets the criteria branch below.
    /// </summary>
    public static List<Folder> GetUserFolders( Folder parentFolder, string state, bool entireTree, List<Role> userRoles )
    {
      List<Folder> result = null;

      if ( userRoles.Where( x => x.Id == 1 ).Count() == 0 )
      {
        // ff ranges over each folder and its descendants, matched by full path prefix plus a
        // backslash, with backslashes doubled for LIKE. A folder is kept when a role holds
        // folder.view either on a strict descendant (p, because ff must differ) or on the folder's
        // permissions_parent_id (pp). {0} is the view permission id and {1} the joined role ids;
        // roles 3 and 5 give "IN (3, 5)".
        string sql = string.Format(@"
								SELECT DISTINCT 
									folder.folder_id ,
					                folder.folder_fullpath ,
					                folder.folder_state ,
					                folder.parent_folder_id ,
					                folder.root_folder_id ,
					                folder.permissions_parent_id
								FROM folders ff
								INNER JOIN folders folder 
									ON ff.folder_fullpath LIKE CONCAT(REPLACE(folder.folder_fullpath, '\\', '\\\\'),'\\\\%')
									OR ff.folder_id = folder.folder_id
								LEFT JOIN permissions p 
									ON p.folder_id = ff.folder_id AND ff.folder_id <> folder.folder_id
									AND p.folder_permission_id = {0}
								LEFT JOIN role_permissions rp 
									ON rp.permission_id = p.id
									AND rp.role_id IN ({1})
								LEFT JOIN permissions pp 
									ON pp.folder_id = folder.permissions_parent_id
									AND pp.folder_permission_id = {0}
								LEFT JOIN role_permissions rpp ON rpp.permission_id = pp.id
									AND rpp.role_id IN ({1})", ViewFolderPermission.Id, String.Join( ", ", userRoles.Select( x => x.Id ) ) );


        // "where 1 = 1" lets every later condition be appended with a leading AND.
        if ( !entireTree )
        {
          sql += " where 1 = 1 ";
          if ( parentFolder == null ) sql += " AND folder.parent_folder_id is null ";
          else sql += " AND folder.parent_folder_id = " + parentFolder.Id;
        }
        else sql += " where 1 = 1 ";

        // state is bound as a named parameter, not concatenated into the SQL.
        if ( !string.IsNullOrEmpty( state ) )
          sql += " AND folder.folder_state = :state ";

        // At least one of the two grant paths must have matched.
        sql += " and (rp.id is not null OR rpp.id is not null) ";
        sql += " order by folder.folder_fullpath";

        // AddEntity maps the selected columns of alias "folder" onto Folder entities.
        IQuery query = NHibernateManager.FluentSession.CreateSQLQuery( sql ).AddEntity( "folder", typeof( Folder ) );
        if ( !string.IsNullOrEmpty( state ) )
          query = query.SetString( "state", state );
        result = query.List<Folder>().ToList();
        return result;
      }
      else
      {
        // The unrestricted branch applies the same level and state filters with no permission
        // check.
        ICriteria criteria = NHibernateManager.FluentSession.CreateCriteria<Folder>( "f" );

        if ( !entireTree )
        {
          if ( parentFolder == null )
            criteria = criteria.Add( Restrictions.IsNull( "f.ParentFolder" ) );
          else
            criteria = criteria.Add( Restrictions.Eq( "f.ParentFolder", parentFolder ) );
        }
        if ( !string.IsNullOrEmpty( state ) )
          criteria = criteria.Add( Restrictions.Eq( "f.FolderState", state ) );

        criteria = criteria.AddOrder( Order.Asc( "FullPath" ) );
        // Distinct runs in memory on the loaded list.
        result = criteria.List<Folder>().Distinct().ToList();
        return result;
      }
    }


    /// <summary>
    /// A null user means the current request's user, read through CurrentUser.
    /// </summary>
    public static List<Folder> GetUserFolders( Folder parentFolder, string state, bool entireTree, User user )
    {
      List<Role> userRoles;
      if ( user == null )
        userRoles = CurrentUser.UserRoles.Select( x => x.Role ).ToList();
      else
        userRoles = user.UserRoles.Select( x => x.Role ).ToList();

      return GetUserFolders( parentFolder, state, entireTree, userRoles );
    }

    /// <summary>
    /// Role id 1 always passes. Otherwise any role with a role permission carrying exactly this
    /// code grants access. A null CurrentUser yields false.
    /// </summary>
    public static bool IsAllowedTo( string permissionCode )
    {
      if ( CurrentUser != null )
      {
        if ( CurrentUser.UserRoles.Where( x => x.Role.Id == 1 ).Count() > 0 ) return true;
        if ( CurrentUser.UserRoles.Where( x => x.Role.RolePermissions.Where( y => y.Permission.PermissionCode == permissionCode ).Count() > 0 ).Count() > 0 ) return true;
      }
      return false;
    }
    public static bool IsAllowedTo( int folder, string permissionCode )
    {
      if ( CurrentUser != null )
      {
        // Superadmin is detected by role name, case-insensitively, not by role id as in
        // IsAllowedTo(string).
        if ( CurrentUser.UserRoles.Where( x => x.Role.RoleName.ToLower() == "superadmin".ToLower() ).Count() > 0 ) return true;
        else
        {
          string suggestedPermissionCode = String.Empty;
          var currentFolder = NHibernateManager.FluentSession.Get<Folder>( folder );
          if ( currentFolder.InheritedPermissions != null )
          {
            // The folder's inherited permissions translate a folder-level code such as
            // "folder.preview" into a role permission code. The first matching entry's
            // PermissionCode is then checked against the user's roles. If no entry matches, the
            // result is false.
            var possiblePermissions = currentFolder.InheritedPermissions.Where( x => x.FolderPermission.FolderPermissionCode.Equals( permissionCode ) );
            Console.Out.WriteLine( possiblePermissions.Count() );
            if ( possiblePermissions.Count() > 0 )
            {
              suggestedPermissionCode = currentFolder.InheritedPermissions.Where( x => x.FolderPermission.FolderPermissionCode.Equals( permissionCode ) ).First().PermissionCode;
              return IsAllowedTo( suggestedPermissionCode );
            }
          }
        }
      }
      return false;
    }
    /// <summary>
    /// Set permissions are per set: "set.images.preview" for set 12 is checked as
    /// "set.images.preview.12".
    /// </summary>
    public static bool IsAllowedToWithSet( int setId, string permissionCode )
    {
      if ( CurrentUser != null )
      {
        if ( CurrentUser.UserRoles.Where( x => x.Role.RoleName.ToLower() == "superadmin".ToLower() ).Count() > 0 ) return true;
        else
          return IsAllowedTo( permissionCode + "." + setId.ToString() );
      }
      else return false;
    }
    /// <summary>
    /// Stops at the first set that grants the permission. An image with no virtual sets yields
    /// false.
    /// </summary>
    public static bool IsAllowedViaSets( ImageDBG img, string permissionCode )
    {
      bool allowed = false;
      foreach ( VirtualSet set in img.VirtualSets )
      {
        allowed = allowed || IsAllowedToWithSet( set.Id, permissionCode );
        if ( allowed ) break;
      }
      return allowed;
    }
    /// <summary>
    /// Uses the same case-insensitive "superadmin" role-name test as the folder and set checks.
    /// </summary>
    public static bool IsSuperAdmin()
    {
      if ( CurrentUser.UserRoles.Where( x => x.Role.RoleName.ToLower() == "superadmin".ToLower() ).Count() > 0 ) return true;
      else
        return false;
    }
}
}
