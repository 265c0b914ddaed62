<%@ Application Inherits="LorroRiaPermissions.Global" Language="C#" %>
