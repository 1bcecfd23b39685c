/*
 * Contract for entities that expose a readable and settable integer identifier.
 */
namespace Fusion.PhotoAlbum.Entities
{
    internal interface IEntity
    {
        int EntityId { get; set; }
    }
}
