/*
 * Answers whether the current user may perform a given action, optionally scoped to a folder or
 * set id. Each call first reads the registration's read-only flag, and when permissions are not
 * enforced the answer depends only on that flag. Otherwise the user is logged in with the global
 * credentials if needed, and a super-user returns early. The action is then mapped to a permission
 * string, write actions are forced to false under a read-only key, and the check goes to
 * UserContext as a set-scoped, folder-scoped or global query. The array overload requires every
 * row's folder to pass.
 */
using System;
using System.Data;

using com.rendaria.lorroria.security;

using PhotoGlobals;

namespace PhotoMidTier
{
    public class AuthorizationWrapper
    {
        /// <summary>
        /// Consulted on every IsAllowed call for the read-only key state.
        /// </summary>
        private Registration reg = new Registration();

        // Important - Do NOT Change the order of the enum or Add items  in the middile of the list, only Add to the Enum list at the END
        public enum enumAuthAction
        {
            /// <summary>
            /// Each member is mapped to a permission string in the switch inside IsAllowed, so
            /// adding a member also needs a matching case there.
            /// </summary>
            FolderViewImages, FolderEditData, FolderCreate, FolderDelete, FolderRemoveFromDBG, FolderRename, FolderSetPermissions, FolderCopyImagesAndFolders, FolderMoveImagesAndFolders,
            FoldersAddRoot,
            SuperUser,
            SharingEmail, SharingCreateWebGalleries, SharingExportAndDnD, SharingExportToPDF, SharingExportToFolder, SharingExportToExcelCSV,
            SetsAdd, SetsView, SetsRemove, SetsEdit, SetsRearrange, SetsPermissions,
            SetsImagesDelete, SetsImagesAdd, SetsImagesEditData,
            PresetsCRUD,
            ImagesRotate,
            AdvConfig,
            ReportsView,
            ImagesSearchAndReplaceTags,
            LicenseManager,
            CustomFields,
            MissingImages
        };

        public bool IsAllowed(enumAuthAction enumAuthAction)
        {
            // Passing Globals.NULL_Folder__Images_ID routes non-set actions to the global
            // IsAllowedTo check rather than a folder-scoped one.
            return IsAllowed(enumAuthAction, Globals.NULL_Folder__Images_ID);
        }

        /// <summary>
        /// Checks run in this order: enforcement switch, login, super-user, then the per-action
        /// lookup. Each earlier step can return before the later ones run.
        /// </summary>
        public bool IsAllowed(enumAuthAction enumAuthAction, int iFolderOrSetID)
        {
            bool bIsRegReadOnly = reg.IsReadOnlyKey();

            bool bForceFalse = false; //set specifically below depending on only one color permission
            //all of these 'enum' blocks should be similar in logic, the one difference is whether or not to respect read-only or not
            if (!Globals.g_bPermisionsEnforced)
            {
                // With enforcement off, no login happens, and a read-only key leaves
                // FolderViewImages as the only permitted action. In the enforced path below,
                // read-only forces false only on the actions that set bForceFalse.
                if (bIsRegReadOnly && enumAuthAction != AuthorizationWrapper.enumAuthAction.FolderViewImages) return false;
                return true;
            }

            bool bIsAllowed = false;

            /*
            * User needs to be authenticated to check whether the user is allowed to do a task
            * For this we make use of the static class UserContext that allows us to get the current user
            * if no user is authenticated, we can authenticate one by providing the username / password
            */
            if (!UserContext.IsAuthenticated)
            {
                // If login does not authenticate the user, the block below is skipped and the
                // method returns false.
                UserContext.Login(Globals.g_strUsername, Globals.g_strPassword);
            }

            // A super-user gets true for every action and id without the per-action lookup. Under
            // a read-only key this shortcut is skipped and the normal per-action path applies.
            if (UserContext.IsAllowedTo("admin.superUser") && !bIsRegReadOnly) return true; //is read-only is FALSE OVERALL...because of serial license model regardless

            if (UserContext.IsAuthenticated)
            {
                string strEnumValue = string.Empty;
                // Actions that only view or share leave bForceFalse false, so a read-only key does
                // not block them: FolderViewImages, the six Sharing actions, SetsView and
                // ReportsView. Every other case sets bForceFalse to the read-only flag.
                switch (enumAuthAction)
                {
                    case AuthorizationWrapper.enumAuthAction.FolderViewImages:
                        strEnumValue = "folder.view";
                        break;
                    case AuthorizationWrapper.enumAuthAction.FolderEditData:
                        strEnumValue = "folder.editData";
                        bForceFalse = bIsRegReadOnly;
                        break;
                    case AuthorizationWrapper.enumAuthAction.FolderDelete:
                        strEnumValue = "folder.delete";
                        bForceFalse = bIsRegReadOnly;
                        break;
                    case AuthorizationWrapper.enumAuthAction.FolderCreate:
                        strEnumValue = "folder.add";
                        bForceFalse = bIsRegReadOnly;
                        break;
                    case AuthorizationWrapper.enumAuthAction.FolderRemoveFromDBG:
                        strEnumValue = "folder.removeFromDBG";
                        bForceFalse = bIsRegReadOnly;
                        break;
                    case AuthorizationWrapper.enumAuthAction.FolderSetPermissions:
                        strEnumValue = "folder.setPermissions";
                        bForceFalse = bIsRegReadOnly;
                        break;
                    case AuthorizationWrapper.enumAuthAction.FolderRename:
                        bForceFalse = bIsRegReadOnly;
                        strEnumValue = "folder.rename";
                        break;
                    case AuthorizationWrapper.enumAuthAction.FolderCopyImagesAndFolders:
                        bForceFalse = bIsRegReadOnly;
                        strEnumValue = "folder.copyImagesAndFolders";
                        break;
                    case AuthorizationWrapper.enumAuthAction.FolderMoveImagesAndFolders:
                        bForceFalse = bIsRegReadOnly;
                        strEnumValue = "folder.moveImagesAndFolders";
                        break;
                    case AuthorizationWrapper.enumAuthAction.FoldersAddRoot:
                        bForceFalse = bIsRegReadOnly;
                        strEnumValue = "import.addRootFolders";
                        break;
                    case AuthorizationWrapper.enumAuthAction.SuperUser:
                        bForceFalse = bIsRegReadOnly;
                        strEnumValue = "admin.superUser";
                        break;
                    case AuthorizationWrapper.enumAuthAction.SharingEmail:
                        strEnumValue = "share.email";
                        break;
                    case AuthorizationWrapper.enumAuthAction.SharingCreateWebGalleries:
                        strEnumValue = "share.webGallery";
                        break;
                    case AuthorizationWrapper.enumAuthAction.SharingExportAndDnD:
                        strEnumValue = "share.exportDnD";
                        break;
                    case AuthorizationWrapper.enumAuthAction.SharingExportToPDF:
                        strEnumValue = "share.exportToPDF";
                        break;
                    case AuthorizationWrapper.enumAuthAction.SharingExportToFolder:
                        strEnumValue = "share.exportToFolder";
                        break;
                    case AuthorizationWrapper.enumAuthAction.SharingExportToExcelCSV:
                        strEnumValue = "share.exportToExcelCSV";
                        break;
                    case AuthorizationWrapper.enumAuthAction.SetsAdd:
                        bForceFalse = bIsRegReadOnly;
                        // "sets.add" does not start with "set.", so this action goes to the global
                        // or folder check rather than the set-scoped call.
                        strEnumValue = "sets.add";
                        break;
                    case AuthorizationWrapper.enumAuthAction.SetsView:
                        strEnumValue = "set.view";
                        break;
                    case AuthorizationWrapper.enumAuthAction.SetsRemove:
                        bForceFalse = bIsRegReadOnly;
                        strEnumValue = "set.delete";
                        break;
                    case AuthorizationWrapper.enumAuthAction.SetsEdit:
                        bForceFalse = bIsRegReadOnly;
                        strEnumValue = "set.edit";
                        break;
                    case AuthorizationWrapper.enumAuthAction.SetsRearrange:
                        bForceFalse = bIsRegReadOnly;
                        strEnumValue = "set.rearrange";
                        break;
                    case AuthorizationWrapper.enumAuthAction.SetsPermissions:
                        bForceFalse = bIsRegReadOnly;
                        strEnumValue = "set.permissions";
                        break;
                    case AuthorizationWrapper.enumAuthAction.SetsImagesEditData:
                        bForceFalse = bIsRegReadOnly;
                        strEnumValue = "set.images.editData";
                        break;
                    case AuthorizationWrapper.enumAuthAction.SetsImagesAdd:
                        bForceFalse = bIsRegReadOnly;
                        strEnumValue = "set.images.add";
                        break;
                    case AuthorizationWrapper.enumAuthAction.SetsImagesDelete:
                        bForceFalse = bIsRegReadOnly;
                        strEnumValue = "set.images.delete";
                        break;
                    case AuthorizationWrapper.enumAuthAction.PresetsCRUD:
                        bForceFalse = bIsRegReadOnly;
                        strEnumValue = "presets.CRUD";
                        break;
                    case AuthorizationWrapper.enumAuthAction.ImagesRotate:
                        bForceFalse = bIsRegReadOnly;
                        strEnumValue = "images.rotate";
                        break;
                    case AuthorizationWrapper.enumAuthAction.AdvConfig:
                        bForceFalse = bIsRegReadOnly;
                        strEnumValue = "config.advanced";
                        break;
                    case AuthorizationWrapper.enumAuthAction.ReportsView:
                        strEnumValue = "reports.view";
                        break;
                    case AuthorizationWrapper.enumAuthAction.ImagesSearchAndReplaceTags:
                        bForceFalse = bIsRegReadOnly;
                        strEnumValue = "images.searchAndReplaceTags";
                        break;
                    case AuthorizationWrapper.enumAuthAction.LicenseManager:
                        bForceFalse = bIsRegReadOnly;
                        strEnumValue = "license.manager";
                        break;
                    case AuthorizationWrapper.enumAuthAction.CustomFields:
                        bForceFalse = bIsRegReadOnly;
                        strEnumValue = "custom.fields";
                        break;
                    case AuthorizationWrapper.enumAuthAction.MissingImages:
                        bForceFalse = bIsRegReadOnly;
                        strEnumValue = "missing.images";
                        break;
                    // Every declared member has its own case, so default is reached only by a
                    // value cast from outside the enum, leaving an empty permission string.
                    default:
                        break;
                }
                if (!bForceFalse)
                {
                    // Permissions beginning with "set." go to the set-scoped check with the id
                    // treated as a set id, whatever its value. Other permissions use the id as a
                    // folder id, or the global check when it equals NULL_Folder__Images_ID.
                    if (strEnumValue.StartsWith("set."))
                    {
                        bIsAllowed = UserContext.IsAllowedToWithSet(iFolderOrSetID, strEnumValue);
                    }
                    else
                    {
                        if (iFolderOrSetID == Globals.NULL_Folder__Images_ID)
                            bIsAllowed = UserContext.IsAllowedTo(strEnumValue);
                        else
                            bIsAllowed = UserContext.IsAllowedTo(iFolderOrSetID, strEnumValue);
                    } 
                }
                else
                {
                    bIsAllowed = false;
                }
            }
            
            // Stays false when the user is not authenticated or the action was forced false by a
            // read-only key.
            return bIsAllowed;
        }

        //overrides for backward compatibility...
        public bool IsAllowed(enumAuthAction enumAuthAction, DataRowView[] dataRows)
        {
            // Returns false at the first folder that fails, and an empty array gives true. Each
            // row needs a "folder_id" column that converts to int.
            foreach (DataRowView dataRow in dataRows)
            {
                if (!IsAllowed(enumAuthAction, Convert.ToInt32(dataRow["folder_id"]))) return false;
            }
            return true;
        }
    }
}
