<%@ Control Language="C#" AutoEventWireup="true" Inherits="Fusion.PhotoAlbum.Views.MainView" %>
<asp:Panel ID="_pnlTrial" runat="server" Visible="false" CssClass="fpa-trial">
  <asp:Literal ID="_litTrialInfo" runat="server" />
</asp:Panel>
<asp:Panel ID="_pnlContainer" runat="server" CssClass="fpa-container">
  <link rel="stylesheet" type="text/css" href="<%= ResolveUrl("~/DesktopModules/.Fusion.PhotoAlbum/js/nanogallery2/css/nanogallery2.woff.min.css") %>" />
  <script type="text/javascript" src="<%= ResolveUrl("~/DesktopModules/.Fusion.PhotoAlbum/js/nanogallery2/jquery.nanogallery2.min.js") %>"></script>
  <div id="ngal<%= ModuleContext.ModuleId %>"></div>
  <script type="text/javascript">
    jQuery(function ($) {
      $('#ngal<%= ModuleContext.ModuleId %>').nanogallery2({
        items: <asp:Literal ID="_litNGItems" runat="server" />,
        thumbnailWidth: <%= Model.GalleryLayout == "justified" ? "'auto'" : Model.ThumbnailWidth.ToString() %>,
        thumbnailHeight: <%= Model.GalleryLayout == "cascading" ? "'auto'" : Model.ThumbnailHeight.ToString() %>,
        thumbnailBorderHorizontal: <%= Model.BorderWidth %>,
        thumbnailBorderVertical: <%= Model.BorderHeight %>,
        thumbnailDisplayTransition: <%= System.Web.HttpUtility.JavaScriptStringEncode(Model.DisplayTransition, true) %>,
        thumbnailDisplayTransitionDuration: <%= Model.thumbnailDisplayTransitionDuration %>,
        thumbnailDisplayInterval: <%= Model.thumbnailDisplayInterval %>,
        thumbnailLabel: {
          display: <%= Model.DisplayLabel ? "true" : "false" %>,
          position: <%= System.Web.HttpUtility.JavaScriptStringEncode(Model.LabelPosition, true) %>,
          align: <%= System.Web.HttpUtility.JavaScriptStringEncode(Model.LabelContentAlignement, true) %>,
          titleMultiLine: <%= Model.TitleMultiline ? "true" : "false" %>,
          displayDescription: <%= Model.DisplayDescription ? "true" : "false" %>,
          descriptionMultiLine: <%= Model.DescriptionMultiline ? "true" : "false" %>
        },
        allowHTMLinData: <%= Model.AllowHTMLmarkup ? "true" : "false" %>,
        displayBreadcrumb: <%= Model.BreadcrumbForNavigationInAlbums ? "true" : "false" %>,
        breadcrumbAutoHideTopLevel: <%= Model.HideBreadcrumbOnTopNavigationLevel ? "true" : "false" %>,
        breadcrumbOnlyCurrentLevel: <%= Model.BreadcrumbOnlyCurrentAlbumName ? "true" : "false" %>,
        galleryFilterTags: <%= (Model.DisplayTagFilter == "true" || Model.DisplayTagFilter == "false") ? Model.DisplayTagFilter : System.Web.HttpUtility.JavaScriptStringEncode(Model.DisplayTagFilter, true) %>,
        thumbnailLevelUp: <%= Model.DisplayThumbnailToNavigateUp ? "true" : "false" %>,
        galleryDisplayMode: <%= System.Web.HttpUtility.JavaScriptStringEncode(Model.GalleryDisplayMode, true) %>,
        galleryMaxRows: <%= Model.galleryMaxRows %>,
        galleryDisplayMoreStep: <%= Model.galleryDisplayMoreStep %>,
        galleryLastRowFull: <%= Model.galleryLastRowFull ? "true" : "false" %>,
        galleryPaginationMode: <%= System.Web.HttpUtility.JavaScriptStringEncode(Model.galleryPaginationMode, true) %>,
        thumbnailAlignment: <%= System.Web.HttpUtility.JavaScriptStringEncode(Model.thumbnailAlignment, true) %>,
        gallerySorting: <%= System.Web.HttpUtility.JavaScriptStringEncode(Model.gallerySorting, true) %>,
        galleryMaxItems: <%= Model.galleryMaxItems %>,
        thumbnailGutterWidth: <%= Model.thumbnailGutterWidth %>,
        thumbnailGutterHeight: <%= Model.thumbnailGutterHeight %>
      });
    });
  </script>
</asp:Panel>
