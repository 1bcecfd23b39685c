/*
 * Holds the same set of settings with the same defaults as MainViewModel, each property named
 * exactly like its Consts key string.
 */
namespace Fusion.PhotoAlbum.Models
{
    public class ModuleSettingsModel
    {
        /// <summary>
        /// No default is assigned, so both sizes start at 0 until something sets them.
        /// </summary>
        public int Default_X_Size { get; set; }
        public int Default_Y_Size { get; set; }
        /// <summary>
        /// Starts null, because the constructor gives it no default.
        /// </summary>
        public string SelectedAlbums { get; set; }
        public string GalleryLayout { get; set; }
        public int ThumbnailHeight { get; set; }
        public int ThumbnailWidth { get; set; }
        public int BorderHeight { get; set; }
        public int BorderWidth { get; set; }
        public string DisplayTransition { get; set; }
        public int thumbnailDisplayTransitionDuration { get; set; }
        public int thumbnailDisplayInterval { get; set; }
        public bool DisplayLabel { get; set; }
        public string LabelPosition { get; set; }
        public string LabelContentAlignement { get; set; }
        public bool TitleMultiline { get; set; }
        public bool DisplayDescription { get; set; }
        public bool DescriptionMultiline { get; set; }
        public bool AllowHTMLmarkup { get; set; }
        public bool BreadcrumbForNavigationInAlbums { get; set; }
        public bool HideBreadcrumbOnTopNavigationLevel { get; set; }
        public bool BreadcrumbOnlyCurrentAlbumName { get; set; }
        /// <summary>
        /// Held as text starting at "false", unlike the other display flags, which are bool.
        /// </summary>
        public string DisplayTagFilter { get; set; }
        public bool DisplayThumbnailToNavigateUp { get; set; }
        public string GalleryDisplayMode { get; set; }
        public int galleryMaxRows { get; set; }
        public int galleryDisplayMoreStep { get; set; }
        public bool galleryLastRowFull { get; set; }
        public string galleryPaginationMode { get; set; }
        public string thumbnailAlignment { get; set; }
        public string gallerySorting { get; set; }
        public int galleryMaxItems { get; set; }
        public int thumbnailGutterWidth { get; set; }
        public int thumbnailGutterHeight { get; set; }

        /// <summary>
        /// A change here is not reflected in MainViewModel, whose constructor holds its own copy of
        /// each value.
        /// </summary>
        public ModuleSettingsModel()
        {
            //default values ------------------------------------------------
            GalleryLayout = "justified";

            // The 200 by 200 thumbnail matches the ThumbnailWidth and ThumbnailHeight entries in
            // the Consts default table.
            ThumbnailHeight = 200;
            ThumbnailWidth = 200;
            BorderHeight = 2;
            BorderWidth = 2;
            DisplayTransition = "fadeIn";
            thumbnailDisplayTransitionDuration = 240;
            thumbnailDisplayInterval = 30;
            DisplayLabel = true;
            LabelPosition = "overImageOnBottom";
            LabelContentAlignement = "center";
            TitleMultiline = false;
            // All optional text features start off: no description, no multiline text and no HTML
            // markup.
            DisplayDescription = false;
            DescriptionMultiline = false;
            AllowHTMLmarkup = false;
            BreadcrumbForNavigationInAlbums = true;
            HideBreadcrumbOnTopNavigationLevel = true;
            BreadcrumbOnlyCurrentAlbumName = true;
            DisplayTagFilter = "false";
            DisplayThumbnailToNavigateUp = false;
            GalleryDisplayMode = "fullContent";
            galleryMaxRows = 2;
            galleryDisplayMoreStep = 2;
            galleryLastRowFull = false;
            galleryPaginationMode = "rectangles";
            thumbnailAlignment = "center";
            gallerySorting = "";
            // The item limit starts at 0 and sorting at empty text; no range is enforced on any
            // property.
            galleryMaxItems = 0;
            thumbnailGutterWidth = 2;
            thumbnailGutterHeight = 2;
        }
    }
}
