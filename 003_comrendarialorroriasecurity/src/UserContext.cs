/*
 * Keeps one login state in static fields and answers permission questions from it, with most
 * methods opening their own short-lived NHibernate session. Login finds a user, and
 * StartLorroRiaSession saves a session row with a random id and sets the authenticated flag.
 * UrlTicket, IsAllowedTo and the folder and set tree builders then read the cached user and roles.
 * Roles and the folder view permission load lazily and stay cached until Logout or
 * RefreshUserPermissions clears them. The SetRootFolderPermissions and SetVirtualSetPermission
 * methods write Permission and RolePermission rows for a new folder or set in one transaction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Web;
using com.rendaria.lorroria.dao;
using com.rendaria.lorroria.notifications;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;
using NHibernate.Transform;
using NHibernate.Type;

namespace com.rendaria.lorroria.security
{
	/// <summary>
	/// Every member is static, so the login state below is shared by all callers in the application
	/// domain.
	/// </summary>
	public class UserContext
	{
		/// <summary>
		/// FolderPermissionCode looked up by ViewFolderPermission.
		/// </summary>
		public const string VIEW_PERMISSION = "folder.view";
		/// <summary>
		/// Matched against lowercased RoleName when granting new permissions, and used as an exact
		/// RoleName in SetRootFolderPermissions.
		/// </summary>
		public const string ROLE_SUPERADMIN = "superadmin";
		/// <summary>
		/// Primary key of the ConfigSettings row that GetEmailNotifier reads SMTP settings from.
		/// </summary>
		public const string DBG_DEFAULT_UI_USER = "DBG_Default_UI_User";
		/// <summary>
		/// Role Id that IsAllowedTo and the tree builders treat as granting everything; this check
		/// is by Id, while the permission writers check by name.
		/// </summary>
		public const int ROLE_SUPERADMIN_ID = 1;
		public const int ROLE_READONLY_ID = 2;
		/// <summary>
		/// Set only by StartLorroRiaSession and cleared by Logout.
		/// </summary>
		private static bool isAuthenticated = false;
		private static EmailNotifier emailNotifier = null;
		/// <summary>
		/// Set by Login and RefreshUserPermissions; stays null after a login that matches no user.
		/// </summary>
		private static User user = null;

		/// <summary>
		/// Persisted record of the current login; its SessionId forms UrlTicket and its Id is
		/// deleted by Logout.
		/// </summary>
		private static dao.Session lorroriaSession;
		/// <summary>
		/// Cache filled by UserRoles or GetUserRootFoldersWithTree; reset to null forces a reload.
		/// </summary>
		private static IList<Role> userRoles;
		private static FolderPermission viewFolderPermission;


		public static EmailNotifier EmailNotifier
		{
			get
			{
				// Built on first use; the temporary session is closed once the settings are read.
				if (emailNotifier == null) {
					ISession session = NHibernateContext.FluentFactory.OpenSession();
					emailNotifier = GetEmailNotifier(session);
					session.Close();
				}
				return emailNotifier;
			}
			set{
				emailNotifier = value;
			}
		}

		/// <summary>
		/// Also assigns the static field, so a direct call replaces the cached notifier. With no
		/// config row it falls back to default SmtpSettings, and any failure is rethrown as
		/// ApplicationException with a fixed message.
		/// </summary>
		public static EmailNotifier GetEmailNotifier(ISession session){
			try {

				ConfigSettings cfg = session.Get<ConfigSettings>(DBG_DEFAULT_UI_USER);
				SmtpSettings cfgSettings;
				if (cfg != null) {
					cfgSettings = new SmtpSettings(cfg);
				} else
					cfgSettings = new SmtpSettings();


				emailNotifier = new EmailNotifier(cfgSettings);
				return emailNotifier;

			}catch(Exception e){
				throw new ApplicationException("Can't load email delivery configuration. System will not be able to send emails");
			}

		}

		//get User roles
		public static IList<Role> UserRoles
		{
			get
			{
				if (user == null) throw new Exception("User context was not loaded. Login required.");
				if (userRoles == null)
				{
					ISession session = NHibernateContext.FluentFactory.OpenSession();
					// Joins roles to their user links and keeps those for the current user,
					// fetching RolePermissions eagerly so they can be read after the session
					// closes.
					userRoles = session.CreateCriteria(typeof(Role))
						.CreateAlias("UsersInRole", "a")
						.SetCacheable(false)
						.Add(Restrictions.Eq("a.User", GetCurrentUser()))
						.SetFetchMode("RolePermissions", NHibernate.FetchMode.Eager)
						.List<Role>();
					session.Close();
				}
				return userRoles;
			}
		}

		//get folder view permission
		public static FolderPermission ViewFolderPermission
		{
			get
			{
				if (user == null) throw new Exception("User context was not loaded. Login required.");
				if (viewFolderPermission == null)
				{
					ISession session = NHibernateContext.FluentFactory.OpenSession();
					// UniqueResult throws if several rows share the code; if none match, null is
					// returned and not cached, so the next call queries again.
					viewFolderPermission = session.CreateCriteria<FolderPermission>()
						.Add(Restrictions.Eq("FolderPermissionCode", VIEW_PERMISSION))
						.UniqueResult<FolderPermission>();
					session.Close();
				}
				return viewFolderPermission;
			}
		}
		public static bool IsAuthenticated
		{
			get { return isAuthenticated; }
		}
		public static string UrlTicket
		{
			get
			{
				// The id comes from Guid format "N", so the result is "sessionId=" followed by 32
				// hex digits.
				if (!isAuthenticated)
					throw new Exception("User is not logged in. Please login first!");
				if (lorroriaSession == null) throw new Exception("User session expired. Please re-login!");
				return "sessionId=" + lorroriaSession.SessionId;
			}
		}
		/// <summary>
		/// Throwing form of the user field, used by SetRootFolderPermissions to get the current
		/// user's Id.
		/// </summary>
		private static User User
		{
			get
			{
				if (user == null)
					throw new Exception("User context was not loaded. Login required.");

				return user;
			}
		}


		/// <summary>
		/// Any exception is caught and only the session is closed, so the caller gets no error and
		/// the previous user and roles stay in place.
		/// </summary>
		public static void RefreshUserPermissions(int userId)
		{
			ISession session = null;
			try
			{
				session = NHibernateContext.FluentFactory.OpenSession();
				RefreshUserPermissions(userId, session);
				session.Close();
			}
			catch (Exception)
			{
				if (session != null && session.IsOpen)
				{
					session.Close();
				}
			}
		}
		private static void RefreshUserPermissions(int userId, ISession session)
		{
			try
			{
				// Load may return a proxy; walking UserRoles and calling ToString on each
				// permission forces the lazy collections to load before the caller closes the
				// session.
				user = session.Load<User>(userId);
				user.UserRoles.ToList()
					.ForEach(x => x.Role.RolePermissions.ToList().ForEach(y => y.Permission.ToString()));
				// Clearing the cache makes the next UserRoles read include any newly granted
				// permissions.
				userRoles = null;
			}
			catch (Exception ex)
			{
				throw new Exception("Can't refresh user permissions!", ex);
			}
		}
        
		private static void StartLorroRiaSession(User user, ISession session)
		{
			// Reset first, so a null user from a failed lookup leaves the context unauthenticated
			// instead of keeping an earlier login.
			isAuthenticated = false;
			if (user != null)
			{
				lorroriaSession = new dao.Session();
				lorroriaSession.SessionId = Guid.NewGuid().ToString("N");
				lorroriaSession.StartTime = DateTime.Now;
				lorroriaSession.User = user;
				// The session row is saved and flushed before the role collections are touched, so
				// the ticket exists even if loading permissions fails afterwards.
				session.Save(lorroriaSession);
				isAuthenticated = true;
				session.Flush();

				user.UserRoles.ToList()
					.ForEach(x => x.Role.RolePermissions.ToList().ForEach(y => y.Permission.ToString()));
			}
		}

		//authenticate user
		public static void Login(string email)
		{

			// Matches on Email alone; UniqueResult throws if two users share it, which surfaces as
			// the wrapped login exception.
			try {
				//start session
				ISession session = NHibernateContext .FluentFactory.OpenSession();
				//get user

					user = session.CreateCriteria<User> ()
						.Add (Restrictions.Eq ("Email", email))
						.UniqueResult<User> ();
				StartLorroRiaSession (user, session);
				session.Close ();

			}catch(Exception e){
				throw new Exception ("Can't login. Please try again later",e);
			}
		}

		//authenticate user
		public static void Login(string username, string password)
		{

				// Both queries require IsActive and a matching password hash; a failed match
				// leaves user null and raises no exception, so callers must read IsAuthenticated.
				try {
				//start session
				ISession session = NHibernateContext.FluentFactory.OpenSession();
				//get user
				user = session.CreateCriteria<User>()
					.Add(Restrictions.Eq("LogicalId", username))
						.Add(Restrictions.Eq("IsActive", true))
					.Add(Restrictions.Eq("Password", Util.EncodePasswordMD5(password)))
					.UniqueResult<User>();



					// Falls back to treating the username as an email address when no LogicalId
					// matched.
					if (user == null) {
						user = session.CreateCriteria<User>()
							.Add(Restrictions.Eq("Email", username))
							.Add(Restrictions.Eq("IsActive", true))
							.Add(Restrictions.Eq("Password", Util.EncodePasswordMD5(password)))
							.UniqueResult<User> ();
					}

				StartLorroRiaSession(user, session);
				session.Close();

			}catch(Exception e){
				throw new Exception ("Can't login. Please try again later",e);
			}

		}
		//logout
		public static bool Logout()
		{
			// In-memory state is cleared first; lorroriaSession must still be set because its Id
			// is needed for the delete below.
			user = null;
			userRoles = null;
			isAuthenticated = false;
			ISession session = NHibernateContext.FluentFactory.OpenSession();
			session.Delete("from Session s where s.Id = ?", lorroriaSession.Id, NHibernateUtil.Int32);
			session.Flush();

			// Also purges every session row started more than seven days ago, e.g. a logout at
			// noon removes rows started before noon seven days earlier.
			session.Delete("from Session s where s.StartTime < ?",DateTime.Now.AddDays(-7), NHibernateUtil.DateTime);
			session.Flush();
			session.Close();

			return true;
		}

		//check to see if user authorized

		public static bool IsAllowedTo(string permissionCode) {

			// Reads user.UserRoles directly, not the userRoles cache. A role with Id 1 grants any
			// code; otherwise some role must hold a permission whose code equals permissionCode
			// exactly, such as "set.view.42".
			if (isAuthenticated)

				if (user.UserRoles.Where (x => x.Role.Id == ROLE_SUPERADMIN_ID).Count () > 0) { //user is SUPER ADMIN!!!
					return true;
				} else if (user.UserRoles.Where (x => x.Role.RolePermissions.Where (y => y.Permission.PermissionCode == permissionCode).Count () > 0).Count () > 0) { //user is normal user
					return true;
				}

			return false;
		}

		/// <summary>
		/// Translates a folder-level code such as "folder.view" into the concrete PermissionCode of
		/// the folder's first matching inherited permission, then checks that code with the
		/// overload above.
		/// </summary>
		public static bool IsAllowedTo(int folder, string permissionCode) {

			if (isAuthenticated) {


				var permissionName = string.Empty;

				ISession session = NHibernateContext.FluentFactory.OpenSession ();
				Folder theFolder = session.Get<Folder> (folder);
				if (theFolder.InheritedPermissions != null) {
					var perm = theFolder.InheritedPermissions.Where (x => x.FolderPermission.FolderPermissionCode.Equals (permissionCode));
					Console.Out.WriteLine(perm.Count ());
					if (perm.Count () > 0) {
						permissionName = theFolder.InheritedPermissions.Where (x => x.FolderPermission.FolderPermissionCode.Equals (permissionCode)).First ().PermissionCode;
						session.Close ();
						//security check if user is in role that has permission
						return IsAllowedTo (permissionName);
					}
				}
				session.Close (); 

			}
			return false;
		}

		public static bool IsAllowedToWithSet(int setId, string permissionCode)
		{
			if (isAuthenticated)
			{
				

				// For example, setId 42 and "set.view" check "set.view.42", the form
				// SetVirtualSetPermission creates.
				return IsAllowedTo(permissionCode + "." + setId);
			}
			return false;
		}
	

		/// <summary>
		/// Stops at the first set that grants the code; an image with no virtual sets yields false.
		/// </summary>
		public static bool IsAllowedViaSets(ImageDBG img, string permissionCode)
		{
			bool result = false;
			foreach (var set in img.VirtualSets)
			{
				result = result || IsAllowedToWithSet(set.Id, permissionCode);
				if (result) { break; }
			}
			return result;
		}


		//get current user
		public static User GetCurrentUser()
		{
			return user;
		}

		public static IList GetUserVirtualSetsTree()
		{
			return GetUserVirtualSetsTree(true);
		}
		public static IList GetVirtualSetsTree()
		{
			return GetUserVirtualSetsTree(false);
		}
		/// <summary>
		/// Returns VirtualSetsGroup objects with FilteredSets filled in; with checkRoles false, or
		/// for a superadmin, FilteredSets is the full Sets collection.
		/// </summary>
		private static IList GetUserVirtualSetsTree(bool checkRoles)
		{
			// Local list; it hides the static userRoles cache inside this method.
			List<Role> userRoles = null;
			if (checkRoles)
			{
				userRoles = GetCurrentUser().UserRoles.Select(x => x.Role).ToList();
			}
			FolderPermission setViewPerm = null;
			ISession session = NHibernateContext.FluentFactory.OpenSession();
			session.Clear();

			if (checkRoles)
			{
				setViewPerm = session.CreateCriteria<FolderPermission>()
					.Add(Restrictions.Eq("FolderPermissionCode", "set.view"))
					.UniqueResult<FolderPermission>();
			}

			ICriteria criteria = session.CreateCriteria<VirtualSetsGroup>("g");
			// Unfiltered groups, used by the superadmin branch; the filter branch replaces this
			// list.
			IList list = criteria.List();

			if (checkRoles && userRoles.Where(x => x.Id == ROLE_SUPERADMIN_ID).Count() == 0)
			{
				//filter
				criteria = criteria.CreateAlias("g.Sets", "s")
					.CreateAlias("s.Permissions", "p")
					.CreateAlias("p.FolderPermission", "fp")
					.CreateAlias("p.RolesWithPermission", "rp")
					.CreateAlias("rp.Role", "rpr");
								
				// Keeps groups with at least one set whose "set.view" permission is held by one of
				// the user's roles; DistinctRootEntity collapses the duplicate group rows the
				// joins produce.
				criteria = criteria.Add(Restrictions.And(
					Restrictions.In("rp.Role", userRoles),
					Restrictions.Eq("p.FolderPermission", setViewPerm)));
				

				criteria.SetResultTransformer(Transformers.DistinctRootEntity);
				list = criteria.List();
				foreach (object objListGroups in list)
				{
					var group = (VirtualSetsGroup)objListGroups;
					// The join filters which groups come back but not their Sets collections, so
					// visible sets are recomputed in memory with the same rule.
					group.FilteredSets =
						group.Sets.Where(
							x =>
							x.Permissions.Where(
								y =>
								y.FolderPermission.FolderPermissionCode.Equals("set.view") &&
								y.RolesWithPermission.Select(z => z.Role).Intersect(userRoles).Count() > 0).Count() > 0).ToList();
				}
				
			}
			else//user is super admin
			{
				foreach (object objListGroups in list)
				{
					var group = (VirtualSetsGroup)objListGroups;
					group.FilteredSets = group.Sets;
				}
			}

			return list;
		}

		public static List<UserFolder> GetUserRootFoldersWithTree(string state)
		{

			ISession session = NHibernateContext.FluentFactory.OpenSession();
			session.Clear();

			// Fills the static cache with Distinct applied, since the join can return a role more
			// than once.
			if (userRoles == null)
			{
				userRoles = session.CreateCriteria<Role>()
					.CreateAlias("UsersInRole", "a")
					.Add(Restrictions.Eq("a.User", GetCurrentUser()))
					.SetFetchMode("RolePermissions", NHibernate.FetchMode.Eager)
					.List<Role>().Distinct().ToList();
			}



			ICriteria criteria = session.CreateCriteria<Folder>()
										.SetFetchMode("Subfolders", NHibernate.FetchMode.Eager)
										.SetFetchMode("Permissions", NHibernate.FetchMode.Default)
										.SetCacheable(false)
										.AddOrder(Order.Asc("FullPath"))
										.SetResultTransformer(new DistinctRootEntityResultTransformer())
										.AddOrder(Order.Asc("FullPath"));

			if (!string.IsNullOrEmpty(state))
			{
				criteria = criteria.Add(Restrictions.Eq("FolderState", state));
			}

			// Subfolders are fetched eagerly and roots are picked in memory, so the returned trees
			// can be read after the session closes; with a state given, roots in another state are
			// dropped.
			var rootFolders = criteria.List<Folder>().Where(x => x.ParentFolder == null).ToList();
			session.Close();

			if (userRoles.Where(x => x.Id == ROLE_SUPERADMIN_ID).Count() > 0)
			{
				// A superadmin gets every root; other users only get folders whose UserFolder
				// reports IsVisible.
				return rootFolders.Select(x => new UserFolder(x, false)).ToList();
			}
			else
			{
				return rootFolders.Select(x => new UserFolder(x)).Where(x => x.IsVisible).ToList();
			}
		}

		public static List<UserFolder> GetUserRootFoldersWithTree()
		{
			return GetUserRootFoldersWithTree(null);
		}

		public static List<UserFolder> GetOnlineUserRootFoldersWithTree()
		{
			return GetUserRootFoldersWithTree("online");
		}
		public static List<UserFolder> GetOfflineUserRootFoldersWithTree()
		{
			return GetUserRootFoldersWithTree("offline");
		}



		/// <summary>
		/// Same query as GetUserRootFoldersWithTree but with no role check, so every matching root
		/// is returned.
		/// </summary>
		public static List<UserFolder> GetRootFoldersWithTree(string state)
		{

			ISession session = NHibernateContext.FluentFactory.OpenSession();

			ICriteria criteria = session.CreateCriteria<Folder>()
										.SetFetchMode("Subfolders", NHibernate.FetchMode.Eager)
										.SetCacheable(false)
										.AddOrder(Order.Asc("FullPath"))
										.SetResultTransformer(new DistinctRootEntityResultTransformer())
										.AddOrder(Order.Asc("FullPath"));

			if (!string.IsNullOrEmpty(state))
			{
				criteria = criteria.Add(Restrictions.Eq("FolderState", state));
			}

			var rootFolders = criteria.List<Folder>().Where(x => x.ParentFolder == null).ToList();
			session.Close();

			return rootFolders.Select(x => new UserFolder(x, false)).ToList();
		}

		public static List<UserFolder> GetRootFoldersWithTree()
		{
			return GetRootFoldersWithTree(null);
		}

		public static List<UserFolder> GetOnlineRootFoldersWithTree()
		{
			return GetRootFoldersWithTree("online");
		}

		public static List<UserFolder> GetOfflineRootFoldersWithTree()
		{
			return GetRootFoldersWithTree("offline");
		}


		public static void SetUserPassword(int userId, string password, bool isTemporaryPassword)
		{
			try
			{
				ISession session = NHibernateContext.FluentFactory.OpenSession();
				// Load assumes the row exists; Flush writes the new hash before the session
				// closes.
				User user = session.Load<User>(userId);
				user.Password = Util.EncodePasswordMD5(password);
				user.IsTemporaryPassword = isTemporaryPassword;
				session.Save(user);
				session.Flush();
				session.Close();
			}
			catch (Exception ex)
			{
				throw new Exception("Can't reset user's password. Please try again later", ex);
			}
		}

		/// <summary>
		/// For each FolderPermission whose code starts with "set", creates a type "S" Permission
		/// such as "set.view.42" and grants it to the current user's roles other than superadmin.
		/// Failures roll back and are rethrown, and finally always closes the session.
		/// </summary>
		public static void SetVirtualSetPermission(int setId)
		{

			ISession session = NHibernateContext.FluentFactory.OpenSession();
			try
			{
				User user = GetCurrentUser();
				if (user == null)
				{
					throw new ApplicationException("User is not logged in.");
				}
				// An unknown id gives null here, and the later set.Id read throws inside the try,
				// so the transaction is rolled back.
				VirtualSet set = session.Get<VirtualSet>(setId);
				IList<FolderPermission> folderPermissions = session.CreateCriteria<FolderPermission>()
																	.Add(Restrictions.Like("FolderPermissionCode", "set%"))
																	.List<FolderPermission>();
				session.BeginTransaction();
				foreach (FolderPermission folderPermission in folderPermissions)
				{
					Permission permission = new Permission();
					permission.VirtualSet = set;
					permission.FolderPermission = folderPermission;
					permission.PermissionCode = folderPermission.FolderPermissionCode + "." + set.Id;
					// For set 42 named "Spring" this gives the folder permission's name, then ".
					// Spring, ID: 42".
					permission.PermissionName = folderPermission.FolderPermissionName + ". " + set.Name + ", ID: " + set.Id;
					permission.PermissionType = "S";
					session.Save(permission);
					if (user != null)
					{
						foreach (RoleUser roleUser in user.UserRoles)
						{
							if (roleUser.Role.RoleName.ToLower().Equals(ROLE_SUPERADMIN))
							{
								continue;
							}
							RolePermission rolePermission = new RolePermission();
							rolePermission.Role = roleUser.Role;
							rolePermission.Permission = permission;
							session.Save(rolePermission);
						}
					}
				}
				session.Transaction.Commit();
			}
			catch (Exception ex)
			{
				if (session != null && session.IsOpen)
				{
					if (session.Transaction != null && session.Transaction.IsActive)
					{
						session.Transaction.Rollback();
					}
				}
				throw new Exception("Can't set virtualset permissions. Please try again later", ex);
			}
			finally
			{
				if (session != null && session.IsOpen)
				{
					session.Close();
				}
			}

		}


		/// <summary>
		/// Non-web form: the current logged-in user receives the grants and is refreshed
		/// afterwards.
		/// </summary>
		public static void SetRootFolderPermissions(int folderId)
		{
			ISession session = NHibernateContext.FluentFactory.OpenSession();
			SetRootFolderPermissions(folderId, session, false);
			if (session.IsOpen)
			{
				session.Close();
			}
		}
		public static void SetRootFolderPermissions(int folderId, ISession session, bool isWeb)
		{
			SetRootFolderPermissions(folderId, session, isWeb, null);
		}
		/// <summary>
		/// Resolves the grantee from the argument, else the static user, else on the web the user
		/// whose LogicalId equals the HTTP identity name; with none found, only the superadmin role
		/// is granted.
		/// </summary>
		public static void SetRootFolderPermissions(int folderId, ISession session, bool isWeb, User user)
		{
			try
			{
				IList<FolderPermission> folderPermissions = session.CreateCriteria<FolderPermission>()
																	.Add(Restrictions.Like("FolderPermissionCode", "folder%"))
																	.List<FolderPermission>();
				Folder folder = session.Get<Folder>(folderId);

				if (user == null)
				{
					if (!isWeb)
					{
						user = GetCurrentUser();
					}
					else
					{
						if (HttpContext.Current != null)
						{
							
							user = session.CreateCriteria<User>()
								.Add(Restrictions.Eq("LogicalId", HttpContext.Current.User.Identity.Name))
								.UniqueResult<User>();
						}

					}
				}

				Role role = session.CreateCriteria<Role>()
						.Add(Restrictions.Eq("RoleName", ROLE_SUPERADMIN))
					.UniqueResult<Role>();
				session.BeginTransaction();
				foreach (FolderPermission folderPermission in folderPermissions)
				{
					Permission permission = new Permission();
					permission.Folder = folder;
					permission.FolderPermission = folderPermission;
					// For folder 7 and "folder.view" this gives "folder.view.7", the code
					// IsAllowedTo(string) later matches.
					permission.PermissionCode = folderPermission.FolderPermissionCode + "." + folder.Id;
					permission.PermissionName = folderPermission.FolderPermissionName + ". " + folder.FullPath;
					permission.PermissionType = "F";
					session.Save(permission);
					// Reset for each permission, so the superadmin row is skipped only when one of
					// the grantee's roles is itself superadmin.
					bool userIsSuperAdmin = false; 
					if (user != null)
					{
						foreach (RoleUser roleUser in user.UserRoles)
						{

							if (roleUser.Role.RoleName.ToLower().Equals(ROLE_SUPERADMIN))
							{
								userIsSuperAdmin = true;
							}
							RolePermission userRolePermission = new RolePermission();
							userRolePermission.Role = roleUser.Role;
							userRolePermission.Permission = permission;
							session.Save(userRolePermission);
						}
					}

					if (!userIsSuperAdmin)
					{
						RolePermission superAdminRolePermission = new RolePermission();
						superAdminRolePermission.Role = role;
						superAdminRolePermission.Permission = permission;
						session.Save(superAdminRolePermission);
					}
				}
				session.Transaction.Commit();
				if (!isWeb)
				{
					// Runs after commit on the caller's session, reloading the user and clearing
					// the role cache; it throws if nobody is logged in.
					RefreshUserPermissions(User.Id, session);
				}
			}
			catch (Exception ex)
			{
				if (session != null)
				{
					if (session.IsOpen)
					{
						if (session.Transaction != null)
						{
							session.Transaction.Rollback();
						}

					}
				}
				throw new Exception("Can't set root folder permissions. Please try again later", ex);
			}
		}


		/// <summary>
		/// Closes its own session afterwards only if the inner call left it open.
		/// </summary>
		public static void PasswordRecoverySetTemporaryPassword(int userId, bool sendEmailNotification)
		{
			ISession session = NHibernateContext.FluentFactory.OpenSession();
			PasswordRecoverySetTemporaryPassword(userId, sendEmailNotification, session);
			if (session.IsOpen)
			{
				session.Close();
			}
		}

		public static void PasswordRecoverySetTemporaryPassword(int userId, bool sendEmailNotification, ISession session)
		{
			// The plain password is kept only long enough to email it; the user row stores its
			// hash and is flagged temporary.
			string newPassword = Util.GetStrongPassword();
			try
			{
				session.BeginTransaction();
				User user = session.Get<User>(userId);
				user.Password = Util.EncodePasswordMD5(newPassword);
				user.IsTemporaryPassword = true;
				session.SaveOrUpdate(user);
				if (sendEmailNotification)
				{
					// Sent before Commit, so a failed send rolls back the password change; the
					// EmailNotifier property may open its own session to load settings.
					EmailNotifier.SendPasswordResetEmail(user, newPassword);
				}
				session.Transaction.Commit();
			}
			catch (Exception ex)
			{
				if (session != null)
				{
					if (session.IsOpen)
					{
						if (session.Transaction != null)
						{
							session.Transaction.Rollback();
						}
					}
				}
				throw new Exception("Can't set root folder permissions. Please try again later", ex);
			}
		}
	}
}
