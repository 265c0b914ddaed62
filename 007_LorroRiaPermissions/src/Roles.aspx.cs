/*
 * Lists roles, adds new roles of type "A", and deletes roles that are not built-in in response to
 * repeater commands, all through the shared NHibernateManager.FluentSession. Each change runs in
 * its own transaction, and the repeater is rebound from the session after a successful commit.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using com.rendaria.lorroria.dao;
using System.Linq;
using NHibernate;
using System.Reflection;
using log4net;

using NHibernate.Type;


namespace LorroRiaPermissions 
{
	public partial class Roles : System.Web.UI.Page
	{
        /// <summary>
        /// Logger named after the Roles type.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first request loads data; postbacks keep the repeater from its own state,
            // and the handlers rebind after changes.
            if (!IsPostBack)
            {
                // Application state must hold a ConfigSettings under this key before the page is
                // used.
                ConfigSettings cfgSettings = (ConfigSettings)this.Application["config_settings"];

                if (cfgSettings.EnableRegistrations)
                {
                    // The default checkbox is only made visible here, when registrations are
                    // enabled.
                    this.ckbDefault.Visible = true;
                }

                this.LoadRoles();
            }
        }

        /// <summary>
        /// Load roles.
        /// </summary>
        void LoadRoles()
        {
            this.rptRoles.DataSource = NHibernateManager.FluentSession.CreateCriteria(typeof(Role)).List<Role>();
            this.rptRoles.DataBind();
        }

        protected void lbAddRole_Click(object sender, EventArgs e)
        {
            // Both the page validators and CustomValidates must pass before anything is saved.
            if (Page.IsValid && CustomValidates())
            {
                Role role = new Role();
                role.RoleName = txtRoleName.Text;
                role.IsDefault = ckbDefault.Checked;
                // "A" marks an added role; the delete handler refuses roles whose type is "b".
                role.RoleType = "A";

                try
                {
                    // Save and commit run in one transaction, and the list reloads only after the
                    // commit succeeds.
                    NHibernateManager.FluentSession.BeginTransaction();
                    NHibernateManager.FluentSession.Save(role);
                    NHibernateManager.FluentSession.Transaction.Commit();

                    this.LoadRoles();
                }
                catch (Exception)
                {
                    // Rolls back and closes the session only while a transaction is still active;
                    // the error message is shown either way.
                    if (NHibernateManager.FluentSession.Transaction != null &&
                        NHibernateManager.FluentSession.Transaction.IsActive)
                    {
                        NHibernateManager.FluentSession.Transaction.Rollback();
                        NHibernateManager.FluentSession.Close();
                    }
                    this.msglMessages.Errors.Add(string.Format("Can't add new Role with name '{0}'.", txtRoleName.Text));
                }
            }
        }

        /// <summary>
        /// Validate before saving role. 
        /// </summary>
        /// <returns>Boolean, if TRUE form is valid. If not custom field has error.</returns>
        public bool CustomValidates()
        {
            bool result = true;

            // Adds an error and fails validation when the name box is empty.
            if (string.IsNullOrEmpty(txtRoleName.Text))
            {
                if (string.IsNullOrEmpty(txtRoleName.Text.Trim()))
                {
                    this.msglMessages.Errors.Add("Please enter name for the new LorroRia Role.");
                    result = false;
                }
            }

            return result;
        }


        protected void rptRoles_ItemCommand(Object Sender, RepeaterCommandEventArgs e)
        {
            if (e.CommandName == "permissions")
            {
                // Passes the role id to RolePermissions in the query string.
                Response.Redirect("RolePermissions.aspx?role=" + e.CommandArgument.ToString());
            }
            else if (e.CommandName == "delete")
            {
                if (!String.IsNullOrEmpty(e.CommandArgument.ToString()))
                {
                    try
                    {
                        NHibernateManager.FluentSession.BeginTransaction();

                        
                        //Check for built-in role
                        Role role = NHibernateManager.FluentSession.Load<Role>(Convert.ToInt32(e.CommandArgument));
                        // ToLower makes both "b" and "B" count as built-in.
                        if(role.RoleType.ToLower() == "b")
                        {
                            this.msglMessages.Errors.Add("Can not delete built-in role!");
                            return;
                        }

                        // HQL delete with the command argument bound as an Int32 positional
                        // parameter.
                        NHibernateManager.FluentSession.Delete("from Role r where r.Id = ?",
                            e.CommandArgument.ToString(), NHibernateUtil.Int32);
                        NHibernateManager.FluentSession.Transaction.Commit();

                        this.rptRoles.DataSource = NHibernateManager.FluentSession.CreateCriteria(typeof(Role)).List();
                        this.rptRoles.DataBind();
                    }
                    catch (Exception err)
                    {
                        // The error is reported and logged only when the session has a
                        // transaction.
                        if (NHibernateManager.FluentSession.Transaction != null)
                        {
                            NHibernateManager.FluentSession.Transaction.Rollback();
                            NHibernateManager.FluentSession.Close();
                            
                            this.msglMessages.Errors.Add("Can't delete role please try again later.");
                            log.Error("Can't delete role. Exception: " + err.Message);
                        }
                    }
                }
            }
        }
    }
}
