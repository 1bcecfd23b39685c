/*
 * Fills the main view's model when the module initializes. It first copies the module instance's
 * SelectedAlbums, then always reads the two backend size settings from the global settings. It
 * then walks the remaining per-instance keys in Consts. Each key present in ModuleContext.Settings
 * replaces the constructor default on View.Model, converted to int or bool where the property
 * needs it, while absent keys leave the default in place. Nothing is checked beyond what Convert
 * throws, so the first value that fails to convert ends OnInit with earlier properties already
 * assigned.
 */
using DotNetNuke.Web.Mvp;
using Fusion.PhotoAlbum.Views;
using Fusion.PhotoAlbum.Models;
using Fusion.PhotoAlbum.Components;

namespace Fusion.PhotoAlbum.Presenters
{
    /// <summary>
    /// Binds the DNN MVP module base to IMainView and MainViewModel; View and ModuleContext come
    /// from that base, and the model is reached through View.Model.
    /// </summary>
    public class MainViewPresenter : ModulePresenter<IMainView, MainViewModel>
    {
        /// <summary>
        /// Only hands the view to the base presenter; all the work happens in OnInit.
        /// </summary>
        public MainViewPresenter(IMainView view) : base(view) { }

        /// <summary>
        /// Each block follows the same pattern: test the key with ContainsKey, read the value, call
        /// ToString, then convert if needed. A key that is present with a null value fails at
        /// ToString with a NullReferenceException.
        /// </summary>
        protected override void OnInit()
        {
          
            // Copied as text with no parsing; when the key is absent, the model keeps
            // SelectedAlbums null.
            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_SelectedAlbums))
            {
                View.Model.SelectedAlbums = ModuleContext.Settings[Consts._c_Sett_SelectedAlbums].ToString();
            }

            // Unlike the instance settings, these are read without a presence check.
            // Convert.ToInt32 turns a null value into 0 and throws FormatException on non-integer
            // text such as "420px".
            View.Model.Default_X_Size = System.Convert.ToInt32(GlobalSettingsController.GetSettingValue(Consts._c_Sett_Default_X_Size));
            View.Model.Default_Y_Size = System.Convert.ToInt32(GlobalSettingsController.GetSettingValue(Consts._c_Sett_Default_Y_Size));

            // Layout text is passed through as stored; no list of allowed layouts is checked here.
            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_GalleryLayout)) 
            {
                View.Model.GalleryLayout = ModuleContext.Settings[Consts._c_Sett_GalleryLayout].ToString();
            }
            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_ThumbnailHeight))
            {
                // A stored "250" becomes 250. An empty string or "250.5" throws FormatException,
                // and a number beyond the Int32 range throws OverflowException.
                View.Model.ThumbnailHeight = System.Convert.ToInt32(ModuleContext.Settings[Consts._c_Sett_ThumbnailHeight].ToString());
            }
            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_ThumbnailWidth))
            {
                View.Model.ThumbnailWidth = System.Convert.ToInt32(ModuleContext.Settings[Consts._c_Sett_ThumbnailWidth].ToString());
            }

            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_BorderHeight))
            {
                View.Model.BorderHeight = System.Convert.ToInt32(ModuleContext.Settings[Consts._c_Sett_BorderHeight].ToString());
            }
            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_BorderWidth))
            {
                View.Model.BorderWidth = System.Convert.ToInt32(ModuleContext.Settings[Consts._c_Sett_BorderWidth].ToString());
            }
            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_DisplayTransition))
            {
                // Transition names stay text, so an unknown name reaches the view unchanged.
                View.Model.DisplayTransition = ModuleContext.Settings[Consts._c_Sett_DisplayTransition].ToString();
            }

            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_thumbnailDisplayTransitionDuration))
            {
                // Duration and interval are taken as integers with no range check, so 0 or
                // negative values pass through.
                View.Model.thumbnailDisplayTransitionDuration = System.Convert.ToInt32(ModuleContext.Settings[Consts._c_Sett_thumbnailDisplayTransitionDuration].ToString());
            }
            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_thumbnailDisplayInterval))
            {
                View.Model.thumbnailDisplayInterval = System.Convert.ToInt32(ModuleContext.Settings[Consts._c_Sett_thumbnailDisplayInterval].ToString());
            }

            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_DisplayLabel))
            {
                // Convert.ToBoolean on text accepts "true" or "false" in any letter case and
                // ignores surrounding spaces; "1", "yes" or an empty string throws
                // FormatException.
                View.Model.DisplayLabel = System.Convert.ToBoolean(ModuleContext.Settings[Consts._c_Sett_DisplayLabel].ToString());
            }
            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_LabelPosition))
            {
                View.Model.LabelPosition = ModuleContext.Settings[Consts._c_Sett_LabelPosition].ToString();
            }
            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_LabelContentAlignement))
            {
                View.Model.LabelContentAlignement = ModuleContext.Settings[Consts._c_Sett_LabelContentAlignement].ToString();
            }
            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_TitleMultiline))
            {
                View.Model.TitleMultiline = System.Convert.ToBoolean(ModuleContext.Settings[Consts._c_Sett_TitleMultiline].ToString());
            }
            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_DisplayDescription))
            {
                View.Model.DisplayDescription = System.Convert.ToBoolean(ModuleContext.Settings[Consts._c_Sett_DisplayDescription].ToString());
            }
            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_DescriptionMultiline))
            {
                View.Model.DescriptionMultiline = System.Convert.ToBoolean(ModuleContext.Settings[Consts._c_Sett_DescriptionMultiline].ToString());
            }
            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_AllowHTMLmarkup))
            {
                View.Model.AllowHTMLmarkup = System.Convert.ToBoolean(ModuleContext.Settings[Consts._c_Sett_AllowHTMLmarkup].ToString());
            }
            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_BreadcrumbForNavigationInAlbums))
            {
                View.Model.BreadcrumbForNavigationInAlbums = System.Convert.ToBoolean(ModuleContext.Settings[Consts._c_Sett_BreadcrumbForNavigationInAlbums].ToString());
            }
            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_HideBreadcrumbOnTopNavigationLevel))
            {
                View.Model.HideBreadcrumbOnTopNavigationLevel = System.Convert.ToBoolean(ModuleContext.Settings[Consts._c_Sett_HideBreadcrumbOnTopNavigationLevel].ToString());
            }
            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_BreadcrumbOnlyCurrentAlbumName))
            {
                View.Model.BreadcrumbOnlyCurrentAlbumName = System.Convert.ToBoolean(ModuleContext.Settings[Consts._c_Sett_BreadcrumbOnlyCurrentAlbumName].ToString());
            }
            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_DisplayTagFilter))
            {
                // Unlike the other display flags, this one is copied as text, so a stored "True"
                // arrives as the string "True", not as a bool.
                View.Model.DisplayTagFilter = ModuleContext.Settings[Consts._c_Sett_DisplayTagFilter].ToString();
            }
            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_DisplayThumbnailToNavigateUp))
            {
                View.Model.DisplayThumbnailToNavigateUp = System.Convert.ToBoolean(ModuleContext.Settings[Consts._c_Sett_DisplayThumbnailToNavigateUp].ToString());
            }
            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_GalleryDisplayMode))
            {
                View.Model.GalleryDisplayMode = ModuleContext.Settings[Consts._c_Sett_GalleryDisplayMode].ToString();
            }
            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_galleryMaxRows))
            {
                // Row count and display-more step are integers; a stored 0 replaces the default 2.
                View.Model.galleryMaxRows = System.Convert.ToInt32(ModuleContext.Settings[Consts._c_Sett_galleryMaxRows].ToString());
            }
            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_galleryDisplayMoreStep))
            {
                View.Model.galleryDisplayMoreStep = System.Convert.ToInt32(ModuleContext.Settings[Consts._c_Sett_galleryDisplayMoreStep].ToString());
            }
            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_galleryLastRowFull))
            {
                // Uses the same bool parsing as DisplayLabel.
                View.Model.galleryLastRowFull = System.Convert.ToBoolean(ModuleContext.Settings[Consts._c_Sett_galleryLastRowFull].ToString());
            }
            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_galleryPaginationMode))
            {
                View.Model.galleryPaginationMode = ModuleContext.Settings[Consts._c_Sett_galleryPaginationMode].ToString();
            }
            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_thumbnailAlignment))
            {
                View.Model.thumbnailAlignment = ModuleContext.Settings[Consts._c_Sett_thumbnailAlignment].ToString();
            }
            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_gallerySorting))
            {
                // Sorting text is copied unchanged, including an empty string.
                View.Model.gallerySorting = ModuleContext.Settings[Consts._c_Sett_gallerySorting].ToString();
            }

            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_galleryMaxItems))
            {
                // A stored 0 equals the default; other integers, negative ones included, are
                // passed through.
                View.Model.galleryMaxItems = System.Convert.ToInt32(ModuleContext.Settings[Consts._c_Sett_galleryMaxItems].ToString());
            }
            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_thumbnailGutterWidth))
            {
                View.Model.thumbnailGutterWidth = System.Convert.ToInt32(ModuleContext.Settings[Consts._c_Sett_thumbnailGutterWidth].ToString());
            }
            if (ModuleContext.Settings.ContainsKey(Consts._c_Sett_thumbnailGutterHeight))
            {
                // Last setting read. The blocks do not depend on one another, so their order only
                // decides which properties are already set if a conversion throws.
                View.Model.thumbnailGutterHeight = System.Convert.ToInt32(ModuleContext.Settings[Consts._c_Sett_thumbnailGutterHeight].ToString());
            }
        }
    }
}
