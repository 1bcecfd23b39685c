<%@ Application Language="C#" Inherits="DotNetNuke.Web.Common.Internal.DotNetNukeHttpApplication" %>
<%-- Stand-in for DotNetNuke's Global.asax: the application class is in the DotNetNuke stand-in. --%>
