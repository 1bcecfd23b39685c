/*
 * Moves the gallery's display settings between stored settings and the settings view's model, in
 * both directions. The constructor subscribes two handlers to the view's load and save events. The
 * load handler copies each known key that is present into the model, converting text to int or
 * bool where the property needs it. The save handler writes each model property back as a string
 * under the same key. Two default size values use GlobalSettingsController; everything else is
 * stored per module through ModuleId.
 */
using System;
using Fusion.PhotoAlbum.Components;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Framework;
using DotNetNuke.Security;
using DotNetNuke.Security.Roles;
using DotNetNuke.Web.Mvp;
using Fusion.PhotoAlbum.Presenters;
using Fusion.PhotoAlbum.Views;
using Fusion.PhotoAlbum.Models;


namespace Fusion.PhotoAlbum.Presenters
{
    /// <summary>
    /// Holds no state of its own besides the controller reference; all work happens inside the two
    /// event handlers wired up in the constructor.
    /// </summary>
    public class ModuleSettingsPresenter : ModulePresenter<IModuleSettingsView, ModuleSettingsModel>
    {
        /// <summary>
        /// Used only by the save handler; the load handler reads ModuleContext.Settings directly
        /// instead of going through this controller.
        /// </summary>
        private readonly IModuleController moduleController;

        public ModuleSettingsPresenter(IModuleSettingsView view) 
            : base(view)
        {
            // Resolved through ServiceLocator rather than constructed with new, with
            // ModuleController as the default implementation type.
            moduleController = ServiceLocator<IModuleController, ModuleController>.Instance;
            // The presenter never calls these handlers itself; they run only when the view raises
            // the matching event.
            View.LoadModuleSettings += OnLoadModuleSettings;
            View.SaveModuleSettings += OnSaveModuleSettings;
        }
        /// <summary>
        /// Writes every setting on each save, not just the ones that changed; only SelectedAlbums
        /// is skipped, and only when it is null, which leaves its stored value in place. Values are
        /// stored as text via ToString: a bool becomes "True" or "False" and an int such as 120
        /// becomes "120", which the load handler's Convert calls turn back into the same values. If
        /// one write throws, the writes after it do not happen.
        /// </summary>
        private void OnSaveModuleSettings()
        {

            // An empty album selection is written too, so clearing the selection erases the
            // previously stored list and the gallery shows every active album again.
            if (View.Model.SelectedAlbums != null)
            {
                // Keyed by the current ModuleId, so each module instance keeps its own album list.
                moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "SelectedAlbums",
                View.Model.SelectedAlbums.ToString());
            }

            // Unlike the other settings, these two are not tied to ModuleId; they are saved under
            // fixed names through GlobalSettingsController.
            GlobalSettingsController.SetSettingValue("Default_X_Size", View.Model.Default_X_Size.ToString());
            GlobalSettingsController.SetSettingValue("Default_Y_Size", View.Model.Default_Y_Size.ToString());

            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "GalleryLayout",
            View.Model.GalleryLayout.ToString());

            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "ThumbnailHeight",
            View.Model.ThumbnailHeight.ToString());

            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "ThumbnailWidth",
            View.Model.ThumbnailWidth.ToString());

            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "BorderHeight",
            View.Model.BorderHeight.ToString());

            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "BorderWidth",
            View.Model.BorderWidth.ToString());

            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "DisplayTransition",
            View.Model.DisplayTransition.ToString());

            // Several keys start with a lowercase letter to match the model property names; the
            // load handler looks them up with the same exact spelling, so renaming one side alone
            // orphans the stored value.
            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "thumbnailDisplayTransitionDuration",
            View.Model.thumbnailDisplayTransitionDuration.ToString());

            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "thumbnailDisplayInterval",
            View.Model.thumbnailDisplayInterval.ToString());

            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "DisplayLabel",
           View.Model.DisplayLabel.ToString());

            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "LabelPosition",
           View.Model.LabelPosition.ToString());

            // The key is spelled exactly as the property is; changing the string here without
            // changing it in the load handler means previously saved values are no longer found.
            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "LabelContentAlignement",
           View.Model.LabelContentAlignement.ToString());

            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "TitleMultiline",
           View.Model.TitleMultiline.ToString());

            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "DisplayDescription",
           View.Model.DisplayDescription.ToString());

            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "DescriptionMultiline",
           View.Model.DescriptionMultiline.ToString());

            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "AllowHTMLmarkup",
           View.Model.AllowHTMLmarkup.ToString());

            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "BreadcrumbForNavigationInAlbums",
           View.Model.BreadcrumbForNavigationInAlbums.ToString());

            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "HideBreadcrumbOnTopNavigationLevel",
           View.Model.HideBreadcrumbOnTopNavigationLevel.ToString());

            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "BreadcrumbOnlyCurrentAlbumName",
           View.Model.BreadcrumbOnlyCurrentAlbumName.ToString());

            // DisplayTagFilter is stored and loaded as plain text, unlike the other Display flags,
            // which are read back as booleans.
            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "DisplayTagFilter",
           View.Model.DisplayTagFilter.ToString());

            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "DisplayThumbnailToNavigateUp",
           View.Model.DisplayThumbnailToNavigateUp.ToString());

            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "GalleryDisplayMode",
           View.Model.GalleryDisplayMode.ToString());

            // The gallery paging and sizing values below are ints or strings on the model; each
            // one is written with its own independent call.
            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "galleryMaxRows",
           View.Model.galleryMaxRows.ToString());

            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "galleryDisplayMoreStep",
           View.Model.galleryDisplayMoreStep.ToString());

            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "galleryLastRowFull",
           View.Model.galleryLastRowFull.ToString());

            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "galleryPaginationMode",
           View.Model.galleryPaginationMode.ToString());

            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "thumbnailAlignment",
           View.Model.thumbnailAlignment.ToString());

            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "gallerySorting",
           View.Model.gallerySorting.ToString());

            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "galleryMaxItems",
           View.Model.galleryMaxItems.ToString());

            // The gutter sizes are saved last, and the load handler also reads them last.
            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "thumbnailGutterWidth",
           View.Model.thumbnailGutterWidth.ToString());

            moduleController.UpdateModuleSetting(ModuleContext.ModuleId, "thumbnailGutterHeight",
           View.Model.thumbnailGutterHeight.ToString());
        }


        /// <summary>
        /// Reads only the keys present in the module's settings; a missing key leaves the model
        /// property at whatever value it already had. The two global sizes are the exception: they
        /// are read unconditionally. A failed conversion throws and stops the remaining keys from
        /// loading.
        /// </summary>
        private void OnLoadModuleSettings()
        {
            if (ModuleContext.Settings.ContainsKey("SelectedAlbums"))
            {
                View.Model.SelectedAlbums = (ModuleContext.Settings["SelectedAlbums"]).ToString();
            }
            // Read without a presence check; Convert.ToInt32 turns a null result into 0, so an
            // unset global size loads as 0.
            View.Model.Default_X_Size = Convert.ToInt32(GlobalSettingsController.GetSettingValue("Default_X_Size"));
            View.Model.Default_Y_Size = Convert.ToInt32(GlobalSettingsController.GetSettingValue("Default_Y_Size"));
            if (ModuleContext.Settings.ContainsKey("GalleryLayout"))
            {
                // String settings are copied as-is with ToString, with no conversion that could
                // fail.
                View.Model.GalleryLayout = (ModuleContext.Settings["GalleryLayout"]).ToString();
            }

            if (ModuleContext.Settings.ContainsKey("ThumbnailHeight"))
            {
                // Parses the stored text with Convert.ToInt32: "120" becomes 120, while text that
                // is not a whole number throws FormatException.
                View.Model.ThumbnailHeight = Convert.ToInt32((ModuleContext.Settings["ThumbnailHeight"]).ToString());
            }

            if (ModuleContext.Settings.ContainsKey("ThumbnailWidth"))
            {
                View.Model.ThumbnailWidth = Convert.ToInt32((ModuleContext.Settings["ThumbnailWidth"]).ToString());
            }

            if (ModuleContext.Settings.ContainsKey("BorderHeight"))
            {
                View.Model.BorderHeight = Convert.ToInt32((ModuleContext.Settings["BorderHeight"]).ToString());
            }

            if (ModuleContext.Settings.ContainsKey("BorderWidth"))
            {
                View.Model.BorderWidth = Convert.ToInt32((ModuleContext.Settings["BorderWidth"]).ToString());
            }

            if (ModuleContext.Settings.ContainsKey("DisplayTransition"))
            {
                View.Model.DisplayTransition = (ModuleContext.Settings["DisplayTransition"]).ToString();
            }


            if (ModuleContext.Settings.ContainsKey("thumbnailDisplayTransitionDuration"))
            {
                // Duration and interval are read as ints, mirroring the ToString writes in the
                // save handler.
                View.Model.thumbnailDisplayTransitionDuration = Convert.ToInt32((ModuleContext.Settings["thumbnailDisplayTransitionDuration"]).ToString());
            }
            if (ModuleContext.Settings.ContainsKey("thumbnailDisplayInterval"))
            {
                View.Model.thumbnailDisplayInterval = Convert.ToInt32((ModuleContext.Settings["thumbnailDisplayInterval"]).ToString());
            }


            if (ModuleContext.Settings.ContainsKey("DisplayLabel"))
            {
                // Convert.ToBoolean accepts "True" or "False" in any letter case, which is the
                // form bool.ToString produced on save; other text such as "1" throws
                // FormatException.
                View.Model.DisplayLabel = Convert.ToBoolean((ModuleContext.Settings["DisplayLabel"]).ToString());
            }

            if (ModuleContext.Settings.ContainsKey("LabelPosition"))
            {
                View.Model.LabelPosition = (ModuleContext.Settings["LabelPosition"]).ToString();
            }

            if (ModuleContext.Settings.ContainsKey("LabelContentAlignement"))
            {
                View.Model.LabelContentAlignement = (ModuleContext.Settings["LabelContentAlignement"]).ToString();
            }

            if (ModuleContext.Settings.ContainsKey("TitleMultiline"))
            {
                View.Model.TitleMultiline = Convert.ToBoolean((ModuleContext.Settings["TitleMultiline"]).ToString());
            }

            if (ModuleContext.Settings.ContainsKey("DisplayDescription"))
            {
                View.Model.DisplayDescription = Convert.ToBoolean((ModuleContext.Settings["DisplayDescription"]).ToString());
            }

            if (ModuleContext.Settings.ContainsKey("DescriptionMultiline"))
            {
                View.Model.DescriptionMultiline = Convert.ToBoolean((ModuleContext.Settings["DescriptionMultiline"]).ToString());
            }

            if (ModuleContext.Settings.ContainsKey("AllowHTMLmarkup"))
            {
                View.Model.AllowHTMLmarkup = Convert.ToBoolean((ModuleContext.Settings["AllowHTMLmarkup"]).ToString());
            }

            if (ModuleContext.Settings.ContainsKey("BreadcrumbForNavigationInAlbums"))
            {
                View.Model.BreadcrumbForNavigationInAlbums = Convert.ToBoolean((ModuleContext.Settings["BreadcrumbForNavigationInAlbums"]).ToString());
            }

            if (ModuleContext.Settings.ContainsKey("HideBreadcrumbOnTopNavigationLevel"))
            {
                View.Model.HideBreadcrumbOnTopNavigationLevel = Convert.ToBoolean((ModuleContext.Settings["HideBreadcrumbOnTopNavigationLevel"]).ToString());
            }

            if (ModuleContext.Settings.ContainsKey("BreadcrumbOnlyCurrentAlbumName"))
            {
                View.Model.BreadcrumbOnlyCurrentAlbumName = Convert.ToBoolean((ModuleContext.Settings["BreadcrumbOnlyCurrentAlbumName"]).ToString());
            }

            if (ModuleContext.Settings.ContainsKey("DisplayTagFilter"))
            {
                // Kept as a string, matching how the save handler writes DisplayTagFilter.
                View.Model.DisplayTagFilter = (ModuleContext.Settings["DisplayTagFilter"]).ToString();
            }

            if (ModuleContext.Settings.ContainsKey("DisplayThumbnailToNavigateUp"))
            {
                View.Model.DisplayThumbnailToNavigateUp = Convert.ToBoolean((ModuleContext.Settings["DisplayThumbnailToNavigateUp"]).ToString());
            }

            if (ModuleContext.Settings.ContainsKey("GalleryDisplayMode"))
            {
                View.Model.GalleryDisplayMode = (ModuleContext.Settings["GalleryDisplayMode"]).ToString();
            }

            if (ModuleContext.Settings.ContainsKey("galleryMaxRows"))
            {
                // A stored "3" becomes 3 here; an empty stored value would throw rather than fall
                // back to the model's current value.
                View.Model.galleryMaxRows = Convert.ToInt32((ModuleContext.Settings["galleryMaxRows"]).ToString());
            }

            if (ModuleContext.Settings.ContainsKey("galleryDisplayMoreStep"))
            {
                View.Model.galleryDisplayMoreStep = Convert.ToInt32((ModuleContext.Settings["galleryDisplayMoreStep"]).ToString());
            }

            if (ModuleContext.Settings.ContainsKey("galleryLastRowFull"))
            {
                // Read back as a bool, like the other yes/no flags in this handler.
                View.Model.galleryLastRowFull = Convert.ToBoolean((ModuleContext.Settings["galleryLastRowFull"]).ToString());
            }

            if (ModuleContext.Settings.ContainsKey("galleryPaginationMode"))
            {
                View.Model.galleryPaginationMode = (ModuleContext.Settings["galleryPaginationMode"]).ToString();
            }

            if (ModuleContext.Settings.ContainsKey("thumbnailAlignment"))
            {
                View.Model.thumbnailAlignment = (ModuleContext.Settings["thumbnailAlignment"]).ToString();
            }

            if (ModuleContext.Settings.ContainsKey("gallerySorting"))
            {
                View.Model.gallerySorting = (ModuleContext.Settings["gallerySorting"]).ToString();
            }

            if (ModuleContext.Settings.ContainsKey("galleryMaxItems"))
            {
                // galleryMaxItems is parsed the same way as the other int settings, so it must
                // hold whole-number text.
                View.Model.galleryMaxItems = Convert.ToInt32((ModuleContext.Settings["galleryMaxItems"]).ToString());
            }

            // Gutter Settings
            if (ModuleContext.Settings.ContainsKey("thumbnailGutterWidth"))
            {
                // Both gutter sizes are handled independently, so either one can be present
                // without the other.
                View.Model.thumbnailGutterWidth = Convert.ToInt32((ModuleContext.Settings["thumbnailGutterWidth"]).ToString());
            }
            if (ModuleContext.Settings.ContainsKey("thumbnailGutterHeight"))
            {
                View.Model.thumbnailGutterHeight = Convert.ToInt32((ModuleContext.Settings["thumbnailGutterHeight"]).ToString());
            }

        }
    }
}
