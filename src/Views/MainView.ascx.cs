/*
 * Renders the photo album front end. Each load registers client script support and runs an
 * evaluation check that can hide the gallery. Otherwise it writes the active albums that pass the
 * selection filter, each followed by its photos, into a literal as a script array. Albums are
 * numbered by display position so photo entries can point back to their album. The action menu
 * offers one entry that opens the settings control.
 */
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.UI.Skins;
using DotNetNuke.UI.Skins.Controls;
using DotNetNuke.Web.Mvp;
using Fusion.PhotoAlbum.Components;
using Fusion.PhotoAlbum.Components.Licensing;
using Fusion.PhotoAlbum.Components.Nanogallery;
using Fusion.PhotoAlbum.Entities;
using Fusion.PhotoAlbum.Models;
using Fusion.PhotoAlbum.Presenters;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using WebFormsMvp;

namespace Fusion.PhotoAlbum.Views
{
  [PresenterBinding(typeof(MainViewPresenter))]
  public partial class MainView : ModuleView<MainViewModel>, IMainView, IActionable
  {
    /// <summary>
    /// Protected so the control's markup can read the virtual form of the thumbnails path returned
    /// by Utils.
    /// </summary>
    protected string ItemsBaseUrl
    {
      get
      {
        return Utils.GetVirtualPath(Utils.ReturnPhotoThumbnailsImagePath(2));
      }
    }

    public ModuleActionCollection ModuleActions
    {
      get { return GetModuleActions(); }
    }

    /// <summary>
    /// Scripts are requested before the check, so they are registered even when the gallery is
    /// hidden. Any exception from the check or the binding is logged and shown as a red module
    /// message.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
      try
      {
        DotNetNuke.Framework.JavaScriptLibraries.JavaScript.RequestRegistration(DotNetNuke.Framework.JavaScriptLibraries.CommonJs.jQuery);
        DotNetNuke.Framework.JavaScriptLibraries.JavaScript.RequestRegistration(DotNetNuke.Framework.JavaScriptLibraries.CommonJs.Knockout);
        DotNetNuke.Framework.ServiceLocator<DotNetNuke.Framework.IServicesFramework, DotNetNuke.Framework.ServicesFramework>.Instance.RequestAjaxScriptSupport();
        DotNetNuke.Framework.ServiceLocator<DotNetNuke.Framework.IServicesFramework, DotNetNuke.Framework.ServicesFramework>.Instance.RequestAjaxAntiForgerySupport();

        // A false result hides the whole container and skips every repository read.
        if (!checkLicense())
        {
          _pnlContainer.Visible = false;
          return;
        }

        bindNGAlbums();

      }
      catch (Exception exc)
      {
        Exceptions.LogException(exc);
        Skin.AddModuleMessage(this, exc.Message, ModuleMessage.ModuleMessageType.RedError);
      }
    }

    /// <summary>
    /// Each kept album yields one album entry, then its photo entries. Every entry ends with a
    /// comma and a line break. Strings pass through JavaScriptStringEncode because they sit inside
    /// single quotes.
    /// </summary>
    private void bindNGAlbums()
    {
      PhotoAlbumRepository photoAlbumRepository = new PhotoAlbumRepository();
      PhotoRepository photoRepository = new PhotoRepository();

      var albums = photoAlbumRepository.GetItems();
      List<NGItem> ngItems = new List<NGItem>();
      string ngItemsAppender = string.Empty;
      // Counts only albums actually emitted, starting at 1, so skipped or inactive albums leave no
      // gap in album IDs.
      int albumPosition = 1;

      // filter albums
      string[] selectedAlbums = null;
      // Empty or null means no filter. For example, "3,7," splits into "3", "7" and "", so only
      // albums 3 and 7 match, since the empty piece equals no AlbumId string.
      if (!string.IsNullOrEmpty(Model.SelectedAlbums))
      {
        selectedAlbums = Model.SelectedAlbums.Split(',');
      }

      foreach (var item in albums)
      {
        if ((selectedAlbums == null) || (selectedAlbums.Any(x => x == item.AlbumId.ToString())))
        {
          if (item.IsActive)
          {
            NGItem ngAlbum = new NGItem();
            ngAlbum.src = item.PathFilename;
            ngAlbum.srct = item.PathThumbFilename;
            ngAlbum.kind = "album";
            ngAlbum.title = item.AlbumName;
            ngAlbum.ID = item.AlbumId;
            ngItems.Add(ngAlbum);

            ngItemsAppender += string.Format("{{ src: '{0}', srct: '{1}', title: '{2}', ID: {3}, kind: 'album' }},\r\n",
              System.Web.HttpUtility.JavaScriptStringEncode(item.PathFilename),
              System.Web.HttpUtility.JavaScriptStringEncode(item.PathThumbFilename),
              System.Web.HttpUtility.JavaScriptStringEncode(item.AlbumName),
              albumPosition);

            // Sorted by FileId so the position-based photo IDs follow file order.
            var photos = photoRepository.GetAll(0, "DATA", 1000, "", "", "LIKE", "", item.AlbumId).ToList().OrderBy(x => x.FileId);

            // Photo IDs in the emitted script are derived from the album's position, not from
            // FileId. For example, the second album shown gets photos 2000, 2001, 2002 and so on,
            // each paired with albumID 2; an album reads at most 1000 photos, so they stay below
            // the next album's.
            int photoId = albumPosition * 1000;
            foreach (PhotoInfo photo in photos)
            {
              NGItem ngPhoto = new NGItem();
              ngPhoto.src = photo.Filename;
              ngPhoto.srct = photo.ThumbFilename;
              ngPhoto.kind = "photo";
              ngPhoto.title = photo.Title;
              ngPhoto.ID = photo.FileId;
              ngPhoto.albumID = photo.AlbumId;
              ngItems.Add(ngPhoto);

              ngItemsAppender += string.Format("\t\t{{ src: '{0}', srct: '{1}', title: '{2}', ID: {3}, albumID: {4}, description: '{5}' }},\r\n",
                System.Web.HttpUtility.JavaScriptStringEncode(photo.PathFilename),
                System.Web.HttpUtility.JavaScriptStringEncode(photo.PathThumbFilename),
                System.Web.HttpUtility.JavaScriptStringEncode(photo.Title),
                photoId,
                albumPosition,
                System.Web.HttpUtility.JavaScriptStringEncode(photo.Description));
              photoId += 1;
            }
            albumPosition++;
          }
        }
      }

      JsonSerializerSettings JSSettings = new JsonSerializerSettings();
      JSSettings.NullValueHandling = NullValueHandling.Ignore;
      string json_ngItems = JsonConvert.SerializeObject(ngItems, Newtonsoft.Json.Formatting.Indented, JSSettings);
      // The literal renders the hand-built text verbatim; with no kept albums it is just the
      // brackets around an empty line.
      _litNGItems.Text = "[\r\n" + ngItemsAppender + "\r\n]";
    }

    /// <summary>
    /// GetNextActionID keeps the ID unique among this module's actions, and EditUrl targets the
    /// control registered under the key ModuleSettings.
    /// </summary>
    private ModuleActionCollection GetModuleActions()
    {
      var Actions = new ModuleActionCollection();
      Actions.Add(GetModuleSettingsAction(ModuleContext.GetNextActionID(), ModuleContext.EditUrl("ModuleSettings"), "Module Settings"));
      return Actions;
    }

    /// <summary>
    /// The Edit access level limits the action to users who can edit the module.
    /// </summary>
    public static ModuleAction GetModuleSettingsAction(int actionId, string url, string actionName)
    {
      return new ModuleAction(actionId, actionName, "ContentOptions.Action", string.Empty, "edit.gif", url, string.Empty, false, DotNetNuke.Security.SecurityAccessLevel.Edit, true, false);
    }

    /// <summary>
    /// Returns true when a domain is registered or while the evaluation for the request host is
    /// still running, and false once it has expired. In both unregistered cases, the trial panel
    /// shows a message naming the alias taken from the request URL.
    /// </summary>
    private bool checkLicense()
    {
      bool blockLaunch = false;

      string URL = LicenseUtilsConfig.ReturnAliasFromUrl(Request.Url.AbsoluteUri, Request.Url.Scheme, true);
      if (!LicenseTools.IsAnyDomainRegistered())
      {
        if (LicenseTools.IsEvaluationExpired(Request.Url.Host))
        {
          _litTrialInfo.Text = $"Evaluation has expired for domain: {URL}";
          blockLaunch = false;
        }
        else
        {
          _litTrialInfo.Text = $"Your evaluation will expire in {LicenseTools.ReturnEvaluationDaysLeft(Request.Url.Host)} days for domain: {URL}";
          blockLaunch = true;
        }

        _pnlTrial.Visible = true;
        return blockLaunch;
      }
      return true; //no license problem found
    }
  }
}
