using Fusion.PhotoAlbum.Entities;

namespace Fusion.PhotoAlbum.Components
{
    /// <summary>
    /// Declares no members beyond those of IEntityRepository&lt;PhotoAlbumInfo&gt;.
    /// </summary>
    internal interface IPhotoAlbumRepository : IEntityRepository<PhotoAlbumInfo>
    {
    }
}
