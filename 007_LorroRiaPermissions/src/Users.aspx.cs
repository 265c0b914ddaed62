/*
 * Lists users and lets an administrator filter them, delete one user, or activate, block or delete
 * every checked row at once. The text filter is applied in the database query and the role filter
 * in memory afterwards. Bulk changes from btnUpdate_Click go through
 * PerformOperationOnRepeaterItem inside a single transaction on the shared
 * NHibernateManager.FluentSession.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using LorroRiaPermissions;
using System.Reflection;
using log4net;

using com.rendaria.lorroria.dao;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Type;

namespace LorroRiaPermissions
{
    public partial class Users : System.Web.UI.Page
    {
        /// <summary>
        /// Logger named after the Users type.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        protected void Page_Load(object sender, EventArgs e)
        {
            // The first load is ordered by LogicalId; LoadUserList applies no ordering.
            if (!this.IsPostBack)
            {
                this.rptUsers.DataSource = NHibernateManager.FluentSession.CreateCriteria(typeof(User))
                    .AddOrder(Order.Asc("LogicalId")).List<User>();
                this.rptUsers.DataBind();
            }
        }

        /// <summary>
        /// Load user list with filters.
        /// </summary>
        void LoadUserList()
        {
            // The three Like tests are joined by OR, and MatchMode.Anywhere matches the text
            // anywhere; filter "ann" keeps a user whose Name contains it even if LogicalId and
            // Email do not.
            var disj = Restrictions.Disjunction();
            var criteria = NHibernateManager.FluentSession.CreateCriteria<User>();

            if (!String.IsNullOrEmpty(this.txtFilter.Text))
            {
                disj.Add(Restrictions.Like("LogicalId", txtFilter.Text, MatchMode.Anywhere));
                disj.Add(Restrictions.Like("Name", txtFilter.Text, MatchMode.Anywhere));
                disj.Add(Restrictions.Like("Email", txtFilter.Text, MatchMode.Anywhere));

                criteria.Add(disj).List<User>();
            }

            // With an empty filter box no restriction is added, so every user is returned.
            var users = criteria.List<User>();
            var filteredUsers = users.AsEnumerable();
            if (!string.IsNullOrEmpty(txtRole.Text))
            {
                //Add filter by role
                filteredUsers = users.Where(x => x.UserRoles.Where(y => y.Role.RoleName.IndexOf(txtRole.Text) > -1).Count() > 0);

            }

            this.rptUsers.DataSource = filteredUsers;
            this.rptUsers.DataBind();
        }

        protected void btnFilter_Click(object sender, EventArgs args)
        {
            this.LoadUserList();
        }

        /// <summary>
        /// Must run inside btnUpdate_Click's open transaction. The user id comes from the row's
        /// edit link argument.
        /// </summary>
        protected void PerformOperationOnRepeaterItem(RepeaterItem ri)
        {
            int id = Convert.ToInt32(((LinkButton)ri.FindControl("lbEditUser")).CommandArgument);
            if (this.ddlUpdateOptions.SelectedValue == "delete")
            {
                NHibernateManager.FluentSession.Delete("from User u where u.Id = ?", id, NHibernateUtil.Int32);
            }
            else
            {
                // An unknown id leaves user null, and the next step throws, which rolls back the
                // whole batch.
                var user = NHibernateManager.FluentSession.Get<User>(id);

                if (this.ddlUpdateOptions.SelectedValue == "activate")
                {
                    user.IsActive = true;
                }
                // Any option other than activate or block saves the user unchanged.
                if (this.ddlUpdateOptions.SelectedValue == "block")
                {
                    user.IsActive = false;
                }

                NHibernateManager.FluentSession.Save(user);
            }
        }

        protected void btnUpdate_Click(object sender, EventArgs args)
        {
            try
            {
                NHibernateManager.FluentSession.BeginTransaction();

                // All checked rows change in one transaction, so a single failure undoes every
                // row.
                foreach (RepeaterItem ri in this.rptUsers.Items)
                {
                    CheckBox cb = (CheckBox)ri.FindControl("ckbSelected");

                    if (cb.Checked)
                    {
                        this.PerformOperationOnRepeaterItem(ri);
                    }
                }

                NHibernateManager.FluentSession.Transaction.Commit();
            }
            catch(Exception ex)
            {
                if (NHibernateManager.FluentSession.Transaction != null && NHibernateManager.FluentSession.Transaction.IsActive)
                {
                    NHibernateManager.FluentSession.Transaction.Rollback();
                    NHibernateManager.FluentSession.Close();
                }

                this.msglMessages.Errors.Add("Can't update multiple items.");
                log.Error("Can't update multiple items. Error Message: " + ex.Message);
                log.Error(ex.StackTrace);
                
            }

            // Runs whether or not the update succeeded, rebinding with the current filters.
            LoadUserList();
        }

        protected void rptUsers_ItemCommand(Object Sender, RepeaterCommandEventArgs e)
        {
            if (e.CommandName == "edit")
            {
                // Passes the user id to EditUser in the query string.
                Response.Redirect("EditUser.aspx?user=" + e.CommandArgument.ToString());
            }
            else if (e.CommandName == "delete")
            {
                if (!String.IsNullOrEmpty(e.CommandArgument.ToString()))
                {
                    try
                    {
                        NHibernateManager.FluentSession.BeginTransaction();
                        NHibernateManager.FluentSession.Delete("from User u where u.Id = ?",
                            e.CommandArgument.ToString(), NHibernateUtil.Int32);
                        NHibernateManager.FluentSession.Transaction.Commit();

                        // Rebinds the full list with no filters and no ordering.
                        this.rptUsers.DataSource = NHibernateManager.FluentSession.CreateCriteria(typeof(User))
                            .List<User>();
                        this.rptUsers.DataBind();
                    }
                    catch (Exception err)
                    {

                        // Rolls back and rethrows with the original as inner exception, so the
                        // failure reaches the page as an exception instead of the message list.
                        if (NHibernateManager.FluentSession.Transaction != null)
                        {
                            NHibernateManager.FluentSession.Transaction.Rollback();
                            throw new Exception("Can't delete user please try again later.", err);
                        }
                    }
                }
            }
        }
    }
}
