/*
 * Maps one row of Fusion_PA_Albums, whose AlbumId the database generates, and adds two computed
 * paths that are not stored.
 */
using DotNetNuke.ComponentModel.DataAnnotations;
using Fusion.PhotoAlbum.Components;

namespace Fusion.PhotoAlbum.Entities
{
    [TableName("Fusion_PA_Albums")]
    [PrimaryKey("AlbumId", AutoIncrement = true)]
    public class PhotoAlbumInfo
    {
        public int AlbumId { get; set; }
        public string AlbumName { get; set; }
        public bool IsActive { get; set; }
        public string Filename { get; set; }
        public string ThumbFilename { get; set; }

        /// <summary>
        /// Excluded from persistence. A null or empty ThumbFilename is returned unchanged;
        /// otherwise the thumbnail folder for AlbumId is prefixed and the result is passed through
        /// Utils.GetVirtualPathNoDomain.
        /// </summary>
        [IgnoreColumn]
        public string PathThumbFilename
        {
            get
            {
                string path = ThumbFilename;
                if (!string.IsNullOrEmpty(path))
                {
                    path = Utils.ReturnPhotoThumbnailsImagePath(AlbumId) + path;
                    path = Utils.GetVirtualPathNoDomain(path);
                }
                return path;
            }
        }
        /// <summary>
        /// Same steps as PathThumbFilename, but using Filename and the fullscreen image folder.
        /// </summary>
        [IgnoreColumn]
        public string PathFilename
        {
            get
            {
                string path = Filename;
                if (!string.IsNullOrEmpty(path))
                {
                    path = Utils.ReturnPhotoFullscreenImagePath(AlbumId) + path;
                    path = Utils.GetVirtualPathNoDomain(path);
                }
                return path;
            }
        }
    }
}
