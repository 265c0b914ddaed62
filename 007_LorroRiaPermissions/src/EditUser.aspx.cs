/*
 * Backs a page that creates a new user or edits an existing one: login, email, name, active flag,
 * password and role memberships. On first load Page_Load fills the role checkboxes from every Role
 * row. When the request carries a user id, LoadUser copies that user into the form and stores the
 * id in view state. That stored UserId later tells btnSave_Click whether to insert or update.
 * btnSave_Click runs CustomValidates, copies the form into the entity, reconciles roles through
 * UpdateRolesAssigned and saves inside a transaction, emailing the password when the account is
 * new or a random one is generated.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using com.rendaria.lorroria.security;
using com.rendaria.lorroria.dao;

using LorroRiaPermissions.Controls;

namespace LorroRiaPermissions
{
    public partial class EditUser : System.Web.UI.Page
    {
        #region ViewState

        /// <summary>
        /// Id of the user being edited, kept in view state so it survives postbacks; 0 means a new
        /// user and is also what the getter returns before anything is stored.
        /// </summary>
        private int UserId
        {
            get { return ViewState["user"] == null ? 0 : (int)ViewState["user"]; }
            set { ViewState["user"] = value; }
        }

        #endregion

        #region Events

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, and before button handlers, so it comes
            // ahead of any code that reads the role selections.
            MonoWebUtil.setCheckBoxStates(ckbListRoles, this, Request);

            // The dropdown lives inside the first child of the HtmlBlock, so the field is resolved
            // again on each request; btnSave_Click reads the selection through this field.
            ddlUploadFolder = (DropDownList)hbUploadFolder.Controls[0].FindControl("ddlUploadFolder");
            // The settings row loaded by this fixed key drives both the upload-folder block and
            // the SMTP messages below.
            var currConfig = NHibernateManager.FluentSession.Load<ConfigSettings>("DBG_Default_UI_User");
            // Roles and user data are bound only on first load; on a postback the controls keep
            // their posted state, and adding the role items again would duplicate them.
            if (!IsPostBack)
            {
                var roleList = NHibernateManager.FluentSession
                    .CreateCriteria<Role>()
                    .List<Role>();

                foreach (Role role in roleList)
                {
                    var item = new ListItem(role.RoleName, role.Id.ToString());
                    // Each item gets a CSS class made from the role name, lower-cased with every
                    // non-word character replaced by a hyphen, so "Super Admin!" becomes
                    // "super-admin-".
                    item.Attributes.Add("class", Regex.Replace(role.RoleName.ToLower(), @"\W", "-"));
                    ckbListRoles.Items.Add(item);
                }
                // The block has to become visible before LoadUser runs, because LoadUser fills the
                // folder list only when the block is visible.
                if (currConfig.ImapFolderPerUser)
                {
                    hbUploadFolder.Visible = true;
                }
                // int.Parse throws on a non-numeric user value; an id of 0 goes to the new-user
                // branch of LoadUser.
                if (!string.IsNullOrEmpty(Request["user"]))
                {
                    LoadUser(int.Parse(Request["user"]));
                }

                // Only super admins keep the settings link.
                if (!WebUserContext.IsSuperAdmin())
                {
                    hlnSettings.Visible = false;
                }
            }

            // Checked on every request rather than only on first load, so these messages appear
            // again after each postback.
            if (currConfig.IsBlankSmtpConfiguration)
            {
                msglMessages.Errors.Add("SMTP email configuration is incomplete. LorroRia will not be able to manage passwords automatically until SMTP configuration is fixed. ");
            }
            if (currConfig.IsDefaultSmtpConfiguration)
            {
                msglMessages.Warnings.Add("LorroRia is runnning with the default SMTP email configuration and may not be able to deliver temporary passwords via email. ");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Fills the form from the user with the given id, or blanks the text fields for a new user
        /// when the id is 0. UserId is set before the lookup, so an id with no matching row still
        /// leaves the page editing that id, and btnSave_Click then throws when it cannot load it.
        /// Role checkboxes are only ever selected here, not cleared.
        /// </summary>
        private void LoadUser(int aUserId)
        {
            if (aUserId != 0)
            {
                // Editing an existing user starts in typed-password mode; the new-user branch
                // leaves this checkbox as it is.
                ckbRandomPassword.Checked = false;
                UserId = aUserId;
                User user = NHibernateManager.FluentSession.Get<User>(aUserId);
                if (user != null)
                {
                    if (hbUploadFolder.Visible)
                    {
                        ddlUploadFolder = (DropDownList)hbUploadFolder.Controls[0].FindControl("ddlUploadFolder");
                        // Cleared first so a reset rebuilds the list instead of appending a second
                        // copy.
                        ddlUploadFolder.Items.Clear();
                        var folders = WebUserContext.GetUserFolders(null, "online", true, user);

                        // Value "0" stands for the inbox; btnSave_Click stores it as no upload
                        // folder.
                        ddlUploadFolder.Items.Add( new ListItem("Default (Inbox)", "0") );
                        foreach (var folder in folders)
                        {
                            ddlUploadFolder.Items.Add(new ListItem(folder.ShortPath, folder.Id.ToString()));
                        }
                        // Preselects the stored folder by id; that id has to be among the items
                        // added above.
                        if (user.ImapUploadFolder != null)
                        {
                            ddlUploadFolder.SelectedValue = user.ImapUploadFolder.Id.ToString();
                        }
                    }


                    lblLogin.Text = user.LogicalId;
                    txtLogin.Text = user.LogicalId;
                    txtEmail.Text = user.Email;
                    txtName.Text = user.Name;
                    ckbTemporaryPassword.Checked = user.IsTemporaryPassword;
                    // bool.ToString gives "True" or "False", the same text that bool.Parse reads
                    // back in btnSave_Click and that the new-user default uses.
                    rblIsActive.SelectedValue = user.IsActive.ToString();

                    var roles = user.UserRoles.Select(x => x.Role).ToArray();

                    foreach (ListItem ckbItem in ckbListRoles.Items)
                    {
                        // Checkbox values are role ids as strings, so ids are compared as text;
                        // role 7 matches the item with value "7".
                        if (roles.Where(x => x.Id.ToString().Equals(ckbItem.Value.ToString())).Count() > 0)
                        {
                            ckbItem.Selected = true;
                        }
                    }
                }
            }
            else
            {
                // Clears only the text fields and the active flag; the password checkboxes and
                // role selections keep whatever state they had.
                lblLogin.Text = "New User";
                txtLogin.Text = "";
                txtEmail.Text = "";
                txtName.Text = "";
                rblIsActive.SelectedValue = "True";
            }
        }

        /// <summary>
        /// Reconciles the user's role links with the checked boxes. Links whose role is unchecked
        /// are removed, existing links for checked roles are kept untouched, and a new RoleUser is
        /// added for each checked role without one. Example: the user has roles 1 and 2 and boxes 2
        /// and 3 are checked; the loop removes 1 and strikes 2 off the pending list, then 3 is
        /// added as a new link.
        /// </summary>
        private void UpdateRolesAssigned(User user)
        {
            if (user.UserRoles == null)
            {
                // A new user has no collection yet; the Save loop in btnSave_Click iterates it, so
                // it must not stay null.
                user.UserRoles = new System.Collections.Generic.List<RoleUser>();
            }

            System.Collections.Generic.List<string> roleToSaveList = new System.Collections.Generic.List<string>();

            foreach (ListItem ckbItem in ckbListRoles.Items)
            {
                if (ckbItem.Selected)
                {
                    roleToSaveList.Add(ckbItem.Value);
                }
            }

            // Walks backwards so that RemoveAt does not shift items that are still to be visited.
            for (int i = user.UserRoles.Count - 1; i > -1; --i )
            {
                if (!roleToSaveList.Contains(user.UserRoles[i].Role.Id.ToString()))
                {
                    user.UserRoles.RemoveAt(i);
                }
                else
                {
                    // Striking already-linked roles off the list leaves only roles that still need
                    // a new link.
                    roleToSaveList.Remove(user.UserRoles[i].Role.Id.ToString());
                }
            }
            foreach (string roleIdString in roleToSaveList)
            {
                RoleUser newRoleUser = new RoleUser();
                // NHibernate's Load returns a reference by id without reading the row, which is
                // enough to set the link's role.
                newRoleUser.Role = NHibernateManager.FluentSession.Load<Role>(int.Parse(roleIdString));
                newRoleUser.User = user;
                user.UserRoles.Add(newRoleUser);
            }
        }

        /// <summary>
        /// Checks the form and adds one message per failed rule to msglMessages instead of stopping
        /// at the first, returning false if any rule failed. The login and email uniqueness checks
        /// exclude the current UserId, so an edit may keep its own values.
        /// </summary>
        private Boolean CustomValidates()
        {
            Boolean result = true;

            // Rejects an empty or whitespace-only login.
            if (string.IsNullOrEmpty(txtLogin.Text) || string.IsNullOrEmpty(txtLogin.Text.Trim()))
            {
                msglMessages.Errors.Add("Username field can not be blank.");
                result = false;
            }
            else
            {
                // Finds users with the trimmed login; a single match is accepted only when it is
                // the user being edited.
                var sameLogin = NHibernateManager.FluentSession.CreateCriteria<User>()
                    .Add(NHibernate.Criterion.Restrictions.Eq("LogicalId", txtLogin.Text.Trim()))
                    .List<User>();
                if (sameLogin.Count > 0)
                {
                    // More than one match is always an error; exactly one is an error for a new
                    // user (UserId 0) or when it belongs to another id.
                    if (sameLogin.Count > 1)
                    {
                        msglMessages.Errors.Add("User with this Username already exists.");
                        result = false;
                    }
                    else if (sameLogin.Count == 1 && UserId == 0)
                    {
                        msglMessages.Errors.Add("User with this Username already exists.");
                        result = false;
                    }
                    else if (sameLogin.Count == 1 && UserId != sameLogin[0].Id)
                    {
                        msglMessages.Errors.Add("User with this Username already exists.");
                        result = false;
                    }
                }
            }
            // Typed passwords are checked only in typed mode; when editing, a blank pair passes
            // and leaves the stored password as it is, because btnSave_Click hashes only non-blank
            // text.
            if (!ckbRandomPassword.Checked)
            {
                if (txtPwd.Text.Trim() != txtRptPwd.Text.Trim())
                {
                    msglMessages.Errors.Add("Passwords do not match.");
                    result = false;
                }

                if (UserId == 0)
                {
                    if (txtPwd.Text.Trim() == string.Empty)
                    {
                        msglMessages.Errors.Add("Password cannot be blank.");
                        result = false;
                    }
                }
            }
            // Counts other users whose login equals the text exactly as typed; the Not(Id ==
            // UserId) clause leaves out the user being edited, and UserId is 0 for a new user.
            object o = NHibernateManager.FluentSession.CreateCriteria(typeof(User))
                .Add(NHibernate.Criterion.Restrictions.Eq("LogicalId", txtLogin.Text))
                .Add(NHibernate.Criterion.Restrictions.Not(NHibernate.Criterion.Restrictions.Eq("Id", UserId)))
            .SetProjection(NHibernate.Criterion.Projections.RowCount()).UniqueResult();
            // A null result is read as zero matches before the cast to int.
            if (o == null) o = 0;
            int recCount = (int)o;
            if (recCount > 0)
            {
                msglMessages.Errors.Add("User with the same Username already exists. Please use another login.");
                result = false;
            }

            // Same count for the email, matched exactly as typed; an empty email clashes only with
            // other users whose stored email is also empty.
            o = NHibernateManager.FluentSession.CreateCriteria(typeof(User))
                .Add(NHibernate.Criterion.Restrictions.Eq("Email", txtEmail.Text))
                .Add(NHibernate.Criterion.Restrictions.Not(NHibernate.Criterion.Restrictions.Eq("Id", UserId)))
            .SetProjection(NHibernate.Criterion.Projections.RowCount()).UniqueResult();
            if (o == null) o = 0;
            int recEmailCount = (int)o;
            if (recEmailCount > 0)
            {
                msglMessages.Errors.Add("User with the same email address already exists. Please use another address.");
                result = false;
            }

            return result;
        }

        #endregion

        #region Controll's events

        /// <summary>
        /// Saves the form. The user is loaded or created before validation, and a validation
        /// failure returns with the messages shown and nothing saved. A new user always gets a
        /// hashed password, generated or typed. An existing user gets a new hash either from
        /// non-blank typed text or from a generated password inside the transaction, which is then
        /// emailed.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            string newPassword = string.Empty;
            bool mailFailed = false;
            User user;
            if (UserId == 0)
            {
                user = new User();
            }
            else
            {
                user = NHibernateManager.FluentSession.Get<User>(UserId);

                if (user == null)
                {
                    // Reached when the id held in view state no longer matches a row.
                    throw new Exception("Can't load user from database. Please try again later.");
                }
            }

            if (!CustomValidates())
            {
                return;
            }

            user.Email = txtEmail.Text;
            // Parses the "True"/"False" value of the active radio list.
            user.IsActive = bool.Parse(rblIsActive.SelectedValue);
            user.LogicalId = txtLogin.Text;

            user.IsTemporaryPassword = ckbTemporaryPassword.Checked;

            // The "0" item is the inbox and is stored as no folder; when the block is hidden, any
            // stored folder is cleared as well.
            if (hbUploadFolder.Visible && ddlUploadFolder.SelectedValue != "0")
            {
                user.ImapUploadFolder = NHibernateManager.FluentSession.Get<Folder>(int.Parse(ddlUploadFolder.SelectedValue));
            }
            else
            {
                user.ImapUploadFolder = null;
            }

            UpdateRolesAssigned(user);

            if (!ckbRandomPassword.Checked)
            {
                if (!string.IsNullOrEmpty(txtPwd.Text.Trim()))
                {
                    user.Password = Util.EncodePasswordMD5(txtPwd.Text.Trim());
                    user.IsTemporaryPassword = ckbTemporaryPassword.Checked;
                }
            }


            // Every new user receives a password here; newPassword keeps the plain text so that it
            // can be emailed after saving.
            if (UserId == 0)
            {
                user.IsTemporaryPassword = ckbTemporaryPassword.Checked;

                if (ckbRandomPassword.Checked)
                {
                    newPassword = com.rendaria.lorroria.security.Util.GetStrongPassword();
                    user.Password = Util.EncodePasswordMD5(newPassword);
                }
                else
                {
                    newPassword = txtPwd.Text;
                    user.Password = Util.EncodePasswordMD5(newPassword);
                }
            }

            user.Name = txtName.Text;

            try
            {
                NHibernateManager.FluentSession.BeginTransaction();

                if (UserId == 0)
                {
                    // The user is saved first so each RoleUser points at a persisted user, then
                    // every link is saved explicitly.
                    NHibernateManager.FluentSession.Save(user);
                    foreach (RoleUser ru in user.UserRoles)
                    {
                        ru.User = user;
                        NHibernateManager.FluentSession.Save(ru);
                    }
                    // A mail failure is caught inside the transaction, so the new account still
                    // commits; only the error message and mailFailed record it.
                    try
                    {
                        UserContext.GetEmailNotifier(NHibernateManager.FluentSession).SendNewUserEmail(user, newPassword);
                    }
                    catch (System.Exception)
                    {
                        msglMessages.Errors.Add("Account was created but system failed to send email with the password to the user's email address.");
                        mailFailed = true;
                    }
                }
                else
                {
                    // For an existing user the random password is generated here, inside the
                    // transaction, and only when random mode is checked.
                    if (ckbRandomPassword.Checked)
                    {
                        newPassword = com.rendaria.lorroria.security.Util.GetStrongPassword();
                        user.Password = Util.EncodePasswordMD5(newPassword);
                    }
                    NHibernateManager.FluentSession.SaveOrUpdate(user);
                    // Flush writes the update to the database before the email attempt.
                    NHibernateManager.FluentSession.Flush();
                    if (ckbRandomPassword.Checked)
                    {
                        try
                        {
                            UserContext.GetEmailNotifier(NHibernateManager.FluentSession).SendEditUserPasswordEmail(user, newPassword);
                        }
                        catch (System.Exception)
                        {
                            msglMessages.Errors.Add("Account was modified but system failed to send email with the password to the user's email address.");
                            mailFailed = true;
                        }
                    }
                }

                NHibernateManager.FluentSession.Transaction.Commit();
            }
            catch (Exception ex)
            {
                // Rolls back only when a transaction was started and is still active, then
                // rethrows the exception to the caller.
                if (NHibernateManager.FluentSession.Transaction != null
                    && NHibernateManager.FluentSession.Transaction.IsActive)
                {
                    NHibernateManager.FluentSession.Transaction.Rollback();
                }
                throw ex;
            }

            // A mail failure stays on the page so that its message is seen.
            if (!mailFailed) this.Response.Redirect("~/Users.aspx");
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Leaves without saving anything.
            this.Response.Redirect("~/Users.aspx");
        }

        protected void btnReset_Click(object sender, EventArgs e)
        {
            // Reloads the form from the database using the stored id; with id 0 it blanks the
            // new-user fields instead.
            LoadUser(UserId);
        }

        #endregion
    }
}
