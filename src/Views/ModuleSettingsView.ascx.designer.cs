namespace Fusion.PhotoAlbum.Views
{
  public partial class ModuleSettingsView
  {
    protected global::System.Web.UI.WebControls.TextBox _txtDefault_X_Size;
    protected global::System.Web.UI.WebControls.TextBox _txtDefault_Y_Size;
    protected global::System.Web.UI.WebControls.DropDownList _ddlGalleryLayout;
    protected global::System.Web.UI.WebControls.TextBox _txtThumbnailHeight;
    protected global::System.Web.UI.WebControls.TextBox _txtThumbnailWidth;
    protected global::System.Web.UI.WebControls.TextBox _txtBorderHeight;
    protected global::System.Web.UI.WebControls.TextBox _txtBorderWidth;
    protected global::System.Web.UI.WebControls.DropDownList _ddlDisplayTransition;
    protected global::System.Web.UI.WebControls.TextBox _txtthumbnailDisplayTransitionDuration;
    protected global::System.Web.UI.WebControls.TextBox _txtthumbnailDisplayInterval;
    protected global::System.Web.UI.WebControls.CheckBox _chkDisplayLabel;
    protected global::System.Web.UI.WebControls.DropDownList _ddlLabelPosition;
    protected global::System.Web.UI.WebControls.DropDownList _ddlLabelContentAlignement;
    protected global::System.Web.UI.WebControls.CheckBox _chkTitleMultiline;
    protected global::System.Web.UI.WebControls.CheckBox _chkDisplayDescription;
    protected global::System.Web.UI.WebControls.CheckBox _chkDescriptionMultiline;
    protected global::System.Web.UI.WebControls.CheckBox _chkAllowHTMLmarkup;
    protected global::System.Web.UI.WebControls.CheckBox _chkBreadcrumbForNavigationInAlbums;
    protected global::System.Web.UI.WebControls.CheckBox _chkHideBreadcrumbOnTopNavigationLevel;
    protected global::System.Web.UI.WebControls.CheckBox _chkBreadcrumbOnlyCurrentAlbumName;
    protected global::System.Web.UI.WebControls.DropDownList _ddlDisplayTagFilter;
    protected global::System.Web.UI.WebControls.CheckBox _chkDisplayThumbnailToNavigateUp;
    protected global::System.Web.UI.WebControls.DropDownList _ddlGalleryDisplayMode;
    protected global::System.Web.UI.WebControls.TextBox _txtgalleryMaxRows;
    protected global::System.Web.UI.WebControls.TextBox _txtgalleryDisplayMoreStep;
    protected global::System.Web.UI.WebControls.CheckBox _chkgalleryLastRowFull;
    protected global::System.Web.UI.WebControls.DropDownList _ddlgalleryPaginationMode;
    protected global::System.Web.UI.WebControls.DropDownList _ddlthumbnailAlignment;
    protected global::System.Web.UI.WebControls.DropDownList _ddlgallerySorting;
    protected global::System.Web.UI.WebControls.TextBox _txtgalleryMaxItems;
    protected global::System.Web.UI.WebControls.TextBox _txtthumbnailGutterWidth;
    protected global::System.Web.UI.WebControls.TextBox _txtthumbnailGutterHeight;
    protected global::System.Web.UI.WebControls.CheckBoxList _chklstSelectedAlbums;
    protected global::System.Web.UI.WebControls.LinkButton lnkSave;
    protected global::Fusion.PhotoAlbum.Views.UserControls.FPALicense _ctlFPALicense;
    protected global::System.Web.UI.WebControls.HiddenField selected_tab;
  }
}
