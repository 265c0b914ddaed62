/*
 * Manages application-level permissions, which are Permission rows of type A, each tied to a
 * PermissionGroup. On the first request the group drop-down is filled in GroupSort order and the
 * permissions are bound sorted by name. Adding builds a Permission from the two text boxes and the
 * chosen group, rejects it when any Permission already has the same name or code, and saves it in
 * its own transaction. Deleting removes one row by id. Both writes rebind the list afterwards.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using com.rendaria.lorroria.dao;
using NHibernate;
using NHibernate.Criterion;

namespace LorroRiaPermissions
{
    public partial class PermissionTypes : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                System.Collections.Generic.IList<PermissionGroup> groups = 
                    NHibernateManager.FluentSession.CreateCriteria<PermissionGroup>()
                                 .AddOrder(Order.Asc("GroupSort"))
                                 .List<PermissionGroup>();

                foreach (PermissionGroup group in groups)
                {
                    // The item value is the group id as text; lbtnAddPermission_Click turns it
                    // back into a number with Convert.ToInt32.
                    ddlGroups.Items.Add(new ListItem(group.GroupName, group.Id.ToString()));
                }
                LoadPermissions();
            }
        }

        private void LoadPermissions()
        {
            // Lists only type A rows, so the per-folder rows of type F never show here.
            rptPermissions.DataSource = NHibernateManager.FluentSession.CreateCriteria<Permission>()
                                                                        .Add(Restrictions.Eq("PermissionType", "A"))
                                                                        .AddOrder(Order.Asc("PermissionName")).List<Permission>();
            rptPermissions.DataBind();
        }

        protected void lbtnAddPermission_Click(object sender, EventArgs e)
        {
            Permission Permission = new Permission();
            Permission.PermissionCode = txtPermissionCode.Text;
            Permission.PermissionName = txtPermissionName.Text;
            Permission.PermissionType = "A";
            // Get returns null when no group has that id, which leaves PermissionGroup unset; an
            // empty selection makes Convert.ToInt32 throw FormatException.
            Permission.PermissionGroup = NHibernateManager.FluentSession.Get<PermissionGroup>(Convert.ToInt32(ddlGroups.SelectedValue));

            try
            {
                // Checks all Permission rows without a type filter, so a name or code already used
                // by a type F row also blocks the insert and returns without rebinding.
                if ( NHibernateManager.FluentSession.CreateCriteria<Permission>().Add(Restrictions.Or(Restrictions.Eq("PermissionName", Permission.PermissionName), Restrictions.Eq("PermissionCode", Permission.PermissionCode)) ).List().Count > 0 )
                {
                    lblErrorMessage.Text = "Permission Type with same code or name already exists.";
                    return;
                }

                NHibernateManager.FluentSession.BeginTransaction();
                NHibernateManager.FluentSession.SaveOrUpdate(Permission);
                NHibernateManager.FluentSession.Transaction.Commit();
            }
            catch (Exception ex)
            {
                // Rolls back only an open transaction, then rethrows, so the list is not rebound
                // on failure.
                if (NHibernateManager.FluentSession.Transaction != null && NHibernateManager.FluentSession.Transaction.IsActive)
                {
                    NHibernateManager.FluentSession.Transaction.Rollback();
                }
                throw ex;
            }
            LoadPermissions();
        }

        protected void rptPermissions_ItemCommand(Object Sender, RepeaterCommandEventArgs e)
        {
            if (e.CommandName == "delete")
            {
                if (!String.IsNullOrEmpty(e.CommandArgument.ToString()))
                {
                    try
                    {
                        NHibernateManager.FluentSession.BeginTransaction();
                        // HQL delete with the row id bound as Int32; the commit comes before the
                        // rebind, so the list reflects the removal.
                        NHibernateManager.FluentSession.Delete("from Permission r where r.Id = ?", e.CommandArgument.ToString(), NHibernate.NHibernateUtil.Int32);
                        NHibernateManager.FluentSession.Transaction.Commit();
                        LoadPermissions();
                    }
                    catch (Exception ex)
                    {
                        if (NHibernateManager.FluentSession.Transaction != null)
                        {
                            NHibernateManager.FluentSession.Transaction.Rollback();
                            throw new Exception("Can't delete permission type please try again later.", ex);
                        }
                    }
                }
            }
        }
    }
}
