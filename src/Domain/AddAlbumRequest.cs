/*
 * Carries the album id, name and active flag for adding an album.
 */
namespace Fusion.PhotoAlbum.Domain
{
    public class AddAlbumRequest
    {
        public int AlbumId { get; set; }
        public string AlbumName { get; set; }
        public bool IsActive { get; set; }
    }
}
