/*
 * Holds the gallery display settings the main view renders. MainViewPresenter fills it and
 * overwrites a constructor default only when the module has a stored value for that key. Its
 * fields and defaults match ModuleSettingsModel one for one.
 */
namespace Fusion.PhotoAlbum.Models
{
    public class MainViewModel
    {
        /// <summary>
        /// No constructor default; the presenter always assigns both sizes from the global
        /// settings, converting them with Convert.ToInt32.
        /// </summary>
        public int Default_X_Size { get; set; }
        public int Default_Y_Size { get; set; }
        /// <summary>
        /// Stays null when the module has no SelectedAlbums setting, since the constructor sets no
        /// default for it.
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
        /// Text rather than bool; its default is the string "false", and the presenter copies
        /// stored text unchanged.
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
        /// These values stand for any key missing from the module settings. For example, with no
        /// ThumbnailHeight stored the view gets 200, which matches the "200" in the Consts default
        /// table.
        /// </summary>
        public MainViewModel()
        {
            //default values ------------------------------------------------
            GalleryLayout = "justified";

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
            // Empty sorting text and a max item count of 0 are the unset values. The presenter
            // passes stored values through without range checks, so a negative count is kept as
            // given.
            gallerySorting = "";
            galleryMaxItems = 0;
            thumbnailGutterWidth = 2;
            thumbnailGutterHeight = 2;
        }
    }
}
