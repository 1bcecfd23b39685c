namespace Fusion.PhotoAlbum.Components.Nanogallery
{
    /// <summary>
    /// One nanogallery2 item, an album or a photo. The IDs are nullable so that unset values are
    /// left out when serialized with NullValueHandling.Ignore.
    /// </summary>
    public class NGItem
    {
        public string src { get; set; }
        public string srct { get; set; }
        public string kind { get; set; }
        public string title { get; set; }
        public int? ID { get; set; }
        public int? albumID { get; set; }
    }
}
