<%@ Page Language="C#" AutoEventWireup="true" Inherits="DotNetNuke.Framework.DefaultPage" %>
<%-- Stand-in for DotNetNuke's Default.aspx: one page that shows one module control. --%>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Fusion PhotoAlbum</title>
</head>
<body>
    <form id="Form" runat="server">
        <div class="dnnActions"><asp:PlaceHolder ID="ActionsPane" runat="server" /></div>
        <div class="dnnMessages"><asp:PlaceHolder ID="MessagePane" runat="server" /></div>
        <div class="dnnContent"><asp:PlaceHolder ID="ContentPane" runat="server" /></div>
    </form>
</body>
</html>
