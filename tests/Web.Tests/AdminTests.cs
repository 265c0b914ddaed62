/*
 * End-to-end tests of the web app's administration, account and registration pages, sent over HTTP
 * through WebSession. Each test sets up its own rows with direct SQL, using names built from a
 * random id. Most tests then sign in as a new superadmin, load a page and post it back with form
 * field names found in the returned HTML. The results are checked in the database, the page text
 * or the mail files in MailDir. Settings that a test switches on are switched back off in a
 * finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Web.Tests
{
    // The administration, account and registration pages of the running app (start-web.sh lorroria_web).
    public class AdminTests
    {
        /// <summary>
        /// Name prefix that ASP.NET gives to controls inside the master page's content placeholder;
        /// posted field names must carry it.
        /// </summary>
        const string P = "ctl00$contentPlaceHolder$";
        const string MailDir = "/var/lib/lorroria/mail";
        /// <summary>
        /// xUnit makes a new class instance for each test, so each test gets its own 9-character
        /// id. It keeps logins, role names and folders from clashing with rows left by earlier
        /// runs.
        /// </summary>
        readonly string id = "a" + Guid.NewGuid().ToString("N").Substring(0, 8);

        [Fact]
        public void Users_FiltersByTextAndRole_AndBlocksTheSelectedRows()
        {
            var web = Admin();
            int role = Insert("insert into roles (role_name, role_type, is_default) values (@p0, 'A', 0)", id + "role");
            // Two users have the new role and a third has none; filtering by the id and the role
            // name should list u1 and not u3.
            int u1 = NewUser(id + "u1", "Pass5555", role), u2 = NewUser(id + "u2", "Pass5555", role);
            NewUser(id + "u3", "Pass5555");
            web.Get("/Users.aspx");
            web.PostBack("/Users.aspx", P + "txtFilter", id, P + "txtRole", id + "role", P + "btnFilter", "Filter");
            Assert.Contains(id + "u1", web.Html);
            Assert.DoesNotContain(id + "u3", web.Html);

            // RowBox finds each row's checkbox name in the filtered page; posting "on" ticks it,
            // and the "block" option with Apply sets both users inactive.
            web.PostBack("/Users.aspx", RowBox(web.Html, id + "u1"), "on", RowBox(web.Html, id + "u2"), "on",
                P + "ddlUpdateOptions", "block", P + "btnUpdate", "Apply");
            Assert.Equal(0, Convert.ToInt32(WebSession.Scalar("select users_active from users where users_key = @p0", u1)));
            Assert.Equal(0, Convert.ToInt32(WebSession.Scalar("select users_active from users where users_key = @p0", u2)));
        }

        [Fact]
        public void EditUser_CreatesAUserWithRolesAndMailsThePassword_ThenMailsAChangedOne()
        {
            var web = Admin();
            int r1 = Insert("insert into roles (role_name, role_type, is_default) values (@p0, 'A', 0)", id + "r1");
            int r2 = Insert("insert into roles (role_name, role_type, is_default) values (@p0, 'A', 0)", id + "r2");
            string email = id + "@example.test";
            web.Get("/EditUser.aspx");
            // The fields shared by both posts: login, email, name, active flag, and both role
            // boxes ticked by name and value.
            string[] fields = { P + "txtLogin", id, P + "txtEmail", email, P + "txtName", "Test " + id, P + "rblIsActive", "True",
                Box(web.Html, "ckbListRoles", r1.ToString()), r1.ToString(), Box(web.Html, "ckbListRoles", r2.ToString()), r2.ToString(),
                P + "btnSave", "Save" };
            // Different passwords in the two boxes are rejected with a message, and no user is
            // created.
            web.PostBack("/EditUser.aspx", fields.Concat(new[] { P + "txtPwd", "One5555", P + "txtRptPwd", "Two5555" }).ToArray());
            Assert.Contains("Passwords do not match.", web.Html);

            // Asking for a random password creates the user with both roles and mails the login
            // details.
            web.PostBack("/EditUser.aspx", fields.Concat(new[] { P + "ckbRandomPassword", "on" }).ToArray());
            int user = Convert.ToInt32(WebSession.Scalar("select users_key from users where users_id = @p0", id));
            Assert.Equal(2L, WebSession.Scalar("select count(*) from role_users where user_key = @p0", user));
            Assert.Contains("Username: " + id, Mail(email, "Your new LorroRia Account"));

            // Unticking a role and asking for a new random password.
            web.Get("/EditUser.aspx?user=" + user);
            // Only r1 is posted. An HTML form leaves out unticked boxes, so r2 is dropped; a new
            // random password is mailed.
            web.PostBack("/EditUser.aspx?user=" + user, P + "rblIsActive", "True", Box(web.Html, "ckbListRoles", r1.ToString()), r1.ToString(),
                P + "ckbRandomPassword", "on", P + "btnSave", "Save");
            Assert.Equal(1L, WebSession.Scalar("select count(*) from role_users where user_key = @p0", user));
            // Mail lines end in CRLF, and "." in the pattern matches the '\r', so it is trimmed
            // off before sign-in.
            string password = Regex.Match(Mail(email, "Your LorroRia Account was updated"), "Password: (.*)").Groups[1].Value.TrimEnd('\r');
            // A successful sign-in does not end up back on Login.aspx.
            Assert.DoesNotContain("Login.aspx", new WebSession().SignIn(id, password).RequestMessage.RequestUri.ToString());

            // An address the mail cannot go to: the page stays and says so.
            web.Get("/EditUser.aspx");
            // The email field has no domain, so the mail cannot be sent; the account is still
            // created and the page shows a warning.
            web.PostBack("/EditUser.aspx", P + "txtLogin", id + "m", P + "txtEmail", id + "m", P + "rblIsActive", "True", P + "ckbRandomPassword", "on", P + "btnSave", "Save");
            Assert.Contains("Account was created but system failed to send email", web.Html);
        }

        [Fact]
        public void EditUser_ListsTheUploadFoldersTheUserMayView()
        {
            var web = Admin();
            int role = Insert("insert into roles (role_name, role_type, is_default) values (@p0, 'A', 0)", id);
            int user = NewUser(id, "Pass5555", role);
            // Two online folders; only the "seen" one gets a view permission for the user's role,
            // so only it should be listed.
            int seen = Insert("insert into folders (folder_fullpath, folder_state) values (@p0, 'online')", "/var/lib/lorroria/images\\" + id + "seen");
            Insert("insert into folders (folder_fullpath, folder_state) values (@p0, 'online')", "/var/lib/lorroria/images\\" + id + "hidden");
            // Making a folder its own permissions parent gives it its own permission rows instead
            // of inherited ones.
            WebSession.Scalar("update folders set permissions_parent_id = folder_id where folder_id = @p0", seen);
            // Creates the folder.view permission for this folder by taking the kind's id from
            // folder_permissions, then grants it to the role.
            int view = Insert("insert into permissions (permission_code, permission_type, folder_id, folder_permission_id) " +
                "select concat('folder.view.', @p0), 'F', @p0, id from folder_permissions where folder_permission_code = 'folder.view'", seen);
            Insert("insert into role_permissions (role_id, permission_id) values (@p0, @p1)", role, view);
            // The upload folder list is shown only with one folder per user switched on; it is
            // switched back off in finally even when the request throws.
            WebSession.Scalar("update configsettings set folder_per_user = 1");
            try
            {
                web.Get("/EditUser.aspx?user=" + user);
            }
            finally
            {
                WebSession.Scalar("update configsettings set folder_per_user = 0");
            }
            // Each folder name ends an option element, so the closing tag makes sure a full name
            // matched and not a longer one.
            Assert.Contains(id + "seen</option>", web.Html);
            Assert.DoesNotContain(id + "hidden</option>", web.Html);
        }

        [Fact]
        public void Roles_RejectsAnEmptyName_AddsAndDeletesARole()
        {
            var web = Admin();
            web.Get("/Roles.aspx");
            // The add link posts back through __EVENTTARGET; an empty name gets an error message.
            web.PostBack("/Roles.aspx", "__EVENTTARGET", P + "lbAddRole", P + "txtRoleName", "");
            Assert.Contains("Please enter name for the new LorroRia Role.", web.Html);

            web.PostBack("/Roles.aspx", "__EVENTTARGET", P + "lbAddRole", P + "txtRoleName", id);
            Assert.Equal(1L, WebSession.Scalar("select count(*) from roles where role_name = @p0", id));
            // Finds the delete link's postback target in the new role's row. In the rendered HTML,
            // the quote in __doPostBack is encoded as &#39;.
            string row = Regex.Match(web.Html, id + @"</td>[\s\S]*?__doPostBack\(&#39;([^&]*lbDeleteRole)").Groups[1].Value;
            web.PostBack("/Roles.aspx", "__EVENTTARGET", row);
            Assert.Equal(0L, WebSession.Scalar("select count(*) from roles where role_name = @p0", id));
        }

        [Fact]
        public void RolePermissions_SavesTheTickedPermissions_AndLocksBuiltInRoles()
        {
            var web = Admin();
            int role = Insert("insert into roles (role_name, role_type, is_default) values (@p0, 'A', 0)", id);
            // Two new permissions in group 1, so both show up as boxes in the role's list.
            int p1 = Insert("insert into permissions (permission_code, permission_name, permission_type, permission_group_id) values (@p0, @p0, 'A', 1)", id + ".one");
            int p2 = Insert("insert into permissions (permission_code, permission_name, permission_type, permission_group_id) values (@p0, @p0, 'A', 1)", id + ".two");
            string url = "/RolePermissions.aspx?role=" + role;
            web.Get(url);
            web.PostBack(url, Box(web.Html, "ckbListPermissions", p1.ToString()), p1.ToString(),
                Box(web.Html, "ckbListPermissions", p2.ToString()), p2.ToString(), P + "btnSaveChanges", "Save");
            Assert.Equal(2L, WebSession.Scalar("select count(*) from role_permissions where role_id = @p0", role));

            web.Get(url);
            // Posting only p2 unticks p1, leaving one row for p2.
            web.PostBack(url, Box(web.Html, "ckbListPermissions", p2.ToString()), p2.ToString(), P + "btnSaveChanges", "Save");
            Assert.Equal(1L, WebSession.Scalar("select count(*) from role_permissions where role_id = @p0", role));
            Assert.Equal(1L, WebSession.Scalar("select count(*) from role_permissions where role_id = @p0 and permission_id = @p1", role, p2));

            // Role 1 is built in, and the page refuses to change its permissions.
            web.Get("/RolePermissions.aspx?role=1");
            Assert.Contains("Permissions of a built-in role cannot be changed.", web.Html);
        }

        [Fact]
        public void PermissionTypes_AddRejectADuplicateAndDelete()
        {
            var web = Admin();
            foreach (var page in new[] { "/PermissionTypes.aspx", "/FolderPermissionTypes.aspx" })
            {
                web.Get(page);
                // The same code and name are added twice, so the second try hits the duplicate
                // check; each page is tested the same way.
                for (int i = 0; i < 2; i++)
                    web.PostBack(page, "__EVENTTARGET", P + "lbtnAddPermission", P + "txtPermissionCode", id, P + "txtPermissionName", id, P + "ddlGroups", "1");
                Assert.Contains("with same code or name already exists.", web.Html);

                string row = Regex.Match(web.Html, id + @"</td>[\s\S]*?__doPostBack\(&#39;([^&]*lbtnDelete)").Groups[1].Value;
                web.PostBack(page, "__EVENTTARGET", row);
                Assert.DoesNotContain(id + "</td>", web.Html);
            }
            // After the deletes there are no rows with the id left in either table.
            Assert.Equal(0L, WebSession.Scalar("select (select count(*) from permissions where permission_code = @p0) + (select count(*) from folder_permissions where folder_permission_code = @p0)", id));
        }

        [Fact]
        public void FolderPermissions_GivesASubfolderItsOwnTicks_ThenInheritsAgain()
        {
            var web = Admin();
            int role = Insert("insert into roles (role_name, role_type, is_default) values (@p0, 'A', 0)", id);
            // The root is its own permissions parent; the subfolder has the root as both its
            // parent and its permissions parent, so it inherits from it.
            int root = Insert("insert into folders (folder_fullpath, folder_state) values (@p0, 'online')", "/var/lib/lorroria/images\\" + id);
            WebSession.Scalar("update folders set permissions_parent_id = folder_id where folder_id = @p0", root);
            int sub = Insert("insert into folders (folder_fullpath, folder_state, parent_folder_id, permissions_parent_id) values (@p0, 'online', @p1, @p1)",
                "/var/lib/lorroria/images\\" + id + "\\sub", root);
            int view = Convert.ToInt32(WebSession.Scalar("select id from folder_permissions where folder_permission_code = 'folder.view'"));
            string url = "/FolderPermissions.aspx?folder=" + sub;
            web.Get(url);
            // An inheriting subfolder shows its inherit box ticked.
            Assert.Contains("checked=\"checked\"", Regex.Match(web.Html, "<input[^>]*ckbInheritPermissions[^>]*>").Value);

            // The inherit box is not posted, so it is unticked. The subfolder becomes its own
            // permissions parent and gets the single ticked view permission for the role.
            web.PostBack(url, RoleBox(web.Html, role, view), view.ToString(), P + "btnSave", "Save");
            Assert.Equal((long)sub, Convert.ToInt64(WebSession.Scalar("select permissions_parent_id from folders where folder_id = @p0", sub)));
            Assert.Equal(1L, WebSession.Scalar("select count(*) from role_permissions rp join permissions p on p.id = rp.permission_id where p.folder_id = @p0 and rp.role_id = @p1", sub, role));

            // Posting the inherit box again points the subfolder back at the root and removes the
            // subfolder's own permission rows.
            web.PostBack(url, P + "ckbInheritPermissions", "on", P + "btnSave", "Save");
            Assert.Equal((long)root, Convert.ToInt64(WebSession.Scalar("select permissions_parent_id from folders where folder_id = @p0", sub)));
            Assert.Equal(0L, WebSession.Scalar("select count(*) from permissions where folder_id = @p0", sub));
        }

        [Fact]
        public void SetsPermissions_SavesPerRoleTicks()
        {
            var web = Admin();
            int role = Insert("insert into roles (role_name, role_type, is_default) values (@p0, 'A', 0)", id);
            int group = Insert("insert into bucket_groups (name) values (@p0)", id);
            // A set inside a new group; view and preview are permission kinds for sets.
            int set = Insert("insert into buckets (name, bucket_grp_id) values (@p0, @p1)", id, group);
            int view = Convert.ToInt32(WebSession.Scalar("select id from folder_permissions where folder_permission_code = 'set.view'"));
            int preview = Convert.ToInt32(WebSession.Scalar("select id from folder_permissions where folder_permission_code = 'set.images.preview'"));
            string url = "/SetsPermissions.aspx?set=" + set;
            web.Get(url);
            // The new role gets two ticks and role 2 gets one, so the counts should be 2 and 1.
            web.PostBack(url, RoleBox(web.Html, role, view), view.ToString(), RoleBox(web.Html, role, preview), preview.ToString(),
                RoleBox(web.Html, 2, view), view.ToString(), P + "btnSave", "Save");
            Assert.Equal(2L, WebSession.Scalar("select count(*) from role_permissions rp join permissions p on p.id = rp.permission_id where p.set_id = @p0 and rp.role_id = @p1", set, role));
            // The anonymous role may change its View set box.
            Assert.Equal(1L, WebSession.Scalar("select count(*) from role_permissions rp join permissions p on p.id = rp.permission_id where p.set_id = @p0 and rp.role_id = 2", set));
        }

        [Fact]
        public void SystemPreferences_SendsATestMail_ReportsABadImapHost_AndSaves()
        {
            var web = Admin();
            web.Get("/SystemPreferences.aspx");
            // The test mail goes to the signed-in admin, whose address Admin sets to the id at
            // localhost.
            web.PostBack("/SystemPreferences.aspx", P + "txtPassword", "x", P + "btnTest", "Test email");
            Assert.Contains("Email Sent Successfully.", web.Html);
            Assert.Contains("This is a test email from LorroRia.", Mail(id + "@localhost", "LorroRia Test Email"));

            // Nothing is expected to answer IMAP on that loopback address, so opening the inbox
            // fails.
            web.PostBack("/SystemPreferences.aspx", P + "txtImapHost", "127.0.0.9", P + "txtImapUser", "nobody", P + "txtImapPassword", "x", P + "btnTestImap", "Test IMAP");
            Assert.Contains("Failed to open IMAP Inbox", web.Html);

            // Saving the settings as they are, ticked boxes included.
            web.Get("/SystemPreferences.aspx");
            // Collects the name of every ticked checkbox and posts it as "on". An HTML form leaves
            // out unticked boxes, so without this the save would untick them all.
            var ticked = Regex.Matches(web.Html, "<input[^>]*type=\"checkbox\"[^>]*>").Cast<Match>().Where(m => m.Value.Contains("checked="))
                .SelectMany(m => new[] { Regex.Match(m.Value, "name=\"([^\"]+)\"").Groups[1].Value, "on" });
            web.PostBack("/SystemPreferences.aspx", ticked.Concat(new[] { P + "btnSave", "Save" }).ToArray());
            Assert.Contains("System preferences saved successfully.", web.Html);
        }

        [Fact]
        public void RestorePassword_MailsATemporaryPassword_ThatMustBeReplacedAtSignIn()
        {
            string email = id + "@example.test";
            NewUser(id, "Old5555");
            var web = new WebSession();
            web.Get("/RestorePassword.aspx");
            // An address no user has is reported as not found.
            web.PostBack("/RestorePassword.aspx", "__EVENTTARGET", P + "lbRestore", P + "txtEmail", "no-" + email);
            Assert.Contains("User not found.", web.Html);
            web.PostBack("/RestorePassword.aspx", "__EVENTTARGET", P + "lbRestore", P + "txtEmail", email);
            string temporary = Regex.Match(Mail(email, "New LorroRia Password"), "Password: (.*)").Groups[1].Value.TrimEnd('\r');

            // A temporary password signs in but sends the user on to the new password page.
            Assert.EndsWith("/NewPassword.aspx", web.SignIn(id, temporary).RequestMessage.RequestUri.AbsolutePath);
        }

        [Fact]
        public void Registration_ChecksNamesLive_MailsTheActivationLink_AndActivates()
        {
            var web = new WebSession();
            NewUser(id + "x", "Pass5555");
            // The live username check returns 400 with a message for a taken name and the text
            // "true" for a free one.
            var taken = web.Get("/api/signup/user?username=" + id + "x");
            Assert.Equal(HttpStatusCode.BadRequest, taken.StatusCode);
            Assert.Contains("Username is already taken", web.Html);
            web.Get("/api/signup/user?username=" + id);
            Assert.Equal("true", web.Html);
            web.Get("/api/signup/email?email=" + id + "@example.test");
            Assert.Equal("true", web.Html);

            string email = id + "@example.test";
            web.Get("/Registration");
            web.PostBack("/Registration", "LogicalId", id, "Name", "Reg " + id, "Email", email, "Password", "Pass5555", "ConfirmPassword", "Pass5556");
            Assert.Contains("Passwords do not match.", web.Html);
            web.PostBack("/Registration", "LogicalId", id, "Name", "Reg " + id, "Email", email, "Password", "Pass5555", "ConfirmPassword", "Pass5555");
            Assert.Contains("activation link", web.Html);

            // The activation link is taken from the mail. A made-up link using only the id is
            // rejected; the real one activates the account.
            string link = Regex.Match(Mail(email, "Account Activation"), @"http://\S+/Registration/Activate/\S+").Value;
            web.Get("/Registration/Activate/" + id);
            Assert.Contains("Invalid activation link", web.Html);
            web.Get(new Uri(link).PathAndQuery);
            Assert.Contains("Your account is active", web.Html);

            // The users_active = 1 filter in this query proves the account was activated.
            int user = Convert.ToInt32(WebSession.Scalar("select users_key from users where users_id = @p0 and users_active = 1", id));
            bool homeFolder = Convert.ToBoolean(WebSession.Scalar("select enable_default_folder from configsettings"));
            long defaults = (long)WebSession.Scalar("select count(*) from roles where is_default = 1");
            // A new user gets every default role, plus one more role row when a home folder is
            // enabled. The home folder count follows the same setting.
            Assert.Equal(defaults + (homeFolder ? 1 : 0), WebSession.Scalar("select count(*) from role_users where user_key = @p0", user));
            Assert.Equal(homeFolder ? 1L : 0L, WebSession.Scalar("select count(*) from folders where folder_fullpath like @p0", "%Home_" + id));
        }

        [Fact]
        public void Gallery_ShowsTheImageTitleAsText()
        {
            var web = Admin();
            // The upload needs the folder both on disk and as a row. The row uses the backslash
            // form of the same path.
            Directory.CreateDirectory("/var/lib/lorroria/images/" + id);
            int folder = Insert("insert into folders (folder_fullpath, folder_state) values (@p0, 'online')", "\\var\\lib\\lorroria\\images\\" + id);
            // One JPEG is posted as the "files[]" field to the folder's upload handler.
            var form = new MultipartFormDataContent { { new ByteArrayContent(Convert.FromBase64String(UploadReportTests.Jpeg)), "files[]", "a.jpg" } };
            web.Client.PostAsync("/Upload/Handle/" + folder, form).Wait();
            // The ampersand in the title must come out HTML-encoded, which shows the title is
            // written as text.
            WebSession.Scalar("update stdattrs set title = 'Fish & Chips' where img_id = (select img_id from images where folder_id = @p0)", folder);
            WebSession.Scalar("update configsettings set title_photos = 1");
            try
            {
                web.Get("/gallery");
                // The search postback selects the folder through the hidden field; title_photos is
                // turned back off in finally.
                web.PostBack("/gallery", "__EVENTTARGET", P + "lbSearch", P + "hdnSelectedFolder", folder.ToString());
            }
            finally
            {
                WebSession.Scalar("update configsettings set title_photos = 0");
            }
            Assert.Contains("Fish &amp; Chips", web.Html);
        }

        [Fact]
        public void Download_WithoutTheFolderRight_ShowsUnauthorized()
        {
            NewUser(id, "Pass5555");
            int folder = Insert("insert into folders (folder_fullpath, folder_state) values (@p0, 'online')", "/var/lib/lorroria/images\\" + id);
            // The folder is its own permissions parent with no permission rows, and the user has
            // no roles, so no view right applies.
            WebSession.Scalar("update folders set permissions_parent_id = folder_id where folder_id = @p0", folder);
            int image = Insert("insert into images (folder_id, img_loc, img_state) values (@p0, @p1, 'online')", folder, "/var/lib/lorroria/images\\" + id + "\\a.jpg");
            var web = new WebSession();
            web.SignIn(id, "Pass5555");
            // Asking for a thumbnail of the image without the right gives 403 and a message.
            Assert.Equal(HttpStatusCode.Forbidden, web.Get("/Download.aspx?thumb=1&id=" + image).StatusCode);
            Assert.Contains("You do not have the permission", web.Html);
        }

        // A superadmin signed in, with email <id>@localhost.
        WebSession Admin()
        {
            // Role 1 is given to the admin. Its address is changed to the id at localhost, where
            // the test mails are expected to arrive.
            NewUser(id + "adm", "Adm5555", 1);
            WebSession.Scalar("update users set users_email = @p0 where users_id = @p1", id + "@localhost", id + "adm");
            var web = new WebSession();
            web.SignIn(id + "adm", "Adm5555");
            return web;
        }

        // An active user with email <login>@example.test and the given roles.
        static int NewUser(string login, string password, params int[] roles)
        {
            // Hashes the password with MD5 into two uppercase hex digits per byte joined by
            // dashes, the form used in users_pw.
            var hash = string.Join("-", MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(password)).Select(b => b.ToString("X2")));
            // users_temp_password is 0, so signing in does not ask for a new password.
            int user = Insert("insert into users (users_id, users_pw, users_name, users_email, users_active, users_temp_password) values (@p0, @p1, @p0, @p2, 1, 0)",
                login, hash, login + "@example.test");
            foreach (int role in roles)
                WebSession.Scalar("insert into role_users (role_id, user_key) values (@p0, @p1)", role, user);
            return user;
        }

        static int Insert(string sql, params object[] values)
        {
            // Appends last_insert_id() to the statement, so the scalar result is the key of the
            // row just inserted.
            return Convert.ToInt32(WebSession.Scalar(sql + "; select last_insert_id()", values));
        }

        // The posted name of the box with that value in a CheckBoxList whose id ends with list.
        static string Box(string html, string list, string value)
        {
            // Matches a box whose name ends with the list id, a dollar sign and an index, and
            // whose value is the given one; for example the box for role 5 in ckbListRoles. An
            // empty string comes back when none matches.
            return Regex.Match(html, "name=\"([^\"]*" + list + "\\$\\d+)\"[^>]*value=\"" + value + "\"").Groups[1].Value;
        }

        // The box of a permission kind in the row of a role (FolderPermissions, SetsPermissions).
        static string RoleBox(string html, int role, int permission)
        {
            // Finds the row's naming prefix from its hidden hdId field holding the role id. The
            // prefix contains '$' signs, so it is escaped before it goes into Box's pattern.
            string row = Regex.Match(html, "name=\"([^\"]*)\\$hdId\" value=\"" + role + "\"").Groups[1].Value;
            return Box(html, Regex.Escape(row + "$ckbListPerm"), permission.ToString());
        }

        // The selection box in the Users list row of a user.
        static string RowBox(string html, string login)
        {
            // Takes the ckbSelected box that has the user's login cell within at most three tags
            // after it.
            return Regex.Match(html, "name=\"([^\"]*ckbSelected)\"[^<]*(<[^<]*){0,3}<td>" + login + "</td>").Groups[1].Value;
        }

        // The newest mail to address with subject, waiting for it a little.
        static string Mail(string address, string subject)
        {
            for (int i = 0; i < 50; i++)
            {
                // Files are tried newest name first, and the first mail with both the To and
                // Subject lines wins.
                var mail = new DirectoryInfo(MailDir).GetFiles("*.eml").OrderByDescending(f => f.Name).Select(f => File.ReadAllText(f.FullName))
                    .FirstOrDefault(m => m.Contains("To: " + address) && m.Contains("Subject: " + subject));
                if (mail != null)
                    return mail;
                // Polls up to 50 times, 100 ms apart (about five seconds), then gives up with an
                // exception.
                Thread.Sleep(100);
            }
            throw new Exception("No mail to " + address);
        }
    }
}
