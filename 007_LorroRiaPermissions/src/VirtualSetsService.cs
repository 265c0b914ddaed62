/*
 * Lists virtual set groups for the current user. Holders of the role with Id 1 get every group,
 * with all of each group's sets. Other users get only the groups that contain at least one set
 * granting "set.view" to one of their roles. For these users, FilteredSets is computed per group
 * in memory from the same rule.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using log4net;
using NHibernate;
using ServiceStack.Configuration;
using ServiceStack.ServiceInterface;
using ServiceStack.WebHost.Endpoints;

using com.rendaria.lorroria.dao;
using Funq;
using ServiceStack.Text;
using NHibernate.Criterion;
using NHibernate.Transform;

namespace LorroRiaPermissions
{
    public class VirtualSetsService : Service
    {
        static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public ISessionFactory NHSessionFactory { get; set; }

        public VirtualSetsService(ISessionFactory sessionFactory)
        {
            NHSessionFactory = sessionFactory;
        }

        public IList Get(VirtualSetsGroup virtualSets)
        {
            // The user's roles are used twice: in the SQL restriction and again in the in-memory
            // filter below.
            var userRoles = WebUserContext.CurrentUser.UserRoles.Select(x => x.Role).ToList();

             var vsPerm = NHibernateManager.FluentSession
                        .CreateCriteria<FolderPermission>()
                        .Add(Restrictions.Eq("FolderPermissionCode", "set.view"))
                        .UniqueResult<FolderPermission>();

            var multipleQueryNHCriteria = NHibernateManager.FluentSession
                        .CreateCriteria<VirtualSetsGroup>("g");

            // This first query runs before any aliases are added. Its result is kept only for the
            // role-1 branch and is replaced for other users.
            var groups = multipleQueryNHCriteria.List();

            // A user holding the role with Id 1 skips all permission joins.
            if (userRoles.Where(x => x.Id == 1).Count() == 0)
            {
                // The alias chain joins group, sets, set permissions, granted role links and
                // roles. This lets one query filter on the permission and role together.
                multipleQueryNHCriteria = multipleQueryNHCriteria
                    .CreateAlias("g.Sets", "s")
                    .CreateAlias("s.Permissions", "p")
                    .CreateAlias("p.FolderPermission", "fp")
                    .CreateAlias("p.RolesWithPermission", "rp")
                    .CreateAlias("rp.Role", "rpr");


                multipleQueryNHCriteria = multipleQueryNHCriteria
                    .Add(Restrictions.And(
                        Restrictions.In("rp.Role", userRoles),
                        Restrictions.Eq("p.FolderPermission", vsPerm)));


                // The joins return one row per matching set and role pair. DistinctRootEntity
                // reduces them to one entry per group.
                multipleQueryNHCriteria.SetResultTransformer(Transformers.DistinctRootEntity);

                groups = multipleQueryNHCriteria.List();

                foreach (var g in groups)
                {
                    VirtualSetsGroup group = (VirtualSetsGroup)g;

                    // A set qualifies when one of its permissions has code "set.view" and shares a
                    // role with the user. For example, if set A grants set.view to roles {3,5} and
                    // the user holds {5}, set A is kept.
                    group.FilteredSets = group.Sets.Where(x => x.Permissions.Where(y => y.FolderPermission.FolderPermissionCode.Equals("set.view")
                        && y.RolesWithPermission.Select(z => z.Role).Intersect(userRoles).Count() > 0)
                        .Count() > 0).ToList();
                }
            }
            else
            {
                foreach (var g in groups)
                {
                    VirtualSetsGroup group = (VirtualSetsGroup)g;

                    group.FilteredSets = group.Sets;
                }
            }

            return groups;
        }
    }
}
