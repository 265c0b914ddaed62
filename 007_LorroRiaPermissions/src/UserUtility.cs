/*
 * Signs users in and out with forms authentication and carries their roles in a separate encrypted
 * cookie. The credential and session-id SignIn overloads find the user through NHibernate. The
 * core SignIn then packs the role names into the ticket's user data as a semicolon-separated
 * string, writes the custom cookie and also sets the standard forms cookie.
 * CreateSecurityPrincipal reads the custom cookie back into a GenericPrincipal, and LogOut expires
 * both cookies.
 */
using System;
using System.Security.Principal;
using System.Web;
using System.Web.Security;
using System.Web.Configuration;
using com.rendaria.lorroria.dao;
using FluentNHibernate.Cfg;
using System.Collections.Generic;
using com.rendaria.lorroria.service;
using System.Linq;
using System.Reflection;
using NHibernate.Criterion;
using System.Data;
using com.rendaria.lorroria.util;

namespace LorroRiaPermissions {
    public class UserUtility {
        /// <summary>
        /// Holds the role-bearing ticket, apart from the standard forms cookie;
        /// CreateSecurityPrincipal and LogOut find it by this name.
        /// </summary>
        public const string AUTH_COOKIE_NAME = "lorroria_auth";
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger
                                                       (MethodBase.GetCurrentMethod().DeclaringType);
        public UserUtility() {
        }

        /// <summary>
        /// Unauthenticated requests return untouched. A missing or undecryptable cookie raises an
        /// exception inside the try, and that signs the user out.
        /// </summary>
        public static void CreateSecurityPrincipal() {
            HttpContext context = HttpContext.Current;

            if (!context.Request.IsAuthenticated) {
                if (log.IsDebugEnabled) {
                    log.Debug("Request is not authenticated! return.");
                }

                return;
            }

            if (log.IsDebugEnabled) {
                log.Debug("Request is authenticated!");
            }

            if (log.IsDebugEnabled) {
                log.Debug("Cookie present:" + (context.Request.Cookies[AUTH_COOKIE_NAME] != null));
            }

            try {
                FormsAuthenticationTicket ticket =
                    FormsAuthentication.Decrypt(context.Request.Cookies[AUTH_COOKIE_NAME].Value);
                if(log.IsDebugEnabled){
                    log.Debug("Ticket:" + ticket.Name + "\n\tExp: " + ticket.Expiration.ToString() +
                            "\n\tPersist:" + ticket.IsPersistent.ToString() + " \n\tUser Data:" + ticket.UserData);
                }

                // create the Principal object with the Roles
                List<string> roles = new List<string>();
                // Example: user data ";Administrator" splits into "" and "Administrator"; the
                // empty entry is dropped, so only Administrator becomes a role.
                foreach (string role in ticket.UserData.Split(';')) {
                    if (role != string.Empty) {
                        roles.Add(role);
                        if(log.IsDebugEnabled){
                            log.Debug("Role: " + role );
                        }
                    }
                }

                // Assign the new Principal to the current "User"
                context.User = new GenericPrincipal(context.User.Identity, roles.ToArray());
                if(log.IsDebugEnabled){
                    log.Debug("Created GenericPrincipal. Identity: " + context.User.Identity + "Roles: " + string.Join(",", roles.ToArray()));
                }

                // renew the cookie
                FormsAuthentication.RenewTicketIfOld(ticket);
            } catch (Exception ex) {
                if(log.IsDebugEnabled){
                    log.Debug("Exception decrypting auth ticket. signed out.", ex);
                }

                // problems decrypting the cookie signout the user and clear the cookie
                FormsAuthentication.SignOut();
            }
        }

        /// <summary>
        ///     Use forms authentication to sign the user in but with a principal 
        ///     that includes the users roles in the role list
        /// </summary>
        public static void SignIn(User user, bool createPrincipal, bool accessPermissions, bool isPersistent) {
            string roles = string.Empty;
            // A null user gets no cookie and no principal.
            if (user != null) {
                // Get the roles from the account class and "flatten" them into a string
                if (user.IsTemporaryPassword) {
                    // Temporary-password users get only this marker role, which the login page
                    // checks in order to force a password change.
                    roles = "TempPassword";
                } else {
                    // Example: roles Editor and Viewer give "Editor;Viewer", or
                    // "Editor;Viewer;Administrator" when accessPermissions is set.
                    roles = string.Join(";", user.UserRoles.Select(x => x.Role.RoleName).ToArray());
                    if (accessPermissions) {
                        roles += ";Administrator";
                    }
                }

                // Get the timeout value from web.config
                AuthenticationSection authSection =
                    WebConfigurationManager.GetSection("system.web/authentication") as AuthenticationSection;

                // The expiry is the web.config forms timeout counted from now, and the role string
                // rides in the user data; this ticket goes only into the custom cookie.
                FormsAuthenticationTicket ticket =
                    new FormsAuthenticationTicket(1, user.LogicalId, DateTime.Now,
                                                  DateTime.Now.Add(authSection.Forms.Timeout),
                                                  isPersistent, roles, FormsAuthentication.FormsCookiePath);

                string encryptedTicket = FormsAuthentication.Encrypt(ticket);

                HttpCookie cookie = new HttpCookie(AUTH_COOKIE_NAME, encryptedTicket);
                cookie.Path = FormsAuthentication.FormsCookiePath;

                // If your site uses HTTPS then this should be set,
                cookie.Secure = FormsAuthentication.RequireSSL;

                // If you want to persist the cookie across browser sessions
                // and the user has asked us to by checking the checkbox.
                if (isPersistent) {
                    cookie.Expires = ticket.Expiration;
                }

                HttpContext context = HttpContext.Current;
                context.Response.Cookies.Add(cookie);

                // The standard forms cookie carries no roles; it is what makes
                // Request.IsAuthenticated true on later requests.
                FormsAuthentication.SetAuthCookie(user.LogicalId, isPersistent);

                if (createPrincipal) {
                    // This immediate principal uses the raw role names, without TempPassword or
                    // the added Administrator role, so it can differ from the one
                    // CreateSecurityPrincipal builds later.
                    context.User = new GenericPrincipal(new GenericIdentity(user.LogicalId),
                                                        user.UserRoles.Select(x => x.Role.RoleName).ToArray());
                }
            }
        }

        /// <summary>
        /// Signin with login or e-mail and password hash of an active user.
        /// </summary>
        /// <param name="username"></param>
        /// <param name="passwordhash"></param>
        /// <param name="createPrincipal"></param>
        /// <param name="isPersistent"></param>
        public static User SignIn(string username, string passwordhash, bool createPrincipal, bool isPersistent) {
            // The login name is tried first, then the e-mail; both queries require an active user
            // whose stored value equals the given hash.
            IList<User> users =
                NHibernateManager.FluentSession.CreateCriteria<User>()
                    .Add(Restrictions.Eq("LogicalId", username))
                    .Add(Restrictions.Eq("IsActive", true))
                    .Add(Restrictions.Eq("Password", passwordhash))
                    .List<User>();

            if (users.Count == 0) {
                users =
                    NHibernateManager.FluentSession.CreateCriteria<User>()
                        .Add(Restrictions.Eq("Email", username))
                        .Add(Restrictions.Eq("IsActive", true))
                        .Add(Restrictions.Eq("Password", passwordhash))
                        .List<User>();
            }

            // Exactly one match is needed; zero or several matches throw.
            if (users.Count == 1) {
                // accessPermissions is false here, so a password sign-in never adds the
                // Administrator role.
                SignIn(users[0], createPrincipal, false, isPersistent);
                if (users[0].IsTemporaryPassword) {
                    // Redirect ends the response by default, so the return below is not reached
                    // for temporary-password users.
                    HttpContext.Current.Response.Redirect("~/NewPassword.aspx");
                }
                return users[0];
            }
            throw new UnauthorizedAccessException("Cannot login!");
        }

        /// <summary>
        /// Signin not with password but with provided session id.
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="createPrincipal"></param>
        public static void SignIn(string sessionId, bool createPrincipal) {
            // Only the first matching session is used; no session, or a session without a user,
            // signs no one in.
            IList<Session> sessions =
                NHibernateManager.FluentSession.CreateCriteria<Session>().Add(Restrictions.Eq
                                                                                  ("SessionId", sessionId)).List<
                    Session>();
            User user = null;
            if (sessions.Count > 0) {
                user = sessions[0].User;
            }

            if (user != null) {
                // Administrator is added when any of the user's roles has Id 1; a session sign-in
                // is never persistent.
                SignIn(user, createPrincipal, user.UserRoles.Any(x => x.Role.Id == 1), false);
            }
        }

        public static void LogOut(HttpResponse Response) {
            // A date ten years back makes the browser delete the custom cookie. SignOut then
            // clears the standard cookie, and the redirect ends the response.
            Response.Cookies[AUTH_COOKIE_NAME].Expires = DateTime.Now.AddYears(-10);
            FormsAuthentication.SignOut();
            Response.Redirect(FormsAuthentication.LoginUrl);
        }
    }
}
