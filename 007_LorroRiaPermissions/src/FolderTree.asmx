<%@ WebService Language="C#" Class="LorroRiaPermissions.FolderTree" %>
