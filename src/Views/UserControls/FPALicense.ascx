<%@ Control Language="C#" AutoEventWireup="true" Inherits="Fusion.PhotoAlbum.Views.UserControls.FPALicense" %>
<div class="fpa-license">
  <p><asp:Literal ID="_litEvaldDaysInUse" runat="server" /></p>
  <table class="fpa-license-table">
    <tr>
      <td>Licence key</td>
      <td>
        <asp:TextBox ID="_txtLicenseKey" runat="server" />
        <asp:Button ID="_btnCheck" runat="server" Text="Check" CausesValidation="false" />
      </td>
    </tr>
    <tr>
      <td></td>
      <td><asp:CheckBox ID="_chkOffline" runat="server" Text="Offline registration" /></td>
    </tr>
    <tr>
      <td>Offline licence key</td>
      <td><asp:TextBox ID="_txtLicenseOfflineKey" runat="server" /></td>
    </tr>
    <tr>
      <td>Verification key</td>
      <td><asp:TextBox ID="_txtEnterVerifyKey" runat="server" /></td>
    </tr>
    <tr id="_trRegisterLinkPanel" runat="server">
      <td runat="server" colspan="2">
        <asp:Label ID="_lblRegisterInfo" runat="server" />
        <asp:HyperLink ID="_hlRegisterLink" runat="server" />
      </td>
    </tr>
    <tr id="_trProperLicense" runat="server">
      <td runat="server" colspan="2">
        <asp:Label ID="_lblProperLicense" runat="server" />
        <asp:HyperLink ID="_hlProperLicense" runat="server" />
      </td>
    </tr>
  </table>
  <asp:Panel ID="_pnlBuyLicense" runat="server">
    <asp:HyperLink ID="_hlBuyLicense" runat="server" Text="Buy a licence" />
  </asp:Panel>
</div>
