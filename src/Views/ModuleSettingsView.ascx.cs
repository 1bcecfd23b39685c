/*
 * Edits the gallery's module settings through a bound presenter that does the loading and saving.
 * On the first request it raises LoadModuleSettings so the presenter fills Model, lists the active
 * albums, then copies each model value into its text box, check box or drop-down. Saving reverses
 * that copy, joins the checked album IDs into one string, raises SaveModuleSettings and redirects
 * back to the page. The license control receives the module configuration on every request.
 */
using DotNetNuke.Framework;
using DotNetNuke.Framework.JavaScriptLibraries;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.UI.Skins;
using DotNetNuke.Web.Mvp;
using Fusion.PhotoAlbum.Components;
using Fusion.PhotoAlbum.Models;
using Fusion.PhotoAlbum.Presenters;
using System;
using System.Linq;
using WebFormsMvp;
using System.Collections.Generic;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Services.Localization;
using DotNetNuke.Common;
using DotNetNuke.UI.Skins.Controls;

namespace Fusion.PhotoAlbum.Views
{
  [PresenterBinding(typeof(ModuleSettingsPresenter))]
  public partial class ModuleSettingsView : ModuleView<ModuleSettingsModel>, IModuleSettingsView
  {
    #region IModuleSettingsView Members

    /// <summary>
    /// Raised only after every Model field has been filled from the form. It is invoked without a
    /// null check, so the presenter must have subscribed.
    /// </summary>
    public event Action SaveModuleSettings;

    /// <summary>
    /// Raised before any control reads Model, so Model must be populated by the time the call
    /// returns. Like the save event, it needs a subscriber.
    /// </summary>
    public event Action LoadModuleSettings;

    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
      JavaScript.RequestRegistration(CommonJs.jQuery);
      JavaScript.RequestRegistration(CommonJs.Knockout);
      ServicesFramework.Instance.RequestAjaxScriptSupport();
      ServicesFramework.Instance.RequestAjaxAntiForgerySupport();

      // Assigned ahead of the postback branch, so the license control gets the configuration on
      // every request, not only the first.
      _ctlFPALicense.ModuleConfiguration = this.ModuleContext.Configuration;

      // Controls are filled only on the first request. On postback they carry the posted values,
      // and refilling them would overwrite the user's edits before the save handler reads them.
      if (!Page.IsPostBack)
      {
        LoadModuleSettings();
        // The albums must be listed before the stored selection is applied below, since checking
        // works only on items already present.
        bindAlbums(_chklstSelectedAlbums);

        _txtDefault_X_Size.Text = Model.Default_X_Size.ToString();
        _txtDefault_Y_Size.Text = Model.Default_Y_Size.ToString();
        Utils.ddlSelectItem(_ddlGalleryLayout, Model.GalleryLayout);
        _txtThumbnailHeight.Text = Model.ThumbnailHeight.ToString();
        _txtThumbnailWidth.Text = Model.ThumbnailWidth.ToString();
        _txtBorderHeight.Text = Model.BorderHeight.ToString();
        _txtBorderWidth.Text = Model.BorderWidth.ToString();
        Utils.ddlSelectItem(_ddlDisplayTransition, Model.DisplayTransition);
        _txtthumbnailDisplayTransitionDuration.Text = Model.thumbnailDisplayTransitionDuration.ToString();
        _txtthumbnailDisplayInterval.Text = Model.thumbnailDisplayInterval.ToString();

        _chkDisplayLabel.Checked = Model.DisplayLabel;
        Utils.ddlSelectItem(_ddlLabelPosition, Model.LabelPosition);
        Utils.ddlSelectItem(_ddlLabelContentAlignement, Model.LabelContentAlignement);
        _chkTitleMultiline.Checked = Model.TitleMultiline;
        _chkDisplayDescription.Checked = Model.DisplayDescription;
        _chkDescriptionMultiline.Checked = Model.DescriptionMultiline;
        _chkAllowHTMLmarkup.Checked = Model.AllowHTMLmarkup;

        _chkBreadcrumbForNavigationInAlbums.Checked = Model.BreadcrumbForNavigationInAlbums;
        _chkHideBreadcrumbOnTopNavigationLevel.Checked = Model.HideBreadcrumbOnTopNavigationLevel;
        _chkBreadcrumbOnlyCurrentAlbumName.Checked = Model.BreadcrumbOnlyCurrentAlbumName;
        Utils.ddlSelectItem(_ddlDisplayTagFilter, Model.DisplayTagFilter);
        _chkDisplayThumbnailToNavigateUp.Checked = Model.DisplayThumbnailToNavigateUp;

        Utils.ddlSelectItem(_ddlGalleryDisplayMode, Model.GalleryDisplayMode);
        _txtgalleryMaxRows.Text = Model.galleryMaxRows.ToString();
        _txtgalleryDisplayMoreStep.Text = Model.galleryDisplayMoreStep.ToString();
        _chkgalleryLastRowFull.Checked = Model.galleryLastRowFull;
        Utils.ddlSelectItem(_ddlgalleryPaginationMode, Model.galleryPaginationMode);
        Utils.ddlSelectItem(_ddlthumbnailAlignment, Model.thumbnailAlignment);

        Utils.ddlSelectItem(_ddlgallerySorting, Model.gallerySorting);
        _txtgalleryMaxItems.Text = Model.galleryMaxItems.ToString();
        _txtthumbnailGutterWidth.Text = Model.thumbnailGutterWidth.ToString();
        _txtthumbnailGutterHeight.Text = Model.thumbnailGutterHeight.ToString();

        // The stored value is the comma-terminated list written by the save handler. The selection
        // is cleared first so that only the stored IDs end up checked.
        if (!string.IsNullOrEmpty(Model.SelectedAlbums))
        {
          _chklstSelectedAlbums.ClearSelection();

          for (int i = 0; i < Model.SelectedAlbums.Split(',').Length; i++)
          {
            Utils.CheckListBoxMultiselect(_chklstSelectedAlbums, Model.SelectedAlbums.Split(',')[i]);
          }
        }

        // Runs after the controls are set and evaluates any binding expressions in the markup.
        DataBind();
      }
      else
      {
        // BindModel has no body, so a postback leaves Model untouched until the save handler
        // copies the controls into it.
        BindModel();
      }
    }

    /// <summary>
    /// Stops when any page validator fails. Convert.ToInt32 throws FormatException on empty or
    /// non-numeric text and OverflowException beyond the Int32 range, so the numeric boxes depend
    /// on the validators passing.
    /// </summary>
    protected void OnSaveButtonClick(object sender, EventArgs eventArgs)
    {
      if (!Page.IsValid)
      {
        return;
      }

      Model.Default_X_Size = Convert.ToInt32(_txtDefault_X_Size.Text);
      Model.Default_Y_Size = Convert.ToInt32(_txtDefault_Y_Size.Text);
      Model.GalleryLayout = _ddlGalleryLayout.SelectedValue;
      Model.ThumbnailHeight = Convert.ToInt32(_txtThumbnailHeight.Text);
      Model.ThumbnailWidth = Convert.ToInt32(_txtThumbnailWidth.Text);
      Model.BorderHeight = Convert.ToInt32(_txtBorderHeight.Text);
      Model.BorderWidth = Convert.ToInt32(_txtBorderWidth.Text);
      Model.DisplayTransition = _ddlDisplayTransition.SelectedValue;
      Model.thumbnailDisplayTransitionDuration = Convert.ToInt32(_txtthumbnailDisplayTransitionDuration.Text);
      Model.thumbnailDisplayInterval = Convert.ToInt32(_txtthumbnailDisplayInterval.Text);

      Model.DisplayLabel = _chkDisplayLabel.Checked;
      Model.LabelPosition = _ddlLabelPosition.SelectedValue;
      Model.LabelContentAlignement = _ddlLabelContentAlignement.SelectedValue;
      Model.TitleMultiline = _chkTitleMultiline.Checked;
      Model.DisplayDescription = _chkDisplayDescription.Checked;
      Model.DescriptionMultiline = _chkDescriptionMultiline.Checked;
      Model.AllowHTMLmarkup = _chkAllowHTMLmarkup.Checked;
      Model.BreadcrumbForNavigationInAlbums = _chkBreadcrumbForNavigationInAlbums.Checked;
      Model.HideBreadcrumbOnTopNavigationLevel = _chkHideBreadcrumbOnTopNavigationLevel.Checked;
      Model.BreadcrumbOnlyCurrentAlbumName = _chkBreadcrumbOnlyCurrentAlbumName.Checked;
      Model.DisplayTagFilter = _ddlDisplayTagFilter.SelectedValue;
      Model.DisplayThumbnailToNavigateUp = _chkDisplayThumbnailToNavigateUp.Checked;

      Model.GalleryDisplayMode = _ddlGalleryDisplayMode.SelectedValue;
      Model.galleryMaxRows = Convert.ToInt32(_txtgalleryMaxRows.Text);
      Model.galleryDisplayMoreStep = Convert.ToInt32(_txtgalleryDisplayMoreStep.Text);
      Model.galleryLastRowFull = _chkgalleryLastRowFull.Checked;
      Model.galleryPaginationMode = _ddlgalleryPaginationMode.SelectedValue;
      Model.thumbnailAlignment = _ddlthumbnailAlignment.SelectedValue;
      Model.gallerySorting = _ddlgallerySorting.SelectedValue;
      Model.galleryMaxItems = Convert.ToInt32(_txtgalleryMaxItems.Text);
      Model.thumbnailGutterWidth = Convert.ToInt32(_txtthumbnailGutterWidth.Text);
      Model.thumbnailGutterHeight = Convert.ToInt32(_txtthumbnailGutterHeight.Text);

      // Each checked item adds its ID and a comma; for example, checking albums 3 and 7 stores
      // "3,7,". Nothing checked stores an empty string, which the main view treats as no filter,
      // showing every active album.
      string selectedAlbumsConcat = "";
      foreach (System.Web.UI.WebControls.ListItem item in _chklstSelectedAlbums.Items)
      {
        if (item.Selected)
        {
          selectedAlbumsConcat += item.Value + ",";
        }
      }
      Model.SelectedAlbums = selectedAlbumsConcat;

      SaveModuleSettings();

      // Response.Redirect ends the request, so the user returns to the module's page instead of
      // seeing the form again.
      Response.Redirect(DotNetNuke.Common.Globals.NavigateURL());
    }

    /// <summary>
    /// Leaves without raising SaveModuleSettings, so any edits are discarded.
    /// </summary>
    protected void OnReturnButtonClick(object sender, EventArgs eventArgs)
    {
      Response.Redirect(DotNetNuke.Common.Globals.NavigateURL());
    }

    protected void BindModel()
    {
    }

    /// <summary>
    /// Item values are AlbumId strings, the same form the main view compares against the stored
    /// selection. The list is cleared first so repeated calls do not duplicate items. Only active
    /// albums are added, sorted by name.
    /// </summary>
    private void bindAlbums(System.Web.UI.WebControls.CheckBoxList chk)
    {
      chk.Items.Clear();
      PhotoAlbumRepository photoAlbumRepository = new PhotoAlbumRepository();
      IEnumerable<Entities.PhotoAlbumInfo> albums = photoAlbumRepository.GetItems();
      foreach (var item in albums.OrderBy(x => x.AlbumName))
      {
        if (item.IsActive)
        {
          chk.Items.Add(new System.Web.UI.WebControls.ListItem(item.AlbumName, item.AlbumId.ToString()));
        }
      }
    }
  }
}
