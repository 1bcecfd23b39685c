using Fusion.PhotoAlbum.Entities;

namespace Fusion.PhotoAlbum.Components
{
    /// <summary>
    /// All storage comes from EntityRepository; this class adds no members.
    /// </summary>
    internal class PhotoAlbumRepository : EntityRepository<PhotoAlbumInfo>, IPhotoAlbumRepository
    {
    }
}
