/*
 * Edits which roles hold which folder-level permissions on one folder, given by the folder query
 * parameter. A folder either owns its Permission rows or points through PermissionsFolder at the
 * folder whose rows apply to it, and the page shows those effective rows as a grid of checkbox
 * lists, one per role. Page_Load reads every permission type whose code starts with folder into
 * availablePermissions on each request, because both the item binding and the save code iterate
 * over it. LoadFolder keeps the id in ViewState, so postbacks such as save and reset reload the
 * same folder. Saving runs in one transaction and takes one of three paths: inherit from the
 * parent, update the folder's own rows, or create rows for the first time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using com.rendaria.lorroria.dao;
using com.rendaria.lorroria.util;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Type;

namespace LorroRiaPermissions
{
    public partial class FolderPermissions : System.Web.UI.Page
    {
        /// <summary>
        /// Kept in ViewState so the id survives postbacks; it reads 0 when nothing was stored, and
        /// LoadFolder skips the folder details for 0.
        /// </summary>
        private int FolderId
        {
            get
            {
                return ViewState["folder"] == null ? 0 : (Int32)ViewState["folder"];
            }
            set
            {
                ViewState["folder"] = value;
            }
        }
        private IList<FolderPermission> availablePermissions;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Prefix match, so codes such as folder.view qualify; it is loaded before the
            // IsPostBack check, so first render and postback handlers see the same list.
            availablePermissions = NHibernateManager.FluentSession.CreateCriteria<FolderPermission>().Add(Restrictions.Like("FolderPermissionCode", "folder", MatchMode.Start)).List<FolderPermission>();
            if (!IsPostBack)
            {
                if (!String.IsNullOrEmpty(Request["folder"]))
                {
                    LoadFolder(Request["folder"]);
                }
            }
        }

        protected void LoadFolder(String aFolder)
        {

            // Throws FormatException for a non-numeric query value; the id is stored before
            // binding because rptPermissions_ItemDataBound reads FolderId.
            FolderId = Int32.Parse(aFolder);

            rptRoles.DataSource = NHibernateManager.FluentSession.CreateCriteria(typeof(Role))
                                                                 .AddOrder(Order.Asc("RoleName"))
                                                                 .List();
            // Both repeaters bind the same role list ordered by RoleName, so item i of
            // rptPermissions lines up with row i of rptRoles.
            rptPermissions.DataSource = rptRoles.DataSource;
            rptRoles.DataBind();
            rptPermissions.DataBind();

            if (FolderId != 0)
            {
                Folder folder = NHibernateManager.FluentSession.Load<Folder>(FolderId);
                lblFullPath.Text = folder.FullPath;
                // A folder with no parent has nothing to inherit from, so the inheritance section
                // is hidden.
                if (folder.ParentFolder == null)
                {
                    divInheritedPermissions.Visible = false;
                    lblRootFolder.Visible = true;
                }
                else
                {
                    // Shows the parent's effective source, which is the folder this one would
                    // inherit from when the box is checked.
                    lblInheritedFullPath.Text = folder.ParentFolder.PermissionsFolder.FullPath;

                    // No own rows plus a PermissionsFolder pointing elsewhere means the folder
                    // inherits; own rows mean it does not; no rows but pointing at itself leaves
                    // the checkbox untouched.
                    if (folder.Permissions.Count == 0)
                    {
                        if (!folder.Equals(folder.PermissionsFolder))
                        {
                            ckbInheritPermissions.Checked = true;
                        }
                    }
                    else
                    {
                        ckbInheritPermissions.Checked = false;
                    }
                }
            }
        }

        protected void rptPermissions_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Runs once per role row; the grants shown come from PermissionsFolder, not from the
            // folder's own collection.
            Folder folder = NHibernateManager.FluentSession.Load<Folder>(FolderId);

            IList<RolePermission> rPerm = null;
            //filter the list of RolePermission just for the Role of this repeater (rptPermission) item
            if (folder.PermissionsFolder.Permissions != null)
            {
                // Flattens every RolePermission of every Permission on the source folder and keeps
                // only those for this row's role.
                rPerm = folder.PermissionsFolder.Permissions.SelectMany(x => x.RolesWithPermission).Where(y => y.Role.Id.Equals(((Role)e.Item.DataItem).Id)).ToList();
            }

            CheckBoxList ckbListPerm = (CheckBoxList)e.Item.FindControl("ckbListPerm");
            foreach (FolderPermission p in availablePermissions)
            {
                ListItem li = new ListItem(p.FolderPermissionName, p.Id.ToString());
                //if there is a available permission for this role select it in the list
                if (rPerm != null)
                {
                    // A type is checked when any kept RolePermission points at a Permission whose
                    // FolderPermission equals this type.
                    if (rPerm.Where(x => x.Permission.FolderPermission.Equals(p)).ToList().Count > 0)
                    {
                        li.Selected = true;
                    }
                }

                //if this is an admin Role disable de permission(select them)
                if (((Role)e.Item.DataItem).Id == 1)
                {
                    // Checked and disabled together, so this role's boxes render locked whatever
                    // the stored grants are.
                    li.Selected = true;
                    li.Enabled = false;
                }
                //if this is an anonymous Role disable all permission except view
                else if (((Role)e.Item.DataItem).Id == 2)
                {
                    if (p.FolderPermissionCode != "folder.view")
                    {
                        li.Enabled = false;
                    }
                    else
                    {
                        // The regex turns each non-word character into a dash, so the one box this
                        // role may change gets the CSS class folder-view.
                        li.Attributes.Add("class", Regex.Replace("folder.view", @"\W", "-"));
                        li.Enabled = true;
                    }
                }

                ckbListPerm.Items.Add(li);
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            Folder folder = NHibernateManager.FluentSession.Load<Folder>(FolderId);
            try
            {
                NHibernateManager.FluentSession.BeginTransaction();
                // Inherit path: drop the folder's own rows; if the folder was its own source,
                // every folder pointing at it is repointed to the parent's source.
                if (ckbInheritPermissions.Checked)
                {
                    folder.Permissions.Clear();
                    foreach (Permission per in folder.Permissions)
                    {
                        NHibernateManager.FluentSession.Delete(per);
                    }

                    if (folder.PermissionsFolder.Equals(folder))
                    {
                        IList<Folder> folders = NHibernateManager.FluentSession.CreateCriteria<Folder>()
                                                                .Add(Restrictions.Eq("PermissionsFolder", folder)).List<Folder>();
                        foreach (Folder f in folders)
                        {
                            Folder subFolder = f;
                            // The folder itself also matches the query above, because its
                            // PermissionsFolder equals itself, so it is repointed too.
                            subFolder.PermissionsFolder = folder.ParentFolder.PermissionsFolder;
                            NHibernateManager.FluentSession.SaveOrUpdate(subFolder);
                        }
                    }
                }
                else if (folder.Permissions != null && folder.Permissions.Count > 0)
                {
                    // The folder already owns rows, so they are reconciled with the checked boxes.
                    UpdatePermissions();
                }
                else
                {
                    // First time the folder gets its own rows: create them and the grants, then
                    // claim the descendants that shared the old source.
                    SaveNewPermissions();

                    // Prefix match on FullPath, using this folder's path after EnsureBackslash and
                    // EscapeForLike, limited to folders that still use the same source as this
                    // folder.
                    IList<Folder> folders = NHibernateManager.FluentSession.CreateCriteria<Folder>()
                                                                            .Add(Restrictions.Eq("PermissionsFolder", folder.PermissionsFolder))
                                                                            .Add(Restrictions.Like("FullPath", MysqlUtil.EscapeForLike(FileUtils.EnsureBackslash(folder.FullPath)), MatchMode.Start))
                                                                            .List<Folder>();
                    foreach (Folder f in folders)
                    {
                        Folder subFolder = f;
                        subFolder.PermissionsFolder = folder;
                        NHibernateManager.FluentSession.Save(subFolder);
                    }
                    // Changed only after the query above, which filters on the old source value.
                    folder.PermissionsFolder = folder;
                }

                // Runs after whichever path ran, so subfolders are repointed to the source this
                // save just settled.
                if (ckbApplyToSubfolder.Checked)
                {
                    //remove Permission from all subfolders of this folder
                    RemovePermissionsFromSubfolders(folder);
                }

                // Flush sends the pending saves and deletes before Commit; any failure rolls back
                // an open transaction and is rethrown wrapped, with the original as inner
                // exception.
                NHibernateManager.FluentSession.Flush();
                NHibernateManager.FluentSession.Transaction.Commit();
            }
            catch (Exception ex)
            {
                if (NHibernateManager.FluentSession.Transaction != null && NHibernateManager.FluentSession.Transaction.IsActive)
                {
                    NHibernateManager.FluentSession.Transaction.Rollback();
                }
                throw new Exception("Can't save folder permissions. Please try again later", ex);
            }

            // Reloads from the database, so the grid shows what was stored rather than the posted
            // state.
            LoadFolder(folder.Id.ToString());
        }

        protected void UpdatePermissions()
        {
            Folder folder = NHibernateManager.FluentSession.Load<Folder>(FolderId);
            // Creates a Permission row for any available type this folder still lacks, so every
            // checkable box has a row to attach a grant to.
            foreach (FolderPermission fp in availablePermissions)
            {
                if (NHibernateManager.FluentSession.CreateCriteria<Permission>().Add(Restrictions.Eq("Folder", folder)).Add(Restrictions.Eq("FolderPermission", fp)).List().Count == 0)
                {
                    Permission p = new Permission();
                    p.FolderPermission = fp;
                    // Code is the type code plus the folder id, e.g. folder.view on folder 12
                    // gives folder.view.12; type F marks folder rows, unlike the A rows listed on
                    // PermissionTypes.
                    p.PermissionCode = fp.FolderPermissionCode + "." + folder.Id;
                    p.PermissionName = fp.FolderPermissionName + ". " + folder.FullPath;
                    p.PermissionType = "F";
                    p.Folder = folder;
                    NHibernateManager.FluentSession.Save(p);
                }
            }
            IList<Permission> permissions = NHibernateManager.FluentSession.CreateCriteria<Permission>().Add(Restrictions.Eq("Folder", folder)).List<Permission>();
            // Collects (role id, FolderPermission id) pairs for every checked box in the posted
            // grid.
            List<KeyValuePair<Int32, Int32>> list = new List<KeyValuePair<Int32, Int32>>();

            foreach (RepeaterItem rep in rptPermissions.Items)
            {
                HiddenField hdRoleId = (HiddenField)rep.FindControl("hdId");
                // hdId holds this row's role id; Int32.Parse throws if it is empty.
                Int32 roleId = Int32.Parse(hdRoleId.Value);

                CheckBoxList ckbListPerm = (CheckBoxList)rep.FindControl("ckbListPerm");
                // Applies the posted checked state to the list before Selected is read.
                MonoWebUtil.setCheckBoxStates(ckbListPerm, this, Request);
                foreach (ListItem li in ckbListPerm.Items)
                {
                    if (li.Selected)
                    {
                        list.Add(new KeyValuePair<Int32, Int32>(roleId, Int32.Parse(li.Value)));
                    }
                }
            }

            IList<RolePermission> rPermissions = NHibernateManager.FluentSession.CreateCriteria<RolePermission>()
                                                                    .Add(Restrictions.In("Permission", folder.Permissions.ToArray()))
                                                                    .List<RolePermission>();

            // Walks backwards so RemoveAt does not shift unvisited items. Stored grants missing
            // from the posted pairs are deleted, except those of role 1; matches are removed from
            // the list, which leaves only new pairs. E.g. posted {(3,5),(3,6)} and stored
            // {(3,5),(4,5)}: (4,5) is deleted, (3,5) is kept, and (3,6) is inserted below.
            for (int i = rPermissions.Count - 1; i > -1; i--)
            {
                if (!list.Contains(new KeyValuePair<Int32, Int32>(rPermissions[i].Role.Id, rPermissions[i].Permission.FolderPermission.Id)))
                {
                    if (rPermissions[i].Role.Id != 1)
                    {
                        NHibernateManager.FluentSession.Delete(rPermissions[i]);
                        rPermissions.RemoveAt(i);
                    }
                }
                else
                {
                    list.Remove(new KeyValuePair<Int32, Int32>(rPermissions[i].Role.Id, rPermissions[i].Permission.FolderPermission.Id));
                }
            }

            //Save the remianing
            foreach (KeyValuePair<Int32, Int32> rp in list)
            {
                RolePermission p = new RolePermission();
                p.Role = NHibernateManager.FluentSession.Get<Role>(rp.Key);
                // First() throws if no row of this folder has that type; the loop at the top
                // created any missing ones.
                p.Permission = permissions.Where(x => x.FolderPermission.Id.Equals(rp.Value)).First();
                NHibernateManager.FluentSession.Save(p);
            }
        }

        protected void SaveNewPermissions()
        {
            // Creates one Permission per available type with an empty grant list and adds each to
            // the folder's collection, then creates a RolePermission for each checked box.
            Folder folder = NHibernateManager.FluentSession.Load<Folder>(FolderId);
            if (folder.Permissions == null)
            {
                folder.Permissions = new List<Permission>();
            }
            foreach (FolderPermission fp in availablePermissions)
            {
                Permission p = new Permission();
                p.FolderPermission = fp;
                p.PermissionCode = fp.FolderPermissionCode + "." + folder.Id;
                p.PermissionName = fp.FolderPermissionName + ". " + folder.FullPath;
                p.PermissionType = "F";
                p.Folder = folder;
                p.RolesWithPermission = new List<RolePermission>();

                NHibernateManager.FluentSession.Save(p);
                folder.Permissions.Add(p);
            }

            foreach (RepeaterItem rep in rptPermissions.Items)
            {
                HiddenField hdRoleId = (HiddenField)rep.FindControl("hdId");
                Int32 roleId = Int32.Parse(hdRoleId.Value);

                CheckBoxList ckbListPerm = (CheckBoxList)rep.FindControl("ckbListPerm");
                MonoWebUtil.setCheckBoxStates(ckbListPerm, this, Request); // Restore Checkbox state!
                foreach (ListItem li in ckbListPerm.Items)
                {
                    if (li.Selected)
                    {
                        RolePermission p = new RolePermission();
                        // li.Value is the FolderPermission id set in rptPermissions_ItemDataBound,
                        // matched against the rows just created.
                        p.Permission = folder.Permissions.Where(x => x.FolderPermission.Id.Equals(int.Parse(li.Value))).First();
                        p.Role = NHibernateManager.FluentSession.Get<Role>(roleId);
                        // Also added to the in-memory collection, so the object graph matches what
                        // is saved in this session.
                        p.Permission.RolesWithPermission.Add(p);
                        NHibernateManager.FluentSession.Save(p);
                    }
                }
            }
        }

        protected void RemovePermissionsFromSubfolders(Folder folder)
        {
            // Depth-first over the whole subtree: each subfolder loses its own rows and points at
            // this folder's source, and the recursion carries that same source down, because each
            // child now holds it.
            foreach (Folder f in folder.Subfolders)
            {
                f.Permissions.Clear();
                f.PermissionsFolder = folder.PermissionsFolder;

                NHibernateManager.FluentSession.SaveOrUpdate(f);
                RemovePermissionsFromSubfolders(f);
            }
        }

        protected void btnReset_Click(object sender, EventArgs e)
        {
            // Discards unsaved edits by rebinding from the stored id.
            LoadFolder(FolderId.ToString());
        }

        public Main Master
        {
            get { return (Main)base.Master; }
        }
    }
}
