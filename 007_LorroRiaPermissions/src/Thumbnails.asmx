<%@ WebService Language="C#" Class="LorroRiaPermissions.Thumbnails" %>
