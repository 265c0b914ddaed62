/*
 * Handles self-registration and account activation. The POST stores a new user as inactive, with
 * an MD5-encoded password and a random GUID token, then emails a link built from that token.
 * Activate finds the user by token, marks the user active and clears the token. When
 * EnableDefaultFolder is set, it also creates a personal role and a home folder. It then links
 * every role flagged IsDefault.
 */
using com.rendaria.lorroria.dao;
using com.rendaria.lorroria.security;
using com.rendaria.lorroria.util;
using log4net;
using NHibernate.Criterion;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace LorroRiaPermissions
{
    public class RegistrationController : Controller
    {
        static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Bind Exclude stops posted form fields from setting the id, roles, active flag, token or
        /// temporary-password flag. The code below sets those fields itself.
        /// </summary>
        [HttpPost]
        public ActionResult Index([Bind(Exclude = "Id,UserRoles,IsActive,Token,IsTemporaryPassword")] User user)
        {
            // On a password mismatch nothing is saved, and the form is shown again with the posted
            // values.
            if (user.Password == user.ConfirmPassword)
            {
                user.IsTemporaryPassword = false;
                user.Password = Util.EncodePasswordMD5(user.Password);
                user.IsActive = false;
                // The token is the only key that Activate accepts, so it has to be set before the
                // save and before the email link is built.
                user.Token = System.Guid.NewGuid().ToString();
                 
                NHibernateManager.FluentSession.Save(user);

                string actionUrl = Request.Url.GetLeftPart(UriPartial.Authority) + "/Registration/Activate/" + user.Token;
                UserContext.GetEmailNotifier(NHibernateManager.FluentSession).SendRegistrationActivationEmail(user, actionUrl);

                return View("Completed");
            }
            else
                return View(user);
            
        }

        public ActionResult Completed()
        {
           
            return View();
        }

        public ActionResult Activate(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return View("Invalid");
            }
            else
            {
                // The setting is read from application state and cast directly. The same flag
                // controls both the personal role and the home folder below.
                bool enableDefaultFolder = ((ConfigSettings)HttpContext.Application["config_settings"]).EnableDefaultFolder;

                try
                {
                    // UniqueResult throws if more than one user holds the token. The catch below
                    // turns that into the Invalid view.
                    User user = NHibernateManager.FluentSession.CreateCriteria<User>()
                        .Add(Restrictions.Eq("Token", id))
                        .UniqueResult<User>();

                    if (user != null)
                    {
                        NHibernateManager.FluentSession.BeginTransaction();
                        user.IsActive = true;
                        // Clearing the token makes the link single-use: a second visit finds no
                        // user and shows Invalid.
                        user.Token = null;

                        NHibernateManager.FluentSession.Save(user);

                        if (enableDefaultFolder)
                        {
                            var role = new Role();
                            // The name combines Id and LogicalId, so user 42 with LogicalId "abc"
                            // gets role "user_42_abc".
                            role.RoleName = "user_" + user.Id + "_" + user.LogicalId;
                            role.RoleType = "A";
                            role.Description = "Individual user role: " + user.LogicalId;
                            NHibernateManager.FluentSession.Save(role);

                            var ur = new RoleUser()
                            {
                                Role = role,
                                User = user
                            };

                            NHibernateManager.FluentSession.Save(ur); 
                        }

                        // This commit happens before the folder and default-role steps. If a later
                        // step throws, the user stays active with the token cleared, and reusing
                        // the link shows Invalid.
                        NHibernateManager.FluentSession.Transaction.Commit();

                        if (enableDefaultFolder)
                        {
                            var folderService = new com.rendaria.lorroria.service.FolderService(NHibernateManager.FluentSession, FileUtils.GetPlatformFileUtils());
                            // FolderService uses the user's personal role only when that role
                            // already exists, which the commit above guarantees. The returned
                            // folder is not used here.
                            var folder = folderService.GetOrCreateFolder("Home_" + user.LogicalId, user);
                        }

                        //Default roles that all new user will get
                        IList<Role> defaultRoles = NHibernateManager.FluentSession.CreateCriteria<Role>()
                            .Add(Restrictions.Eq("IsDefault", true)).List<Role>();
                                 
                        // Default roles are linked in a second transaction of their own, one
                        // RoleUser per role. An empty list commits nothing.
                        NHibernateManager.FluentSession.BeginTransaction();
                         
                        foreach (var role in defaultRoles)
                        {
                            var userRole = new RoleUser()
                            {
                                Role = role,
                                User = user
                            };

                            NHibernateManager.FluentSession.Save(userRole);
                        }
                        NHibernateManager.FluentSession.Transaction.Commit();

                        return View("Success");
                    }

                }
                catch (Exception e)
                {
                    log.Error("Failed to create account.", e);
                    return View("Invalid");
                }

                // Reached when no user holds the token.
                return View("Invalid");
            }
        }

    }

}
