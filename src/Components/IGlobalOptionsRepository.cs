/*
 * Repository for GlobalOptionsInfo that can also fetch an item by string key.
 */
using Fusion.PhotoAlbum.Entities;

namespace Fusion.PhotoAlbum.Components
{
    internal interface IGlobalOptionsRepository : IEntityRepository<GlobalOptionsInfo>
    {
        GlobalOptionsInfo GetItem(string itemId);
    }
}
