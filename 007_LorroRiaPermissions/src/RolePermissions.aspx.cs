/*
 * Backs a page that lists permission groups with permissions of type "A" as checkbox lists and
 * edits one role's name, default flag and permission set. On first load the groups are bound,
 * ItemDataBound fills each group's checkboxes, and LoadRole ticks the role's permissions and locks
 * the editors for built-in roles. btnSaveChanges_Click reloads the role by the id kept in view
 * state. Built-in roles save only the default flag; other roles also get their name and
 * permissions updated through UpdatePermissionsAssigned inside a transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using ServiceStack.Text;

using com.rendaria.lorroria.dao;
using NHibernate.Criterion;
using Util = com.rendaria.lorroria.security.Util;

namespace LorroRiaPermissions
{
    public partial class RolePermissions : Page
    {
        #region ViewState

        /// <summary>
        /// Id of the role being edited, kept in view state across postbacks; 0 means no role was
        /// given.
        /// </summary>
        private int RoleId
        {
            get { return ViewState["role"] == null ? 0 : (int)ViewState["role"]; }
            set { ViewState["role"] = value; }
        }

        #endregion

        #region Events

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The join on Permissions repeats a group once per matching permission, so the
                // root-entity transformer and Distinct reduce the result to one entry per group,
                // ordered by GroupSort.
                var permissionGroups = (from pg in NHibernateManager.FluentSession
                                        .CreateCriteria<PermissionGroup>()
                                        .SetFetchMode("Permissions", NHibernate.FetchMode.Join)
                                        .CreateAlias("Permissions", "p")
                                        .Add(Restrictions.Eq("p.PermissionType", "A"))
                                        .AddOrder(Order.Asc("GroupSort"))
                                        .SetResultTransformer(new NHibernate.Transform.RootEntityResultTransformer())
                                        .List<PermissionGroup>()
                                        select pg).Distinct();

                rptPermissionGroups.DataSource = permissionGroups;
                rptPermissionGroups.DataBind();
                // LoadRole must run after DataBind, because it reads the checkbox lists that
                // binding created.
                if (!string.IsNullOrEmpty(Request["role"]))
                {
                    LoadRole(int.Parse(Request["role"]));
                }
            }
        }

        /// <summary>
        /// Called once per repeater item during DataBind; fills that group's list with permission
        /// names, using permission ids as string values.
        /// </summary>
        protected void rptPermissionGroups_ItemDataBound(Object sender, RepeaterItemEventArgs e)
        {
            var chb = e.Item.FindControl("ckbListPermissions") as CheckBoxList;
            foreach (Permission permission in (e.Item.DataItem as PermissionGroup).Permissions)
            {
                chb.Items.Add(new ListItem(permission.PermissionName, permission.Id.ToString()));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Fills the name, default flag and checkboxes from the role with the given id and stores
        /// the id for the save handler; an id of 0 changes nothing.
        /// </summary>
        private void LoadRole(int aRoleId)
        {
            if (aRoleId != 0)
            {
                RoleId = aRoleId;
                Role role = NHibernateManager.FluentSession.Get<Role>(aRoleId);

                if (role != null)
                {
                    lblRole.Text = role.RoleName;
                    txtRoleName.Text = role.RoleName;
                    ckbDefault.Checked = role.IsDefault;
                    // Role types are compared case-insensitively, so both "b" and "B" mark a
                    // built-in role whose name field and checkboxes are disabled and whose
                    // select-all block is hidden.
                    if (role.RoleType.ToLower() == "b")
                    {
                        txtRoleName.Enabled = false;
                    }
                    lblBuiltIn.Visible = role.RoleType.ToLower() == "b";
                    divSelectAll.Visible = role.RoleType.ToLower() != "b";
                    var rolePermissions = role.RolePermissions.Select(x => x.Permission.Id.ToString()).ToArray();

                    foreach (RepeaterItem item in rptPermissionGroups.Items)
                    {
                        var ckb = item.FindControl("ckbListPermissions") as CheckBoxList;
                        foreach (ListItem ckbItem in ckb.Items)
                        {
                            // Both sides are permission ids as strings, so permission 12 ticks the
                            // item with value "12".
                            if (rolePermissions.Where(x => x.Equals(ckbItem.Value)).Count() > 0)
                            {
                                ckbItem.Selected = true;
                            }

                            if (role.RoleType.ToLower() == "b")
                            {
                                ckbItem.Enabled = false;
                            }
                        }
                    }
                }
                if (role != null && role.RoleType.ToLower() == "b")
                {
                    lblBuiltInRole.Visible = true;
                }
            }
        }

        /// <summary>
        /// Reconciles the role's permission links with the checked boxes of every group. A link is
        /// removed only if its permission is unchecked and has no FolderPermission, so
        /// folder-linked permissions are kept whatever the boxes show. Example: links 1 and 5,
        /// where 5 has a FolderPermission, and only box 2 checked; 1 is removed, 5 stays, and a
        /// link for 2 is added.
        /// </summary>
        private void UpdatePermissionsAssigned(Role aRole)
        {
            if (aRole.RolePermissions == null)
            {
                aRole.RolePermissions = new List<RolePermission>();
            }

            List<string> permissionToSaveList = new List<string>();
            foreach (RepeaterItem item in rptPermissionGroups.Items)
            {
                var ckb = item.FindControl("ckbListPermissions") as CheckBoxList;
                // Called for each list before its selections are read.
                MonoWebUtil.setCheckBoxStates(ckb, this, Request);
                foreach (ListItem ckbItem in ckb.Items)
                {
                    if (ckbItem.Selected)
                    {
                        permissionToSaveList.Add(ckbItem.Value);
                    }
                }
            }

            // Walks backwards so that RemoveAt does not shift items that are still to be visited.
            for (int i = aRole.RolePermissions.Count - 1; i > -1; --i)
            {
                if (!permissionToSaveList.Contains(aRole.RolePermissions[i].Permission.Id.ToString()) && aRole.RolePermissions[i].Permission.FolderPermission == null)
                {
                    aRole.RolePermissions.RemoveAt(i);
                }
                else
                {
                    // Strikes the ids that are already linked, so only new ids are left for the
                    // loop below.
                    permissionToSaveList.Remove(aRole.RolePermissions[i].Permission.Id.ToString());
                }
            }
            foreach (string permissionIdString in permissionToSaveList)
            {
                RolePermission newRolePermission = new RolePermission();
                // Each id left over gets a new link to the permission fetched by that id.
                newRolePermission.Permission = NHibernateManager.FluentSession.Get<Permission>(int.Parse(permissionIdString));
                newRolePermission.Role = aRole;
                aRole.RolePermissions.Add(newRolePermission);
            }
        }

        #endregion

        /// <summary>
        /// Saves the role identified by RoleId and returns to the role list; throws when no role id
        /// was stored.
        /// </summary>
        protected void btnSaveChanges_Click(object sender, EventArgs e)
        {
            if (RoleId != 0)
            {
                Role thisRole = NHibernateManager.FluentSession.Load<Role>(RoleId);
                thisRole.IsDefault = ckbDefault.Checked;

                if (thisRole == null)
                {
                    throw new Exception("Can't load user from database. Please try again later.");
                }

                // Built-in roles save only the default flag set above, outside any transaction,
                // and then redirect.
                if (thisRole.RoleType.ToLower() == "b")
                {
                    NHibernateManager.FluentSession.SaveOrUpdate(thisRole);
                    Response.Redirect("~/Roles.aspx");
                    return;
                }

                try
                {
                    // The name and the permission changes are committed together; on failure, an
                    // active transaction is rolled back and the exception is rethrown.
                    thisRole.RoleName = txtRoleName.Text;
                    NHibernateManager.FluentSession.BeginTransaction();
                    UpdatePermissionsAssigned(thisRole);
                    NHibernateManager.FluentSession.SaveOrUpdate(thisRole);

                    NHibernateManager.FluentSession.Transaction.Commit();
                }
                catch (Exception ex)
                {
                    if (NHibernateManager.FluentSession.Transaction != null
                        && NHibernateManager.FluentSession.Transaction.IsActive)
                    {
                        NHibernateManager.FluentSession.Transaction.Rollback();
                    }
                    throw ex;
                }

                Response.Redirect("~/Roles.aspx");
            }
            else
            {
                // Reached when the page was opened without a role id.
                throw new Exception("Role is not defined. Please start again from roles list");
            }
        }
    }
}
