<%@ Application Codebehind="Global.asax.cs" Inherits="Obnevio.OfficeAppsAPI.MvcApplication" Language="C#" %>
