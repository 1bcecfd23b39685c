/*
 * Collects the string keys under which the photo album settings are stored, plus default values
 * for four of them. Two keys name site-wide backend settings that MainViewPresenter reads through
 * GlobalSettingsController. The rest name per-instance module settings that it looks up in
 * ModuleContext.Settings and copies onto MainViewModel properties of the same name. A key's string
 * value, not its constant name, is what gets matched against stored settings.
 */
using System.Collections.Generic;

namespace Fusion.PhotoAlbum.Components
{
    /// <summary>
    /// Has no instance members; it holds only constants and one static table.
    /// </summary>
    public class Consts
    {
        //backend settings-------------------------------------------------------------
        public const string _c_Sett_Default_X_Size = "Default_X_Size";
        /// <summary>
        /// The presenter reads both size keys with Convert.ToInt32, so their stored values must be
        /// integer text; the table below pairs them with "420" and "200".
        /// </summary>
        public const string _c_Sett_Default_Y_Size = "Default_Y_Size";
        //default values of settings---------------------------------------------------
        public static Dictionary<string, string> _c_Sett_Default_Values = new Dictionary<string, string>
        {
            {_c_Sett_Default_X_Size, "420"},
            {_c_Sett_Default_Y_Size, "200"},
            {_c_Sett_ThumbnailWidth, "200"},
            {_c_Sett_ThumbnailHeight, "200"}
        };

        //instance settings -------------------------------------------------------------------
        public const string _c_Sett_SelectedAlbums = "SelectedAlbums";
        /// <summary>
        /// From here on the keys are looked up per module instance. Changing a string value leaves
        /// settings saved under the old text unread, so the model default applies instead.
        /// </summary>
        public const string _c_Sett_GalleryLayout = "GalleryLayout";
        /// <summary>
        /// The default table above uses this key even though it is declared later; this compiles
        /// because consts are compile-time values, not initialized in field order.
        /// </summary>
        public const string _c_Sett_ThumbnailHeight = "ThumbnailHeight";
        public const string _c_Sett_ThumbnailWidth = "ThumbnailWidth";
        public const string _c_Sett_BorderHeight = "BorderHeight";
        public const string _c_Sett_BorderWidth = "BorderWidth";
        public const string _c_Sett_DisplayTransition = "DisplayTransition";
        public const string _c_Sett_thumbnailDisplayTransitionDuration = "thumbnailDisplayTransitionDuration";
        public const string _c_Sett_thumbnailDisplayInterval = "thumbnailDisplayInterval";
        public const string _c_Sett_DisplayLabel = "DisplayLabel";
        public const string _c_Sett_LabelPosition = "LabelPosition";
        public const string _c_Sett_LabelContentAlignement = "LabelContentAlignement";
        public const string _c_Sett_TitleMultiline = "TitleMultiline";
        public const string _c_Sett_DisplayDescription = "DisplayDescription";
        public const string _c_Sett_DescriptionMultiline = "DescriptionMultiline";
        public const string _c_Sett_AllowHTMLmarkup = "AllowHTMLmarkup";
        public const string _c_Sett_BreadcrumbForNavigationInAlbums = "BreadcrumbForNavigationInAlbums";
        public const string _c_Sett_HideBreadcrumbOnTopNavigationLevel = "HideBreadcrumbOnTopNavigationLevel";
        public const string _c_Sett_BreadcrumbOnlyCurrentAlbumName = "BreadcrumbOnlyCurrentAlbumName";
        /// <summary>
        /// The presenter keeps this key's value as text rather than parsing it as a boolean.
        /// </summary>
        public const string _c_Sett_DisplayTagFilter = "DisplayTagFilter";
        public const string _c_Sett_DisplayThumbnailToNavigateUp = "DisplayThumbnailToNavigateUp";
        public const string _c_Sett_GalleryDisplayMode = "GalleryDisplayMode";
        public const string _c_Sett_galleryMaxRows = "galleryMaxRows";
        public const string _c_Sett_galleryDisplayMoreStep = "galleryDisplayMoreStep";
        public const string _c_Sett_galleryLastRowFull = "galleryLastRowFull";
        public const string _c_Sett_galleryPaginationMode = "galleryPaginationMode";
        public const string _c_Sett_thumbnailAlignment = "thumbnailAlignment";
        public const string _c_Sett_gallerySorting = "gallerySorting";
        public const string _c_Sett_galleryMaxItems = "galleryMaxItems";
        public const string _c_Sett_thumbnailGutterWidth = "thumbnailGutterWidth";
        public const string _c_Sett_thumbnailGutterHeight = "thumbnailGutterHeight";
    }
}
