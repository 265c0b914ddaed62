/*
 * Lets an editor choose, per role, which set-level permissions each role holds on one VirtualSet,
 * picked by the "set" query value. Page_Load reads every FolderPermission whose code starts with
 * "set", and LoadSet binds one repeater row per role. rptPermissions_ItemDataBound then fills each
 * row with one checkbox per such permission, ticked where the role already holds it. A save on a
 * set with no Permission rows creates one per FolderPermission plus RolePermission rows for ticked
 * boxes; otherwise missing Permission rows are added and RolePermission rows are matched against
 * the ticks. All of this runs in one transaction, after which the page rebinds.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using com.rendaria.lorroria.dao;
using com.rendaria.lorroria.util;
using NHibernate.Criterion;
using com.rendaria.lorroria.service;

namespace LorroRiaPermissions
{
  public partial class SetsPermissions : System.Web.UI.Page
  {
    /// <summary>
    /// Kept in ViewState so Save and Reset postbacks still know the set; reads 0 until LoadSet
    /// stores a value.
    /// </summary>
    private int SetId
    {
      set { ViewState["set"] = value; }
      get { return ViewState["set"] == null ? 0 : (int)ViewState["set"]; }
    }

    /// <summary>
    /// Plain field, so Page_Load refills it on every request; item binding and both save paths read
    /// it.
    /// </summary>
    private IList<FolderPermission> availablePermissions;

    public string setName { get; set; }

    protected void Page_Load(object sender, EventArgs e)
    {
      availablePermissions = NHibernateManager.FluentSession.CreateCriteria<FolderPermission>().Add(Restrictions.Like("FolderPermissionCode", "set", MatchMode.Start)).List<FolderPermission>();
      if (!IsPostBack)
      {
        ConfigSettings defaultProfile = NHibernateManager.FluentSession.Load<ConfigSettings>("DBG_Default_UI_User");
        setName = defaultProfile.SetsName;

        if (!string.IsNullOrEmpty(Request["set"]))
        {
          LoadSet(Request["set"]);
        }
      }
    }

    protected void LoadSet(string aSet)
    {
      // int.Parse throws on a query value that is not a number.
      SetId = int.Parse(aSet);
      rptRoles.DataSource = NHibernateManager.FluentSession.CreateCriteria(typeof(Role)).AddOrder(Order.Asc("RoleName")).List();
      // Both repeaters bind the same role list, so row i of each belongs to the same role.
      rptPermissions.DataSource = rptRoles.DataSource;

      rptRoles.DataBind();
      rptPermissions.DataBind();

      if (SetId != 0)
      {
        var set = NHibernateManager.FluentSession.Load<VirtualSet>(SetId);

        lblSet.Text = set.Name;
        lblCollection.Text = set.Group.Name;
      } 
    }

    protected void rptPermissions_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
      var set = NHibernateManager.FluentSession.Load<VirtualSet>(SetId);

      IList<RolePermission> checkedPermissions = null;
      if (set.Permissions != null)
      {
        // This role's RolePermission rows across the set's Permissions; a box is ticked when one
        // of them points at the same FolderPermission.
        checkedPermissions = set.Permissions.SelectMany(x => x.RolesWithPermission).Where(y => y.Role.Id.Equals(((Role)e.Item.DataItem).Id)).ToList();
      }

      var ckbListPerm = (CheckBoxList)e.Item.FindControl("ckbListPerm");

      foreach (FolderPermission p in availablePermissions)
      {
        var li = new ListItem(p.FolderPermissionName, p.Id.ToString());

        if (checkedPermissions != null)
        {
          if (checkedPermissions.Where(x => x.Permission.FolderPermission.Equals(p)).Count() >0)
            {
              li.Selected = true; 
            }
        }

        // Role 1 is shown with every permission ticked and locked; role 2 may only change
        // "set.view", every other box is locked without changing its ticked state.
        if(((Role) e.Item.DataItem).Id == 1)
        {
          li.Selected = true;
          li.Enabled = false;
        }
        else if(((Role)e.Item.DataItem).Id == 2)
        {
          if( p.FolderPermissionCode != "set.view" )
          {
            li.Enabled = false;
          }
          else
          {
            // The regex turns the non-word dot into a dash, giving the one editable box for role 2
            // the class "set-view".
            li.Attributes.Add("class", Regex.Replace( "set.view", @"\W", "-" ) );
            li.Enabled = true;
          }
        }
        
        ckbListPerm.Items.Add(li);
      }
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
      var set = NHibernateManager.FluentSession.Load<VirtualSet>(SetId);

      try
      {
        NHibernateManager.FluentSession.BeginTransaction();
        // With no Permission rows yet this is a first save, which creates them all.
        if (set.Permissions == null || set.Permissions.Count == 0)
        {
          SaveNewPermissions();  
        }
        else
        {
          UpdatePermissions();
        }
        NHibernateManager.FluentSession.Flush();
        NHibernateManager.FluentSession.Transaction.Commit();
      }
      catch (Exception ex)
      {
        if (NHibernateManager.FluentSession.Transaction != null && NHibernateManager.FluentSession.Transaction.IsActive)
        {
          NHibernateManager.FluentSession.Transaction.Rollback();
        }
        // setName is assigned only on the first request, so on this postback the message falls
        // back to "set".
        throw new Exception("Can't save " + (setName ?? "set").ToLower() + " permissions. Please try again later", ex);
      }

      // Rebinds from the database so the boxes show what was stored.
      LoadSet(set.Id.ToString());
    }


    protected void UpdatePermissions()
    {
      var set = NHibernateManager.FluentSession.Load<VirtualSet>(SetId);
      
      // Adds a Permission row for any available FolderPermission the set lacks; for example
      // "set.view" on set 12 gets the code "set.view.12".
      foreach (var perm in availablePermissions)
      {
        if (NHibernateManager.FluentSession.CreateCriteria<Permission>().Add(Restrictions.Eq("VirtualSet", set)).Add(
          Restrictions.Eq("FolderPermission", perm)).List().Count == 0)
        {
          var p = new Permission();

          p.FolderPermission = perm;
          p.PermissionCode = perm.FolderPermissionCode + "." + set.Id;
          p.PermissionName = perm.FolderPermissionName + ". " + set.Name + ", ID: " + set.Id;
          p.PermissionType = "S";
          p.VirtualSet = set;

          NHibernateManager.FluentSession.Save(p);
        }
      }

      var availableSetPermisssions = NHibernateManager.FluentSession.CreateCriteria<Permission>().Add(Restrictions.Eq("VirtualSet", set)).List<Permission>();

      // Pairs of role id and FolderPermission id, one for each box ticked on the form.
      var checkedPermissions = new List<KeyValuePair<int, int>>();
      foreach (RepeaterItem item in rptPermissions.Items)
      {
        var hiddenId = (HiddenField)item.FindControl("hdId");

        int roleId = int.Parse(hiddenId.Value);

        var ckbListPerm = (CheckBoxList)item.FindControl("ckbListPerm");

        MonoWebUtil.setCheckBoxStates(ckbListPerm, this, Request);

        foreach (ListItem li in ckbListPerm.Items)
        {
          if (li.Selected)
          {
            checkedPermissions.Add(new KeyValuePair<int, int>(roleId, int.Parse(li.Value))); 
          }
        }
      }

      var rolePermissions = NHibernateManager.FluentSession.CreateCriteria<RolePermission>().Add(Restrictions.In("Permission", set.Permissions.ToArray())).List<RolePermission>();

      // Walks backwards so RemoveAt keeps the remaining indexes valid. A stored row whose pair is
      // unticked is deleted unless its role is 1; a ticked one is struck from checkedPermissions,
      // leaving only pairs that still need a row. For example, stored (2,5) with ticks (2,5) and
      // (3,5) leaves (3,5) to create.
      for (int i = rolePermissions.Count -1 ; i > -1; i--)
      {
        if (!checkedPermissions.Contains(new KeyValuePair<int, int>(rolePermissions[i].Role.Id, rolePermissions[i].Permission.FolderPermission.Id)))
        {
          if (rolePermissions[i].Role.Id != 1)
          {
            NHibernateManager.FluentSession.Delete(rolePermissions[i]);
            rolePermissions.RemoveAt(i);
          }
        }
        else
        {
          checkedPermissions.Remove(new KeyValuePair<int, int>(rolePermissions[i].Role.Id, rolePermissions[i].Permission.FolderPermission.Id));
        }
      }
      
      
      foreach (var rp in checkedPermissions)
      {
        var fp = new RolePermission();
        fp.Role = NHibernateManager.FluentSession.Get<Role>(rp.Key);
        // First throws if the set has no Permission for this FolderPermission id.
        fp.Permission = availableSetPermisssions.Where(x => x.FolderPermission.Id.Equals(rp.Value)).First();

        NHibernateManager.FluentSession.Save(fp);
      }
    }

    protected void SaveNewPermissions()
    {
      var set = NHibernateManager.FluentSession.Load<VirtualSet>(SetId);

      if (set.Permissions == null)
      {
        set.Permissions = new List<Permission>();
      }
      
      foreach (var perm in availablePermissions)
      {
        var p = new Permission();

        p.FolderPermission = perm;
        p.PermissionCode = perm.FolderPermissionCode + "." + set.Id;
        p.PermissionName = perm.FolderPermissionName + ". " + set.Name + ", ID: " + set.Id;
        p.PermissionType = "S";
        p.VirtualSet = set;
        // Starts empty so the ticked boxes below can add their RolePermission rows to it.
        p.RolesWithPermission = new List<RolePermission>();

        NHibernateManager.FluentSession.Save(p);
        set.Permissions.Add(p);
      }

      foreach(RepeaterItem item in rptPermissions.Items)
      {
        var hiddenId = (HiddenField)item.FindControl("hdId");

        int roleId = int.Parse(hiddenId.Value);

        var ckbListPerm = (CheckBoxList)item.FindControl("ckbListPerm");

        MonoWebUtil.setCheckBoxStates(ckbListPerm, this, Request);

        foreach(ListItem li in ckbListPerm.Items)
        {
          if (li.Selected)
          {
            var rp = new RolePermission();

            // The box value is a FolderPermission id and picks the Permission just created for it.
            rp.Permission = set.Permissions.Where(x => x.FolderPermission.Id.Equals(int.Parse(li.Value))).First();
            rp.Role = NHibernateManager.FluentSession.Get<Role>(roleId);
            rp.Permission.RolesWithPermission.Add(rp);

            NHibernateManager.FluentSession.Save(rp);
          }
        }
      }
    }

    protected void btnReset_Click(object sender, EventArgs e)
    {
      // Discards unsaved ticks by rebinding from the database.
      LoadSet(SetId.ToString());
    }

    /// <summary>
    /// Typed access to the master page; the cast throws if the page uses another master.
    /// </summary>
    public new LorroRiaPermissions.Main Master
    {
      get
      {
        return (LorroRiaPermissions.Main)base.Master;
      }
    }
  }
}
