/*
 * Lists folder permission types in a repeater, sorted by name, and lets the user add or delete
 * them through NHibernate. Page_Load binds the list only on the first request. The add and delete
 * handlers each write in their own transaction on the shared FluentSession, then call
 * LoadPermissions again so the repeater shows the stored state. Adding is refused, with a message
 * in lblErrorMessage, when a type already has the same code or the same name.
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
    public partial class FolderPermissionTypes : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                LoadPermissions();
            }
        }

        /// <summary>
        /// Queries every FolderPermission ordered ascending by FolderPermissionName and rebinds
        /// rptPermissions; called on first load and after each successful add or delete.
        /// </summary>
        private void LoadPermissions()
        {
            rptPermissions.DataSource = NHibernateManager.FluentSession.CreateCriteria(typeof(FolderPermission))
                                       .AddOrder(Order.Asc("FolderPermissionName"))
                                       .List();
            rptPermissions.DataBind();
        }

        protected void lbtnAddPermission_Click(object sender, EventArgs e)
        {
            FolderPermission Permission = new FolderPermission();
            Permission.FolderPermissionCode = txtPermissionCode.Text;
            Permission.FolderPermissionName = txtPermissionName.Text;

            try
            {
                // The duplicate check runs before any transaction opens and ORs name equality with
                // code equality, so a match on either field alone blocks the insert and returns
                // without rebinding.
                if ( NHibernateManager.FluentSession.CreateCriteria<FolderPermission>().Add(Restrictions.Or(Restrictions.Eq("FolderPermissionName", Permission.FolderPermissionName), Restrictions.Eq("FolderPermissionCode", Permission.FolderPermissionCode)) ).List().Count > 0 )
                {
                    lblErrorMessage.Text = "Folder Permission Type with same code or name already exists.";
                    return;
                }

                NHibernateManager.FluentSession.BeginTransaction();
                NHibernateManager.FluentSession.SaveOrUpdate(Permission);
                NHibernateManager.FluentSession.Transaction.Commit();
            }
            catch (Exception ex)
            {
                // Rolls back only a transaction that was started and is still open; the exception
                // is then rethrown, so LoadPermissions is skipped.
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
                // CommandArgument carries the row Id as text; it is passed to an HQL delete as a
                // positional parameter typed Int32.
                if (!String.IsNullOrEmpty(e.CommandArgument.ToString()))
                {
                    try
                    {
                        NHibernateManager.FluentSession.BeginTransaction();
                        NHibernateManager.FluentSession.Delete("from FolderPermission r where r.Id = ?", e.CommandArgument.ToString(), NHibernate.NHibernateUtil.Int32);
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

        public Main Master
        {
            // Typed access to the master page; the cast throws InvalidCastException if the page
            // runs under a master of another type.
            get { return (Main)base.Master; }
        }
    }
}
