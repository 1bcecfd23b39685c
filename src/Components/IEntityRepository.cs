/*
 * Generic contract for inserting, deleting by id or by entity, listing, fetching and updating
 * items of one type, plus building procedure names.
 */
using System.Collections.Generic;
using Fusion.PhotoAlbum.Entities;

namespace Fusion.PhotoAlbum.Components
{
    public interface IEntityRepository<T>
    {
        void InsertItem(T entity);
        void DeleteItem(int itemId);
        void DeleteItem(T entity);
        IEnumerable<T> GetItems();

        T GetItem(int itemId);
        void UpdateItem(T entity);

		string BuildAdoProcedureName(string procedure);
    }
}
