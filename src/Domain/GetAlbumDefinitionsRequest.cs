/*
 * Request carrying the album id whose definitions are fetched.
 */
namespace Fusion.PhotoAlbum.Domain
{
    public class GetAlbumDefinitionsRequest
    {
        public int AlbumId { get; set; }
    }
}
