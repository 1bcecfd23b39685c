<%@ Control Language="C#" AutoEventWireup="true" Inherits="Fusion.PhotoAlbum.Views.ModuleSettingsView" %>
<%@ Register TagPrefix="fpa" TagName="License" Src="UserControls/FPALicense.ascx" %>
<div class="fpa-settings">
  <asp:HiddenField ID="selected_tab" runat="server" />
  <fpa:License ID="_ctlFPALicense" runat="server" />
  <table class="fpa-settings-table">
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_txtDefault_X_Size" Text="Default image width (all galleries)" /></td>
      <td>
        <asp:TextBox ID="_txtDefault_X_Size" runat="server" />
        <asp:RequiredFieldValidator runat="server" ControlToValidate="_txtDefault_X_Size" ErrorMessage="Please enter a whole number" Display="Dynamic" />
        <asp:CompareValidator runat="server" ControlToValidate="_txtDefault_X_Size" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Please enter a whole number" Display="Dynamic" />
      </td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_txtDefault_Y_Size" Text="Default image height (all galleries)" /></td>
      <td>
        <asp:TextBox ID="_txtDefault_Y_Size" runat="server" />
        <asp:RequiredFieldValidator runat="server" ControlToValidate="_txtDefault_Y_Size" ErrorMessage="Please enter a whole number" Display="Dynamic" />
        <asp:CompareValidator runat="server" ControlToValidate="_txtDefault_Y_Size" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Please enter a whole number" Display="Dynamic" />
      </td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_ddlGalleryLayout" Text="Gallery layout" /></td>
      <td>
        <asp:DropDownList ID="_ddlGalleryLayout" runat="server">
          <asp:ListItem Value="justified" Text="Justified" />
          <asp:ListItem Value="cascading" Text="Cascading" />
          <asp:ListItem Value="grid" Text="Grid" />
        </asp:DropDownList>
      </td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_txtThumbnailHeight" Text="Thumbnail height" /></td>
      <td>
        <asp:TextBox ID="_txtThumbnailHeight" runat="server" />
        <asp:RequiredFieldValidator runat="server" ControlToValidate="_txtThumbnailHeight" ErrorMessage="Please enter a whole number" Display="Dynamic" />
        <asp:CompareValidator runat="server" ControlToValidate="_txtThumbnailHeight" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Please enter a whole number" Display="Dynamic" />
      </td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_txtThumbnailWidth" Text="Thumbnail width" /></td>
      <td>
        <asp:TextBox ID="_txtThumbnailWidth" runat="server" />
        <asp:RequiredFieldValidator runat="server" ControlToValidate="_txtThumbnailWidth" ErrorMessage="Please enter a whole number" Display="Dynamic" />
        <asp:CompareValidator runat="server" ControlToValidate="_txtThumbnailWidth" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Please enter a whole number" Display="Dynamic" />
      </td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_txtBorderHeight" Text="Thumbnail border height" /></td>
      <td>
        <asp:TextBox ID="_txtBorderHeight" runat="server" />
        <asp:RequiredFieldValidator runat="server" ControlToValidate="_txtBorderHeight" ErrorMessage="Please enter a whole number" Display="Dynamic" />
        <asp:CompareValidator runat="server" ControlToValidate="_txtBorderHeight" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Please enter a whole number" Display="Dynamic" />
      </td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_txtBorderWidth" Text="Thumbnail border width" /></td>
      <td>
        <asp:TextBox ID="_txtBorderWidth" runat="server" />
        <asp:RequiredFieldValidator runat="server" ControlToValidate="_txtBorderWidth" ErrorMessage="Please enter a whole number" Display="Dynamic" />
        <asp:CompareValidator runat="server" ControlToValidate="_txtBorderWidth" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Please enter a whole number" Display="Dynamic" />
      </td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_ddlDisplayTransition" Text="Thumbnail display transition" /></td>
      <td>
        <asp:DropDownList ID="_ddlDisplayTransition" runat="server">
          <asp:ListItem Value="none" Text="None" />
          <asp:ListItem Value="fadeIn" Text="Fade in" />
          <asp:ListItem Value="slideUp" Text="Slide up" />
          <asp:ListItem Value="slideDown" Text="Slide down" />
          <asp:ListItem Value="slideUp2" Text="Slide up 2" />
          <asp:ListItem Value="slideDown2" Text="Slide down 2" />
          <asp:ListItem Value="slideLeft" Text="Slide left" />
          <asp:ListItem Value="slideRight" Text="Slide right" />
          <asp:ListItem Value="scaleUp" Text="Scale up" />
          <asp:ListItem Value="scaleDown" Text="Scale down" />
          <asp:ListItem Value="randomScale" Text="Random scale" />
          <asp:ListItem Value="flipUp" Text="Flip up" />
          <asp:ListItem Value="flipDown" Text="Flip down" />
          <asp:ListItem Value="imageSlideUp" Text="Image slide up" />
        </asp:DropDownList>
      </td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_txtthumbnailDisplayTransitionDuration" Text="Transition duration (ms)" /></td>
      <td>
        <asp:TextBox ID="_txtthumbnailDisplayTransitionDuration" runat="server" />
        <asp:RequiredFieldValidator runat="server" ControlToValidate="_txtthumbnailDisplayTransitionDuration" ErrorMessage="Please enter a whole number" Display="Dynamic" />
        <asp:CompareValidator runat="server" ControlToValidate="_txtthumbnailDisplayTransitionDuration" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Please enter a whole number" Display="Dynamic" />
      </td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_txtthumbnailDisplayInterval" Text="Interval between thumbnails (ms)" /></td>
      <td>
        <asp:TextBox ID="_txtthumbnailDisplayInterval" runat="server" />
        <asp:RequiredFieldValidator runat="server" ControlToValidate="_txtthumbnailDisplayInterval" ErrorMessage="Please enter a whole number" Display="Dynamic" />
        <asp:CompareValidator runat="server" ControlToValidate="_txtthumbnailDisplayInterval" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Please enter a whole number" Display="Dynamic" />
      </td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_chkDisplayLabel" Text="Display label" /></td>
      <td><asp:CheckBox ID="_chkDisplayLabel" runat="server" /></td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_ddlLabelPosition" Text="Label position" /></td>
      <td>
        <asp:DropDownList ID="_ddlLabelPosition" runat="server">
          <asp:ListItem Value="overImageOnBottom" Text="Over image, bottom" />
          <asp:ListItem Value="overImageOnMiddle" Text="Over image, middle" />
          <asp:ListItem Value="overImageOnTop" Text="Over image, top" />
          <asp:ListItem Value="onBottom" Text="Below image" />
        </asp:DropDownList>
      </td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_ddlLabelContentAlignement" Text="Label alignment" /></td>
      <td>
        <asp:DropDownList ID="_ddlLabelContentAlignement" runat="server">
          <asp:ListItem Value="center" Text="Center" />
          <asp:ListItem Value="left" Text="Left" />
          <asp:ListItem Value="right" Text="Right" />
        </asp:DropDownList>
      </td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_chkTitleMultiline" Text="Title on several lines" /></td>
      <td><asp:CheckBox ID="_chkTitleMultiline" runat="server" /></td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_chkDisplayDescription" Text="Display description" /></td>
      <td><asp:CheckBox ID="_chkDisplayDescription" runat="server" /></td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_chkDescriptionMultiline" Text="Description on several lines" /></td>
      <td><asp:CheckBox ID="_chkDescriptionMultiline" runat="server" /></td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_chkAllowHTMLmarkup" Text="Allow HTML in titles and descriptions" /></td>
      <td><asp:CheckBox ID="_chkAllowHTMLmarkup" runat="server" /></td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_chkBreadcrumbForNavigationInAlbums" Text="Display breadcrumb" /></td>
      <td><asp:CheckBox ID="_chkBreadcrumbForNavigationInAlbums" runat="server" /></td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_chkHideBreadcrumbOnTopNavigationLevel" Text="Hide breadcrumb on top level" /></td>
      <td><asp:CheckBox ID="_chkHideBreadcrumbOnTopNavigationLevel" runat="server" /></td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_chkBreadcrumbOnlyCurrentAlbumName" Text="Breadcrumb shows only the current album" /></td>
      <td><asp:CheckBox ID="_chkBreadcrumbOnlyCurrentAlbumName" runat="server" /></td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_ddlDisplayTagFilter" Text="Tag filter" /></td>
      <td>
        <asp:DropDownList ID="_ddlDisplayTagFilter" runat="server">
          <asp:ListItem Value="false" Text="No" />
          <asp:ListItem Value="true" Text="Yes" />
          <asp:ListItem Value="title" Text="Tags from title" />
          <asp:ListItem Value="description" Text="Tags from description" />
        </asp:DropDownList>
      </td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_chkDisplayThumbnailToNavigateUp" Text="Display a thumbnail to go up one level" /></td>
      <td><asp:CheckBox ID="_chkDisplayThumbnailToNavigateUp" runat="server" /></td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_ddlGalleryDisplayMode" Text="Gallery display mode" /></td>
      <td>
        <asp:DropDownList ID="_ddlGalleryDisplayMode" runat="server">
          <asp:ListItem Value="fullContent" Text="Full content" />
          <asp:ListItem Value="rows" Text="Rows" />
          <asp:ListItem Value="moreButton" Text="More button" />
          <asp:ListItem Value="pagination" Text="Pagination" />
        </asp:DropDownList>
      </td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_txtgalleryMaxRows" Text="Maximum rows" /></td>
      <td>
        <asp:TextBox ID="_txtgalleryMaxRows" runat="server" />
        <asp:RequiredFieldValidator runat="server" ControlToValidate="_txtgalleryMaxRows" ErrorMessage="Please enter a whole number" Display="Dynamic" />
        <asp:CompareValidator runat="server" ControlToValidate="_txtgalleryMaxRows" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Please enter a whole number" Display="Dynamic" />
      </td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_txtgalleryDisplayMoreStep" Text="Rows added by the More button" /></td>
      <td>
        <asp:TextBox ID="_txtgalleryDisplayMoreStep" runat="server" />
        <asp:RequiredFieldValidator runat="server" ControlToValidate="_txtgalleryDisplayMoreStep" ErrorMessage="Please enter a whole number" Display="Dynamic" />
        <asp:CompareValidator runat="server" ControlToValidate="_txtgalleryDisplayMoreStep" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Please enter a whole number" Display="Dynamic" />
      </td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_chkgalleryLastRowFull" Text="Show last row only when full" /></td>
      <td><asp:CheckBox ID="_chkgalleryLastRowFull" runat="server" /></td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_ddlgalleryPaginationMode" Text="Pagination mode" /></td>
      <td>
        <asp:DropDownList ID="_ddlgalleryPaginationMode" runat="server">
          <asp:ListItem Value="rectangles" Text="Rectangles" />
          <asp:ListItem Value="dots" Text="Dots" />
          <asp:ListItem Value="numbers" Text="Numbers" />
        </asp:DropDownList>
      </td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_ddlthumbnailAlignment" Text="Thumbnail alignment" /></td>
      <td>
        <asp:DropDownList ID="_ddlthumbnailAlignment" runat="server">
          <asp:ListItem Value="fillWidth" Text="Fill width" />
          <asp:ListItem Value="center" Text="Center" />
          <asp:ListItem Value="left" Text="Left" />
          <asp:ListItem Value="right" Text="Right" />
          <asp:ListItem Value="justified" Text="Justified" />
        </asp:DropDownList>
      </td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_ddlgallerySorting" Text="Sorting" /></td>
      <td>
        <asp:DropDownList ID="_ddlgallerySorting" runat="server">
          <asp:ListItem Value="" Text="None" />
          <asp:ListItem Value="titleAsc" Text="Title ascending" />
          <asp:ListItem Value="titleDesc" Text="Title descending" />
          <asp:ListItem Value="reversed" Text="Reversed" />
          <asp:ListItem Value="random" Text="Random" />
        </asp:DropDownList>
      </td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_txtgalleryMaxItems" Text="Maximum items per album (0 = all)" /></td>
      <td>
        <asp:TextBox ID="_txtgalleryMaxItems" runat="server" />
        <asp:RequiredFieldValidator runat="server" ControlToValidate="_txtgalleryMaxItems" ErrorMessage="Please enter a whole number" Display="Dynamic" />
        <asp:CompareValidator runat="server" ControlToValidate="_txtgalleryMaxItems" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Please enter a whole number" Display="Dynamic" />
      </td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_txtthumbnailGutterWidth" Text="Horizontal gap between thumbnails" /></td>
      <td>
        <asp:TextBox ID="_txtthumbnailGutterWidth" runat="server" />
        <asp:RequiredFieldValidator runat="server" ControlToValidate="_txtthumbnailGutterWidth" ErrorMessage="Please enter a whole number" Display="Dynamic" />
        <asp:CompareValidator runat="server" ControlToValidate="_txtthumbnailGutterWidth" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Please enter a whole number" Display="Dynamic" />
      </td>
    </tr>
    <tr>
      <td><asp:Label runat="server" AssociatedControlID="_txtthumbnailGutterHeight" Text="Vertical gap between thumbnails" /></td>
      <td>
        <asp:TextBox ID="_txtthumbnailGutterHeight" runat="server" />
        <asp:RequiredFieldValidator runat="server" ControlToValidate="_txtthumbnailGutterHeight" ErrorMessage="Please enter a whole number" Display="Dynamic" />
        <asp:CompareValidator runat="server" ControlToValidate="_txtthumbnailGutterHeight" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Please enter a whole number" Display="Dynamic" />
      </td>
    </tr>
    <tr>
      <td>Albums to show (none checked = all)</td>
      <td><asp:CheckBoxList ID="_chklstSelectedAlbums" runat="server" /></td>
    </tr>
  </table>
  <p>
    <asp:LinkButton ID="lnkSave" runat="server" OnClick="OnSaveButtonClick" Text="Save" />
    &nbsp;
    <asp:LinkButton ID="lnkReturn" runat="server" OnClick="OnReturnButtonClick" CausesValidation="false" Text="Return" />
  </p>
</div>
