/*
 * Request naming, by id, the album whose definition is deleted.
 */
namespace Fusion.PhotoAlbum.Domain
{
    public class DeleteAlbumDefinitionRequest
    {
        public int AlbumId { get; set; }
    }
}
