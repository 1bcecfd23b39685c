/*
 * Request naming an image, by its file id, for deletion.
 */
namespace Fusion.PhotoAlbum.Domain
{
    public class DeleteImageRequest
    {
        public int FileId { get; set; }
    }
}
